/*
 * A Button that turns off the Selectable style, so it never takes focus.
 */
using System.Windows.Forms;

namespace BralaRa.NetControls.Contols
{
    public class ButtonEx : Button
    {
        public ButtonEx()
        {
            this.SetStyle(ControlStyles.Selectable, false);
        }
    }
}
