using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Windows;
using System.IO;
using CommonHelper;
using CommonHelper.Language;
using ServerHelper;
using ServerHelper.Def;
using ServerHelper.Structs;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using CommonHelper.Def;
using CommonHelper.Enum;
using ServerHelper.Enum;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Tools.Ribbon;
using System.Runtime.InteropServices;
using System.Linq;
using Microsoft.Office.Tools;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;
using DBHelper;
using DBHelper.Model;
using MelbeNex;

namespace BralaRa
{
    public partial class ThisAddIn
    {
        /// <summary>
        /// Session namespace cache; it stays null until the NS getter first reads it from the host
        /// application.
        /// </summary>
        private Outlook.NameSpace _NS;
        private CustomTaskPane taskPane;
        private UserControl taskPaneControl;
        /// <summary>
        /// Refreshed from SQLiteHelper.Instance on every read of SqlHelper, so the field only
        /// mirrors the singleton.
        /// </summary>
        private SQLiteHelper sqlHelper;
        /// <summary>
        /// Filled on the first read of ServerApi and reused afterwards; the shutdown handler reads
        /// this field directly for one of its unsubscriptions.
        /// </summary>
        private ILDServerApi serverApi;
        /// <summary>
        /// Created on the first read of Logger; static helpers reach it through CommonThisAddIn.
        /// </summary>
        private CommonHelper.Def.ILogger logger;
        /// <summary>
        /// The settings dialog while UserSetButton_Click or DisplayForm shows it, otherwise null.
        /// </summary>
        private EvritraConfigureForm ConfigureForm;
        /// <summary>
        /// Started at the end of startup; each tick re-requests user info, and because every
        /// claimed server reply resets BefortLoginDateTime, these ticks keep the idle clock fresh
        /// while replies arrive.
        /// </summary>
        private System.Timers.Timer SessionTimer;
        /// <summary>
        /// The mail of the window that opened last; mailitem_Open works on it.
        /// </summary>
        private Outlook.MailItem currentitem;
        /// <summary>
        /// Set when an open mail is answered or forwarded, and consumed by mailitem_Open of the
        /// response that opens next.
        /// </summary>
        private bool IsReply;
        /// <summary>
        /// Same role as IsReply for reply-all; mailitem_Open clears IsReply, IsReplyAll and
        /// IsForward together, so any one of them lets the next opened response through to the
        /// share-block insertion.
        /// </summary>
        private bool IsReplyAll;
        /// <summary>
        /// Same role as IsReply for forwards, consumed together with the other two flags by
        /// mailitem_Open.
        /// </summary>
        private bool IsForward;
        /// <summary>
        /// The progress list opened by AwaitButton_Click; its FormClosed handler nulls it, and
        /// UploadProgress and UploadOneFail update rows only while it is not null.
        /// </summary>
        private AttachmentListForm attachmentListForm;
        /// <summary>
        /// When true, a failed upload is not retried and a queued attachment is taken off the queue
        /// without being started.
        /// </summary>
        private bool cancleTask;
        /// <summary>
        /// Invoked directly, not through a control's Invoke, so DisplayForm runs synchronously on
        /// the caller's thread.
        /// </summary>
        private delegate void DisplayFormDelegate(EvritraConfigureForm form);
        /// <summary>
        /// Also invoked directly; SetForm therefore runs on whichever thread SetFormThread was
        /// started on.
        /// </summary>
        private delegate void SetFormDelegate(object obj);
        public static List<Form> AllForm = new List<Form>();
        /// <summary>
        /// Set during startup before the server configuration helpers run; static methods such as
        /// SetRibbonEnabled, AutoUploadAttachment and InitLDServerAPIProxy reach the logger and NS
        /// through it, so they must not run before startup assigns it.
        /// </summary>
        public static ThisAddIn CommonThisAddIn = null;
        public static Object lockobject = new Object();
        /// <summary>
        /// The last saved user row, or null when none is stored; null means the login request is
        /// not sent, the ribbons stay disabled and sends go out without the cloud path.
        /// </summary>
        public static DBHelper.Model.UserModel CurrentUserModel = null;
        /// <summary>
        /// True only after a successful login callback; cleared on a failed login and whenever the
        /// time since the last server reply reaches ChaoShiHours in Application_ItemSend or
        /// UserSetButton_Click.
        /// </summary>
        public static bool IsLogin = false;
        /// <summary>
        /// Assigned in SetLogAndSQLPath from the host Application.
        /// </summary>
        public static Outlook.Application CommonApplication = null;
        /// <summary>
        /// Deserialized by the account-info callback and set to null when that request fails;
        /// IsAccountAuthenticated is derived from it.
        /// </summary>
        public static BralaRa.Model.AccountJson CurrentAccountJson = null;
        /// <summary>
        /// Whether the account is authenticated; with no account info (its request failed) it
        /// counts as not authenticated.
        /// </summary>
        public static bool IsAccountAuthenticated { get { return CurrentAccountJson != null && CurrentAccountJson.Account_auth_status; } }
        /// <summary>
        /// Set by the user-info callback at login and on each session-timer tick; UploadAttachments
        /// uses it to fill the user action log and skips the log when it is null.
        /// </summary>
        public static BralaRa.Model.UserJson CurrentUserJson = null;
        /// <summary>
        /// Link configuration from the link-info callback; its "delivery_max_valid" entry supplies
        /// LinkValidDate.
        /// </summary>
        public static BralaRa.JsonModel.ConfigJson CurrentLinkJson = null;
        /// <summary>
        /// Server function list from its callback; a non-null value is pushed into an open settings
        /// dialog.
        /// </summary>
        public static ServerHelper.JsonModel.ServerFunsJson CurrentServerFunsJson = null;
        /// <summary>
        /// Default link validity in days as text; replaced by the first value of the
        /// "delivery_max_valid" entry and left as it was when the link-info request fails.
        /// </summary>
        public static string LinkValidDate = "90";
        /// <summary>
        /// Last advanced-settings row, loaded in startup before the certification, proxy and host
        /// helpers, which all dereference it.
        /// </summary>
        public static DBHelper.Model.AdvancedSettingModel CurrentAdvancedSettingsModel = null;
        /// <summary>
        /// Holds UploadLastMailTime, the lower bound for the inbox scan; InitDB loads it on a
        /// worker thread and inserts a fresh row when the table has none.
        /// </summary>
        public static DBHelper.Model.RecordMailModel CurrentRecordMailModel = null;
        /// <summary>
        /// Derived once in startup from the host's major version; only Outlook2010, Outlook2013 and
        /// Outlook2016 get the explorer ribbon enable and animation calls.
        /// </summary>
        public static MelbeNex.OutlookVersion CurrentOfficeVersion = MelbeNex.OutlookVersion.Unknown;
        public static Office.CommandBar CurrentEvritraExplorerCommandBar = null;
        /// <summary>
        /// Serializes the upload callbacks (completion, save, progress, fail, success) and the
        /// ThreadDic additions made by UploadAttachments.
        /// </summary>
        public static object lockobj = new object();
        /// <summary>
        /// Uploads the mails queued in AwaitAutoUploadMailList into the backup folder path passed
        /// to SaveToSkyDrive.
        /// </summary>
        public static AutoTransferMail autoTransferMail = new AutoTransferMail();
        public CommonHelper.Def.ILogger Logger
        {
            // The null-coalescing assignment creates the logger on the first read and returns the
            // same instance afterwards.
            get { return logger ?? (logger = LoggerManager.Instance.Create(LayerEnum.UI, GetType().ToString())); }
        }
        /// <summary>
        /// Filled in startup from the executing assembly version and compared as trimmed text
        /// against the server's VersionNum.
        /// </summary>
        public static string EvritraVersion = "";

        /// <summary>
        /// Mails with attachments waiting for automatic upload, added by Application_NewMailEx and
        /// by the inbox scan; AutoUploadAttachment replaces the list before each scan and logout
        /// clears it.
        /// </summary>
        public static List<Outlook._MailItem> AwaitAutoUploadMailList { get; set; } = new List<Outlook._MailItem>();

        /// <summary>
        /// Lazily takes Session from the host application on first read; the setter lets callers
        /// replace or reset the cached namespace.
        /// </summary>
        public Outlook.NameSpace NS
        {
            get {
                if (_NS == null)
                {
                    _NS = Globals.ThisAddIn.Application.Session;
                }
                return _NS;
               
            }
            set { _NS = value; }
        }

        public CustomTaskPane TaskPane
        {
            get { return taskPane; }
            set { taskPane = value; }
        }

        public UserControl TaskPaneControl
        {
            get { return taskPaneControl; }
            set { taskPaneControl = value; }
        }

        /// <summary>
        /// Reassigns the field from the singleton on each access instead of caching once.
        /// </summary>
        public SQLiteHelper SqlHelper { get { sqlHelper = SQLiteHelper.Instance; return sqlHelper; } }

        /// <summary>
        /// Lazy singleton access; the first read stores LDServerApi.Instance.
        /// </summary>
        public ILDServerApi ServerApi { get { if (serverApi == null) { serverApi = LDServerApi.Instance; } return serverApi; } }

        /// <summary>
        /// Created in startup, then shown with zero opacity and hidden again, so it has been shown
        /// once before SetForm fills it from a version reply.
        /// </summary>
        public static Forms.UpdataTipForm updataTipForm = null;
        /// <summary>
        /// Receives the overall upload percentage from UploadProgress whenever it is not null.
        /// </summary>
        public static Forms.RedPointForm destopfrom = null;
        public static Forms.RedPointForm redpointfrom = new Forms.RedPointForm();

        /// <summary>
        /// Raised by UploadOneSucess with the removed attachment entry as sender and null event
        /// args.
        /// </summary>
        public static event System.EventHandler FireToAttachmentListForm;
        /// <summary>
        /// Set to true when the server reports a version different from EvritraVersion.
        /// </summary>
        public static bool Visible = false;

