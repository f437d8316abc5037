using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;

namespace BralaRa.NetControls.Contols
{
    /// <summary>
    /// One row of ListViewEx: file icon, name and size, a progress bar with the speed or state
    /// text, and a button that cancels this file's upload.
    /// </summary>
    public class ListViewItemEx : UserControl
    {
        public delegate void CancleOneTaskDelegate(string filename, object sender);

        /// <summary>
        /// Called with FileName and this row when the row's cancel button is clicked.
        /// </summary>
        public CancleOneTaskDelegate CancleOneTask;

        public const int ItemHeight = 44;

        private readonly PictureBox iconPB = new PictureBox();
        private readonly Label fileNameLB = new Label();
        private readonly Label fileSizeLB = new Label();
        private readonly ProgressBarEx progressBar = new ProgressBarEx();
        private readonly Label speedLB = new Label();
        private readonly Button cancleButton = new Button();
        private ILogger logger;

        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.UI, GetType().ToString());
                }
                return logger;
            }
        }

        public ListViewItemEx()
        {
            BackColor = Color.White;
            Size = new Size(460, ItemHeight);
            iconPB.SetBounds(6, 6, 16, 16);
            iconPB.SizeMode = PictureBoxSizeMode.Zoom;
            fileNameLB.SetBounds(28, 6, 300, 16);
            fileNameLB.AutoEllipsis = true;
            fileSizeLB.SetBounds(332, 6, 90, 16);
            fileSizeLB.TextAlign = ContentAlignment.MiddleRight;
            fileSizeLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            progressBar.SetBounds(28, 26, 240, 10);
            progressBar.BackColor = Color.White;
            speedLB.SetBounds(274, 23, 148, 16);
            speedLB.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancleButton.SetBounds(430, 12, 22, 22);
            cancleButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cancleButton.Text = "×";
            cancleButton.FlatStyle = FlatStyle.Flat;
            cancleButton.FlatAppearance.BorderSize = 0;
            cancleButton.TabStop = false;
            cancleButton.Click += new EventHandler(CancleButton_Click);
            Controls.AddRange(new Control[] { iconPB, fileNameLB, fileSizeLB, progressBar, speedLB, cancleButton });
        }

        #region 属性
        public string FileName
        {
            get { return fileNameLB.Text; }
            set { fileNameLB.Text = value; }
        }

        /// <summary>
        /// A file name or path; the row shows the drive's icon for its extension (Assets\icon).
        /// </summary>
        private string _ImagePath = "";
        public string ImagePath
        {
            get { return _ImagePath; }
            set
            {
                _ImagePath = value ?? "";
                string icon = Path.Combine(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "icon"),
                    CommonConfigure.GetFolderIcon(Path.GetExtension(_ImagePath).TrimStart('.')));
                iconPB.Image = File.Exists(icon) ? Image.FromFile(icon) : null;
            }
        }

        public string FileSize
        {
            get { return fileSizeLB.Text; }
            set { fileSizeLB.Text = value; }
        }

        public int ProgressValue
        {
            get { return progressBar.Value; }
            set { progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value)); }
        }

        /// <summary>
        /// The text beside the bar: speed and remaining time, or a state such as waiting or failed.
        /// </summary>
        public string Speed
        {
            get { return speedLB.Text; }
            set { speedLB.Text = value; }
        }
        #endregion

        private void CancleButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CancleButton_Click Begin...");
                if (CancleOneTask != null)
                {
                    CancleOneTask(FileName, this);
                }
                Logger.Debugs("CancleButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }
    }
}
