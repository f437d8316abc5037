using System;
using System.Windows.Forms;

namespace BralaRa.Forms
{
    /// <summary>
    /// Small borderless window with the overall upload percent. It is made in a static field of
    /// ThisAddIn, so the constructor needs nothing but the controls.
    /// </summary>
    public partial class RedPointForm : Form
    {
        public RedPointForm()
        {
            InitializeComponent();
        }

        public void UpdateProgressValue(int value)
        {
            Action update = () => ProgressLB.Text = value + "%";
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(update);
            }
            else
            {
                update();
            }
        }
    }
}
