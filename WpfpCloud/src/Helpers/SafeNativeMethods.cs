/*
 * Imports the shell's natural string compare, which orders "file2" before "file10".
 */
using System.Runtime.InteropServices;

namespace WpfpCloud.Helpers
{
    internal static class SafeNativeMethods
    {
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
