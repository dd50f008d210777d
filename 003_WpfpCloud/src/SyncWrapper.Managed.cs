using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using WpfpCloud.Helpers;
using WpfpCloud.Models;
using WpfpCloud.ViewModels;

namespace WpfpCloud
{
    public partial class SyncWrapper
    {
        public static SyncWrapper Instance { get; } = new SyncWrapper();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DataEventCB(int eventId);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FBCB([MarshalAs(UnmanagedType.LPStr)] string token);

        public void Dispose()
        {
            psynclib_destroy();
        }
    }
}