        /// <summary>
        /// Runs on the BackgroundWorker started in startup, in parallel with the rest of startup.
        /// LastRecordMail sits outside the try, so an exception there ends the worker with an error
        /// result that nothing here reads.
        /// </summary>
        private void InitDB(object sender, DoWorkEventArgs e)
        {
            CurrentRecordMailModel = SqlHelper.LastRecordMail();
            try
            {
                if (CurrentRecordMailModel == null)
                {
                    // With no stored record, a new default record is created and inserted so later
                    // readers of CurrentRecordMailModel get an object.
                    CurrentRecordMailModel = new DBHelper.Model.RecordMailModel();
                    SqlHelper.InsertRecordMail(CurrentRecordMailModel);
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("SqlHelper.InsertRecordMail; Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 获取当前应该使用界面语言
        /// 先使用MSO的语言设置，如果无法获取，则使用CurrentThread的设置。(如果CurrentThread的设置也无法使用，则使用en)
        /// </summary>
        /// <returns></returns>
        public System.Globalization.CultureInfo GetLanguage()
        {
            // The UI language ID from Office language settings is turned into a culture; an
            // exception from the CultureInfo constructor is not caught here and propagates to the
            // caller.
            Microsoft.Office.Core.LanguageSettings ls = Globals.ThisAddIn.Application.LanguageSettings;
            //msoLanguageIDUI：当前软件界面语言。
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(ls[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI]);
            if (culture == null)
            {
                Logger.Debugs("MsoAppLanguageID.msoLanguageIDUI is null");
                culture = new System.Globalization.CultureInfo(ls[Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDExeMode]);
                if (culture == null)
                {
                    Logger.Debugs("MsoAppLanguageID.msoLanguageIDExeMode is null");
                    culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    if (culture == null)
                    {
                        Logger.Debugs("CurrentThread.CurrentUICulture is null");
                        culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                        if (culture == null)
                        {
                            Logger.Debugs("CurrentThread.CurrentCulture is null");
                            culture = new System.Globalization.CultureInfo("en");
                        }
                    }
                }
            }
            return culture;
        }

        /// <summary>
        /// Step order matters: the culture is set before any localized string is read,
        /// CommonThisAddIn is set before the static helpers that log through it, the tables are
        /// created before LastUser and LastAdvancedSetting read them, and the advanced settings are
        /// loaded before the certification, proxy and host helpers read them.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            try
            {
                Logger.Debugs("==============================================ThisAddIn_Startup");
                // 动态获取系统当前界面语言。
                System.Globalization.CultureInfo culture = GetLanguage();
                // Each culture assignment has its own try, so a failure on one of them does not
                // skip the other.
                try
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
                }
                catch (Exception ex)
                {
                }

                // 由于自动生成的代码未能指定默认的Resource区域，导致应用程序获取的读取区域为当前计算机的区域。
                BralaRa.Properties.Resources.Culture = culture;
                // Sets the shared language used by LanguageManager lookups, including the demo
                // file-filter text read next.
                LanguageManager.SetLanguage(culture);

                // The localized placeholder text; Application_ItemSend treats a FileFilter equal
                // to it as no filter.
                CommonConfigure.FileDemoStr = LanguageManager.GetString(LD_STRING_TABLE.IDS_FILE_DEMO);

                updataTipForm = new Forms.UpdataTipForm();
                CommonThisAddIn = this;
                // Default cloud folder; the login callback replaces it with the user's ShareFile
                // when that is not blank.
                ServerHelper.LDServerApi.ShareFolder = "/outlook_CloudAttachments";
                CurrentOfficeVersion = CreateOfficeVersion();
                // The server API receives the enum name of the detected version as text.
                ServerHelper.LDServerApi.OutlookVersion = CurrentOfficeVersion.ToString();
                SetLogAndSQLPath();
                try
                {
                    // The local cache folder is removed recursively at every start; if a file is
                    // in use, the failure is logged and startup continues.
                    if (Directory.Exists(ServerHelper.LDServerApi.CachePath))
                    {
                        Directory.Delete(ServerHelper.LDServerApi.CachePath, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Debugs("ThisAddIn_Startup 资源被占用\u3000Ex...");
                    Logger.Debugs(ex);
                }
                try
                {
                    // A failure to read the assembly version leaves EvritraVersion empty, which
                    // then differs from any non-empty server version.
                    EvritraVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    Logger.Debugs("Application_MAPILogonComplete " + EvritraVersion);
                }
                catch (Exception ex)
                {
                    Logger.Debugs("Application_MAPILogonComplete Exception  " + EvritraVersion);
                    Logger.Debugs(ex);
                }
                Logger.Debugs("Application_MAPILogonComplete 1 = " + EvritraVersion);

                Logger.Debugs("ThisAddIn_Startup Begin : OutLook Start Up");
                Logger.Debugs("ThisAddIn_Startup Run : Enter SetLogAndSQLPath()");
                Logger.Debugs("ThisAddIn_Startup Run : 查询数据库中的最后一条用户信息作为当前用户（按照最后登录的时间）");
                // Per the log text, the user with the latest login time becomes the current user.
                CurrentUserModel = SqlHelper.LastUser();
                CurrentAdvancedSettingsModel = SqlHelper.LastAdvancedSetting();

                // 创建一个线程，用来操作sqlHelper
                BackgroundWorker bgw = new BackgroundWorker();
                bgw.DoWork += new DoWorkEventHandler(InitDB);
                bgw.RunWorkerAsync();

                // Called without its own try here; the method itself catches and logs.
                InitLDServerAPICertification();

                try
                {
                    Logger.Debugs("ThisAddIn.InitLDServerAPIProxy(); Begin...");
                    // Proxy setup has no internal try, so its exceptions are caught here and
                    // startup continues with the host address.
                    InitLDServerAPIProxy();
                    Logger.Debugs("ThisAddIn.InitLDServerAPIProxy(); End...");
                }
                catch (Exception ex)
                {
                    Logger.Debugs("ThisAddIn.InitLDServerAPIProxy(); Ex...");
                    Logger.Debugs(ex);
                }

                try
                {
                    Logger.Debugs("ThisAddIn.InitLDServerAPIHostAddress(); Begin...");
                    InitLDServerAPIHostAddress();
                    Logger.Debugs("ThisAddIn.InitLDServerAPIHostAddress(); End...");
                }
                catch (Exception ex)
                {
                    Logger.Debugs("ThisAddIn.InitLDServerAPIHostAddress(); Ex...");
                    Logger.Debugs(ex);
                }


                // The ribbons are disabled in both branches; only a successful login callback
                // enables them.
                if (CurrentUserModel == null)
                {
                    Logger.Debugs("ThisAddIn_Startup Run : 当前用户为空，设置登录标记为false，设置Ribbon的等待按钮和保存上传按钮不能用");
                    IsLogin = false;
                    SetRibbonEnabled(false);
                }
                else//当前用户不为空
                {
                    SetRibbonEnabled(false);
                    Logger.Debugs("ThisAddIn_Startup Run : 当前用户不为空，开始验证云盘的账号 ");
                    Logger.Debugs("ThisAddIn_Startup Run : 当前用户不为空，开始验证云盘的账号，添加LoginCompleteEvent，发送Login请求 ");
                    // The handler is attached before the request is sent so the reply cannot
                    // arrive unobserved; the handler detaches itself once it claims a MainPage
                    // reply.
                    ServerApi.BeginGetLoginCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
                    // The stored credentials and the local value from GetMacAddr go with the login
                    // request.
                    ServerApi.SendLogin(CurrentUserModel.UserName, CurrentUserModel.PassWord, PageCode.MainPage, GetMacAddr());
                }
                Logger.Debugs("ThisAddIn_Startup Run : Enter AddEvent()");
                AddEvent();

                // System.Timers.Timer raises Elapsed on a thread-pool thread and, by default,
                // repeats; 15 * 60 * 1000 ms = 900000 ms, one tick every 15 minutes.
                SessionTimer = new System.Timers.Timer();
                SessionTimer.Elapsed += new System.Timers.ElapsedEventHandler(SessionTimer_Elapsed);
                SessionTimer.Interval = 15 * 60 * 1000;
                Logger.Debugs("Session Timer Start");
                SessionTimer.Start();
                Logger.Debugs("ThisAddIn_Startup End : OutLook Start Up");

                #region 启动Outlook组件初始化完成 事件
                try
                {
                    // The update tip form is shown once invisibly and then hidden, so later calls
                    // work on a form that has already been shown.
                    updataTipForm.Opacity = 0;
                    updataTipForm.Show();
                    updataTipForm.Visible = false;
                    Logger.Debugs("Application_MAPILogonComplete Begin : Outlook组件初始化完成");

                    //弹出只有当首次第一次登陆时才弹出此窗口
                    TipModel tipForm1 = SqlHelper.FindTipModel("FirstTipForm");
                    Logger.Debugs("Application_MAPILogonComplete Run : 读取数据库中的提示信息 ");
                    // With no saved user, the settings dialog is offered. The delegate call is
                    // synchronous, so startup waits 1.2 s and then blocks in the modal dialog
                    // until the user closes it.
                    if (CurrentUserModel == null)
                    {
                        Logger.Debugs("Application_MAPILogonComplete Run : 当前用户为空， 判断提示信息的NextNoTip = false，弹出提示信息对话框");
                        EvritraConfigureForm configureform = new EvritraConfigureForm();
                        DisplayFormDelegate configureformd = new DisplayFormDelegate(DisplayForm);
                        configureformd(configureform);
                      
                    }
                    else
                    {
                        Logger.Debugs("Application_MAPILogonComplete Run : 当前用户不为空， 查看当前云盘的账号是否登录");
                        // IsLogin here reflects only a login callback that has already run by this
                        // point.
                        if (IsLogin)//登录成功
                        {
                            Logger.Debugs("Application_MAPILogonComplete Run : 当前用户不为空， 云盘的账号未登录，判断提示信息的NextNoTip");
                            if (tipForm1.NextNoTip)
                            {
                                Logger.Debugs("Application_MAPILogonComplete Run : 当前用户不为空， 云盘的账号未登录，判断提示信息的NextNoTip = true，不弹出提示信息对话框");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Debugs("Application_MAPILogonComplete Ex ...");
                    Logger.Debugs(ex);
                }
                #endregion

            }
            catch (Exception ex)
            {
                Logger.Debugs("ThisAddIn_Startup Ex...");
                Logger.Debugs(ex);
            }
        }

        /**
         * 获取物理MAC硬件地址
         * 
         */
        internal string GetMacAddr()
        {
            // Reads the mac_addr value from a fixed subkey under HKEY_LOCAL_MACHINE; a missing key
            // gives an empty string, and a value that is not a string gives null through the as
            // cast.
            string macAddress = "";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lenovocfg", false);
            if (key != null)
            {
                macAddress = key.GetValue("mac_addr", "") as string;
                key.Close();
            }
            return macAddress;
        }

        /// <summary>
        /// Runs on a timer thread. A new handler is attached on every tick, and the callback
        /// detaches one after claiming a MainPage reply, so each tick pairs one subscription with
        /// one reply.
        /// </summary>
        private void SessionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                Logger.Debugs("SessionTimer_Elapsed Begin...");
                ServerApi.BeginGetUserInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                ServerApi.SendGetUserInfo(PageCode.MainPage);
                Logger.Debugs("SessionTimer_Elapsed End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SessionTimer_Elapsed EX...");
                Logger.Debugs(ex);
            }
        }

        #region 关闭Outlook组件 事件
        /// <summary>
        /// Removing with new delegate instances works because delegates compare equal when target
        /// and method match; stopping SessionTimer ends the periodic user-info requests.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            try
            {
                ServerApi.BeginGetLoginCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
                serverApi.BeginGetAccountInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetAccountInfoCompleteEvent);
                ServerApi.BeginGetUserInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                ServerApi.BeginGetVersionCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetVersionCompleteEvent);
                SessionTimer.Stop();
            }
            catch (Exception ex)
            {
                Logger.Debugs("ThisAddIn_Shutdown Ex...");
                Logger.Debugs(ex);
            }

        }
        #endregion


        #region Ser事件回调
        /// <summary>
        /// A reply already marked Handle is ignored. A MainPage reply is claimed by setting Handle,
        /// the handler detaches, and the idle clock is reset; replies for any other page are left
        /// to their own handlers.
        /// </summary>
        internal void ServerApi_BeginGetLoginCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Begin : 接收LoginCompleteEvent");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent End : LoginCompleteEvent事件已经处理过");
                    return;
                }

                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    // BefortLoginDateTime is the idle clock that Application_ItemSend and
                    // UserSetButton_Click compare against ChaoShiHours.
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Run : 删除LoginCompleteEvent");
                    ServerApi.BeginGetLoginCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLoginCompleteEvent);
                }
                else
                {
                    return;
                }

                // CurrentUserModel is dereferenced without a check; startup only subscribes this
                // handler when a saved user exists. IsLastLoginStatus is set before the result is
                // examined, so it is true after a failed login as well.
                CurrentUserModel.IsLastLoginStatus = true;
                if (e.Data == ErrorCode.Success)//登录成功
                {
                    #region 用户登录成功

                    Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Run : 当前用户不为空，云盘的账号登录成功，设置登录标记为false，设置Ribbon的等待按钮和保存上传按钮可以使用，更新当前用户的最后登录时间到数据库中");
                    //更改登录状态为成功
                    IsLogin = true;
                    //判断用户是否设置同步空间
                    if (CurrentUserModel.ShareFile == null || CurrentUserModel.ShareFile.Trim() == "")
                    {
                        ServerHelper.LDServerApi.ShareFolder = "/outlook_CloudAttachments";
                    }
                    else
                    {
                        ServerHelper.LDServerApi.ShareFolder = CurrentUserModel.ShareFile;
                    }
                    SetRibbonEnabled(IsLogin);
                    //更新数据的登录时间
                    CurrentUserModel.LastLoginTime = DateTime.Now;
                    // Persists the new LastLoginTime, which makes this user the one LastUser
                    // returns next time.
                    SqlHelper.Updata(CurrentUserModel);

                    // The four handlers are attached before their requests are sent; each detaches
                    // after claiming its own MainPage reply.
                    ServerApi.BeginGetAccountInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetAccountInfoCompleteEvent);
                    ServerApi.BeginGetUserInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                    ServerApi.BeginGetLinkInfoCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLinkInfoCompleteEvent);
                    ServerApi.BeginGetServerFunsCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetServerFunsCompleteEvent);
                    Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Run : 当前用户不为空，云盘的账号登录成功，发送 AccountInfo请求，UserInfo请求");
                    ServerApi.SendGetAccountInfo(PageCode.MainPage);
                    ServerApi.SendGetUserInfo(PageCode.MainPage);
                    ServerApi.SendGetLinkInfo(PageCode.MainPage);
                    ServerApi.SendGetServerFuns(PageCode.MainPage);
                    
                    Logger.Debugs("===========================================================================begin auto upload attachment");
                    // The inbox scan runs on a new thread; AutoUploadAttachment checks IsLogin and
                    // the user's settings again before doing anything.
                    Thread thread = new Thread(new ThreadStart(AutoUploadAttachment));
                    thread.Start();
                    // 登录时获取最新版本
                    try
                    {
                        // The version handler is attached before the file work below, so if
                        // reading VersionUrl.xml throws, the handler stays attached but no version
                        // request is sent.
                        ServerApi.BeginGetVersionCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetVersionCompleteEvent);
                        XmlDocument xd = new XmlDocument();
                        // VersionUrl.xml is read from the user's application data folder; its
                        // first three child nodes are used by position: 0 server address, 1
                        // relative update path, 2 application base folder.
                        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "Evritra" + "\\" + "EvritraData") + "\\" + "VersionUrl.xml";
                        // Collapses doubled backslashes that the string concatenation could
                        // produce.
                        path = path.Replace("\\\\", "\\");
                        Logger.Debugs("VersionUrl.xml Path = "+ path);
                        xd.Load(path);
                        XmlNode xn1 = xd.SelectSingleNode("VersionUrl");
                        // HOST ends with "/" after InitLDServerAPIHostAddress, so removing the
                        // last character gives the base without the slash; an empty HOST makes
                        // Remove throw and lands in the catch.
                        string url = ServerHelper.LDServerApi.HOST.
                        Remove(ServerHelper.LDServerApi.HOST.Count() - 1);
                        CommonConfigure.UpdataREPath = xn1.ChildNodes[1].InnerText;
                        // The update URL is the slash-less base followed by the relative path read
                        // from child 1.
                        CommonConfigure.UpdateDownURL = url + CommonConfigure.UpdataREPath;
                        xn1.FirstChild.InnerText = url;

                        String userFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Evritra\\EvritraData");
                        DirectoryInfo nameDir = new DirectoryInfo(userFolder);
                        // DirectoryInfo.Create does nothing when the folder already exists.
                        nameDir.Create();
                        xn1.ChildNodes[0].InnerText = CurrentAdvancedSettingsModel.ServerAddress;
                        xn1.ChildNodes[2].InnerText = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                        string aimPath = userFolder + "\\" + "VersionUrl.xml";
                        // The updated values are written back so the file reflects the current
                        // server address and install folder.
                        xd.Save(aimPath);
                        
                        Logger.Debugs("获取更新服务器地址 ：....................... " + CommonConfigure.UpdateDownURL);

                        ServerApi.SendGetVersion(CommonConfigure.UpdateDownURL, PageCode.MainPage);
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("Application_MAPILogonComplete Ex...");
                        Logger.Debugs(ex);
                    }
                    #endregion
                }
                else
                {
                    #region 用户登录失败
                    // On failure the add-in is logged out locally, the ribbons are disabled, and
                    // the auto-upload queue and its threads are cleared.
                    Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Run : 当前用户不为空，云盘的账号登录失败，设置登录标记为false，设置Ribbon的等待按钮和保存上传按钮不能用");
                    IsLogin = false;
                    if (CurrentUserModel.ShareFile == null || CurrentUserModel.ShareFile.Trim() == "")
                    {
                        ServerHelper.LDServerApi.ShareFolder = "/outlook_CloudAttachments";
                    }
                    else
                    {
                        ServerHelper.LDServerApi.ShareFolder = CurrentUserModel.ShareFile;
                    }
                    SetRibbonEnabled(IsLogin);

                    //退出用户处理自动上传队列
                    LogoutUserClearAutoUploadList();
        
                    #endregion
                }
                // An open settings dialog is refreshed only after a successful login.
                if (IsLogin && ConfigureForm != null)
                {
                    ConfigureForm.AsyncInitConfigureForm(CurrentUserModel);
                }
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent End : 接收LoginCompleteEvent");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetLoginCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Same claim pattern as the login callback. On success the AppData string is deserialized;
        /// on failure the cached function list becomes null, and only a non-null list is pushed to
        /// an open settings dialog.
        /// </summary>
        private void ServerApi_BeginGetServerFunsCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Begin : 接收SendGetUserInfo");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent End : SendGetUserInfo已经处理过");
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetServerFunsCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetServerFunsCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)//读取UserInfo信息成功
                {

                    Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Run : 读取UserInfo信息成功，此时提前打开用户设置窗口，显示Null");
                    string jsonStr = e.AppData as string;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    CurrentServerFunsJson = serializer.Deserialize<ServerHelper.JsonModel.ServerFunsJson>(jsonStr);
                }
                else//读取UserInfo信息失败
                {
                    Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Run : 读取UserInfo信息失败");
                    CurrentServerFunsJson = null;
                }
                if (CurrentServerFunsJson != null && ConfigureForm != null)
                {
                    ConfigureForm.AsyncInitServerFuns();
                }
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent End : 接收SendGetUserInfo");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetServerFunsCompleteEvent Ex...");
                Logger.Debugs(ex);
            }

        }


        /// <summary>
        /// Same claim pattern. On success the configuration list is scanned for
        /// "delivery_max_valid"; on failure only CurrentLinkJson is cleared, so LinkValidDate keeps
        /// its previous value.
        /// </summary>
        private void ServerApi_BeginGetLinkInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Begin : 接收SendGetUserInfo");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent End : SendGetLinkInfo已经处理过");
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetLinkInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetLinkInfoCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)//读取LinkInfo信息成功
                {

                    Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Run : 读取LinkInfo信息成功");
                    string jsonStr = e.AppData as string;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    CurrentLinkJson = serializer.Deserialize<BralaRa.JsonModel.ConfigJson>(jsonStr);
                    if (CurrentLinkJson != null)
                    {
                        // Each matching entry overwrites LinkValidDate with its first value; an
                        // entry with no values throws IndexOutOfRange, which the outer catch logs,
                        // and the dialog update is then skipped.
                        foreach (JsonModel.ServerInfoJson jsonModel in CurrentLinkJson.Content)
                        {
                            if (jsonModel.Name.Equals("delivery_max_valid"))
                            {
                                LinkValidDate = jsonModel.Values[0];
                            }
                        }
                    }

                }
                else//读取LinkInfo信息失败
                {
                    Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Run : 读取LinkInfo信息失败");
                    CurrentLinkJson = null;
                }
                // A non-empty validity reaches the open settings dialog whether or not this
                // request succeeded.
                if (LinkValidDate != "")
                {
                    if (ConfigureForm != null)
                    {
                        ConfigureForm.LinkValidDate=LinkValidDate;
                    }
                }
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent End : 接收SendGetLinkInfo");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetLinkInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }

        }

        /// <summary>
        /// Same claim pattern. A failed request sets CurrentAccountJson to null, which makes
        /// IsAccountAuthenticated false for later uploads and link choices.
        /// </summary>
        private void ServerApi_BeginGetAccountInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Begin : 接收SendGetAccountInfo");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent End : SendGetAccountInfo已经处理过");
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetAccountInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetAccountInfoCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)//读取Account信息成功
                {

                    Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Run : 读取Account信息成功，此时提前打开用户设置窗口，显示Null");
                    string jsonStr = e.AppData as string;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    CurrentAccountJson = serializer.Deserialize<BralaRa.Model.AccountJson>(jsonStr);
                }
                else//读取Account信息失败
                {
                    Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Run : 读取Account信息失败");
                    CurrentAccountJson = null;
                }
                if (CurrentAccountJson != null && ConfigureForm != null)
                {
                    ConfigureForm.AsyncInitAccountGroup(CurrentAccountJson);
                }
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent End : 接收SendGetAccountInfo");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }

        }

        /// <summary>
        /// Same claim pattern. This handler serves both the login-time request and each
        /// session-timer request; a failure clears CurrentUserJson, which suppresses the user
        /// action log in UploadAttachments.
        /// </summary>
        private void ServerApi_BeginGetUserInfoCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Begin : 接收SendGetUserInfo");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent End : SendGetUserInfo已经处理过");
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetUserInfoCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetUserInfoCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)//读取UserInfo信息成功
                {

                    Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Run : 读取UserInfo信息成功，此时提前打开用户设置窗口，显示Null");
                    string jsonStr = e.AppData as string;
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    CurrentUserJson = serializer.Deserialize<BralaRa.Model.UserJson>(jsonStr);
                }
                else//读取UserInfo信息失败
                {
                    Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Run : 读取UserInfo信息失败");
                    CurrentUserJson = null;
                }
                if (CurrentUserJson != null && ConfigureForm != null)
                {
                    ConfigureForm.AsyncInitUserGroup(CurrentUserJson);
                }
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent End : 接收SendGetUserInfo");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetUserInfoCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        /// <summary>
        /// Waits 1.2 s, then shows the settings dialog modally on the calling thread, as ConfigureForm
        /// while it is open.
        /// </summary>
        private void DisplayForm(EvritraConfigureForm form)
        {
            Thread.Sleep(1200);
            // ConfigureForm is set before the dialog opens so server callbacks that arrive while
            // it is shown can update it; it is cleared once ShowDialog returns.
            ConfigureForm = form;
            form.InitConfigureForm(CurrentUserModel);
            form.ShowDialog();
            ConfigureForm = null;
        }

        #region Application相关事件

        /// <summary>
        /// Wires the Outlook events. Quit goes through ApplicationEvents_11_Event, because
        /// _Application has a Quit method of the same name.
        /// </summary>
        private void AddEvent()
        {
            try
            {
                Logger.Debugs("AddEvent Begin...");
                // Handlers for sending, new mail, MAPI logon completion, quit and new inspector
                // windows are attached in order; an exception on any of them skips the rest and is
                // logged.
                Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(Application_ItemSend);
                Application.NewMailEx += new Outlook.ApplicationEvents_11_NewMailExEventHandler(Application_NewMailEx);
                Application.MAPILogonComplete += new Outlook.ApplicationEvents_11_MAPILogonCompleteEventHandler(Application_MAPILogonComplete);
                ((Outlook.ApplicationEvents_11_Event)Application).Quit += new Outlook.ApplicationEvents_11_QuitEventHandler(applicaitonevent_Quit);
                Application.Inspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(Inspectors_NewInspector);
                Logger.Debugs("AddEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AddEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// A mail window is opening. Its mail becomes currentitem before its Open event, and its
        /// Reply, ReplyAll and Forward events mark the response mail.
        /// </summary>
        private void Inspectors_NewInspector(Outlook.Inspector Inspector)
        {
            try
            {
                Logger.Debugs("Inspectors_NewInspector Begin...");
                // Inspectors for non-mail items give null through the as cast and get no handlers.
                Outlook.MailItem mailitem = Inspector.CurrentItem as Outlook.MailItem;
                if (mailitem != null)
                {
                    currentitem = mailitem;
                    mailitem.Open += new Outlook.ItemEvents_10_OpenEventHandler(mailitem_Open);
                    // _MailItem has Reply, ReplyAll and Forward methods too, so the events are
                    // reached through ItemEvents_10_Event.
                    ((Outlook.ItemEvents_10_Event)mailitem).Reply += new Outlook.ItemEvents_10_ReplyEventHandler(mailitem_Reply);
                    ((Outlook.ItemEvents_10_Event)mailitem).ReplyAll += new Outlook.ItemEvents_10_ReplyAllEventHandler(mailitem_ReplyAll);
                    ((Outlook.ItemEvents_10_Event)mailitem).Forward += new Outlook.ItemEvents_10_ForwardEventHandler(mailitem_Forward);
                }
                Logger.Debugs("Inspectors_NewInspector End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("Inspectors_NewInspector Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// At logon, if the previous quit saved pending cloud mails, the user is asked whether to
        /// reopen them; the flag is cleared and stored whatever the answer, so the question is
        /// asked once per such quit.
        /// </summary>
        private void Application_MAPILogonComplete()
        {
            try
            {
                RecordDraftBoxModel recordDraftBoxModel = SqlHelper.LastRecordDraftBox();
                if (recordDraftBoxModel != null && recordDraftBoxModel.IsTipDraftBox)
                {
                    DialogResult dialogResult = MessageBox.Show("您有未发送并含有大附件的邮件,是否重新打开发送?", CommonConfigure.EvritraStr, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dialogResult == DialogResult.Yes)
                    {
                        GetDraftBoxMail();
                    }
                    recordDraftBoxModel.IsTipDraftBox = false;
                    SqlHelper.UpdataRecordDraftBox(recordDraftBoxModel);
                }
                Logger.Debugs("Application_MAPILogonComplete End : Outlook组件初始化完成");
            }
            catch (Exception ex)
            {
                Logger.Debugs("Application_MAPILogonComplete Ex...");
                Logger.Debugs(ex);
            }
        }

        #region 检查更新
        /// <summary>
        /// Same claim pattern. On success, any trimmed VersionNum that differs from EvritraVersion,
        /// older or newer, marks the ribbon, sets Visible and opens the update tip on a new thread.
        /// </summary>
        private void ServerApi_BeginGetVersionCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetVersionCompleteEvent Begin...");
                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetAccountInfoCompleteEvent End : SendGetAccountInfo已经处理过");
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetVersionCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetVersionCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)//读取版本信息成功
                {

                    JavaScriptSerializer js = new JavaScriptSerializer();
                    JsonModel.VersionJson versionJson = js.Deserialize<JsonModel.VersionJson>(e.AppData as string);
                    Logger.Debugs("获取更新服务器地址返回内容 ：....................... " + e.AppData);
                    if (!versionJson.VersionNum.Trim().Equals(EvritraVersion.Trim()))
                    {
                        Globals.Ribbons.EvritraExplorerRibbon.TipUpdataEvritra(true);
                        Visible = true;
                        // The version data is passed as the thread argument; SetFormThread calls
                        // SetForm directly, so the form work happens on this new thread.
                        Thread showform = new Thread(new ParameterizedThreadStart(SetFormThread));
                        showform.Start(versionJson);
                    }
                }
                Logger.Debugs("ServerApi_BeginGetVersionCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetVersionCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Invokes the delegate synchronously on the current thread.
        /// </summary>
        private void SetFormThread(object obj)
        {
            SetFormDelegate updataFrom = new SetFormDelegate(SetForm);
            updataFrom(obj);
        }

        /// <summary>
        /// A non-VersionJson argument becomes null through the as cast and is passed on to
        /// InitUpdataTipFormAndShow.
        /// </summary>
        private void SetForm(object obj)
        {

            try
            {
                Logger.Debugs("SetForm Begin...");
                JsonModel.VersionJson versionJson = obj as JsonModel.VersionJson;
                updataTipForm.InitUpdataTipFormAndShow(versionJson);
                Logger.Debugs("SetForm End...");

            }
            catch (Exception ex)
            {
                Logger.Debugs("SetForm Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        /// <summary>
        /// Reopens drafts saved at the last quit. A draft matches a stored row when its subject
        /// (null taken as "") and CreationTime both equal the row's; it is displayed once per
        /// matching row.
        /// </summary>
        public void GetDraftBoxMail()
        {
            try
            {
                Logger.Debugs("GetDraftBoxMail Begin...");
                List<DraftBoxMailModel> draftBoxMailModelList = SqlHelper.AllDraftBoxMail();
                if (draftBoxMailModelList == null || draftBoxMailModelList.Count == 0)
                {
                    return;
                }
                Microsoft.Office.Interop.Outlook.Folder drafts = CommonThisAddIn.NS.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDrafts) as Microsoft.Office.Interop.Outlook.Folder;
                foreach (var item in drafts.Items)
                {
                    Outlook._MailItem mailItem = item as Outlook._MailItem;
                    if (mailItem != null)
                    {
                        foreach (DraftBoxMailModel draftBoxMailModel in draftBoxMailModelList)
                        {
                            string mailSubject = mailItem.Subject == null ? "" : mailItem.Subject;
                            if (mailSubject == draftBoxMailModel.MailSubject && mailItem.CreationTime == draftBoxMailModel.MailCreateTime)
                            {
                                mailItem.Display(Type.Missing);
                            }
                        }
                    }
                }

                Logger.Debugs("GetDraftBoxMail End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("GetDraftBoxMail Ex...");
                Logger.Debugs(ex);
            }

        }

        #region 写邮件事件

        void mailitem_Unload()
        {
        }

        private void mailevent_Read()
        {
        }

        void mailitem_PropertyChange(string Name)
        {
        }

        void mailitem_Write(ref bool Cancel)
        {
        }

        void mailitem_CustomPropertyChange(string Name)
        {
        }

        void mailitem_BeforeRead()
        {
        }

        void mailitem_BeforeCheckNames(ref bool Cancel)
        {
        }
        void mailitem_Read()
        {
        }

        /// <summary>
        /// Only sets the flag; Cancel is left unchanged, so the reply goes ahead and mailitem_Open
        /// of the response reads the flag.
        /// </summary>
        void mailitem_Reply(object Response, ref bool Cancel)
        {
            try
            {
                Logger.Debugs("mailitem_Reply Begin...");
                IsReply = true;
                Logger.Debugs("mailitem_Reply End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("mailitem_Reply Ex...");
                Logger.Debugs(ex);
            }
        }

        void mailitem_ReplyAll(object Response, ref bool Cancel)
        {
            try
            {
                Logger.Debugs("mailitem_ReplyAll Begin...");
                IsReplyAll = true;
                Logger.Debugs("mailitem_ReplyAll End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("mailitem_ReplyAll Ex...");
                Logger.Debugs(ex);
            }
        }

        void mailitem_Forward(object Forward, ref bool Cancel)
        {
            try
            {
                Logger.Debugs("mailitem_Forward Begin...");
                IsForward = true;
                Logger.Debugs("mailitem_Forward End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("mailitem_Forward Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Works on currentitem, the mail of the most recently opened window, not on the event's
        /// sender. Mails in Drafts, Deleted Items or Sent Items are left untouched. Otherwise the
        /// share block is inserted only for a reply, reply-all or forward, or for a mail that looks
        /// like a new composition.
        /// </summary>
        void mailitem_Open(ref bool Cancel)
        {
            try
            {
                Logger.Debugs("mailitem_Open Begin...");
                Microsoft.Office.Interop.Outlook.MailItem mailitem = currentitem;
                Microsoft.Office.Interop.Outlook.Inspector inspector = mailitem.GetInspector;

                if (mailitem == null)
                {
                    Logger.Debugs("mailitem_Open : mailitem == null");
                    return;
                }

                // 判断是否是草稿箱、已删除或已发送的邮件
                Microsoft.Office.Interop.Outlook.Folder drafts = CommonThisAddIn.NS.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDrafts) as Microsoft.Office.Interop.Outlook.Folder;
                Microsoft.Office.Interop.Outlook.Folder deletedItems = CommonThisAddIn.NS.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems) as Microsoft.Office.Interop.Outlook.Folder;
                Microsoft.Office.Interop.Outlook.Folder Sent = CommonThisAddIn.NS.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderSentMail) as Microsoft.Office.Interop.Outlook.Folder;
                Microsoft.Office.Interop.Outlook.Folder parentFolder = mailitem.Parent as Microsoft.Office.Interop.Outlook.Folder;
                // Folders are compared by EntryID; a mail whose Parent is not a Folder skips this
                // check.
                if ((parentFolder != null && parentFolder.EntryID == drafts.EntryID) || (parentFolder != null && parentFolder.EntryID == deletedItems.EntryID)
                   || (parentFolder != null && parentFolder.EntryID == Sent.EntryID))
                {
                    // 如果是这些文件夹中的邮件，不做任何处理
                    return;
                }

                if (mailitem.Body != null && (!mailitem.Body.ToString().Trim().Equals("")))
                {
                    if (mailitem.Subject != null)
                    {
                        // A set flag means this open belongs to a response started from another
                        // mail; all three flags are cleared and the mail goes on to insertion.
                        if (IsReply || IsReplyAll || IsForward)
                        {
                            IsReply = false;
                            IsReplyAll = false;
                            IsForward = false;
                            Logger.Debugs("mailitem_Open : IsReply || IsReplyAll || IsForward");
                        }
                        else
                        {
                            // Returns unless the subject has a forward prefix with no To, or a
                            // reply prefix with no sender address. Example: subject "FW: report"
                            // with To null makes the first part false, so the block is inserted;
                            // subject "Hello" returns whatever To holds.
                            if ((!(mailitem.Subject.Contains("FW:") || mailitem.Subject.Contains("转发: ")) || mailitem.To != null) &&
                            (!(mailitem.Subject.Contains("RE:") || mailitem.Subject.Contains("答复: ")) || mailitem.SenderEmailAddress != null))
                            {
                                Logger.Debugs("mailitem_Open : return");
                                Logger.Debugs("mailitem_Open : return : IsReply :" + IsReply.ToString()
                                    + "   IsReplyAll : " + IsReplyAll.ToString() + "  IsForward :" + IsForward.ToString());
                                return;
                            }
                        }
                    }
                    else
                    {
                        // With a null subject, or with an empty body, only a mail without To gets
                        // the share block.
                        if (mailitem.To != null)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    if (mailitem.To != null)
                    {
                        return;
                    }
                }

                Logger.Debugs("xianshi");
                // The two empty paragraphs come first, then NewShareHtml formatted with
                // "id='EvritraDiv'>" as its first argument.
                string addHTML = string.Format("<p class=MsoNormal><span lang=EN-US><o:p>&nbsp;</o:p></span></p><p class=MsoNormal><span lang=EN-US style='height:0px;'><o:p>&nbsp;</o:p></span></p>" + CommonConfigure.NewShareHtml, "id='EvritraDiv'>");
                string bodyTag = "<body";
                // The block goes right after the ">" that closes the first "<div" following
                // "<body". Example: "<body lang=EN><div class=A><p>x" puts it between "<div
                // class=A>" and "<p>x".
                int bodyIndex = mailitem.HTMLBody.IndexOf(bodyTag);
                string divTag = "<div";
                int divIndex = mailitem.HTMLBody.IndexOf(divTag, bodyIndex + bodyTag.Length);
                string tmpDivTag = ">";
                int divHeaderEndIndex = mailitem.HTMLBody.IndexOf(tmpDivTag, divIndex + divTag.Length);
                mailitem.HTMLBody = mailitem.HTMLBody.Insert(divHeaderEndIndex + tmpDivTag.Length, addHTML);
                Logger.Debugs("mailitem_Open End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("mailitem_Open Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        /// <summary>
        /// Only when logged in with both AttachmentType and AutoTransfer enabled; the whole
        /// EntryIDCollection string is passed to GetItemFromID, and a failure there is logged.
        /// </summary>
        private void Application_NewMailEx(string EntryIDCollection)
        {
            try
            {
                Logger.Debugs("Application_NewMailEx Begin...");

                if (IsLogin && CurrentUserModel.AttachmentType && CurrentUserModel.AutoTransfer)
                {
                    Outlook.MailItem mailitem = NS.GetItemFromID(EntryIDCollection, Type.Missing) as Outlook.MailItem;
                    // Non-mail items and mails without attachments are not queued.
                    if(mailitem != null && mailitem.Attachments.Count > 0 )
                    {
                        AwaitAutoUploadMailList.Add(mailitem);
                        autoTransferMail.SaveToSkyDrive("/outlookMailBackupFolder");
                    }

                }
                Logger.Debugs("Application_NewMailEx End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("Application_NewMailEx Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 发送邮件时，筛选需要上传到云盘的附件，取消本次发送并开启线程上传附件
        /// </summary>
        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            try
            {
                Outlook.MailItem mailitem = Item as Outlook.MailItem;
                if (mailitem == null)
                {
                    return;
                }
                // A mail still uploading files chosen from local disk asks first: Cancel stops the
                // send, OK cancels that upload task, drops its record and continues with the
                // normal checks below.
                Model.MailSavePath mailSavePath = Model.MailSavePathManager.Instance.FindMailSavePathByMailItemObj(mailitem);
                if (mailSavePath != null && !mailSavePath.UploadComplete)
                {
                    DialogResult uploadingResult = MessageBox.Show("邮件正在通过 从本地选择 的方式上传文件！\r\n确定：发送邮件；\r\n取消：中止发送操作；", CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel);
                    if (uploadingResult == DialogResult.Cancel)
                    {
                        Cancel = true;
                        return;
                    }
                    if (mailSavePath.CancleTask != null)
                    {
                        mailSavePath.CancleTask();
                    }
                    Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                }
                string mailItemName = mailitem.Subject;
                Logger.Debugs("Application_ItemSend Begin : MailItem发送邮件名称 ： " + mailItemName);

                //是否超时
                TimeSpan ts = DateTime.Now - CommonConfigure.BefortLoginDateTime;
                if (ts.TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    IsLogin = false;
                }
                // Every early return in this method also drops the mail's MailSavePath record.
                if (CurrentUserModel == null || !IsLogin)
                {
                    Logger.Debugs("Application_ItemSend Run : 当前用户没有登录，直接发送邮件，不使用云盘");
                    Logger.Debugs("Application_ItemSend End : MailItem发送邮件名称 ： " + mailItemName);
                    Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                    return;
                }
                if (!CurrentUserModel.AttachmentType)
                {
                    Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                    return;
                }

                string tipPictureName = "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg";
                // invalidCount counts attachments that stay ordinary attachments; the rest get
                // Position 2 as the upload marker that CheckAttachments and BeginUpLoadAttachment
                // read.
                int invalidCount = 0;
                List<string> internalFileNames = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);
                // Outlook attachment indexes start at 1, so the loop runs from Count down to 1.
                for (int i = mailitem.Attachments.Count; i > 0; i--)
                {
                    Outlook.Attachment att = mailitem.Attachments[i];
                    // Empty attachments are never uploaded.
                    if (att.Size == 0)
                    {
                        invalidCount++;
                        continue;
                    }
                    bool isInvalid = false;
                    foreach (string internalName in internalFileNames.DefaultIfEmpty(""))
                    {
                        // Parts the add-in put into the body itself (its internal images and the
                        // tip picture) are not uploaded again, also when the body names no
                        // internal image. The four layout images are skipped
                        // only when both the name and the exact byte size match. A user file that
                        // merely shares one of these names is still uploaded.
                        if (att.DisplayName.ToLower() == internalName || att.DisplayName == tipPictureName
                            || (att.DisplayName == "title.jpg" && att.Size == 13248)
                            || (att.DisplayName == "bottom.jpg" && att.Size == 12456)
                            || (att.DisplayName == "left.jpg" && att.Size == 4607)
                            || (att.DisplayName == "right.jpg" && att.Size == 4587))
                        {
                            isInvalid = true;
                            break;
                        }
                    }
                    // 按文件类型过滤
                    if (!isInvalid && CurrentUserModel.FileType && CurrentUserModel.FileFilter != CommonConfigure.FileDemoStr && !string.IsNullOrEmpty(CurrentUserModel.FileFilter))
                    {
                        string[] filters = CurrentUserModel.FileFilter.Split(new char[] { ',' });
                        // The extension is "." plus the text after the last dot, compared
                        // case-sensitively with each comma-separated entry. Example: "plan.PDF"
                        // gives ".PDF", which matches ".PDF" but not ".pdf"; a name without a dot
                        // yields "." plus the whole name.
                        string extension = "." + att.FileName.Split(new char[] { '.' }).Last();
                        foreach (string filter in filters)
                        {
                            if (extension == filter)
                            {
                                isInvalid = true;
                                break;
                            }
                        }
                    }
                    if (isInvalid)
                    {
                        invalidCount++;
                    }
                    else if (CurrentUserModel.MinAttchmentSize == 0 && CurrentUserModel.MaxAttchmentSize == -1)
                    {
                        att.Position = 2;
                    }
                    else
                    {
                        // Size in megabytes, where -1 as maximum means int.MaxValue. Example:
                        // 5242880 bytes gives 5.0; with range 1 to 10 it is marked, with minimum 8
                        // it is counted invalid.
                        double m = att.Size / 1024.0 / 1024.0;
                        if (m < CurrentUserModel.MinAttchmentSize ||
                            m > (CurrentUserModel.MaxAttchmentSize == -1 ? int.MaxValue : CurrentUserModel.MaxAttchmentSize))
                        {
                            invalidCount++;
                        }
                        else
                        {
                            att.Position = 2;
                        }
                    }
                }
                Logger.Debugs("Application_ItemSend Run : 计算邮件名称 ： " + mailItemName + " 的无效附件个数count = " + invalidCount.ToString());

                // Nothing to upload: the mail leaves the pending list if it was there and is sent
                // normally now.
                if (mailitem.Attachments.Count - invalidCount <= 0)
                {
                    Logger.Debugs("Application_ItemSend Run : 计算 附件总数- 无效附件数 = 0 得到邮件名称 ： " + mailItemName + " 没有附件要上传");
                    EvritraMailItem existMailItem = EvritraMail.Instance.FindEvritraMailItem(Item);
                    if (existMailItem != null)
                    {
                        Logger.Debugs("Application_ItemSend Run : EvritraMail的List中有该邮件，则从List中删除。不使用云盘");
                        EvritraMail.Instance.RemoveEvritraMailItem(existMailItem);
                        ShareMark.Instance.RemoveShareMarkByMailItem(mailitem);
                    }
                    else
                    {
                        Logger.Debugs("Application_ItemSend Run : EvritraMail的List中没有有该邮件，不使用云盘");
                    }
                    Logger.Debugs("Application_ItemSend End : MailItem发送邮件名称 ： " + mailItemName);
                    // A mail that used the local-file upload gets the tip picture attached at
                    // position 1 unless it already carries one; the catch repeats the same Add
                    // once.
                    if (mailSavePath != null)
                    {
                        bool hasTipPicture = false;
                        foreach (Outlook.Attachment attachment in mailitem.Attachments)
                        {
                            if (attachment.DisplayName == tipPictureName)
                            {
                                hasTipPicture = true;
                                break;
                            }
                        }
                        if (!hasTipPicture)
                        {
                            try
                            {
                                string tipPicturePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), tipPictureName);
                                mailitem.Attachments.Add(tipPicturePath, Outlook.OlAttachmentType.olOLE, 1, Type.Missing);
                                Logger.Debugs("Application_ItemSend End : MailItem发送邮件名称 ： " + mailItemName);
                            }
                            catch (Exception ex)
                            {
                                Logger.Debugs("English OS");
                                Logger.Debugs(ex);
                                mailitem.Attachments.Add(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), tipPictureName), Outlook.OlAttachmentType.olOLE, 1, Type.Missing);
                            }
                        }
                    }
                    Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                    return;
                }

                Logger.Debugs("Application_ItemSend Run : 邮件名称 ： " + mailItemName + " 含有附件count = " + mailitem.Attachments.Count.ToString() + " 使用云盘");
                EvritraMailItem evritraMail = EvritraMail.Instance.FindEvritraMailItem(Item);
                // The confirmation dialog appears only on the first pass, because on the second
                // pass evritraMail is already set. Abort keeps the mail unsent. Cancel sends it
                // with ordinary attachments. Any other result goes on to the cloud upload.
                if (CurrentUserModel.SendMailTip && evritraMail == null)
                {
                    Forms.SendMailTipForm sendMailTipForm = new Forms.SendMailTipForm();
                    sendMailTipForm.InitSendMailTipForm(CurrentUserModel);
                    DialogResult tipResult = sendMailTipForm.ShowDialog();
                    if (tipResult == DialogResult.Abort)
                    {
                        Cancel = true;
                        return;
                    }
                    if (tipResult == DialogResult.Cancel)
                    {
                        Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                        return;
                    }
                }

                // First pass: the mail is registered as pending with a new share mark and the send
                // is cancelled. The later Send from the upload path finds it here and takes the
                // second branch.
                if (evritraMail == null)
                {
                    Logger.Debugs("Application_ItemSend Run : 邮件名称 ： " + mailItemName + "是第一次发送，取消发送，添加到LenovoMail的List中");
                    evritraMail = new EvritraMailItem { OutlookMailItem = Item, IsSend = false };
                    EvritraMail.Instance.AddEvritraMailItem(evritraMail);
                    ShareMark shareMark = ShareMark.Instance.CreateShareMark();
                    ShareMark.Instance.InsertMailItemShareMark(mailitem, shareMark);
                    Cancel = true;
                }
                else
                {
                    Logger.Debugs("Application_ItemSend Run : 邮件名称 ： " + mailItemName + "是上传完附件发送的，从LenovoMail的List中删除");
                    // Second pass: the pending entry and share mark are dropped and the send
                    // proceeds.
                    evritraMail.IsSend = true;
                    EvritraMail.Instance.RemoveEvritraMailItem(evritraMail);
                    ShareMark.Instance.RemoveShareMarkByMailItem(mailitem);
                    Cancel = false;
                    Logger.Debugs("Application_ItemSend End : MailItem发送邮件名称 ： " + mailItemName);
                    Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                    return;
                }

                Logger.Debugs("Application_ItemSend Run : 邮件名称 ： " + mailItemName + "是第一次发送，取消发送，关闭Mail窗口");
                // The compose window is closed with olDiscard, and the same mail object is handed
                // to the upload thread.
                mailitem.GetInspector.Close(Outlook.OlInspectorClose.olDiscard);
                Logger.Debugs("Application_ItemSend Run : 邮件名称 ： " + mailItemName + "是第一次发送，取消发送，开启线程，将附件上传到云盘");
                Thread uploadThread = new Thread(new ParameterizedThreadStart(BeginUpLoadAttachment));
                uploadThread.Start(mailitem);
                Logger.Debugs("Application_ItemSend End : MailItem发送邮件名称 ： " + mailItemName);
            }
            catch (Exception ex)
            {
                Logger.Debugs("Application_ItemSend Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Walks subfolders depth-first before the folder's own items. An exception inside one
        /// subfolder is caught in that recursive call, so its siblings and the parent are still
        /// scanned.
        /// </summary>
        private static void LoadMailItemFromInFolder(Outlook.Folder infolder)
        {
            try
            {
                // This call through Logger creates the logger if needed, so the field used on the
                // next line is already set.
                CommonThisAddIn.Logger.Debugs("LoadMailItemFromInFolder Begin...");
                CommonThisAddIn.logger.Debugs(string.Format("===========folder name: {0}, count: {1}", infolder.Name, (infolder.Folders == null ? -1 : infolder.Folders.Count)));

                if (infolder.Folders != null && infolder.Folders.Count != 0)
                {
                    foreach (Outlook.Folder folder in infolder.Folders)
                    {
                        LoadMailItemFromInFolder(folder);
                    }
                }

                CommonThisAddIn.logger.Debugs(string.Format("===========item count: {0}", infolder.Items.Count));
                foreach (object item in infolder.Items)
                {
                    Outlook._MailItem mailitem = item as Outlook._MailItem;
                    // Queues mails received after UploadLastMailTime that have attachments; this
                    // dereferences CurrentRecordMailModel, which InitDB fills.
                    if(mailitem != null && mailitem.ReceivedTime  > CurrentRecordMailModel.UploadLastMailTime && mailitem.Attachments.Count > 0)
                    {
                        AwaitAutoUploadMailList.Add(mailitem);
                    }
                }

                CommonThisAddIn.Logger.Debugs("LoadMailItemFromInFolder End...");

            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("LoadMailItemFromInFolder Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Runs on the thread started by the login callback. The queue is replaced, filled from the
        /// inbox tree, reordered and handed to SaveToSkyDrive; GC.Collect runs whether or not the
        /// settings allowed a scan.
        /// </summary>
        public static void AutoUploadAttachment()
        {
            try
            {
                CommonThisAddIn.Logger.Debugs("AutoUploadAttachment Begin...");
                if (IsLogin && CurrentUserModel.AttachmentType && CurrentUserModel.AutoTransfer)
                {
                    AwaitAutoUploadMailList = new List<Outlook._MailItem>();
                    Outlook.Folder inFolder = CommonThisAddIn.NS.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox) as Outlook.Folder;
                    LoadMailItemFromInFolder( inFolder);
                    CommonThisAddIn.Logger.Debugs(string.Format("=================LoadMailItemFromInFolder Count: {0}", AwaitAutoUploadMailList.Count));

                    // OrderBy sorts ascending by ReceivedTime. Example: mails received at 10:05
                    // and 09:30 end up as 09:30 then 10:05.
                    List<Outlook._MailItem> sortedList = AwaitAutoUploadMailList.OrderBy(n => n.ReceivedTime).ToList();
                    // The sorted mails are copied back into the same list object that was assigned
                    // at the start of this method.
                    AwaitAutoUploadMailList.Clear();
                    foreach(Outlook._MailItem mailitem in sortedList)
                    {
                        AwaitAutoUploadMailList.Add(mailitem);
                    }
                    autoTransferMail.SaveToSkyDrive("/outlookMailBackupFolder");
                }
                GC.Collect();
                CommonThisAddIn.Logger.Debugs("AutoUploadAttachment End...");
            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("AutoUploadAttachment Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 遍历outlook中的所有邮件
        /// </summary>
        public static void GetAllMails(Outlook.Folders foldes, ref List<Outlook._MailItem> ls)
        {
            // Depth-first: each folder's mail items are added before recursing into its
            // subfolders; non-mail items are skipped.
            foreach (Outlook.MAPIFolder folder in foldes)
            {
                int mailcount = 0;
                foreach(var item in folder.Items)
                {
                    if (item is Outlook._MailItem)
                    {
                        ls.Add((Outlook._MailItem)item);
                        mailcount++;
                    }
                }
                GetAllMails(folder.Folders, ref ls);
            }
        }

        /// <summary>
        /// Static; clears the waiting queue and then the thread table of autoTransferMail.
        /// </summary>
        public static void LogoutUserClearAutoUploadList()
        {

            try
            {
                CommonThisAddIn.Logger.Debugs("LogoutUserClearAutoUploadList Begin...");
                AwaitAutoUploadMailList.Clear();
                autoTransferMail.ClearThreadDic();
                CommonThisAddIn.Logger.Debugs("LogoutUserClearAutoUploadList End...");

            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("LogoutUserClearAutoUploadList Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// All stored draft rows are deleted first, then each pending cloud mail is saved and
        /// recorded by subject and creation time so GetDraftBoxMail can find it after restart.
        /// IsTipDraftBox is set so the logon handler asks about them; with no pending mails the
        /// flag is cleared.
        /// </summary>
        private void applicaitonevent_Quit()
        {
            try
            {
                Logger.Debugs("applicationevent_Quit Begin...");
                SqlHelper.DeleteAllDraftBoxMail();
                RecordDraftBoxModel recordDraftBoxModel = SqlHelper.LastRecordDraftBox();
                if (EvritraMail.Instance.EvritraMailItemList.Count != 0)
                {
                    try
                    {
                        foreach (EvritraMailItem mailitem in EvritraMail.Instance.EvritraMailItemList)
                        {
                            (mailitem.OutlookMailItem as Outlook.MailItem).Save();
                            Outlook._MailItem mailitemModel = mailitem.OutlookMailItem as Outlook._MailItem;
                            DraftBoxMailModel draftBoxMailModel = new DraftBoxMailModel { MailSubject = mailitemModel.Subject == null ? "" : mailitemModel.Subject, MailCreateTime = mailitemModel.CreationTime };
                            SqlHelper.InsertDraftBoxMail(draftBoxMailModel);
                        }
                        LogoutUserClearAutoUploadList();
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("applicaitonevent_Quit Ex...");
                        Logger.Debugs(ex);
                    }
                    if (recordDraftBoxModel == null)
                    {
                        // With no stored record, a new one with ID 1 is inserted.
                        recordDraftBoxModel = new RecordDraftBoxModel { ID = 1, IsTipDraftBox = true};
                        SqlHelper.InsertRecordDraftBox(recordDraftBoxModel);
                    }
                    else
                    {
                        recordDraftBoxModel.IsTipDraftBox = true;
                        SqlHelper.UpdataRecordDraftBox(recordDraftBoxModel);
                    }
                    MessageBox.Show("您正在使用云附件的方式发送邮件!此邮件将被保存到草稿箱,重新启动后您可到草稿箱重新发送!", CommonConfigure.EvritraStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    if(recordDraftBoxModel !=null)
                    {
                        recordDraftBoxModel.IsTipDraftBox = false;
                        SqlHelper.UpdataRecordDraftBox(recordDraftBoxModel);
                    }
                }
                Logger.Debugs("applicationevent_Quit End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("applicationevent_Quit Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        #region Ribbon事件

        #region 等待按钮
        /// <summary>
        /// Builds the progress list under a lock on the attachment list and recomputes both byte
        /// totals from the entries. Example: 3 MB sent of 12 MB gives 25. Rows are keyed by the
        /// attachment hash code, the key UploadProgress and UploadOneFail use later.
        /// </summary>
        public void AwaitButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("AwaitButton_Click Begin : ");
                attachmentListForm = new AttachmentListForm();
                attachmentListForm.FormClosed += new FormClosedEventHandler(attachmentListForm_FormClosed);


                lock (EvritraAttachments.Instance.EvritraAttachmentItemList)
                {
                    long AllMailAllAttachmentAllLength = 0;
                    long PastUploadAllMailAllAttachmentAllLength = 0;
                    foreach (EvritraAttachmentItem item in EvritraAttachments.Instance.EvritraAttachmentItemList)
                    {
                        Outlook.Attachment att = item.OutlookAttachment as Outlook.Attachment;
                        // An empty RestTime shows the waiting text instead.
                        attachmentListForm.AddDataRow(att.DisplayName, item.RestTime == "" ? "等待上传" : item.RestTime, item.ProgressValue.ToString(), att.GetHashCode().ToString(), CommonConfigure.ToSizeString(att.Size));
                        AllMailAllAttachmentAllLength += item.AttachmentLength;
                        PastUploadAllMailAllAttachmentAllLength += item.PastUploadAttachmentLength;
                    }
                    EvritraAttachments.Instance.AllMailAllAttachmentAllLength = AllMailAllAttachmentAllLength;
                    EvritraAttachments.Instance.PastUploadAllMailAllAttachmentAllLength = PastUploadAllMailAllAttachmentAllLength;
                }

                int progressValue = (int)(((EvritraAttachments.Instance.PastUploadAllMailAllAttachmentAllLength * 1.0) / EvritraAttachments.Instance.AllMailAllAttachmentAllLength) * 100);
                attachmentListForm.InitAttachmentListForm(progressValue);
                // Modal; once it closes the FormClosed handler nulls the field, so progress
                // callbacks stop writing rows.
                attachmentListForm.ShowDialog();
                Logger.Debugs("AwaitButton_Click End : ");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AwaitButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        void attachmentListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            attachmentListForm = null;
        }

        private void WriteLineInfo(string SaveLocation, Microsoft.Office.Interop.Outlook.MailItem mailitem)
        {

        }
        #endregion

        #region 发送框事件

        /// <summary>
        /// Runs on the thread started by Application_ItemSend. With AttachmentType off the mail is
        /// sent at once; otherwise, when the share HTML template is set, uploads are registered and
        /// the total size is validated with the server, and with an empty template only a log line
        /// is written.
        /// </summary>
        public void BeginUpLoadAttachment(object obj)
        {
            try
            {
                Logger.Debugs("BeginUpLoadAttachment Begin : MailItem发送邮件");
                Outlook._MailItem mailitem = obj as Outlook._MailItem;
                if (mailitem == null)
                {
                    Logger.Debugs("BeginUpLoadAttachment Begin : MailItem发送邮件 mailitem == null return");
                    return;
                }
                string mailItemName = mailitem.Subject;
                Logger.Debugs("BeginUpLoadAttachment Begin : MailItem发送邮件名称 ： " + mailItemName);
                if (CurrentUserModel != null)
                {
                    #region 当前用户存在
                    Logger.Debugs("BeginUpLoadAttachment Run : MailItem发送邮件名称 ： " + mailItemName + " 当前用户存在");
                    if (!CurrentUserModel.AttachmentType)
                    {
                        Logger.Debugs("BeginUpLoadAttachment Run : MailItem发送邮件名称 ： " + mailItemName + " 当前用户存在，设置为不保存到云盘，直接发送邮件");
                        Logger.Debugs("BeginUpLoadAttachment End : MailItem发送邮件名称 ： " + mailItemName);
                        mailitem.Send();
                        Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                        return;
                    }

                    if (CommonConfigure.sharehtml != "")
                    {
                        bool Check = true;
                        // The size range is applied only when FanWei is on and a range is set (not
                        // minimum 0 with maximum -1).
                        if (CurrentUserModel.FanWei == true)
                        {
                            if (CurrentUserModel.MinAttchmentSize == 0 && CurrentUserModel.MaxAttchmentSize == -1)
                            {
                                Check = false;
                                Logger.Debugs("BeginUpLoadAttachment Run : MailItem发送邮件名称 ： " + mailItemName + " 当前用户存在,附件大小不受限制方式");
                                Logger.Debugs("BeginUpLoadAttachment Run : 附件不受到限制的上传方式,获取分享链接格式成功");
                                Logger.Debugs("BeginUpLoadAttachment Run : 附件不受到限制的上传方式,获取分享链接格式成功，检查附件大小，上传附件到云盘");
                            }
                            else
                            {
                                Logger.Debugs("BeginUpLoadAttachment Run : MailItem发送邮件名称 ： " + mailItemName + " 当前用户存在,附件大小受限制方式");
                                Logger.Debugs("BeginUpLoadAttachment Run : 附件受到限制的上传方式,获取分享链接格式成功");
                                Logger.Debugs("BeginUpLoadAttachment Run : 附件受到限制的上传方式,获取分享链接格式成功，检查附件大小，上传附件到云盘");
                            }
                        }
                        else
                        {
                            Check = false;
                        }
                        Logger.Debugs("BeginUpLoadAttachment Run : Enter CheckAttachments(mailitem, check)");
                        CheckAttachments(mailitem, Check);

                        bool NeedUpLoad = false;
                        long FilesSize = 0;
                        // The Position 2 marker is reset to 1 as each marked attachment is
                        // counted, and its size is added to FilesSize.
                        foreach (Outlook.Attachment attachmentTemp in mailitem.Attachments)
                        {
                            if(attachmentTemp.Position == 2)
                            {
                                attachmentTemp.Position = 1;
                                NeedUpLoad = true;
                                FilesSize += attachmentTemp.Size;
                            }
                        }
                        // No marked attachment means there is nothing to upload, so the mail is
                        // sent directly.
                        if (!NeedUpLoad)
                        {
                            mailitem.Send();
                            Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                            return;
                        }
                        ServerApi.BeginGetValidateFileSizeCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetValidateFileSizeCompleteEvent);
                        // The mail travels as request state and comes back in e.AppData of the
                        // validation callback.
                        ServerApi.SendValidateFileSize(LDServerApi.ShareFolder, FilesSize.ToString(), PageCode.MainPage, mailitem);
                    }
                    else
                    {
                        Logger.Debugs("BeginUpLoadAttachment Run : 附件受到限制的上传方式,获取分享链接格式失败");
                    }
                    #endregion
                }
                else
                {
                    // With no saved user the mail is only saved and the user is told to log in.
                    MessageBox.Show("zBox邮件云附件未登录，请登录后进行操作，邮件自动保存", CommonConfigure.EvritraStr);
                    Logger.Debugs("BeginUpLoadAttachment Run : zBox邮件云附件未登录，请登录后进行操作，邮件自动保存 MailItem发送邮件名称 ： " + mailItemName);
                    mailitem.Save();
                }

                Logger.Debugs("BeginUpLoadAttachment End : MailItem发送邮件名称 ： " + mailItemName);
            }
            catch (Exception ex)
            {
                Logger.Debugs("BeginUpLoadAttachment EX...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Same claim pattern. Success starts UploadAttachments. A refresh failure clears this
        /// mail's entries, drops it from pending and reopens it. OverLimit asks the user whether to
        /// send with normal attachments or save. Other codes change nothing.
        /// </summary>
        private void ServerApi_BeginGetValidateFileSizeCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                if (e.Handle)
                {
                    return;
                }
                else if ((PageCode)e.UserState == PageCode.MainPage)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetValidateFileSizeCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetValidateFileSizeCompleteEvent);
                }
                else
                {
                    return;
                }
                Outlook._MailItem mailitem = e.AppData as Outlook._MailItem;
                if (e.Data == ErrorCode.Success)
                {
                    Logger.Debugs("BeginUpLoadAttachment Run : Enter UploadAttachments(mailitem)");
                    UploadAttachments(mailitem);
                }
                else if (e.Data == ErrorCode.ErrorToRefreshFailed)
                {
                    System.Windows.Forms.MessageBox.Show("请检查网络连接后重试", CommonConfigure.EvritraStr);
                    // Entries are cleared by the mail's hash code, the same MailId
                    // CheckAttachments stored.
                    EvritraAttachments.Instance.ClearEvritraAttachmentItem(mailitem.GetHashCode());
                    if (EvritraAttachments.Instance.EvritraAttachmentItemList.Count == 0)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 上传的附件最终为0，动画停止");
                        if (CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2010 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2013 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2016)
                        {
                            Globals.Ribbons.EvritraExplorerRibbon.StopStoryboard();
                        }
                    }
                    EvritraMailItem lenovomailitem = EvritraMail.Instance.FindEvritraMailItem(mailitem);
                    if (lenovomailitem != null)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 邮件保存,从LenovoMail的List中删除");
                        lenovomailitem.IsSend = true;
                        EvritraMail.Instance.RemoveEvritraMailItem(lenovomailitem);
                        ShareMark.Instance.RemoveShareMarkByMailItem(mailitem);
                    }
                    mailitem.Display(missing);
                }
                else if (e.Data == ErrorCode.OverLimit)
                {
                    DialogResult dresult = System.Windows.Forms.MessageBox.Show("帐户空间不足！是否继续发送邮件？\r\n选择“是”，使用Outlook附件功能继续发送邮件；\r\n选择“否”，终止邮件发送，将邮件保存到“草稿箱”。", CommonConfigure.EvritraStr, System.Windows.Forms.MessageBoxButtons.YesNo);
                    EvritraAttachments.Instance.ClearEvritraAttachmentItem(mailitem.GetHashCode());
                    if (EvritraAttachments.Instance.EvritraAttachmentItemList.Count == 0)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 上传的附件最终为0，动画停止");
                        if (CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2010 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2013 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2016)
                        {
                            Globals.Ribbons.EvritraExplorerRibbon.StopStoryboard();
                        }
                    }

                    if (dresult == DialogResult.Yes)
                    {
                        // The mail is still in the pending list here, so Application_ItemSend
                        // finds it on this send and lets it pass.
                        mailitem.Send();
                    }
                    else
                    {
                        EvritraMailItem lenovomailitem = EvritraMail.Instance.FindEvritraMailItem(mailitem);
                        if (lenovomailitem != null)
                        {
                            Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 邮件保存,从LenovoMail的List中删除");
                            lenovomailitem.IsSend = true;
                            EvritraMail.Instance.RemoveEvritraMailItem(lenovomailitem);
                            ShareMark.Instance.RemoveShareMarkByMailItem(mailitem);
                        }
                        mailitem.Save();
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// With check on, only attachments inside the size range and marked with Position 2 are
        /// registered; with check off every marked attachment is. Each entry starts at zero
        /// uploaded bytes with its full size as length.
        /// </summary>
        private void CheckAttachments(Outlook._MailItem mailitem, bool check)
        {
            try
            {
                Logger.Debugs("CheckAttachments Begin : MailItem发送邮件名称 ： " + mailitem.Subject);
                foreach (var attachment in mailitem.Attachments)
                {
                    Outlook.Attachment att = attachment as Outlook.Attachment;
                    if (check)
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小需要检查 ");
                        double m = att.Size / 1024.0 / 1024.0;
                        if (m < CurrentUserModel.MinAttchmentSize ||
                            m > (CurrentUserModel.MaxAttchmentSize == -1 ? int.MaxValue : CurrentUserModel.MaxAttchmentSize))
                        {
                            Logger.Debugs("CheckAttachments Run : 附件受到限制不能上传的附件Name = " + att.DisplayName);
                        }
                        else if (att.Position == 2)
                        {
                            Logger.Debugs("CheckAttachments Run : 附件受到限制能够上传的附件Name = " + att.DisplayName);
                            // MailId is the mail object's hash code. UploadAttachments,
                            // UploadOneFail and ClearEvritraAttachmentItem find this mail's
                            // entries by the same value, so they all rely on the same mail object
                            // being passed along.
                            EvritraAttachmentItem one = new EvritraAttachmentItem
                            {
                                MailId = mailitem.GetHashCode(),
                                OutlookAttachment = att,
                                AttachmentDisplayName = att.DisplayName,
                                PastUploadAttachmentLength = 0,
                                AttachmentLength = att.Size
                            };
                            EvritraAttachments.Instance.AddEvritraAttachmentItem(one);
                        }
                    }
                    else
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小不需要检查 ");
                        if (att.Position == 2)
                        {
                            Logger.Debugs("CheckAttachments Run : 附件不受到限制能够上传的附件Name = " + att.DisplayName);
                            EvritraAttachmentItem one = new EvritraAttachmentItem
                            {
                                MailId = mailitem.GetHashCode(),
                                OutlookAttachment = att,
                                AttachmentDisplayName = att.DisplayName,
                                PastUploadAttachmentLength = 0,
                                AttachmentLength = att.Size
                            };
                            EvritraAttachments.Instance.AddEvritraAttachmentItem(one);
                        }
                    }
                    // Runs inside the loop, so the ribbon animation start may be requested once
                    // per attachment while the global list is non-empty.
                    if (EvritraAttachments.Instance.EvritraAttachmentItemList.Count != 0)
                    {
                        if (CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2010 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2013 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2016)
                        {
                            Globals.Ribbons.EvritraExplorerRibbon.StartStoryboard();
                        }
                    }
                }
                Logger.Debugs("CheckAttachments End : MailItem发送邮件名称 ： " + mailitem.Subject);
            }
            catch (Exception ex)
            {
                Logger.Debugs("CheckAttachments Ex...");
                Logger.Debugs(ex);
            }
        }
        /// <summary>
        /// 将需要上传的电子邮件附件上传到云盘获取分享链接，并添加到邮件。
        /// </summary>
        /// <param name="mailitem">邮件对象。</param>

        public void UploadAttachments(Outlook._MailItem mailitem)
        {
            try
            {
                // 发送用户日志
                if (CurrentUserJson != null)
                {
                    NoteUserBase post = new NoteUserBase
                    {
                        Category = Categorys.CategoryName1,
                        ActionName = ActionNames.SendUpload,
                        Content = Contents.File,
                        Uid = CurrentUserJson.User_id != "" ? CurrentUserJson.User_id : CurrentUserJson.Uid.ToString(),
                        Aid = CurrentUserJson.Account_id
                    };
                    ServerApi.SendNoteUserAction(post);
                }

                Logger.Debugs("UploadAttachments Begin : MailItem发送邮件名称 ： " + mailitem.Subject);

                List<string> stringList = new List<string>();
                List<object> objectList = new List<object>();
                int id = mailitem.GetHashCode();

                // 找到指定邮件mailitem中需要上传的附件
                for (int i = EvritraAttachments.Instance.EvritraAttachmentItemList.Count - 1; i > -1; i--)
                {
                    if (EvritraAttachments.Instance.EvritraAttachmentItemList[i].MailId == id)
                    {
                        Outlook.Attachment item = EvritraAttachments.Instance.EvritraAttachmentItemList[i].OutlookAttachment as Outlook.Attachment;
                        // 获取到文件名
                        stringList.Add(item.FileName);
                        objectList.Add(item);
                    }
                }
                // The pending entry from the first send pass is assumed present;
                // UploadAttachmentCount is the total that the completion handler compares with
                // failures plus successes.
                EvritraMailItem evritraMail = EvritraMail.Instance.FindEvritraMailItem(mailitem);
                evritraMail.UploadAttachmentCount = stringList.Count;
                Action<ParamBase> UploadOneFailEventHandler = new Action<ParamBase>(UploadOneFail);
                Action<ParamBase> UploadOneSucessEventHandler = new Action<ParamBase>(UploadOneSucess);
                Func<ParamBase, bool> SaveAttachmentHandler = new Func<ParamBase, bool>(SaveAttachment);
                Action<ParamBase> UploadProgressEventHandler = new Action<ParamBase>(UploadProgress);
                stringList.Reverse();
                objectList.Reverse();

                // 查找邮件的保存路径，如果没有，则按当前时间生成一个新的目录用于存储当前邮件的附件
                string saveToSkyPath = "";
                string subject = mailitem.Subject;
                Model.MailSavePath mailSavePath = Model.MailSavePathManager.Instance.FindMailSavePathByMailItemObj(mailitem);
                if (mailSavePath != null)
                {
                    saveToSkyPath = mailSavePath.SaveToSkyPath;
                }
                else
                {
                    if (subject == null)
                    {
                        saveToSkyPath = ServerHelper.LDServerApi.ShareFolder + "/" + string.Format("{0:F}", System.DateTime.Now).Replace(":", "-") + "_大附件列表_" + Guid.NewGuid().ToString().Remove(6);
                    }
                    else
                    {
                        if (subject.Trim() == "")
                        {
                            saveToSkyPath = ServerHelper.LDServerApi.ShareFolder + "/" + string.Format("{0:F}", System.DateTime.Now).Replace(":", "-") + "_大附件列表_" + Guid.NewGuid().ToString().Remove(6);
                        }
                        else
                        {
                            // Subjects longer than 10 characters are cut to their first 10 before
                            // ExChar. Example: "Quarterly report" (16 characters) becomes
                            // "Quarterly ".
                            int maxLength = 10;
                            if (subject.Count() <= maxLength)
                            {
                                saveToSkyPath = ServerHelper.LDServerApi.ShareFolder + "/" + string.Format("{0:F}", System.DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(subject) + "_" + Guid.NewGuid().ToString().Remove(6);
                            }
                            else
                            {
                                saveToSkyPath = ServerHelper.LDServerApi.ShareFolder + "/" + string.Format("{0:F}", System.DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(subject.Remove(maxLength, subject.Count() - maxLength)) + "_" + Guid.NewGuid().ToString().Remove(6);
                            }
                        }
                    }
                    // Recording the folder lets later uploads of the same mail reuse it.
                    mailSavePath = new Model.MailSavePath { MailItemObj = mailitem, SaveToSkyPath = saveToSkyPath };
                    Model.MailSavePathManager.Instance.AddMailSavePath(mailSavePath);
                }
                try
                {
                    Logger.DebugsFolder("Mail  文件目录:" + saveToSkyPath + " Mailitem HashCode : " + mailSavePath.MailItemObj.GetHashCode().ToString());
                }
                catch (Exception)
                {
                }

                // The first MaxThreadCount attachments start at once and the rest wait in
                // CacheAttachmentList; each completion starts one queued item. Example:
                // MaxThreadCount 3 with 5 attachments starts indexes 0 to 2 and queues 3 and 4.
                for (int i = 0; i < stringList.Count; i++)
                {
                    // The cache name is a GUID followed by the text after the last dot, with no
                    // dot between. Example: "a.docx" gives the GUID then "docx"; a name without a
                    // dot keeps the whole name.
                    string cacheFileName = Guid.NewGuid().ToString() + stringList[i].Remove(0, stringList[i].LastIndexOf('.') + 1);
                    string SaveAttachmentLocation = stringList[i];

                    Object item = objectList[i];
                    Outlook.Attachment att = item as Outlook.Attachment;

                    // The link expiry is computed from ValidTimeInt separately for each
                    // attachment.
                    DateTime validD = CommonConfigure.ToValidDateTime(CurrentUserModel.ValidTimeInt);

                    if (i < CommonConfigure.MaxThreadCount)
                    {
                        // The 12-slot array layout is shared with ThreadUploadOneAttachment and
                        // with the retry path, which gets the same array back as e.Param.
                        object[] newEventarg = new object[12];
                        newEventarg[0] = cacheFileName;         // 附件缓存文件名
                        newEventarg[1] = stringList[i];         // 附件名
                        newEventarg[2] = item;                  // 该附件The AttachmentObject object that represents an Outlook item attachment.
                        newEventarg[3] = att.Size;              // 附件的大小
                        newEventarg[4] = SaveAttachmentHandler; // 附件保存处理代码
                        newEventarg[5] = UploadOneFailEventHandler; // 附件上传失败处理代码
                        newEventarg[6] = UploadOneSucessEventHandler;// 附件上传成功处理代码
                        newEventarg[7] = UploadProgressEventHandler; // 附件上传进度处理代码
                        newEventarg[8] = mailitem; // 对附件进行的操作邮件
                        newEventarg[9] = saveToSkyPath; // 附件上传位置
                        newEventarg[10] = PageCode.MainPage;//单次上传附件请求
                        newEventarg[11] = validD; // 分享链接有效期
                        Thread thread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                        // ThreadDic is keyed by the attachment object, and Add throws on a
                        // duplicate key. UploadOneFail removes the key before a retry adds it
                        // again; it does so under lockobj on upload threads already started here,
                        // so the key is added under it.
                        lock (lockobj)
                        {
                            evritraMail.ThreadDic.Add(newEventarg[2], thread);
                        }
                        thread.Start(newEventarg);
                    }
                    else
                    {
                        EvritraAttachmentItem eventarg = new EvritraAttachmentItem();
                        eventarg.AttachmentCacheSafePath = cacheFileName;
                        eventarg.OutlookAttachment = item;
                        eventarg.AttachmentDisplayName = SaveAttachmentLocation;
                        eventarg.AttachmentLength = att.Size;
                        eventarg.AttachmentSaveToSkyPath = saveToSkyPath;
                        eventarg.ValidDateTime = validD;
                        evritraMail.CacheAttachmentList.Add(eventarg);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadAttachments EX...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Unpacks the 12-slot array by position, attaches one completion handler for this upload,
        /// marks the tracked entry as started and sends the upload request with the delegates that
        /// the server layer calls back.
        /// </summary>
        private void ThreadUploadOneAttachment(object obj)
        {
            try
            {
                object[] para = obj as object[];
                string cacheFileName = para[0] as string;
                string filename = para[1] as string;
                Object item = para[2];
                long attsize = Convert.ToInt64(para[3]);
                Func<ParamBase, bool> SaveAttachmentHandler = para[4] as Func<ParamBase, bool>;
                Action<ParamBase> UploadOneFailEventHandler = para[5] as Action<ParamBase>;
                Action<ParamBase> UploadOneSucessEventHandler = para[6] as Action<ParamBase>;
                Action<ParamBase> UploadProgressEventHandler = para[7] as Action<ParamBase>;
                Object tmpMailItem = para[8];
                string saveToSkyPath = para[9].ToString();
                PageCode m = (PageCode)para[10];
                DateTime validD = (DateTime)para[11];
                ServerApi.BeginGetOneUploadCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                EvritraAttachmentItem attitem = EvritraAttachments.Instance.FindAttachmentItem(0, item);
                if(attitem != null)
                {
                    attitem.UploadState = UploadStates.Begin;
                }
                // The account state is read at send time; an unauthenticated or unknown account
                // passes true in this flag.
                ServerApi.SendOneUpLoad(cacheFileName, filename, item, attsize, SaveAttachmentHandler, UploadOneFailEventHandler, UploadOneSucessEventHandler, UploadProgressEventHandler, tmpMailItem, saveToSkyPath, PageCode.MainPage, validD, "self", "rp", !IsAccountAuthenticated, true);
            }
            catch (Exception ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Handles one upload completion under lockobj, with the same claim pattern. A failure may
        /// lead to a retry that returns at once; otherwise the mail is sent or the user is asked
        /// once every attachment has either failed or succeeded, and else the next queued
        /// attachment is started.
        /// </summary>
        private void ServerApi_BeginGetOneUploadCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            lock (lockobj)
            {
                try
                {

                    if (e.Handle)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : UpLoad Complete Event已经处理过");
                        return;
                    }
                    else if ((PageCode)e.UserState == PageCode.MainPage)
                    {
                        CommonConfigure.BefortLoginDateTime = DateTime.Now;
                        e.Handle = true;
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 删除 UpLoad Complete Event");
                        ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                    }
                    else
                    {
                        return;
                    }

                    object[] attInfo = e.AppData as object[];
                    // AppData carries the mail in slot 0 and, for errors, server error JSON in
                    // slot 1.
                    Outlook._MailItem mailitem = attInfo[0] as Outlook._MailItem;
                    EvritraMailItem evritraMail = EvritraMail.Instance.FindEvritraMailItem(mailitem);
                    
                    
                    if (e.Data != ErrorCode.Success)
                    {
                        #region 附件上传失败
                        string msg = "";
                        // For OverLimit the server's Message is shown when error JSON is present;
                        // every other error shows the network-error text.
                        if (e.Data == ErrorCode.OverLimit)
                        {
                            string Info = attInfo[1].ToString();
                            if (Info != "")
                            {
                                JavaScriptSerializer js = new JavaScriptSerializer();
                                JsonModel.ErrorJson errorJson = js.Deserialize<JsonModel.ErrorJson>(Info);
                                msg = errorJson.Message;
                            }
                        }
                        else
                        {
                            msg = "网络异常";
                        }
                        object obj = e.Param[0];
                        string filename = e.Param[1] as string;
                        object item = e.Param[2];
                        long attsize = Convert.ToInt64(e.Param[3]);
                        Func<ParamBase, bool> SaveAttachmentHandler = e.Param[4] as Func<ParamBase, bool>;
                        Action<ParamBase> UploadOneFailEventHandler = e.Param[5] as Action<ParamBase>;
                        Action<ParamBase> UploadOneSucessEventHandler = e.Param[6] as Action<ParamBase>;
                        Action<ParamBase> UploadProgressEventHandler = e.Param[7] as Action<ParamBase>;
                        object tmpMailItem = e.Param[8];
                        string saveToSkyPath = e.Param[9].ToString();
                        PageCode m = (PageCode)e.Param[10];
                        DateTime validD = (DateTime)e.Param[11];


                        DialogResult dresult = MessageBox.Show("文件\"" + filename + "\"上传失败；\r\n原因：" + msg + "；\r\n是否重新上传该文件", CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel);
                        // Retry: the entry's uploaded bytes are taken off the mail total, and the
                        // fail count is lowered by one to undo the increment UploadOneFail adds
                        // for a failed attachment, so the retry is not counted twice.
                        if (dresult == DialogResult.OK && !cancleTask)
                        {
                            EvritraAttachmentItem attitem = EvritraAttachments.Instance.FindAttachmentItem(mailitem.GetHashCode(), item);
                            if(attitem != null)
                            {
                                evritraMail.PastUploadAttachmentAllLength -= attitem.PastUploadAttachmentLength;
                                attitem.UploadState = UploadStates.Begin;
                            }
                            evritraMail.UploadFailAttachmentIndex -= 1;
                            Thread thread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            // UploadOneFail removed this attachment key from ThreadDic, so adding
                            // it again here does not throw.
                            evritraMail.ThreadDic.Add(e.Param[2], thread);
                            thread.Start(e.Param);
                            return;
                        }
                        #endregion
                    }

                    // Done when failures plus successes equal the attachment count. Example: count
                    // 3 with 2 successes and 1 failure gives 3, so the user is asked; 3 successes
                    // send the mail.
                    if (evritraMail != null && (evritraMail.UploadFailAttachmentIndex + evritraMail.UploadSucessAttachmentIndex == evritraMail.UploadAttachmentCount))
                    {
                        #region 发一个邮件对应的所有附件已经上传完成——上传失败或者成功。邮件发送
                        if (evritraMail.UploadFailAttachmentIndex == 0)
                        {
                            Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 附件全部上传成功，邮件发送 Name = "
                                + mailitem.Subject);
                            try
                            {
                                // This Send passes through Application_ItemSend again, which finds
                                // the pending entry and lets it go.
                                mailitem.Send();
                            }
                            catch (Exception ex)
                            {
                                Logger.Debugs(ex);
                            }
                        }
                        else
                        {
                            DialogResult dresult = System.Windows.Forms.MessageBox.Show("附件转换为云附件失败！是否继续发送邮件？\r\n选择“是”，使用Outlook附件功能继续发送邮件；\r\n选择“否”，终止邮件发送，将邮件保存到“草稿箱”。", CommonConfigure.EvritraStr, System.Windows.Forms.MessageBoxButtons.YesNo);
                            Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 附件全部上传失败，清空附件列表，停止动画，将附件显示个数设置为0");
                            EvritraAttachments.Instance.ClearEvritraAttachmentItem(mailitem.GetHashCode());

                            Model.MailSavePathManager.Instance.RemoveMailSavePathByMailItemObj(mailitem);
                            if (dresult == DialogResult.Yes)
                            {
                                mailitem.Send();
                            }
                            else
                            {
                                if (evritraMail != null)
                                {
                                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 邮件保存,从LenovoMail的List中删除");
                                    evritraMail.IsSend = true;
                                    EvritraMail.Instance.RemoveEvritraMailItem(evritraMail);
                                    ShareMark.Instance.RemoveShareMarkByMailItem(mailitem);
                                }
                                mailitem.Save();
                            }
                        }
                        #endregion
                    }
                    else if (evritraMail != null && evritraMail.CacheAttachmentList.Count != 0)
                    {
                        #region 上传附件的线程队列中
                        // The queued item is removed even when cancleTask then blocks its start.
                        var attobj = evritraMail.CacheAttachmentList.First();
                        evritraMail.CacheAttachmentList.Remove(attobj);

                        ServerApi.BeginGetOneUploadCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                        Action<ParamBase> OnefailEventHandler = new Action<ParamBase>(UploadOneFail);
                        Action<ParamBase> OnesucessEventHandler = new Action<ParamBase>(UploadOneSucess);
                        Func<ParamBase, bool> SaveAttachmentHandler = new Func<ParamBase, bool>(SaveAttachment);
                        Action<ParamBase> UploadProgressEventHandler = new Action<ParamBase>(UploadProgress);
                        object[] newEventargs = new object[12];
                        newEventargs[0] = attobj.AttachmentCacheSafePath;
                        newEventargs[1] = attobj.AttachmentDisplayName;
                        newEventargs[2] = attobj.OutlookAttachment;
                        newEventargs[3] = attobj.AttachmentLength;
                        newEventargs[4] = SaveAttachmentHandler;
                        newEventargs[5] = OnefailEventHandler;
                        newEventargs[6] = OnesucessEventHandler;
                        newEventargs[7] = UploadProgressEventHandler;
                        newEventargs[8] = mailitem;
                        newEventargs[9] = attobj.AttachmentSaveToSkyPath;
                        newEventargs[10] = PageCode.MainPage;//单次上传附件请求
                        newEventargs[11] = attobj.ValidDateTime;
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            evritraMail.ThreadDic.Add(newEventargs[2], thread);
                            thread.Start(newEventargs);
                        }
                        #endregion
                    }
                    // The animation stops once the global attachment list is empty.
                    if (EvritraAttachments.Instance.EvritraAttachmentItemList.Count == 0)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 上传的附件最终为0，动画停止");
                        if (CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2010 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2013 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2016)
                        {
                            Globals.Ribbons.EvritraExplorerRibbon.StopStoryboard();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent Ex...");
                    Logger.Debugs(ex);
                }
            }
        }

        /// <summary>
        /// 将附件保存到参数指定的缓存路径。
        /// </summary>
        /// <param name="parambase"></param>
        private bool SaveAttachment(ParamBase parambase)
        {
            lock (lockobj)
            {
                try
                {
                    Logger.Debugs("SaveAttachment Begin : 受限制的保存附件");
                    SaveParam saveparam = parambase as SaveParam;
                    bool tmpCanSave = false;
                    Outlook.Attachment att = saveparam.AttachmentObj as Outlook.Attachment;
                    try
                    {
                        att.SaveAsFile(saveparam.AttachmentCachePath);
                        tmpCanSave = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs(ex);
                        tmpCanSave = false;
                    }
                    return tmpCanSave;
                }
                catch (Exception ex)
                {
                    Logger.Debugs("SaveAttachment Ex...");
                    Logger.Debugs(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Runs under lockobj: updates the entry's bytes, percentage and remaining time, recomputes
        /// the byte totals over all entries and pushes the overall percentage to the ribbon,
        /// desktop form and progress list.
        /// </summary>
        private void UploadProgress(ParamBase parambase)
        {
            try
            {
                lock (lockobj)
                {
                    ProgressParam param = parambase as ProgressParam;

                    EvritraAttachmentItem attItem = EvritraAttachments.Instance.FindAttachmentItem(0, param.AttachmentObj);
                    if (attItem != null)
                    {

                        attItem.PastUploadAttachmentLength = param.PastUploadLength;
                        EvritraAttachments.Instance.PastUploadAllMailAllAttachmentAllLength += param.NowUploadLength;

                        attItem.ProgressValue = param.Value;
                        attItem.RestTime = param.RestTime;
                        lock (EvritraAttachments.Instance.EvritraAttachmentItemList)
                        {
                            long AllMailAllAttachmentAllLength = 0;
                            long PastUploadAllMailAllAttachmentAllLength = 0;
                            foreach (EvritraAttachmentItem item in EvritraAttachments.Instance.EvritraAttachmentItemList)
                            {
                                AllMailAllAttachmentAllLength += item.AttachmentLength;
                                PastUploadAllMailAllAttachmentAllLength += item.PastUploadAttachmentLength;
                            }
                            EvritraAttachments.Instance.AllMailAllAttachmentAllLength = AllMailAllAttachmentAllLength;
                            EvritraAttachments.Instance.PastUploadAllMailAllAttachmentAllLength = PastUploadAllMailAllAttachmentAllLength;
                        }
                        // Overall percentage. Example: entries of 4 MB and 6 MB with 1 MB and 2 MB
                        // sent give 3 / 10 * 100 = 30.
                        int progressValue = (int)(((EvritraAttachments.Instance.PastUploadAllMailAllAttachmentAllLength * 1.0 )/ EvritraAttachments.Instance.AllMailAllAttachmentAllLength) * 100);
                        // Speed is uploaded bytes divided by OutTime; a zero OutTime with bytes
                        // sent gives infinity, shown as an empty speed.
                        double uploadSpeed = attItem.PastUploadAttachmentLength / (Convert.ToInt32(param.OutTime) / 1.0);
                        if (!double.IsInfinity(uploadSpeed))
                        {
                            attItem.Speed = CommonConfigure.ToSpeedString(uploadSpeed);
                        }
                        else
                        {
                            attItem.Speed = "";
                        }
                        
                        Globals.Ribbons.EvritraExplorerRibbon.UpdateProgressValue(progressValue);
                        if (destopfrom !=null)
                        {
                            destopfrom.UpdateProgressValue(progressValue);
                        }

                        if (attachmentListForm != null)
                        {
                            if (!double.IsInfinity(uploadSpeed) && param.IsDisplaySpeed)
                            {
                                string Speed = CommonConfigure.ToSpeedString(uploadSpeed);
                                // RestTime holds a seconds count as text. Example: "125" becomes
                                // 00:02:05.
                                TimeSpan timeS = TimeSpan.FromSeconds(Convert.ToInt32(param.RestTime));
                                attachmentListForm.UpdataDataRow(param.AttachmentObj.GetHashCode(), param.Value, timeS.ToString(), Speed);
                            }
                            else
                            {
                                attachmentListForm.UpdataDataRow(param.AttachmentObj.GetHashCode(), param.Value, null, null);
                            }
                            attachmentListForm.UpdataMainProgressBar(progressValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadProgress Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 附件上传失败的处理
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadOneFail(ParamBase parambase)
        {
            lock (lockobj)
            {
                try
                {
                    Logger.Debugs("UploadOneFail Begin : 附件上传失败");
                    FailParam failparam = parambase as FailParam;
                    Outlook.Attachment att = failparam.AttachmentObj as Outlook.Attachment;
                    Outlook.MailItem mailitem = failparam.MailitemObj as Outlook.MailItem;
                    EvritraAttachmentItem attItem = EvritraAttachments.Instance.FindAttachmentItem(mailitem.GetHashCode(), att);
                    if (attItem != null)
                    {
                        if (attachmentListForm != null)
                        {
                            attachmentListForm.UpdataDataRow(att.GetHashCode(), 0, "上传失败", "");
                        }
                        attItem.ProgressValue = 0;
                        attItem.RestTime = "上传失败";
                        attItem.UploadState = UploadStates.Fail;
                    }
                    Logger.Debugs("UploadOneFail Run : 附件上传失败,工具栏的需要上传失败的附件 Name = " + att.DisplayName);
                    EvritraMailItem evritraMail = EvritraMail.Instance.FindEvritraMailItem(mailitem);
                    evritraMail.UploadFailAttachmentIndex += 1;
                    evritraMail.ThreadDic.Remove(failparam.AttachmentObj);
                    Logger.Debugs("UploadOneFail End : 附件上传失败");
                }
                catch (Exception ex)
                {
                    Logger.Debugs("UploadOneFail Ex...");
                    Logger.Debugs(ex);
                }
            }
        }

        /// <summary>
        /// 附件上传成功的处理
        /// </summary>
        /// <param name="parambase"></param>

        private void UploadOneSucess(ParamBase parambase)
        {
            try
            {
                lock (lockobj)
                {
                    Logger.Debugs("UploadOneSucess Begin : 附件上传成功");
                    SucessParam sucessparam = parambase as SucessParam;
                    Outlook.Attachment att = sucessparam.AttachmentObj as Outlook.Attachment;
                    Outlook.MailItem mailitem = sucessparam.MailitemObj as Outlook.MailItem;
                    if (!mailitem.Saved)
                    {
                        Logger.Debugs("UploadOneSucess Run : 邮件名称 Name = " + mailitem.Subject);
                        string downloadFilename = sucessparam.AttachmentDisplayName;
                        string outLink = sucessparam.OutLink;
                        try
                        {
                            // 附件上传成功删除原来的文件（附件）
                            mailitem.Attachments.Remove(att.Index);
                        }
                        catch (Exception ex)
                        {
                            Logger.Debugs(ex);
                        }
                        Logger.Debugs("UploadOneSucess Run : 工具栏的需要上传成功，删除该附件后的个数 Count : " + mailitem.Attachments.Count);
                        EvritraAttachmentItem attItem = EvritraAttachments.Instance.FindAttachmentItem(mailitem.GetHashCode(), att);
                        EvritraAttachments.Instance.RemoveEvritraAttachmentItem(attItem);
                        if (attItem != null && FireToAttachmentListForm != null)
                        {
                            FireToAttachmentListForm(attItem, null);
                        }

                        JavaScriptSerializer js = new JavaScriptSerializer();
                        MelbeNex.Model.ShareLinkJson shareLinkJson = js.Deserialize<MelbeNex.Model.ShareLinkJson>(outLink);
                        // 2013-12-10T16:45:14.977+0800
                        string validstr = "无限期";
                        try
                        {
                            // An Expiration of "-1" keeps the unlimited label; otherwise its first
                            // 10 characters, the date part of the timestamp format noted above,
                            // are shown, and a shorter value makes Remove throw, which also keeps
                            // the unlimited label.
                            if (shareLinkJson.Expiration != "-1")
                            {
                                validstr = shareLinkJson.Expiration.Remove(10);
                            }
                        }
                        catch(Exception ex)
                        {
                        }
                       
                        string filseSize = CommonConfigure.ToSizeString(att.Size);
                        // The icon is chosen from the text after the last dot. Example: "a.pdf"
                        // gives "pdf".
                        downloadFilename = downloadFilename.Substring(downloadFilename.LastIndexOf(".") + 1);
                        string center = CommonConfigure.GetFolderIcon_16(downloadFilename);

                        string previlink, docDownlink;
                        previlink = docDownlink = sucessparam.PreviewLink;
                        string previhtml = "";
                        // An empty preview link leaves out the preview button.
                        if (previlink.Equals(""))
                        {
                            previhtml = "";
                        }
                        else
                        {
                            previhtml = string.Format(CommonConfigure.PreviewCA,
                                previlink, CommonConfigure.AddPicture(CommonConfigure.PreviewPic, mailitem));
                        }

                        string downloadhtml = "";
                        // With Account_auth_status, the direct download link is used. Otherwise,
                        // or with no account info, the download button and the file link both
                        // point at the preview link.
                        if (IsAccountAuthenticated)
                        {
                            downloadhtml = string.Format(CommonConfigure.DownloadCA,
                                sucessparam.DownLoadLink, CommonConfigure.AddPicture(CommonConfigure.DownloadPic, mailitem));
                        }
                        else
                        {
                            downloadhtml = string.Format(CommonConfigure.DownloadCA,
                                previlink, CommonConfigure.AddPicture(CommonConfigure.DownloadPic, mailitem));
                        }


                        // Slots: 0 link, 1 file-type icon, 2 name shortened to ShareListMaxChar, 3
                        // size text, 4 and 5 side pictures, 6 preview button, 7 download button.
                        string shareHtml = string.Format(
                              CommonConfigure.OutlookSendNewShareTable,
                              IsAccountAuthenticated ? sucessparam.DownLoadLink : previlink,
                              CommonConfigure.AddPicture(Path.Combine(CommonConfigure.CenterPic, center), mailitem),                           
                              CommonConfigure.GetSpitChinessString(sucessparam.AttachmentDisplayName, CommonConfigure.ShareListMaxChar),
                              filseSize,
                              CommonConfigure.AddPicture(CommonConfigure.LeftPic, mailitem),
                              CommonConfigure.AddPicture(CommonConfigure.RightPic, mailitem),
                              previhtml,
                              downloadhtml
                              );
                        EvritraMailItem evritraMail = EvritraMail.Instance.FindEvritraMailItem(mailitem);

                        ShareMark sm = ShareMark.Instance.CreateShareMark();

                        ShareMark.Instance.InsertMailItemShareMark(mailitem, sm);
                        ShareMark m = ShareMark.Instance.FindShareMarkByMailItem(mailitem);
                        // The block index is the success count so far plus the ShareIndex of the
                        // mail ribbon's current item, so the first success uses ShareIndex itself;
                        // the count rises only after insertion.
                        mailitem.HTMLBody = CommonConfigure.ShareLinkAddToHTMLBody(
                            mailitem.HTMLBody,
                            m,
                            shareHtml,
                            validstr,
                            false,
                            evritraMail.UploadSucessAttachmentIndex + Globals.Ribbons.EvritraMailRibbon.currentEvritraMailItem.ShareIndex,
                            mailitem);
                        evritraMail.UploadSucessAttachmentIndex += 1;
                        Logger.Debugs("UploadOneSucess End : 附件上传成功");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadOneSucess Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Called from FinishInitialization before OnStartup, so these handlers are attached before
        /// Startup is raised.
        /// </summary>
        private void InternalStartup()
        {
            Startup += new System.EventHandler(ThisAddIn_Startup);
            Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// 设置日志文件和数据库文件的位置
        /// </summary>
        private void SetLogAndSQLPath()
        {
            try
            {
                Logger.Debugs("SetLogAndSQLPath Begin : 设置日志、数据库路径");
                Logger.Debugs("SetLogAndSQLPath Run : 初始化文件图标数组 ");
                CommonConfigure.CreatDic();
                CommonApplication = Application;

                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库记录邮件附件上传的邮件信息表 ");
                SqlHelper.CreateRecordMail();
                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库记录草稿箱信息表 ");
                SqlHelper.CreateRecordDraftBox();
                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库记录草稿箱邮件信息表 ");
                SqlHelper.CreateDraftBoxMail();
                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库用户表 ");
                SqlHelper.CreateUser();
                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库提示信息表 ");
                SqlHelper.CreateTip();
                Logger.Debugs("SetLogAndSQLPath Run : 创建数据库高级设置信息表 ");
                SqlHelper.CreateAdvancedSetting();
                Logger.Debugs("SetLogAndSQLPath End : 设置日志、数据库路径");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SetLogAndSQLPath Ex...");
                Logger.Debugs(ex);
            }
        }

        #region Ribbon事件
        /// <summary>
        /// The explorer ribbon is touched only on Outlook2010, 2013 and 2016; the mail and
        /// read-mail ribbons are set on every version.
        /// </summary>
        public static void SetRibbonEnabled(bool enabled)
        {
            try
            {
                CommonThisAddIn.Logger.Debugs("SetRibbonEnabled Begin...");
                if (CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2010 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2013 || CurrentOfficeVersion == MelbeNex.OutlookVersion.Outlook2016)
                {
                    Globals.Ribbons.EvritraExplorerRibbon.SetEnabled(enabled);
                }
                Globals.Ribbons.EvritraMailRibbon.SetEnabled(enabled);
                Globals.Ribbons.EvritraReadMailRibbon.SetEnabled(enabled);
                CommonThisAddIn.Logger.Debugs("SetRibbonEnabled End...");
            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("SetRibbonEnabled Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Applies the same idle timeout as sending, then shows the settings dialog modally;
        /// ConfigureForm is set while it is open so server callbacks can update it.
        /// </summary>
        public void UserSetButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("UserSetButton_Click Begin : ");
                //是否超时
                TimeSpan ts = DateTime.Now - CommonConfigure.BefortLoginDateTime;
                if (ts.TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    //设置超时
                    IsLogin = false;
                }

                ConfigureForm = new EvritraConfigureForm();
                ConfigureForm.InitConfigureForm(CurrentUserModel);
                ConfigureForm.ShowDialog();
                ConfigureForm = null;
                Logger.Debugs("UserSetButton_Click End : ");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UserSetButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        public void LoginWebButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("LoginWebButton_Click Begin...");
                // Not logged in: opens a browser on the login page; logged in: sends a web login
                // with the stored credentials.
                if (CurrentUserModel == null || !IsLogin)
                {
                    // 用来登录的URL
                    string login_v2_url = "";
                    if (LDServerApi.HOST != null && LDServerApi.HOST != "")
                    {
                        login_v2_url = "https://" + LDServerApi.HOST.Split(new string[] {"//"}, StringSplitOptions.RemoveEmptyEntries)[1] + "user/login";
                    }else{
                        login_v2_url = "https://console.cloud-attachment.example/user/login";
                    }
                    System.Diagnostics.Process.Start(login_v2_url);
                }
                else
                {
                    ServerApi.SendLoginWEB(CurrentUserModel.UserName, CurrentUserModel.PassWord, PageCode.MainPage);
                }
                Logger.Debugs("LoginWebButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("LoginWebButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// No try here; startup catches its exceptions. Unknown methods fall back to the default
        /// proxy type.
        /// </summary>
        public static void InitLDServerAPIProxy()
        {
            switch (CurrentAdvancedSettingsModel.ProxyMethod)
            {
                case AdvancedSettingModel.ProxyMethodType.NoUseProxy:
                    ServerHelper.WinHttpWrapper.SetProxyType(ServerHelper.ProxyType.NoProxy);
                    break;
                case AdvancedSettingModel.ProxyMethodType.AutoProxy:
                    ServerHelper.WinHttpWrapper.SetProxyType(ServerHelper.ProxyType.Default);
                    break;
                case AdvancedSettingModel.ProxyMethodType.ManualProxy:
                    ServerHelper.WinHttpWrapper.SetProxyType(ServerHelper.ProxyType.UserProxy);
                    string website = "http://";
                    if (CurrentAdvancedSettingsModel.ProxyAddress.Contains("http://"))
                    {
                        website = CurrentAdvancedSettingsModel.ProxyAddress;
                    }
                    else
                    {
                        website = website + CurrentAdvancedSettingsModel.ProxyAddress;
                    }
                    ServerHelper.WinHttpWrapper.SetProxyServer(website + ":" + CurrentAdvancedSettingsModel.ProxyPort);
                    // Credentials are passed only when ProxyCheckPassword is set.
                    if (CurrentAdvancedSettingsModel.ProxyCheckPassword)
                    {
                        ServerHelper.WinHttpWrapper.SetProxyUser(CurrentAdvancedSettingsModel.ProxyUser);
                        ServerHelper.WinHttpWrapper.SetProxyPassword(CurrentAdvancedSettingsModel.ProxyPassword);
                    }
                    break;
                default:
                    ServerHelper.WinHttpWrapper.SetProxyType(ServerHelper.ProxyType.Default);
                    break;
            }
        }

        public static void InitLDServerAPIHostAddress()
        {
            try
            {
                CommonThisAddIn.Logger.Debugs("InitLDServerAPIHostAddress Begin...");

                // A trailing slash is appended when missing, and the corrected value is kept in
                // the settings object; later code removes the last character of HOST to get the
                // base without the slash.
                if (!CurrentAdvancedSettingsModel.ServerAddress.EndsWith("/"))
                {
                    CurrentAdvancedSettingsModel.ServerAddress = CurrentAdvancedSettingsModel.ServerAddress + @"/";
                }

                ServerHelper.LDServerApi.HOST = CurrentAdvancedSettingsModel.ServerAddress;
                // First built from the in-memory UpdataREPath. If VersionUrl.xml loads, both
                // values are replaced from its child 1. A missing file is read from the one shipped
                // beside the add-in and saved in its place; an unreadable file is ignored.
                CommonConfigure.UpdateDownURL = LDServerApi.HOST.
                        Remove(LDServerApi.HOST.Count() - 1) +
                        CommonConfigure.UpdataREPath;
                try
                {
                    XmlDocument xd = new XmlDocument();
                    string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "Evritra" + "\\" + "EvritraData") + "\\" + "VersionUrl.xml";
                    path = path.Replace("\\\\", "\\");

                    if (!File.Exists(path))
                    {
                        path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VersionUrl.xml");
                    }
                    xd.Load(path);
                    XmlNode xn1 = xd.SelectSingleNode("VersionUrl");
                    string url = ServerHelper.LDServerApi.HOST.
                    Remove(ServerHelper.LDServerApi.HOST.Count() - 1);
                    CommonConfigure.UpdataREPath = xn1.ChildNodes[1].InnerText;
                    CommonConfigure.UpdateDownURL = url + CommonConfigure.UpdataREPath;
                    xn1.FirstChild.InnerText = url;

                    // The file is written back to the user's application data folder with the
                    // current server address and install folder, which is where the login callback
                    // later reads it.
                    String userFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Evritra\\EvritraData");
                    DirectoryInfo nameDir = new DirectoryInfo(userFolder);
                    nameDir.Create();
                    xn1.ChildNodes[0].InnerText = CurrentAdvancedSettingsModel.ServerAddress;
                    xn1.ChildNodes[2].InnerText = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    string aimPath = userFolder + "\\" + "VersionUrl.xml";
                    xd.Save(aimPath);
                }
                catch (Exception ex)
                {
                   
                }
                CommonThisAddIn.Logger.Debugs("InitLDServerAPIHostAddress End...");
            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("InitLDServerAPIHostAddress Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }

        public static void InitLDServerAPICertification()
        {
            try
            {
                CommonThisAddIn.Logger.Debugs("InitLDServerAPICertification Begin...");
                // The certification address also gets a trailing slash when missing.
                if (!CurrentAdvancedSettingsModel.CertificationAddress.EndsWith("/"))
                {
                    CurrentAdvancedSettingsModel.CertificationAddress = CurrentAdvancedSettingsModel.CertificationAddress + @"/";
                }
                // UseCertification sets HOSTCERTIFICATION; IsUseCertification is then decided by
                // UseCompanyUser alone, which overrides the value set here.
                if (CurrentAdvancedSettingsModel.UseCertification)
                {
                    LDServerApi.IsUseCertification = true;
                    LDServerApi.HOSTCERTIFICATION = CurrentAdvancedSettingsModel.CertificationAddress;
                }
                else
                {
                    LDServerApi.IsUseCertification = false;
                    LDServerApi.HOSTCERTIFICATION = "";
                }
                if (!CurrentAdvancedSettingsModel.UseCompanyUser)
                {
                    LDServerApi.IsUseCertification = false;
                }
                else
                {
                    LDServerApi.IsUseCertification = true;
                }
                CommonThisAddIn.Logger.Debugs("InitLDServerAPICertification End...");
            }
            catch (Exception ex)
            {
                CommonThisAddIn.Logger.Debugs("InitLDServerAPICertification Ex...");
                CommonThisAddIn.Logger.Debugs(ex);
            }
        }
        #endregion

        /// <summary>
        /// 获取邮件客户端的版本
        /// </summary>
        /// <returns></returns>
        private MelbeNex.OutlookVersion CreateOfficeVersion()
        {

            // Only the text before the first dot of the host version string is used. Example:
            // "16.0.x" gives "16" and Outlook2016; an unlisted major such as "13" stays Unknown,
            // which skips the explorer ribbon calls.
            string majorVersion = Application.Version.Split(new char[] { '.' }).First();
            MelbeNex.OutlookVersion result = MelbeNex.OutlookVersion.Unknown;
            switch (majorVersion)
            {
                case "7":
                    result = MelbeNex.OutlookVersion.Outlook95;
                    break;
                case "8":
                    result = MelbeNex.OutlookVersion.Outlook97;
                    break;
                case "9":
                    result = MelbeNex.OutlookVersion.Outlook2000;
                    break;
                case "10":
                    result = MelbeNex.OutlookVersion.OutlookXP;
                    break;
                case "11":
                    result = MelbeNex.OutlookVersion.Outlook2003;
                    break;
                case "12":
                    result = MelbeNex.OutlookVersion.Outlook2007;
                    break;
                case "14":
                    result = MelbeNex.OutlookVersion.Outlook2010;
                    break;
                case "15":
                    result = MelbeNex.OutlookVersion.Outlook2013;
                    break;
                case "16":
                    result = MelbeNex.OutlookVersion.Outlook2016;
                    break;
            }
            return result;
        }
    }
}
