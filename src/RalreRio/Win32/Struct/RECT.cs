using System.Runtime.InteropServices;

namespace RalreRio.Win32.Struct
{
    /// <summary>
    /// The native rectangle: edges in pixels, in this order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;

        internal RECT(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
