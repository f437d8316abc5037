/*
 * Named show-state integers; the private constructor allows use only through SW.
 */
namespace RalreRio.Win32.Const
{
    internal class SW
    {
        internal const int SW_HIDE = 0;

        internal const int SW_NORMAL = 1;

        internal const int SW_SHOWNOACTIVATE = 4;

        private SW()
        {
        }
    }
}
