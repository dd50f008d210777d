using Microsoft.Win32;
using System;
using WpfpCloud.ViewModels;

namespace WpfpCloud.Helpers
{
    public class RegistryHelper
    {
        /// <summary>
        /// Picks the view by operating system bitness, so a 32-bit process on 64-bit Windows still
        /// reads the 64-bit view.
        /// </summary>
        private static readonly bool is64Bit = Environment.Is64BitOperatingSystem;
        /// <summary>
        /// Reads the registry from the CurrentUser registry hive
        /// </summary>
        /// <param name="key">Specifies the name of the key</param>
        /// <param name="valueName">Specifies the name of the value to be read</param>
        public static string ReadRegistryCurrentUser(string key, string valueName)
        {

            try
            {

                // A missing subkey leaves subKey null and the exception is caught, giving "". A
                // missing value also gives "". A non-string value fails the cast and gives "".
                using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                // Opening the registry key  
                using (RegistryKey subKey = rk.OpenSubKey(key))
                {
                    return (string)subKey.GetValue(valueName, "");
                }
            }
            catch (Exception e)
            {
                NotifyIconViewModel.log.Error(e.ToString());
                return "";
            }
        }
        /// <summary>
        /// Writes a key value to the CurrentUser registry hive
        /// </summary>
        /// <param name="keyName">Specifies the key name to be written</param>
        /// <param name="valueName">Specifies the name for the value to be written</param>
        /// <param name="value">THe value to be written</param>
        public static void SetRegistryCurrentUser(string keyName, string valueName, string value)
        {
            // Only writes into a subkey that already exists; a missing one is silently skipped.
            // Errors are logged, not rethrown.
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                {
                    if (rk != null)
                    {
                        using (RegistryKey subKey = rk.OpenSubKey(keyName, true))
                        {
                            if (subKey != null)
                                subKey.SetValue(valueName, value);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NotifyIconViewModel.log.Error(e.ToString());
            }
        }
    }
}
