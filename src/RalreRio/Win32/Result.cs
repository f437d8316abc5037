using System;

namespace RalreRio.Win32
{
    /// <summary>
    /// Pointer-sized 1 and 0, kept as shared readonly values.
    /// </summary>
    internal static class Result
    {
        public static readonly IntPtr TRUE = new IntPtr(1);

        public static readonly IntPtr FALSE = new IntPtr(0);
    }
}
