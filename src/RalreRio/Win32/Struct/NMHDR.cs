using System;
using System.Runtime.InteropServices;

namespace RalreRio.Win32.Struct
{
    /// <summary>
    /// Sequential layout keeps the native field order for marshaling the notification header.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NMHDR
    {
        internal IntPtr hwndFrom;
        // UINT_PTR natively, so pointer-sized; code then sits at its native offset in 64-bit processes.
        internal IntPtr idFrom;
        internal Int32 code;

        /// <summary>
        /// Produces an all-zero header.
        /// </summary>
        internal NMHDR(int flag)
        {
            this.hwndFrom = new IntPtr();
            this.idFrom = IntPtr.Zero;
            this.code = 0;
        }
    }
}
