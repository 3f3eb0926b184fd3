/*
 * Resolves, once per process in the static constructor, the button-handling program path and the
 * function-number table that MyVendorInfo places in its vendor table for MyScannerManager. The
 * path comes first from the STI registration under a fixed key. If that result is empty, missing
 * on disk or not ending in ButtonManager.exe, an installed-application lookup is tried instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MyDevice;
using MySystem;

namespace VirtualScannerLink
{
    class MyBrotherConst
    {
        private const string STI_APP_KEY = @"Brother Button Manager";
        public static readonly string AppFullPathName;
        /// <summary>
        /// Keys "1" to "9" are the function numbers that MyScannerManager.GetButtonGuid accepts,
        /// and each value is passed on as the /StiEvent: argument. The dictionary is public and
        /// mutable, and MyVendorInfo shares this same instance.
        /// </summary>
        public static Dictionary<string, string> ScanFunctionGuid;

        static MyBrotherConst()
        {
            AppFullPathName = MyStiApp.GetStiRegisteredApp(STI_APP_KEY);

            ScanFunctionGuid = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"1", "{2F596C80-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"2", "{2F596C81-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"3", "{2F596C82-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"4", "{2F596C83-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"5", "{2F596C84-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"6", "{2F596C85-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"7", "{2F596C86-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"8", "{2F596C87-76EC-11da-AAFD-0050BA1ACA6F}"},
                {"9", "{2F596C88-76EC-11da-AAFD-0050BA1ACA6F}"}
            };

            if (string.IsNullOrEmpty(AppFullPathName) || !File.Exists(AppFullPathName) || !AppFullPathName.EndsWith("ButtonManager.exe"))
            {
                //try default value for backward compatibility.
                string appFullPathAd801 = MyInstalledApplication.GetAppFullPath("brother", "Button Manager V2", @"Brother\Button Manager", "ButtonManager.exe");
                // If the fallback also fails, AppFullPathName keeps the STI result even though it
                // failed the check. MyScannerManager.IsSupported later re-checks only that the
                // file exists.
                if (!string.IsNullOrEmpty(appFullPathAd801) && File.Exists(appFullPathAd801))
                {
                    AppFullPathName = appFullPathAd801;
                }
            }
        }
    }
}
