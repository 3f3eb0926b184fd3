/*
 * Reads the Windows registry under HKLM to identify scanners. From a still-image device key number
 * it collects vendor, model and the USB vendor and product IDs into a ScannerIDEx. It then takes,
 * as the serial number, the name of the USB instance subkey whose Driver value points back at that
 * key. The reverse lookups start from a ScannerIDEx and return the device key number, first
 * through the USB instance's Driver value, then by scanning every class subkey for matching
 * vendor, model and IDs. Keys are opened read-only, and most registry errors are caught and turned
 * into null or empty results.
 */
using System;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace MyDevice{
    /// <summary>
    /// scanner device information extend from ScannerID
    /// for scanner usb vid and pid can be got as hex string
    /// </summary>
    public class ScannerIDEx
    {
        /// <summary>
        /// Vendor and Model come from the class key's ProviderName and DriverDesc values; SN is the
        /// USB instance subkey name.
        /// </summary>
        public string Vendor = "", Model = "", SN = "";
        public UInt16 PID=0, VID=0;

        /// <summary>
        /// IDs print as four uppercase hex digits, so VID 0x1A2B and PID 5 show as "1A2B" and
        /// "0005". This is the same form the lookups use to build USB key names.
        /// </summary>
        public override string ToString() {
            return string.Format("Vendor: {0}, model: {1}, VID: {2}, PID: {3}, SN: {4}",
                Vendor, Model,VID.ToString("X4"), PID.ToString("X4"), SN);
        }
        
        public string FormatAsKeyValue() {
            return string.Format("Vendor={0}&Model={1}&VID={2}&PID={3}&SN={4}", Vendor, Model, VID.ToString("X4"), PID.ToString("X4"), SN);
        }
    }

    /// <summary>
    /// utility to extract scanner information
    /// for sti serial number
    /// for scanner usb id
    /// for usb driver id
    /// </summary>
    public static class MyScannerUtilEx
    {
        /// <summary>
        /// Class key whose numbered subkeys each describe one device. StiDeviceKey is the last
        /// segment of this path and is matched against uppercased Driver values.
        /// </summary>
        public const string StiDeviceRegistry = @"SYSTEM\CurrentControlSet\Control\Class\{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}";
        public const string StiDeviceKey = "{6BDD1FC6-810F-11D0-BEC7-08002BE2092F}";
        /// <summary>
        /// Root of the USB enumeration tree: one subkey per Vid_xxxx&amp;Pid_yyyy, with one
        /// instance subkey below it per device.
        /// </summary>
        public const string UsbDeviceRegistry = @"SYSTEM\CurrentControlSet\Enum\USB";

        /// <summary>
        /// extract scanner information from sti serial number
        /// serial number format: StiDeviceRegistry\Number ==\ for 64bit, or StiDeviceRegistry\Number(never no \)
        /// basic information is serial number, vendor, model, pid, vid
        /// </summary>
        /// <param name="scannerStiSerialNumber"></param>
        /// <returns></returns>
        public static ScannerIDEx GetScannerBasicInfo(string scannerStiSerialNumber)
        {
            if (string.IsNullOrEmpty(scannerStiSerialNumber))
            {
                return null;
            }                           
            //first, get StiDavice Registry key
            string str = "";
            // Only the text after the last backslash is used, e.g. "...\{class}\0003" gives
            // "0003". No backslash, a backslash only at index 0, or a trailing backslash leaves
            // the text empty, and null is returned.
            int index = scannerStiSerialNumber.LastIndexOf('\\');
            if (index > 0){
                 str = scannerStiSerialNumber.Substring(index + 1);
            }
            if (string.IsNullOrEmpty(str)){
                return null;
            }
            
            RegistryKey regkey = null;
            ScannerIDEx retInfo = null;
            try {
                regkey = Registry.LocalMachine.OpenSubKey(StiDeviceRegistry + "\\" + str,
                    RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
                if (regkey == null){
                    return null;
                }

                //keys for scanner
                string friendlyName = (string)regkey.GetValue("DriverDesc");
                UInt16 deviceType;
                object objDT = regkey.GetValue("DeviceType");
                // A missing or non-numeric DeviceType rejects the key. The device counts as a
                // scanner when DeviceType is 1 or when SubClass contains "stillimage" in any case.
                if (objDT == null || !UInt16.TryParse(objDT.ToString(), out deviceType)) {//invalid DeviceType
                    return null;
                }
                string subClass = (string)regkey.GetValue("SubClass", "");
                //not Stiscanner
                if (deviceType !=1 && (string.IsNullOrEmpty(subClass) || !subClass.ToLower().Contains("StillImage".ToLower()))) {
                    return null;
                }
                string vendor = (string)regkey.GetValue("ProviderName");

                // extract scanner device type
                string matchedId = (string)regkey.GetValue("MatchingDeviceId");
                if (string.IsNullOrEmpty(matchedId)) {
                    return null;
                }
                // MatchingDeviceId is lowercased, and the four characters after "vid_" and after
                // "pid_" are read as hex. For example, "usb\vid_1a2b&pid_3c4d" gives VID 0x1A2B
                // and PID 0x3C4D. Fewer than four characters, or non-hex text, throw, and the
                // catch below absorbs the exception.
                matchedId = matchedId.ToLower();
                int i0, i1;
                i0 = matchedId.IndexOf("vid_");
                i1 = matchedId.IndexOf("pid_");
                if (i0 >= 0 && i1 >= 0)
                {
                    string vidStr = matchedId.Substring(i0 + 4, 4);
                    string pidStr = matchedId.Substring(i1 + 4, 4);
                    // A ScannerIDEx is created only when DriverDesc is present; ProviderName may
                    // be null.
                    if (!string.IsNullOrEmpty(friendlyName) && !string.IsNullOrEmpty(pidStr) 
                        && !string.IsNullOrEmpty(vidStr))
                    {
                        retInfo = new ScannerIDEx();
                        retInfo.Vendor = vendor;
                        retInfo.Model = friendlyName;
                        retInfo.PID = UInt16.Parse(pidStr, System.Globalization.NumberStyles.HexNumber);
                        retInfo.VID = UInt16.Parse(vidStr, System.Globalization.NumberStyles.HexNumber);
                    }
                }
                    
            }
            catch{
            }
            finally {
                if (regkey != null) {
                    regkey.Close();
                }
            }
            if (retInfo != null) {
                // The serial lookup runs after the key is closed and receives the full input
                // string, because USB Driver values hold the class segment plus the key number.
                retInfo.SN = GetScannerSnByUsbDriverID(retInfo.VID.ToString("X4"), retInfo.PID.ToString("X4"),scannerStiSerialNumber);
            }
            return retInfo;
        }

        public static string GetScannerSnByUsbDriverID(string vid, string pid, string driverID)
        {
            if(string.IsNullOrEmpty(vid) && string.IsNullOrEmpty(pid) && string.IsNullOrEmpty(driverID)) {
                return "";
            }
            //sti registry
            if (!driverID.ToUpper().Contains(StiDeviceKey)) {
                return "";
            }

            // Registry key names are case-insensitive, so the lowercased hex, as in
            // "Vid_1a2b&Pid_3c4d", still finds the key.
            string keyStrVidPid = string.Format("Vid_{0}&Pid_{1}", vid.ToLower(), pid.ToLower());

            string keyStrUsb = UsbDeviceRegistry + "\\" + keyStrVidPid;

            RegistryKey regkey = null;
            try
            {                
                regkey = Registry.LocalMachine.OpenSubKey(keyStrUsb,
                RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
            }
            catch{
            }
            if (regkey == null)
            {
                return "";
            }

            string[] arylst = null;
            try {
                arylst = regkey.GetSubKeyNames();
            }
            catch{
            }
            regkey.Close();
            if (arylst == null) {
                return "";
            }
            string keyFullUsb = keyStrUsb + "\\";

            string ret = "";

            // Each instance subkey name is a candidate serial, and the first one whose Driver
            // value equals driverID, ignoring case, wins. A subkey or Driver value that cannot be
            // read throws, is caught, and the next name is tried. No match leaves "".
            foreach (string sn in arylst)
            {
                try
                {
                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(keyFullUsb + sn,
                    RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
                    string driverValue = (string)key2.GetValue("Driver");
                    key2.Close();

                    //driverValue value format is <guid key>\\<key number>
                    if (string.Compare(driverID, driverValue, true) == 0)
                    {
                        ret = sn;
                        break;
                       
                    }
                }
                catch
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// get sti serial number key under StiDeviceRegistry for given scanner
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string GetScannerStiSerialNumberKey(ScannerIDEx info)
        {
            if (info == null) {
                return "";
            }
            // The USB route depends on info.SN. When it yields nothing, the class keys are scanned
            // for an activated device with the same vendor, model and IDs.
            string stiKey = GetScannerStiSerialNumberKey(info.VID.ToString("X4"), info.PID.ToString("X4"), info.SN);
            if (!string.IsNullOrEmpty(stiKey))
            {
                return stiKey;
            }

            return GetScannerStiSerialNumberKey(info,true);
        }

        /// <summary>
        /// get sti serial number key under StiDeviceRegistry for given scanner based on usb info
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="pid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public static string GetScannerStiSerialNumberKey(string vid, string pid,string sn) {
            if (string.IsNullOrEmpty(vid) && string.IsNullOrEmpty(pid) && string.IsNullOrEmpty(sn))
            {
                return "";
            }

            string keyStrVidPid = string.Format("Vid_{0}&Pid_{1}", vid.ToLower(), pid.ToLower());

            // The instance key name is the serial number in the form returned by
            // GetScannerSnByUsbDriverID.
            string keyStrUsb = UsbDeviceRegistry + "\\" + keyStrVidPid + "\\" + sn;

            RegistryKey regkey = null;
            try
            {
                regkey = Registry.LocalMachine.OpenSubKey(keyStrUsb,
                RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
            }
            catch
            {
            }
            if (regkey == null)
            {
                return "";
            }
            string stiKey="";
            try{
                string driverV = (string)regkey.GetValue("Driver");
                // The Driver value is uppercased, and StiDeviceKey plus a backslash is removed,
                // e.g. "{...}\0003" gives "0003". A value without that prefix comes back whole but
                // uppercased. A missing value throws into the catch, which gives "".
                stiKey = driverV.ToUpper().Replace(StiDeviceKey + "\\", "");//keep only the key number
            
            }catch{}
            regkey.Close();
            return stiKey;
        }

        /// <summary>
        /// Linear search of the class subkeys that returns the first subkey name whose scanner data
        /// equals info. activatedFlag selects which devices are considered: those with a non-empty
        /// CreateFileName (true) or those with an empty one (false).
        /// </summary>
        public static string GetScannerStiSerialNumberKey(ScannerIDEx info, bool activatedFlag)
        {
            string retKey = "";
            RegistryKey regkeyBase;
            try
            {
                regkeyBase = Registry.LocalMachine.OpenSubKey(StiDeviceRegistry,
                RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
            }
            catch
            {
                return retKey;
            }
            if (regkeyBase == null)
            {
                return retKey;
            }

            string[] sub_keys = null;
            try
            {
                sub_keys = regkeyBase.GetSubKeyNames();
            }
            catch
            {
                return retKey;
            }
            finally
            {
                // The base key is closed in finally whether or not listing its subkeys succeeded;
                // each device key is then reopened by its full path below.
                regkeyBase.Close();
            }
            if (sub_keys == null)
            {
                return retKey;
            }

            foreach (string keyStr in sub_keys)
            {
                //sti registry
                RegistryKey regkey = null;
                try
                {
                    regkey = Registry.LocalMachine.OpenSubKey(StiDeviceRegistry + "\\" + keyStr,
                    RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);

                    //only check sti devices whose activation state matches activatedFlag
                    string keyCreateFile = (string)regkey.GetValue("CreateFileName", "");
                    // A key is skipped when activatedFlag equals the emptiness test. With true, an
                    // empty CreateFileName gives true == true, so the key is skipped.
                    if (activatedFlag == string.IsNullOrEmpty(keyCreateFile))
                    {
                        continue;
                    }
                    //keys for scanner
                    string friendlyName = (string)regkey.GetValue("DriverDesc");

                    UInt16 deviceType;
                    object objDT = regkey.GetValue("DeviceType");
                    if (objDT == null || !UInt16.TryParse(objDT.ToString(), out deviceType))
                    {//invalid DeviceType
                        continue;
                    }

                    string subClass = (string)regkey.GetValue("SubClass", "");

                    //not Stiscanner
                    if (deviceType != 1 && (string.IsNullOrEmpty(subClass) || !subClass.ToLower().Contains("StillImage".ToLower())))
                    {

                        continue;
                    }

                    string vendor = (string)regkey.GetValue("ProviderName");

                    // extract scanner device type
                    string matchedId = (string)regkey.GetValue("MatchingDeviceId");
                    if (string.IsNullOrEmpty(matchedId))
                    {
                        continue;
                    }
                    matchedId = matchedId.ToLower();
                    int i = matchedId.IndexOf("vid_");
                    int j = matchedId.IndexOf("pid_");
                    if (i >= 0 && j >= 0)
                    {
                        string vidStr = matchedId.Substring(i + 4, 4);
                        string pidStr = matchedId.Substring(j + 4, 4);
                        if (!string.IsNullOrEmpty(friendlyName) && !string.IsNullOrEmpty(pidStr) && !string.IsNullOrEmpty(vidStr))
                        {
                            // All four must match. Vendor and Model compare case-sensitively,
                            // while the IDs compare as numbers parsed from hex.
                            if (info.Vendor == vendor && info.Model == friendlyName && info.PID == UInt16.Parse(pidStr, System.Globalization.NumberStyles.HexNumber)
                                    && info.VID == UInt16.Parse(vidStr, System.Globalization.NumberStyles.HexNumber))
                            {
                                retKey = keyStr;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // finally also runs on continue and break, so each device key that was opened
                    // is closed.
                    if (regkey != null)
                    {
                        regkey.Close();
                    }
                }
            }
            return retKey;
        }
    }
}
