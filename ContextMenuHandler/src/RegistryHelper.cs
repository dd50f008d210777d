/*
 * Reads and writes string values under HKEY_CURRENT_USER, logging any exception through
 * SharpShell's Logging instead of letting it reach the caller.
 */
using Microsoft.Win32;
using SharpShell.Diagnostics;
using System;

namespace ContextMenuHandler
{
    public class RegistryHelper
    {
        /// <summary>
        /// Picks the 64-bit registry view on a 64-bit OS whatever the process bitness, so every
        /// reader opens the same view.
        /// </summary>
        private static readonly bool is64Bit = Environment.Is64BitOperatingSystem;

        public static string ReadRegistryCurrentUser(string key, string valueName, string defaultValue = "")
        {
            try
            {
                using (var currentUserKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var subkey = currentUserKey.OpenSubKey(key))
                {
                    // A missing key makes subkey null and gives defaultValue. A non-string value
                    // throws here.
                    return subkey == null ? defaultValue : (string)subkey.GetValue(valueName, defaultValue);
                }
            }
            catch (Exception e)
            {
                Logging.Error(e.ToString(), e);
                // Unlike a missing key or value, a failure returns "" rather than defaultValue.
                return "";
            }
        }

        /// <summary>
        /// A failure is only logged; the caller gets no signal.
        /// </summary>
        public static void SetRegistryCurrentUser(string keyName, string valueName, string value)
        {
            try
            {
                // A missing key is created first.
                using (var currentUserKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser,
                    is64Bit ? RegistryView.Registry64 : RegistryView.Registry32))
                using (var subkey = currentUserKey.CreateSubKey(keyName))
                {
                    // A string value is stored as a registry string.
                    subkey.SetValue(valueName, value);
                }
            }
            catch (Exception e)
            {
                Logging.Error(e.ToString(), e);
            }
        }
    }
}
