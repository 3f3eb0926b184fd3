/*
 * Reads one string value from the machine registry, trying the 64-bit view before the 32-bit one
 * so that a value written by either kind of program is found.
 */
using Microsoft.Win32;

namespace MySystem
{
    public enum RegHive
    {
        /// <summary>
        /// The enum mirrors RegistryHive, so the cast in GetRegKey is exact.
        /// </summary>
        HKEY_LOCAL_MACHINE = RegistryHive.LocalMachine
    }

    public static class MyRegistryWOW6432
    {
        /// <summary>
        /// The string value from the 64-bit view, else from the 32-bit view, else "".
        /// </summary>
        public static string GetRegKey(RegHive hive, string keyPath, string valueName)
        {
            foreach (RegistryView view in new RegistryView[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey((RegistryHive)hive, view))
                    using (RegistryKey key = baseKey.OpenSubKey(keyPath))
                    {
                        // An empty or non-string value counts as missing, and the next view is
                        // tried.
                        string value = (key == null) ? null : key.GetValue(valueName) as string;
                        if (!string.IsNullOrEmpty(value))
                        {
                            return value;
                        }
                    }
                }
                catch
                {
                }
            }
            return "";
        }
    }
}
