using System.Drawing;

namespace RalreRio
{
    /// <summary>
    /// Colours ProgressBarEx paints with; the bar's background is the control's BackColor.
    /// </summary>
    public class ProgressBarColorTable
    {
        private Color _Border = Color.FromArgb(203, 203, 203);
        public Color Border
        {
            set { _Border = value; }
            get { return _Border; }
        }

        private Color _Bar = Color.FromArgb(51, 161, 224);
        public Color Bar
        {
            set { _Bar = value; }
            get { return _Bar; }
        }
    }
}
