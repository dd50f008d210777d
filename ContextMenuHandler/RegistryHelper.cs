namespace ContextMenuHandler
{
    using Microsoft.Win32;
    using SharpShell.Diagnostics;
    using System;

    /// <summary>
    /// Registry functions to store and read preferences for user
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// Chosen once per process: the view follows the operating system, not the bitness of the
        /// host process, so a 32-bit host on 64-bit Windows still reads the 64-bit view.
        /// </summary>
        private static readonly bool is64Bit = Environment.Is64BitOperatingSystem;

        /// <summary>
        /// Read value from registry
        /// </summary>
        /// <param name="key">path of Registry Key</param>
        /// <param name="valueName">name of Registry Value</param>
        /// <param name="defaultValue">value to be returned if the Registry Value does not exist</param>
        public static string ReadRegistryCurrentUser(string key, string valueName, string defaultValue = "")
        {
            try
            {
                // OpenSubKey returns null when the key does not exist, and then defaultValue is
                // returned.
                using (var hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var keyProgram = hive.OpenSubKey(key))
                {
                    // defaultValue also applies when the key exists but the value does not; a
                    // non-string value makes the cast throw.
                    return keyProgram == null ? defaultValue : (string)keyProgram.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex.ToString(), ex);
                return "";
            }
        }

        /// <summary>
        /// Save setting to registry
        /// </summary>
        /// <param name="keyName">Registry Key to read/write for settings</param>
        /// <param name="valueName">Name of Registry Value to read / write for settings</param>
        /// <param name="value">Registry Value to read / write for settings</param>
        public static void SetRegistryCurrentUser(string keyName, string valueName, string value)
        {
            try
            {
                // Opened writable; a missing key is created first.
                using (var hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var keyProgram = hive.CreateSubKey(keyName))
                {
                    keyProgram.SetValue(valueName, value);
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex.ToString(), ex);
            }
        }
    }
}
