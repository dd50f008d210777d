/*
 * Compares lowercased copies of both strings with StrCmpLogicalW, so letter case never affects the
 * order.
 */
using System.Collections.Generic;

namespace WpfpCloud.Helpers
{
    public sealed class NaturalStringComparer : IComparer<string>
    {
        public int Compare(string a, string b)
        {
            return SafeNativeMethods.StrCmpLogicalW(a.ToLower(), b.ToLower());
        }
    }
}
