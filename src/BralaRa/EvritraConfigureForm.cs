using System;
using System.Windows.Forms;
using BralaRa.Forms;
using BralaRa.Model;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;
using DBHelper;
using DBHelper.Model;
using ServerHelper;
using ServerHelper.Def;
using ServerHelper.Enum;

namespace BralaRa
{
    /// <summary>
    /// Sign-in and upload-rules dialog. Sign-in stores the user at once; the rules are stored on OK.
    /// Server replies arrive on worker threads and are passed to the form's thread; ThisAddIn's
    /// callbacks fill the form through the AsyncInit* members while it is ThisAddIn's ConfigureForm.
    /// </summary>
    public partial class EvritraConfigureForm : Form
    {
        #region 字段
        private ILogger logger;
        private ILDServerApi serverApi;
        private string linkValidDate = ThisAddIn.LinkValidDate;
        private UserModel previousUserModel;

        /// <summary>
        /// Texts of the validity choices by ValidTimeInt, the index CommonConfigure.ToValidDateTime reads.
        /// </summary>
        private static readonly string[] ValidTimeTexts = { "1 day", "7 days", "14 days", "1 month", "2 months" };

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
        /// Longest link validity the server allows, in days (delivery_max_valid). Only the choices
        /// that fit are offered; a value that is not a positive number sets no bound.
        /// </summary>
        public string LinkValidDate
        {
            set
            {
                linkValidDate = value;
                InvokeOnForm(() => FillValidTime(ValidTimeCB.SelectedIndex < 0 ? CommonConfigure.ValidTimeInt : ValidTimeCB.SelectedIndex));
            }
        }
        #endregion

        #region 构造函数
        public EvritraConfigureForm()
        {
            InitializeComponent();
            // A sign-in still pending when the dialog closes must not take a later dialog's reply.
            FormClosed += (sender, e) => ServerApi.BeginGetLoginCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
        }
        #endregion

        #region 初始化
        /// <summary>
        /// Shows the user's name, password and rules (defaults when user is null) and, while signed
        /// in, the account data already received.
        /// </summary>
        public void InitConfigureForm(UserModel user)
        {
            try
            {
                Logger.Debugs("InitConfigureForm Begin...");
                UserNameTB.Text = user == null ? "" : user.UserName;
                PassWordTB.Text = user == null ? "" : user.PassWord;
                LoginStateLB.Text = ThisAddIn.IsLogin ? "Signed in." : "Not signed in.";
                AttachmentTypeCB.Checked = user == null || user.AttachmentType;
                AutoTransferCB.Checked = user != null && user.AutoTransfer;
                FileTypeCB.Checked = user != null && user.FileType;
                FileFilterTB.Text = user == null || string.IsNullOrEmpty(user.FileFilter) ? CommonConfigure.FileDemoStr : user.FileFilter;
                FanWeiCB.Checked = user == null || user.FanWei;
                MinSizeNUD.Value = (decimal)(user == null ? CommonConfigure.MinAttchmentSize : user.MinAttchmentSize);
                MaxSizeNUD.Value = (decimal)(user == null ? CommonConfigure.MaxAttchmentSize : user.MaxAttchmentSize);
                SendMailTipCB.Checked = user != null && user.SendMailTip;
                ShareFileTB.Text = user == null || string.IsNullOrEmpty(user.ShareFile) ? CommonConfigure.ShareFolder : user.ShareFile;
                FillValidTime(user == null ? CommonConfigure.ValidTimeInt : user.ValidTimeInt);
                RuleCB_CheckedChanged(null, EventArgs.Empty);
                AccountLB.Text = UserLB.Text = ServerFunsLB.Text = "";
                if (ThisAddIn.IsLogin)
                {
                    if (ThisAddIn.CurrentAccountJson != null)
                    {
                        AsyncInitAccountGroup(ThisAddIn.CurrentAccountJson);
                    }
                    if (ThisAddIn.CurrentUserJson != null)
                    {
                        AsyncInitUserGroup(ThisAddIn.CurrentUserJson);
                    }
                    if (ThisAddIn.CurrentServerFunsJson != null)
                    {
                        AsyncInitServerFuns();
                    }
                }
                Logger.Debugs("InitConfigureForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitConfigureForm Ex...");
                Logger.Debugs(ex);
            }
        }

