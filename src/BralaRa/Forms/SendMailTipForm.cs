using System;
using System.Windows.Forms;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;
using DBHelper.Model;

namespace BralaRa.Forms
{
    /// <summary>
    /// Asked at send time when UserModel.SendMailTip is on. The buttons give the results
    /// Application_ItemSend reads: OK uploads, Cancel sends ordinary attachments, Abort keeps the
    /// mail unsent.
    /// </summary>
    public partial class SendMailTipForm : Form
    {
        private ILogger logger;

        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.UI, this.GetType().ToString());
                }
                return logger;
            }
        }

        public SendMailTipForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Names the drive folder the attachments would go to.
        /// </summary>
        public void InitSendMailTipForm(UserModel user)
        {
            try
            {
                Logger.Debugs("InitSendMailTipForm Begin...");
                string folder = user.ShareFile == null || user.ShareFile.Trim() == "" ? CommonConfigure.ShareFolder : user.ShareFile;
                TipLB.Text = "This mail has attachments that can go through the cloud drive.\r\n"
                    + "Upload them to \"" + folder + "\" and send share links instead?";
                Logger.Debugs("InitSendMailTipForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitSendMailTipForm Ex...");
                Logger.Debugs(ex);
            }
        }
    }
}
