/*
 * A dialog that asks for a folder name and asks the shared server API to create that folder under
 * a root path. The caller first calls InitNewFolderForm with the root and sets PathType, then
 * shows the form. Clicking the create button subscribes to the API's completion event and sends
 * the request tagged with PageCode.NEW_FOLDER. The completion handler takes only results with that
 * tag, unsubscribes, and on success stores the response and closes the form with OK through
 * Invoke. On an error it shows a message and the form stays open, so the user can try again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using CommonHelper.Enum;
using CommonHelper.Def;
using ServerHelper;
using CommonHelper.Language;
using ServerHelper.Enum;
using ServerHelper.Def;
using BralaRa.JsonModel;
using CommonHelper;
using System.Threading;

namespace BralaRa.Forms
{
    public partial class NewFolderForm : BaseForm
    {
        /// <summary>
        /// Matches CloseFun's signature so the completion handler can pass the close to
        /// Control.Invoke.
        /// </summary>
        public delegate void CloseDelegate(DialogResult dialogresult); //委托

        /// <summary>
        /// Created on first read of Logger; don't read this field directly.
        /// </summary>
        private ILogger logger;
        /// <summary>
        /// Bound to LDServerApi.Instance on first read of ServerApi.
        /// </summary>
        private ILDServerApi serverApi;

        /// <summary>
        /// Used only by NewFolderForm_MouseDown.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Holds the root from InitNewFolderForm; each send appends "/" and the typed name to it.
        /// For example, "/docs" and "Report" give "/docs/Report".
        /// </summary>
        public string NewFolderPath = "";
        /// <summary>
        /// Set to the name exactly as typed, without trimming, each time a request is sent.
        /// </summary>
        public string FolderName = "";
        /// <summary>
        /// Passed unchanged to SendCreateFolder; the caller must set it before the create button is
        /// used.
        /// </summary>
        public string PathType { get; set; }
        /// <summary>
        /// After a successful create, holds the completion's first Param as a string, for the
        /// caller to read once the dialog returns OK.
        /// </summary>
        public string stringResponse = "";

        #region [ProcessLogger]
        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    // Tags log entries with PASSIVE_LAYER and this form's runtime type name.
                    logger = LoggerManager.Instance.Create(LayerEnum.PASSIVE_LAYER, this.GetType().ToString());
                }
                return logger;

            }
        }
        #endregion

        public ILDServerApi ServerApi
        {
            get
            {
                if (serverApi == null)
                {
                    serverApi = LDServerApi.Instance;
                }
                return serverApi;
            }
        }

        /// <summary>
        /// Target of the CloseDelegate that the completion handler runs through Invoke; it sets
        /// DialogResult before Close so the value is in place when a modal caller resumes.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        private void CloseFun(DialogResult dialogresult)
        {
            try
            {
                Logger.Debugs("CloseFun Begin...");
                this.DialogResult = dialogresult;
                this.Close();
                Logger.Debugs("CloseFun End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CloseFun Ex...");
                Logger.Debugs(ex);
            }
        }

        public NewFolderForm()
        {
            // Set before InitializeComponent, because the ApplyResources calls there read
            // CurrentUICulture to pick the localized text and layout.
            Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();

            InitializeComponent();
            // A create still pending when the form closes must not reach the closed form.
            FormClosed += (sender, e) => ServerApi.BeginGetCreateFolderCompleteEvent -= ServerApi_BeginGetCreateFolderCompleteEvent;
        }

        private void NewFolderForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only stores the root, with no checks. A null root joins as empty, so "Report" is sent as
        /// "/Report".
        /// </summary>
        public void InitNewFolderForm(string rootpath)
        {
            try
            {
                Logger.Debugs("InitNewFolderForm Begin...");
                NewFolderPath = rootpath;
                Logger.Debugs("InitNewFolderForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitNewFolderForm Ex...");
                Logger.Debugs(ex);
            }
        }

        private void NewFolderButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("NewFolderButton_Click Begin...");
                // Trim is used only for this check, so a name of only spaces is rejected. The name
                // that is sent keeps its spaces: "  a " becomes root + "/  a ".
                if (NewFolderNameTB.Text.Trim() == "")
                {
                    MessageBox.Show(LanguageManager.GetString(LD_STRING_TABLE.DIRECTORYNAME_EMPTY), CommonConfigure.EvritraStr);
                }
                else
                {
                    this.FolderName = this.NewFolderNameTB.Text;
                    // Subscribes before sending, so a completion that comes back quickly is not
                    // missed.
                    ServerApi.BeginGetCreateFolderCompleteEvent += ServerApi_BeginGetCreateFolderCompleteEvent;
                    // The NEW_FOLDER page code comes back as e.UserState, which lets the handler
                    // pick its own result out of the shared event.
                    ServerApi.SendCreateFolder(this.NewFolderPath + "/" + this.NewFolderNameTB.Text,this.PathType, PageCode.NEW_FOLDER);

                }
                Logger.Debugs("NewFolderButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("NewFolderButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Shared with other subscribers of the same API event, so it filters by Handle and
        /// UserState. It closes the form through Invoke instead of calling Close directly.
        /// </summary>
        private void ServerApi_BeginGetCreateFolderCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetCreateFolderCompleteEvent Begin...");
                // Another subscriber has already claimed this completion, so nothing here runs.
                if (e.Handle) { Logger.Debugs("ServerApi_BeginGetCreateFolderCompleteEvent End..."); return; }
                // Completions for other pages return without unsubscribing, so this form keeps
                // waiting. If UserState is not a PageCode, the cast throws and the catch logs it.
                if ((PageCode)e.UserState == PageCode.NEW_FOLDER)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    // Marking the event handled stops later subscribers from acting on it.
                    // Unsubscribing makes one request give one outcome.
                    e.Handle = true;
                    Logger.Debugs("ServerApi_BeginGetCreateFolderCompleteEvent End...");
                    ServerApi.BeginGetCreateFolderCompleteEvent -= ServerApi_BeginGetCreateFolderCompleteEvent;
                }
                else return;

                if (e.Data == ErrorCode.Success)
                {
                    object[] param = e.Param;
                    // Success is expected to carry at least one Param; its text becomes
                    // stringResponse.
                    stringResponse=param[0].ToString();

                    DialogResult = DialogResult.OK;
                    CloseDelegate objDel = new CloseDelegate(CloseFun);                   //利用委托关闭窗体
                    this.Invoke(objDel, new object[] { DialogResult.OK });                          //利用委托关闭窗体
                }
                else if (e.Data == ErrorCode.TOKEN_EXPRIED)
                {
                    // The first Param is read as JSON text for ErrorJson, and its Message is
                    // shown. An empty string shows nothing, and the form stays open either way.
                    object[] param = e.Param;
                    string res = param[0].ToString();
                    if (res != "")
                    {
                        System.Web.Script.Serialization.JavaScriptSerializer Serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                        ErrorJson error = Serializer.Deserialize<ErrorJson>(res);
                        MessageBox.Show(error.Message, CommonConfigure.EvritraStr);
                    }
                }
                else
                {
                    // Any other error code shows a generic localized message and leaves the form
                    // open for a retry.
                    MessageBox.Show(LanguageManager.GetString(LD_STRING_TABLE.FOLDER_ERROR), CommonConfigure.EvritraStr);
                }
                Logger.Debugs("ServerApi_BeginGetCreateFolderCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetCreateFolderCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Closes with DialogResult.Cancel, so the caller can tell this apart from a successful
        /// create.
        /// </summary>
        private void CancleButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("CancleButton_Click Begin...");
                DialogResult = DialogResult.Cancel;
                Close();
                Logger.Debugs("CancleButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Unlike Cancel, this does not set DialogResult before closing.
        /// </summary>
        private void FormCloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        #region const@RalreRio
        /// <summary>
        /// Lets the left button, pressed on the form's background, send the fixed message to this
        /// form's own window. Capture is released first.
        /// </summary>
        private void NewFolderForm_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(this.Handle, 0x0112, 0xF012, 0);
            }
        }
        /// <summary>
        /// The close button's images follow the mouse: Press on down, Hover on enter, and Normal on
        /// both leave and up.
        /// </summary>
        private void FormCloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Press;
        }

        private void FormCloseButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Hover;
        }

        private void FormCloseButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Normal;
        }

        private void FormCloseButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.Transparent;
            (sender as Button).BackgroundImage = Properties.Resources.SettingClose_Normal;
        }
        #endregion

        /// <summary>
        /// Shows the disabled image while the button is disabled and the normal image once it is
        /// enabled again.
        /// </summary>
        private void NewFolderButton_EnabledChanged(object sender, EventArgs e)
        {
            if ((sender as Button).Enabled)
                (sender as Button).BackgroundImage = Properties.Resources.BtnBg76_27_Normal;
            else
                (sender as Button).BackgroundImage = Properties.Resources.BtnBg76_27_NoEnabled;
        }
        /// <summary>
        /// Press and hover use the TabBtn images. Leave and up go back to BtnBg76_27_Normal, the
        /// image the designer sets at start.
        /// </summary>
        private void NewFolderButton_MouseDown(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.TabBtn_Press;
        }

        private void NewFolderButton_MouseEnter(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.TabBtn_Hover;
        }

        private void NewFolderButton_MouseLeave(object sender, EventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.BtnBg76_27_Normal;
        }

        private void NewFolderButton_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackgroundImage = Properties.Resources.BtnBg76_27_Normal;
        }
    }
}