        public void AsyncInitConfigureForm(UserModel user)
        {
            InvokeOnForm(() => InitConfigureForm(user));
        }

        public void AsyncInitAccountGroup(AccountJson account)
        {
            InvokeOnForm(() => AccountLB.Text = "Authenticated account: " + (account.Account_auth_status ? "yes" : "no"));
        }

        public void AsyncInitUserGroup(UserJson user)
        {
            InvokeOnForm(() => UserLB.Text = string.Format("User: {0} (uid {1}, account {2}), role: {3}", user.User_id, user.Uid, user.Account_id, user.Role));
        }

        public void AsyncInitServerFuns()
        {
            InvokeOnForm(() => ServerFunsLB.Text = "Personal space: " + (ThisAddIn.CurrentServerFunsJson.IsExistPersonalSpace ? "yes" : "no"));
        }

        /// <summary>
        /// Offers the validity choices up to linkValidDate days and selects the one asked for, or
        /// the longest offered when that one is out of bound.
        /// </summary>
        private void FillValidTime(int validTimeInt)
        {
            int maxDays;
            bool bounded = int.TryParse(linkValidDate, out maxDays) && maxDays > 0;
            ValidTimeCB.Items.Clear();
            for (int i = 0; i < ValidTimeTexts.Length; i++)
            {
                if (!bounded || CommonConfigure.ToValidDateTime(i).Date <= DateTime.Now.AddDays(maxDays).Date)
                {
                    ValidTimeCB.Items.Add(ValidTimeTexts[i]);
                }
            }
            ValidTimeCB.SelectedIndex = Math.Min(Math.Max(validTimeInt, 0), ValidTimeCB.Items.Count - 1);
        }

