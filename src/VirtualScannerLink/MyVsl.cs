/*
 * Returns the per-user settings folder under the common application data folder, creating it on
 * first use. GetVslPath caches success in the static PATH_OK_FLAG, so after one successful
 * creation later calls skip the directory check. Until then, each call retries through
 * CreateDirIfNotExist.
 */
using System;
using System.IO;

namespace VirtualScannerLink
{
	/// <summary>
	/// Application settings folder helpers.
	/// </summary>
    public static class MyVsl
    {
        #region Application Default Settings Path
        private static string AppSettingFolder = "VSL";
        ///<summary>Folder will be:%CommonApplicationData%\VSL\%UserName%</summary>
        public static string GetVslPath()
        {
            string CSIDL_COMMON_APPDATA = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            // E.g. with user name U the result is the common application data folder, then VSL,
            // then U.
            string path = string.Format(@"{0}\{1}\{2}", CSIDL_COMMON_APPDATA, AppSettingFolder, Environment.UserName);

            if (!PATH_OK_FLAG)
            {
                PATH_OK_FLAG = CreateDirIfNotExist(path);
            }

            //return empty string, if app path are locked or permissions denied. 
            return PATH_OK_FLAG ? path : "";
        }

        ///<summary>if path existed, or if created successfully, return true.</summary>
        public static bool CreateDirIfNotExist(string path)
        {
            bool flag = false;
            if (!Directory.Exists(path))
            {
                int i = 0;
                // Makes up to three attempts, pausing 200 ms after each failed one, so a failing
                // path costs about 600 ms per call before false is returned.
                while (i < 3)
                {
                    i++; //ignore the possible failures.
                    try
                    {
                        if (Directory.CreateDirectory(path) != null)
                        {
                            flag = true;
                            i = 3;
                            break;
                        }
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                }
            }
            else
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Shared by all calls in the process. Once true it is never reset, even if the folder is
        /// later deleted.
        /// </summary>
        private static bool PATH_OK_FLAG = false;
        #endregion
    }
}
