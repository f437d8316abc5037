using System.Windows.Forms;

namespace BralaRa.NetControls.Contols
{
    /// <summary>
    /// A single-line text box in a panel that may be transparent; Text is the inner box's text.
    /// </summary>
    public class TextBoxEx : UserControl
    {
        private readonly TextBox textBox = new TextBox();

        public TextBoxEx()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
        }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        /// <summary>
        /// Hides what is typed behind the system password character.
        /// </summary>
        public bool IsPassWord
        {
            get { return textBox.UseSystemPasswordChar; }
            set { textBox.UseSystemPasswordChar = value; }
        }
    }
}
