using System;
using System.Runtime.InteropServices;

namespace RalreRio.Win32.Struct
{
    /// <summary>
    /// Mirrors the native tooltip tool structure. Field order and types must match it, because the
    /// struct is marshalled in declaration order.
    /// </summary>
    internal struct TOOLINFO
    {
        /// <summary>
        /// The size of this structure in bytes.
        /// </summary>
        public int cbSize;

        /// <summary>
        /// The flags that control the tool.
        /// </summary>
        public int uFlags;

        /// <summary>
        /// The handle of the window that contains the tool.
        /// </summary>
        public IntPtr hwnd;

        /// <summary>
        /// The identifier of the tool.
        /// </summary>
        public IntPtr uId;

        /// <summary>
        /// The bounding rectangle of the tool.
        /// </summary>
        public RECT rect;

        /// <summary>
        /// The handle of the instance of the module that contains the string 
        /// resource for the tooltip's text
        /// </summary>
        public IntPtr hinst;

        /// <summary>
        /// The tooltip text.
        /// </summary>
        public IntPtr lpszText;

        /// <summary>
        /// An application supplied value associated with the tool. 
        /// </summary>
        public IntPtr lParam;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="flags">New value for flags</param>
        internal TOOLINFO(int flags)
        {
            // Computed rather than fixed, because the IntPtr fields make the size differ between
            // 32-bit and 64-bit processes.
            cbSize = Marshal.SizeOf(typeof(TOOLINFO));
            uFlags = flags;
            hwnd = IntPtr.Zero;
            uId = IntPtr.Zero;
            // Every field except cbSize and uFlags starts at zero, so callers fill in only what a
            // given message needs.
            rect = new RECT(0, 0, 0, 0);
            hinst = IntPtr.Zero;
            lpszText = IntPtr.Zero;
            lParam = IntPtr.Zero;
        }
    }
}