        /// <summary>
        /// Runs the action on the form's thread once the window exists, otherwise right here.
        /// </summary>
        private void InvokeOnForm(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
        #endregion

        #region 登录
        private void LoginButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("LoginButton_Click Begin...");
                Login();
                Logger.Debugs("LoginButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LoginButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// The user shown, with the rules shown, becomes ThisAddIn.CurrentUserModel while the
        /// request runs, because ThisAddIn's login callback stores that user on success.
        /// </summary>
        private void Login()
        {
            if (UserNameTB.Text.Trim() == "" || PassWordTB.Text == "")
            {
                LoginStateLB.Text = "Enter the user name and the password.";
                return;
            }
            UserModel user = new UserModel();
            user.UserName = UserNameTB.Text.Trim();
            user.PassWord = PassWordTB.Text;
            ReadRulesFromUI(user);
            previousUserModel = ThisAddIn.CurrentUserModel;
            ThisAddIn.CurrentUserModel = user;
            LoginButton.Enabled = false;
            LoginStateLB.Text = "Signing in...";
            ServerApi.BeginGetLoginCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
            ServerApi.SendLogin(user.UserName, user.PassWord, PageCode.MainPage, ThisAddIn.CommonThisAddIn.GetMacAddr());
        }

        /// <summary>
        /// Hands the reply to ThisAddIn's login callback (user stored, IsLogin, ribbons, account,
        /// user, link and server requests, whose callbacks fill this form). A refused sign-in puts
        /// the previous user back, so OK does not store a user who never signed in.
        /// </summary>
        private void ServerApi_BeginGetLoginCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Begin...");
                if (e.Handle || (PageCode)e.UserState != PageCode.MainPage)
                {
                    return;
                }
                ServerApi.BeginGetLoginCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
                ThisAddIn.CommonThisAddIn.ServerApi_BeginGetLoginCompleteEvent(sender, e);
                ErrorCode code = e.Data;
                if (code != ErrorCode.Success)
                {
                    ThisAddIn.CurrentUserModel = previousUserModel;
                }
                InvokeOnForm(() => LoginComplete(code));
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        private void LoginComplete(ErrorCode code)
        {
            try
            {
                Logger.Debugs("LoginComplete Begin...");
                LoginButton.Enabled = true;
                if (code != ErrorCode.Success)
                {
                    LoginStateLB.Text = code == ErrorCode.LoginFailed ? "Sign-in refused: wrong user name or password." : "Sign-in failed (" + code + ").";
                    if (code == ErrorCode.PasswordExpired)
                    {
                        using (PasswordExpiredForm passwordExpiredForm = new PasswordExpiredForm())
                        {
                            passwordExpiredForm.ShowDialog(this);
                        }
                    }
                }
                else
                {
                    LoginStateLB.Text = "Signed in.";
                }
                Logger.Debugs("LoginComplete End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LoginComplete Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        #region 设置
        /// <summary>
        /// Opens the advanced settings. OK applies the proxy; a changed server or issuer
        /// (IsReLogin) is applied too, ends the session and signs in again with the name and
        /// password shown.
        /// </summary>
        private void AdvancedButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("AdvancedButton_Click Begin...");
                using (EvritraAdvancedSettings advancedSettings = new EvritraAdvancedSettings())
                {
                    if (advancedSettings.ShowDialog(this) == DialogResult.OK)
                    {
                        ThisAddIn.InitLDServerAPIProxy();
                        if (EvritraAdvancedSettings.IsReLogin)
                        {
                            ThisAddIn.InitLDServerAPICertification();
                            ThisAddIn.InitLDServerAPIHostAddress();
                            ThisAddIn.IsLogin = false;
                            ThisAddIn.SetRibbonEnabled(false);
                            LoginStateLB.Text = "Not signed in.";
                            if (UserNameTB.Text.Trim() != "" && PassWordTB.Text != "")
                            {
                                Login();
                            }
                        }
                    }
                }
                Logger.Debugs("AdvancedButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AdvancedButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void RuleCB_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("RuleCB_CheckedChanged Begin...");
                FileFilterTB.Enabled = FileTypeCB.Checked;
                MinSizeNUD.Enabled = MaxSizeNUD.Enabled = FanWeiCB.Checked;
                Logger.Debugs("RuleCB_CheckedChanged End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("RuleCB_CheckedChanged Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Copies the rules shown into user. With the size range off, Min 0 and Max -1 are stored,
        /// which the send and backup code read as no size limit.
        /// </summary>
        private void ReadRulesFromUI(UserModel user)
        {
            user.AttachmentType = AttachmentTypeCB.Checked;
            user.AutoTransfer = AutoTransferCB.Checked;
            user.FileType = FileTypeCB.Checked;
            user.FileFilter = FileFilterTB.Text.Trim();
            user.FanWei = FanWeiCB.Checked;
            user.MinAttchmentSize = FanWeiCB.Checked ? (double)MinSizeNUD.Value : 0;
            user.MaxAttchmentSize = FanWeiCB.Checked ? (double)MaxSizeNUD.Value : -1;
            user.SendMailTip = SendMailTipCB.Checked;
            user.ValidTimeInt = ValidTimeCB.SelectedIndex < 0 ? CommonConfigure.ValidTimeInt : ValidTimeCB.SelectedIndex;
            user.ShareFile = ShareFileTB.Text.Trim() == "" ? CommonConfigure.ShareFolder : ShareFileTB.Text.Trim();
        }

        /// <summary>
        /// Stores the rules for the current user and applies the share folder; with no user there
        /// is nothing to store.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("OKButton_Click Begin...");
                UserModel user = ThisAddIn.CurrentUserModel;
                if (user != null)
                {
                    ReadRulesFromUI(user);
                    SQLiteHelper.Instance.Updata(user);
                    LDServerApi.ShareFolder = user.ShareFile;
                }
                DialogResult = DialogResult.OK;
                Close();
                Logger.Debugs("OKButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("OKButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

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
        #endregion
    }
}
