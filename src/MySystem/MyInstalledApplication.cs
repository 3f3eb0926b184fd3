/*
 * Finds an installed program's executable, first through the machine-wide uninstall entries in the
 * registry, then by trying its folder under Program Files. The first path whose file exists is
 * returned, and "" means nothing was found.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace MySystem
{
    public static class MyInstalledApplication
    {
        private const string UninstallRegistry = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// The installed program: InstallLocation + exeName of the uninstall entry whose DisplayName
        /// is appName and whose Publisher holds vendor (both ignoring case), in the 64-bit view and
        /// then the 32-bit one; else Program Files (both) + folder + exeName. "" when no such file
        /// exists.
        /// </summary>
        public static string GetAppFullPath(string vendor, string appName, string folder, string exeName)
        {
            // The 64-bit view is searched first. Any registry error, such as a key that cannot be
            // read, abandons the rest of that view and moves on to the next.
            foreach (RegistryView view in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey uninstallKey = baseKey.OpenSubKey(UninstallRegistry))
                    {
                        foreach (string name in (uninstallKey == null) ? new string[0] : uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey appKey = uninstallKey.OpenSubKey(name))
                            {
                                // A value that is not a string reads as null here and so never
                                // matches.
                                string displayName = appKey.GetValue("DisplayName", "") as string;
                                string publisher = appKey.GetValue("Publisher", "") as string;
                                string location = appKey.GetValue("InstallLocation", "") as string;
                                // The publisher test is a case-insensitive substring match: vendor
                                // "abc" matches Publisher "ABC Inc.". The file must exist, so an
                                // entry left behind by a removed program is passed over.
                                if (string.Compare(displayName, appName, true) == 0
                                    && !string.IsNullOrEmpty(publisher) && publisher.ToLower().Contains(vendor.ToLower())
                                    && !string.IsNullOrEmpty(location) && File.Exists(Path.Combine(location, exeName)))
                                {
                                    return Path.Combine(location, exeName);
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // In a 32-bit process both folders can be the same one, which is then checked twice.
            foreach (Environment.SpecialFolder programFiles in new Environment.SpecialFolder[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
            {
                string programFilesPath = Environment.GetFolderPath(programFiles);
                if (!string.IsNullOrEmpty(programFilesPath) && File.Exists(Path.Combine(programFilesPath, folder, exeName)))
                {
                    return Path.Combine(programFilesPath, folder, exeName);
                }
            }
            return "";
        }
    }
}
