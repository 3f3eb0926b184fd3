/*
 * Launches a vendor's button-handling program when a scanner button is pressed. The constructor
 * takes the program path and the function-number-to-GUID table from MyVendorInfo's built-in
 * vendors. For other vendors it reads them from a Vendor.ini section beside the assembly.
 * IsSupported tells whether both were found. A press flows from a function number through
 * GetButtonGuid to a GUID, becomes /StiDevice: and /StiEvent: arguments, and the program is
 * started without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using MyDevice;
using System.Management;
using System.Reflection;

namespace VirtualScannerLink
{
    public class MyScannerManager
    {
        private const string VendorIniFileName = "Vendor.ini";

        
        /// <summary>
        /// Null when the vendor is unknown or its ini section defines no buttons; IsSupported
        /// treats that as unsupported.
        /// </summary>
        private Dictionary<string, string> m_ScanButtonGuid;

        private string m_AppFullPath = "";//like exe file.

        public MyScannerManager(string vendor)
        {
            // vendor must not be null. Lowercasing also fixes the section name that ReadVendorInfo
            // looks up in the ini file.
            vendor = vendor.Trim().ToLower();
            if (MyVendorInfo.Info.ContainsKey(vendor))
            {
                m_AppFullPath = MyVendorInfo.Info[vendor].appFullPath;
                m_ScanButtonGuid = MyVendorInfo.Info[vendor].functionGUID;
            }
            else
            {
                ReadVendorInfo(vendor);
            }
        }

        /// <summary>
        /// Reads the vendor's section of Vendor.ini. "stiname" names an STI registration that is
        /// resolved to the program path, and keys "1" to "9" give button GUIDs. Any missing piece
        /// leaves the path empty or the table null.
        /// </summary>
        private void ReadVendorInfo(string vendor)
        {
            m_AppFullPath = "";
            m_ScanButtonGuid = null;

            if (string.IsNullOrEmpty(vendor))
            {
                return;
            }

            string fullPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + VendorIniFileName;
            if (!File.Exists(fullPath))
            {
                return;
            }

            MySystem.MyIni myVendorIni = new MySystem.MyIni(fullPath);

            //First see if there's sti name configured.
            string aptFullPath = MyStiApp.GetStiRegisteredApp(myVendorIni.GetKeyValue(vendor, "stiname", ""));
            // Without a resolved, existing program the button keys are not read at all, so the
            // table stays null.
            if (string.IsNullOrEmpty(aptFullPath) || !File.Exists(aptFullPath))
            {
                return;
            }

            m_AppFullPath = aptFullPath;
            for (int i = 1; i <= 9; i++)
            {
                string buttonValue = myVendorIni.GetKeyValue(vendor, i.ToString(), "");
                if (!string.IsNullOrEmpty(buttonValue))
                {
                    if (m_ScanButtonGuid == null)
                    {
                        m_ScanButtonGuid = new Dictionary<string, string>();
                    }
                    // Missing numbers are skipped, e.g. an ini with only keys 1 and 3 gives a
                    // two-entry table.
                    m_ScanButtonGuid.Add(i.ToString(), buttonValue.Trim());
                }
            }

        }

        public bool IsSupported()
        {
            return (!string.IsNullOrEmpty(m_AppFullPath) && File.Exists(m_AppFullPath) && (m_ScanButtonGuid != null)); 
        }

        public bool IsSupportedGuid(string str)
        {
            if (string.IsNullOrEmpty(str) || m_ScanButtonGuid==null || m_ScanButtonGuid.Values==null)
            {
                return false;
            }

            bool bFlag = false;
            foreach(string s in m_ScanButtonGuid.Values)
            {
                // Compares ignoring case, so upper- and lower-case GUIDs match.
                if (string.Compare(str, s, true) == 0)
                {
                    bFlag = true;
                    break;
                }
            }
            return bFlag;
        }

        private string GetManager()
        {
            if (!string.IsNullOrEmpty(m_AppFullPath) && File.Exists(m_AppFullPath))
            {
                return m_AppFullPath;
            }
            return "";
        }

        ///<summary>Internally Invoked methods</summary>
        public string GetButtonGuid(UInt16 funcNum)
        {
            // Only 1 to 9 map to a GUID. E.g. funcNum 3 looks up key "3", while 0 or 10 yield an
            // empty string, which makes ExecuteButtonPressedCommand do nothing.
            if ((funcNum >= 1) && (funcNum <= 9))
            {
                return ((m_ScanButtonGuid != null) && m_ScanButtonGuid.ContainsKey(funcNum.ToString())) ? m_ScanButtonGuid[funcNum.ToString()] : "";
            }
            return "";
        }

        public void ExecuteButtonPressedCommand(string scannerStiKey, UInt16 funcNum)
        {
            string ButtonGuid = GetButtonGuid(funcNum);
            if (!string.IsNullOrEmpty(scannerStiKey) && !string.IsNullOrEmpty(ButtonGuid))
            {
                ExecuteButtonPressedCommand(scannerStiKey, ButtonGuid);
            }
        }
        /// <param name="buttonGuid">from: string GetButtonGuid(UInt16 funcNum)</param>
        public void ExecuteButtonPressedCommand(string scannerStiKey, string buttonGuid)
        {
            if (string.IsNullOrEmpty(scannerStiKey) || string.IsNullOrEmpty(buttonGuid))
            {
                return;
            }

            // E.g. scannerStiKey "0001" and GUID G produce /StiDevice: followed by
            // MyScannerUtilEx.StiDeviceKey, a backslash and 0001, plus /StiEvent:G.
            string deviceStr = @"/StiDevice:" + MyScannerUtilEx.StiDeviceKey + @"\" + scannerStiKey;
            string eventStr = @"/StiEvent:" + buttonGuid;

            string ServerShellName = GetManager();
            // GetManager returns an empty string when the program is gone, and File.Exists is
            // false for that, so the call stops here.
            if (!File.Exists(ServerShellName))
            {
                return;
            }

            ExecuteButtonPressedCommand(ServerShellName, deviceStr, eventStr);
        }

        /// <summary>
        /// button manager will bring a error dialog if the device is disconnected from current machine, but please don't worry, 
        /// it will do no harm to other devices, or broken.
        /// </summary>
        private void ExecuteButtonPressedCommand(string appFullPathName, string deviceParam, string eventParam)
        {
            if (!File.Exists(appFullPathName))
            {
                return;
            }

            Process p1 = new Process();
            p1.StartInfo.FileName = appFullPathName;
            // Quoted, so that the backslash in the device argument reaches the program as it is.
            p1.StartInfo.Arguments = string.Format("\"{0}\" \"{1}\"", deviceParam, eventParam);
            p1.StartInfo.UseShellExecute = false;
            try
            {
                // Start does not wait for the program, and a launch failure is swallowed, so
                // callers get no signal either way.
                p1.Start();
            }
            catch
            {
                //Do nothing
            }
            finally
            {
                // Dispose only releases this Process object; the started program keeps running.
                p1.Dispose();
            }
        }
    }
}
