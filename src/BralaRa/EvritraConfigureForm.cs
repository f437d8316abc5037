using System;
using System.Threading;
using System.Web.Script.Serialization;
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
    /// Server replies arrive on worker threads and are passed to the form's thread.
    /// </summary>
    public partial class EvritraConfigureForm : Form
    {
        #region 字段
        private ILogger logger;
        private ILDServerApi serverApi;
        private string linkValidDate = ThisAddIn.LinkValidDate;
        private string loginUserName = "";
        private string loginPassWord = "";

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

        private void Login()
        {
            loginUserName = UserNameTB.Text.Trim();
            loginPassWord = PassWordTB.Text;
            if (loginUserName == "" || loginPassWord == "")
            {
                LoginStateLB.Text = "Enter the user name and the password.";
                return;
            }
            LoginButton.Enabled = false;
            LoginStateLB.Text = "Signing in...";
            ServerApi.BeginGetLoginCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
            ServerApi.SendLogin(loginUserName, loginPassWord, PageCode.MainPage, GetMacAddr());
        }

        /// <summary>
        /// Same source as ThisAddIn's own login request (private there): the mac_addr value of
        /// HKLM\SOFTWARE\Lenovocfg, or "" when it is missing.
        /// </summary>
        private string GetMacAddr()
        {
            Microsoft.Win32.RegistryKey rsg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lenovocfg", false);
            return rsg == null ? "" : rsg.GetValue("mac_addr", "") as string;
        }

        /// <summary>
        /// Takes a MainPage reply once, as ThisAddIn's handlers do, so a reply another handler
        /// took (or one for another page) is left alone.
        /// </summary>
        private static bool TakeReply(AsyncEventWithDataArgs<ErrorCode> e)
        {
            if (e.Handle || (PageCode)e.UserState != PageCode.MainPage)
            {
                return false;
            }
            CommonConfigure.BefortLoginDateTime = DateTime.Now;
            e.Handle = true;
            return true;
        }

        private static T FromJson<T>(AsyncEventWithDataArgs<ErrorCode> e) where T : class
        {
            return e.Data == ErrorCode.Success ? new JavaScriptSerializer().Deserialize<T>(e.AppData as string) : null;
        }

        private void ServerApi_BeginGetLoginCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Begin...");
                if (!TakeReply(e))
                {
                    return;
                }
                ServerApi.BeginGetLoginCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
                ErrorCode code = e.Data;
                InvokeOnForm(() => LoginComplete(code));
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// On success: the user (the current one when the name matches, else a new one with the
        /// rules shown) is stored and made current, the ribbons are enabled and the account, user,
        /// link and server data are asked for, as ThisAddIn's login callback does. A refused
        /// sign-in leaves the current session as it is.
        /// </summary>
        private void LoginComplete(ErrorCode code)
        {
            try
            {
                Logger.Debugs("LoginComplete Begin...");
                LoginButton.Enabled = true;
                if (code != ErrorCode.Success)
                {
                    LoginStateLB.Text = "Sign-in failed (" + code + ").";
                    if (code == ErrorCode.PasswordExpired)
                    {
                        using (PasswordExpiredForm passwordExpiredForm = new PasswordExpiredForm())
                        {
                            passwordExpiredForm.ShowDialog();
                        }
                    }
                    return;
                }
                UserModel user = ThisAddIn.CurrentUserModel;
                if (user == null || user.UserName != loginUserName)
                {
                    user = new UserModel();
                    user.UserName = loginUserName;
                    ReadRulesFromUI(user);
                }
                user.PassWord = loginPassWord;
                user.IsLastLoginStatus = true;
                user.LastLoginTime = DateTime.Now;
                SQLiteHelper.Instance.Updata(user);
                ThisAddIn.CurrentUserModel = user;
                ThisAddIn.IsLogin = true;
                LDServerApi.ShareFolder = user.ShareFile == null || user.ShareFile.Trim() == "" ? CommonConfigure.ShareFolder : user.ShareFile;
                ThisAddIn.SetRibbonEnabled(true);
                InitConfigureForm(user);

                ServerApi.BeginGetAccountInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetAccountInfoCompleteEvent);
                ServerApi.BeginGetUserInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                ServerApi.BeginGetLinkInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLinkInfoCompleteEvent);
                ServerApi.BeginGetServerFunsCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetServerFunsCompleteEvent);
                ServerApi.SendGetAccountInfo(PageCode.MainPage);
                ServerApi.SendGetUserInfo(PageCode.MainPage);
                ServerApi.SendGetLinkInfo(PageCode.MainPage);
                ServerApi.SendGetServerFuns(PageCode.MainPage);
                // Inbox backup after login, as ThisAddIn starts it.
                new Thread(new ThreadStart(ThisAddIn.AutoUploadAttachment)).Start();
                Logger.Debugs("LoginComplete End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LoginComplete Ex...");
                Logger.Debugs(ex);
            }
        }

        private void ServerApi_BeginGetAccountInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Begin...");
                if (!TakeReply(e))
                {
                    return;
                }
                ServerApi.BeginGetAccountInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetAccountInfoCompleteEvent);
                ThisAddIn.CurrentAccountJson = FromJson<AccountJson>(e);
                if (ThisAddIn.CurrentAccountJson != null)
                {
                    AsyncInitAccountGroup(ThisAddIn.CurrentAccountJson);
                }
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        private void ServerApi_BeginGetUserInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Begin...");
                if (!TakeReply(e))
                {
                    return;
                }
                ServerApi.BeginGetUserInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                ThisAddIn.CurrentUserJson = FromJson<UserJson>(e);
                if (ThisAddIn.CurrentUserJson != null)
                {
                    AsyncInitUserGroup(ThisAddIn.CurrentUserJson);
                }
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// The first value of delivery_max_valid becomes ThisAddIn.LinkValidDate and bounds the
        /// validity choices; a failed request keeps the previous bound.
        /// </summary>
        private void ServerApi_BeginGetLinkInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Begin...");
                if (!TakeReply(e))
                {
                    return;
                }
                ServerApi.BeginGetLinkInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLinkInfoCompleteEvent);
                ThisAddIn.CurrentLinkJson = FromJson<JsonModel.ConfigJson>(e);
                if (ThisAddIn.CurrentLinkJson != null && ThisAddIn.CurrentLinkJson.Content != null)
                {
                    foreach (JsonModel.ServerInfoJson jsonModel in ThisAddIn.CurrentLinkJson.Content)
                    {
                        if (jsonModel.Name == "delivery_max_valid")
                        {
                            ThisAddIn.LinkValidDate = jsonModel.Values[0];
                        }
                    }
                }
                LinkValidDate = ThisAddIn.LinkValidDate;
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        private void ServerApi_BeginGetServerFunsCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Begin...");
                if (!TakeReply(e))
                {
                    return;
                }
                ServerApi.BeginGetServerFunsCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetServerFunsCompleteEvent);
                ThisAddIn.CurrentServerFunsJson = FromJson<ServerHelper.JsonModel.ServerFunsJson>(e);
                if (ThisAddIn.CurrentServerFunsJson != null)
                {
                    AsyncInitServerFuns();
                }
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Ex...");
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
