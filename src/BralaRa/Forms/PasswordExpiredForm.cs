/*
 * A borderless, localized notice with three buttons. The reset button opens a password-reset
 * address built from the server host and the current token in the default handler, then closes.
 * Cancel and the close button only close the form. Pressing the left mouse button on the
 * background sends a fixed window message, and the close button swaps images as the mouse moves
 * over it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonHelper.Enum;
using CommonHelper.Def;
using ServerHelper;
using CommonHelper.Language;
using ServerHelper.Def;
using ServerHelper.Enum;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using CommonHelper;

namespace BralaRa.Forms
{
    public partial class PasswordExpiredForm : Form
    {
        /// <summary>
        /// Created on first read of Logger, tagged with the PRESENTATION layer.
        /// </summary>
        private ILogger logger;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int vMsg, int wParam, int lParam); 

        ///////////////////////////////////////////以上是设置本窗体特性的代码
        #region [ProcessLogger]
        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.PRESENTATION, this.GetType().ToString());
                }
                return logger;

            }
        }
        #endregion

        public PasswordExpiredForm()
        {
            // Set before InitializeComponent so ApplyResources loads text for the chosen culture.
            Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();
            InitializeComponent();
        }
  
        /// <summary>
        /// Fires only for the left button. Capture is released before the message is sent to this
        /// form's window.
        /// </summary>
        private void PasswordExpiredForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, 0x0112, 0xF012, 0);
            }
        }

        private void buttonResetPass_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("passwordLB_Click Begin...");
                // The token is added right after "?" with no key name. For a HOST of "H" and a
                // token of "T", the result is "Huser/resetpassword?T".
                string url = ServerHelper.LDServerApi.HOST + "user/resetpassword?" + ServerHelper.LDServerApi.token;
                // If the shell cannot open the address, the exception skips Close and is only
                // logged, so the form stays open.
                Process.Start(url);
                Logger.Debugs("passwordLB_Click End...");
                Close();
            }
            catch (Exception ex)
            {
                Logger.Debugs("passwordLB_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("buttonClose Begin...");
                Close();
                Logger.Debugs("buttonClose End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("buttonClose Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Press image on down, Hover on enter, and Normal on leave and up; BackColor stays
        /// transparent throughout.
        /// </summary>
        private void buttonClose_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Press;
        }

        private void buttonClose_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Hover;
        }

        private void buttonClose_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Normal;
        }

        private void buttonClose_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Normal;
        }

        private void labelTip_Click(object sender, EventArgs e)
        {

        }
        
    }
}
