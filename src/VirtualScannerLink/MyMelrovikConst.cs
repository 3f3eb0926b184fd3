using System;
using System.Collections.Generic;
using System.IO;
using MyDevice;
using MySystem;

namespace VirtualScannerLink
{
    class MyMelrovikConst
    {
        private const string STI_APP_KEY = @"Scanner Button Manager";
        public static readonly string AppFullPathName;
        public static Dictionary<string, string> ScanFunctionGuid;

        /// <summary>
        /// The path registered with STI under the key is used first. If it is missing, absent on
        /// disk, or not ButtonManager.exe, the installed-application path is tried instead.
        /// </summary>
        static MyMelrovikConst()
        {
            AppFullPathName = MyStiApp.GetStiRegisteredApp(STI_APP_KEY);

            // Keys "1" to "9" are front-panel function numbers. Each maps to the event GUID passed
            // to the app as /StiEvent.
            ScanFunctionGuid = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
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
                string appFullPathAd801 = MyInstalledApplication.GetAppFullPath("melrovik", "Button Manager V2", @"Melrovik\Button Manager", "ButtonManager.exe");
                // If neither source gives an existing file, the STI value is kept as it was, which
                // may be empty or stale.
                if (!string.IsNullOrEmpty(appFullPathAd801) && File.Exists(appFullPathAd801))
                {
                    AppFullPathName = appFullPathAd801;
                }
            }
        }
    }
}
