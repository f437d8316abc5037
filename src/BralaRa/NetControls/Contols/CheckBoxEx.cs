using System.Drawing;
using System.Windows.Forms;

namespace BralaRa.NetControls.Contols
{
    /// <summary>
    /// A flat check box: BaseColor fills the box when checked, BorderBaseColor draws its border.
    /// </summary>
    public class CheckBoxEx : CheckBox
    {
        public CheckBoxEx()
        {
            FlatStyle = FlatStyle.Flat;
        }

        public Color BaseColor
        {
            get { return FlatAppearance.CheckedBackColor; }
            set { FlatAppearance.CheckedBackColor = value; }
        }

        public Color BorderBaseColor
        {
            get { return FlatAppearance.BorderColor; }
            set { FlatAppearance.BorderColor = value; }
        }
    }
}
