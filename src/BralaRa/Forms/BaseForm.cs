using System.Windows.Forms;

namespace BralaRa.Forms
{
    /// <summary>
    /// Common base of the add-in's own windows.
    /// </summary>
    public class BaseForm : Form
    {
    }
}
