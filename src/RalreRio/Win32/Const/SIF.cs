/*
 * Win32 SIF_ flag values selecting which scroll-bar info fields are read or set.
 */
namespace RalreRio.Win32.Const
{
    /// <summary>
    /// scrollbar info.
    /// </summary>
    internal class SIF
    {
        internal const int SIF_RANGE = 0x1;
        internal const int SIF_PAGE = 0x2;
        internal const int SIF_POS = 0x4;
        internal const int SIF_DISABLENOSCROLL = 0x8;
        internal const int SIF_TRACKPOS = 0x10;
        /// <summary>
        /// Equals 0x17; SIF_DISABLENOSCROLL is left out.
        /// </summary>
        internal const int SIF_ALL = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS);
    }
}
