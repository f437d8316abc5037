/*
 * Drives an Outlook ribbon for an open mail that uploads the mail's attachments to a server folder
 * the user picks, with progress shown on an animated ribbon button and in an EvritraAwaitForm
 * window. A SaveToSkyDrive click checks login and session age and asks for a folder. It then hands
 * the mail to a worker thread that lists and filters the attachments into currentEvritraMailItem,
 * saves them to the cache folder and asks the server to validate their total size. After a
 * successful reply, up to CommonConfigure.MaxThreadCount files start on their own threads and the
 * rest wait in CacheAttachmentList. Each upload completion starts the next waiting file and offers
 * a retry on failure; the window closes once every file has succeeded. The success, fail and
 * progress callbacks given to the API, the completion handler and the window's cancel events all
 * share threadDic, cancleTask and the counters of currentEvritraMailItem, with the callbacks and
 * the completion handler taking the static lockobj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Office.Tools.Ribbon;
using Office = Microsoft.Office.Core;
using CommonHelper;
using CommonHelper.Def;
using System.Windows.Forms;
using ServerHelper;
using MelbeNex;
using System.IO;
using ServerHelper.Enum;
using System.Timers;
using Outlook = Microsoft.Office.Interop.Outlook;
using ServerHelper.Def;
using ServerHelper.Structs;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Web.Script.Serialization;
using BralaRa.Forms;
using BralaRa.JsonModel;
using Language = CommonHelper.Language;

namespace BralaRa
{
    public partial class EvritraReadMailRibbon : RibbonBase
    {
        #region 属性、字段
        /// <summary>
        /// Designer container for components created in InitializeComponent; Dispose releases it
        /// only when disposing is true and the container exists.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal RibbonGroup group1;
        internal RibbonButton SaveToSkyDrive;
        internal RibbonButton UserSetButton;
        internal RibbonButton AwaitButton;
        /// <summary>
        /// 锁对象。
        /// </summary>
        private static readonly object lockobj = new object();
        /// <summary>
        /// Backing field for Logger, filled on first access.
        /// </summary>
        private ILogger logger;
        /// <summary>
        /// API层接口
        /// </summary>
        private ILDServerApi serverApi;
        /// <summary>
        /// EvritraAwaitStateForm类的类实例（单支线程上传附件的状态显示窗口）
        /// </summary>
        private EvritraAwaitForm lenovoawaitform = null;

        /// <summary>
        /// Holds the state of the one upload run this ribbon tracks: the attachments still in play,
        /// the waiting list, the per-state counters and the byte totals. It is read and changed
        /// from the UI thread, from the worker thread started by the click handler, from the upload
        /// threads and from the API callbacks. ClearEvritraMailItem empties it at the start of a
        /// run, on cancel and on finish.
        /// </summary>
        private EvritraMailItem currentEvritraMailItem = new EvritraMailItem();

        /// <summary>
        /// 保存线程的列表
        /// </summary>
        private Dictionary<Object, Thread> threadDic = new Dictionary<Object, Thread>();
        /// <summary>
        /// 是否指示过任务
        /// </summary>
        private bool cancleTask;

        private int Count;
        private int NoUploadCount;
        /// <summary>
        /// 临时分享文件焚
        /// </summary>
        private string tempShareFolder;

        /// <summary>
        /// Path type of the folder picked in the explorer dialog, stored for each run and sent with
        /// every upload in slot 12 of the parameter array.
        /// </summary>
        private string pathtype_;

        /// <summary>
        /// Privilege value of the picked folder; it is cast to LD_PRIVILEGE each time an upload
        /// starts, to build the access string of w, r and p letters.
        /// </summary>
        private int accessmode_;
        private int UploadAllCount;
        private int UploadSucessCount;

        #endregion

        #region 系统生成方法、构造方法、析构方法

        /// <summary>
        /// The culture is set before InitializeComponent, so the controls built there pick up
        /// resources for the culture LanguageManager returns.
        /// </summary>
        public EvritraReadMailRibbon() : base(Globals.Factory.GetRibbonFactory())
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = Language.LanguageManager.GetCultureInfo();
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// 日志接口
        /// </summary>
        public ILogger Logger
        {
            // Created once with the AddIn layer tag and this type's full name; later calls return
            // the same instance.
            get
            {
                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(CommonHelper.Enum.LayerEnum.AddIn, this.GetType().ToString());
                }
                return logger;
            }
        }
        /// <summary>
        /// API层接口
        /// </summary>
        public ILDServerApi ServerApi
        {
            // Binds to the LDServerApi singleton on first use; every event this class subscribes
            // to or unsubscribes from goes through this one instance.
            get
            {
                if (serverApi == null)
                {
                    serverApi = LDServerApi.Instance;
                }
                return serverApi;
            }
        }

        #region 博成上传事件
        /// <summary>
        /// Runs when the ribbon loads for an open item and only sets the visibility of the two
        /// dynamic buttons. Any exception, such as one from a current item that is not a mail, is
        /// logged and leaves SaveToSkyDrive unchanged.
        /// </summary>
        private void EvritraReadMailRibbon_Load(object sender, RibbonUIEventArgs e)
        {

            // CurrentUICulture is per thread, so this sets it on the thread that raises Load, as
            // the constructor did for the thread that built the ribbon.
            System.Threading.Thread.CurrentThread.CurrentUICulture = Language.LanguageManager.GetCultureInfo();
            try
            {
                Logger.Debugs("EvritraReadMailRibbon_Load Begin...");
                // The progress button stays hidden until StartStoryboard shows it for a running
                // upload.
                AwaitButton.Visible = false;
                //初始化UploadButton

                if (ThisAddIn.CurrentOfficeVersion == OutlookVersion.Outlook2007)
                {
                    // On Outlook 2007 the attachment scan is skipped and the button is always
                    // shown.
                    SaveToSkyDrive.Visible = true;
                }
                else
                {
                    // The as cast gives null for a non-mail item, and the next property access
                    // then throws into the catch.
                    Outlook._MailItem mailitem = ThisAddIn.CommonApplication.ActiveInspector().CurrentItem as Outlook._MailItem;
                    // Names CommonConfigure pulls out of the HTML body; an attachment whose
                    // display name equals one of them counts as part of the body rather than as a
                    // file to upload.
                    List<string> cidList = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);
                    int attachmentCount = mailitem.Attachments.Count;
                    int cidCount = 0;
                    // Outlook's Attachments collection is indexed from 1, so the loop runs from
                    // Count down to 1; direction does not matter here because nothing is removed.
                    for (int i = mailitem.Attachments.Count; i > 0; i--)
                    {
                        Outlook.Attachment attachment = mailitem.Attachments[i];
                        // DefaultIfEmpty makes the loop run once with an empty name when the body
                        // lists none, so the tip-image name is still checked for each attachment.
                        foreach (string cid in cidList.DefaultIfEmpty(""))
                        {
                            if (attachment.DisplayName == cid || attachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg" || attachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg")
                            {
                                // The break stops at the first match, so each attachment adds at
                                // most one to cidCount.
                                cidCount += 1;
                                break;
                            }
                        }
                    }
                    // Worked case: 3 attachments of which 2 are body images gives 3 - 2 = 1, so
                    // the button shows; if all 3 match, the result is 0 and the button is hidden.
                    if (attachmentCount - cidCount == 0)
                    {
                        SaveToSkyDrive.Visible = false;
                    }
                    else
                    {
                        SaveToSkyDrive.Visible = true;
                    }
                }


                Logger.Debugs("EvritraReadMailRibbon_Load End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraReadMailRibbon_Load Ex...");
                Logger.Debugs(ex);
            }

        }


        public void SetEnabled(bool enabled)
        {
            try
            {
                Logger.Debugs("SetEnabled Begin...");

                Logger.Debugs("SetEnabled End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("SetEnabled Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        #region 界面事件
        /// <summary>
        /// 指示终止任务
        /// </summary>
        private void CancleTask()
        {
            try
            {
                Logger.Debugs("CancleTask Begin...");
                // Once set, this flag stops the dispatch points that check it from starting
                // further upload threads, until the next run clears it.
                cancleTask = true;


                // Running threads move into a separate dictionary so threadDic is empty at once,
                // while aborting and joining them happens later on a background thread instead of
                // here.
                Dictionary<object, Thread> removeDic = new Dictionary<object, Thread>();
                // A Dictionary cannot change while it is enumerated, so each entry is picked by
                // position with Skip(i).First(), from last to first, and removed; going backwards
                // keeps the next position valid after each removal.
                for (int i = threadDic.Count - 1; i > -1; i--)
                {
                    KeyValuePair<object, Thread> thread = threadDic.Skip(i).First();
                    removeDic.Add(thread.Key, thread.Value);
                    threadDic.Remove(thread.Key);
                }
                if (removeDic.Count != 0)
                {
                    // ClearRemoveCacheThread receives removeDic and aborts each thread in it; no
                    // other code refers to that dictionary afterwards.
                    Thread t = new Thread(new ParameterizedThreadStart(ClearRemoveCacheThread));
                    t.Start(removeDic);
                }
                // The uploads themselves run on the API's threads and are stopped there. A stopped
                // upload raises no completion, so the subscription its thread added is taken off.
                foreach (EvritraAttachmentItem laitem in currentEvritraMailItem.EvritraAttachmentItemList.ToArray())
                {
                    // Only items in the Begin state have an upload open at the API; Await items
                    // were never sent, and Sucess or Fail items have already reported.
                    if (laitem.UploadState == UploadStates.Begin)
                    {
                        // The upload is identified by the cache name BeginUploadAllAttachment
                        // stored on the item.
                        ServerApi.SendCancleThreadByAttachmentCacheSafePath(laitem.AttachmentCacheSafePath);
                        ServerApi.BeginGetOneUploadCompleteEvent -= ServerApi_BeginGetOneUploadCompleteEvent;
                    }
                }

                //关闭取消task, 进度条窗口
                if (lenovoawaitform != null)
                {
                    // Closes the progress window when one is open; the field itself is cleared
                    // only by the FormClosed handler.
                    lenovoawaitform.AutoCloseForm();
                }
                // Empties both lists and zeroes the counters, so the next click starts from an
                // empty run.
                ClearEvritraMailItem();

                // Hides the progress button, loads the 100 image and lowers the progress floor
                // back to 0.
                StopStoryboard();
                Logger.Debugs("CancleTask End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleTask Ex...");
                Logger.Debugs(ex);
            }
        }
        /// <summary>
        /// 删除指定上传附件任务
        /// </summary>
        /// <param name="attachmentList"></param>
        private void CancleTaskByNames(List<object> attachmentList, object mailItemObj)
        {
            try
            {
                Logger.Debugs("CancleTaskByNames Begin...");

                //list菲餓骸被移除线程的临时容器，为了不影响界面显示
                Dictionary<object, Thread> removeDic = new Dictionary<object, Thread>();

                //移除正在上传的任务
                int startIndex = threadDic.Count - 1;
                // Same backward walk by position as in CancleTask; an entry moves to removeDic
                // when its key is one of the attachments being cancelled.
                for (int i = startIndex; i > -1; i--)
                {
                    KeyValuePair<object, Thread> thread = threadDic.Skip(i).First();
                    foreach (object attachment in attachmentList)
                    {
                        // Both operands are typed object, so == compares references: only the very
                        // Outlook attachment object stored as the key matches.
                        if (thread.Key == attachment)
                        {
                            //把要移除缓存的线程加到字典痛
                            removeDic.Add(thread.Key, thread.Value);

                            threadDic.Remove(thread.Key);
                        }
                    }
                }



                //计算任务数量
                foreach (object attachmentObj in attachmentList)
                {
                    //根据附件Object找到对应的附件对象
                    EvritraAttachmentItem laitem = currentEvritraMailItem.FindEvritraAttachmentItemByObj(attachmentObj);
                    // An object with no item, such as one whose upload already succeeded and was
                    // removed from the list by UploadOneSucess, changes no totals here.
                    if (laitem != null)
                    {
                        //移除不上传的 大小、进度、数量

                        currentEvritraMailItem.AttachmentAllLength -= laitem.AttachmentLength;
                        // Both the size and the bytes already sent for the item are taken out, so
                        // the overall percentage covers only the files still in the run.
                        currentEvritraMailItem.PastUploadAttachmentAllLength -= laitem.PastUploadAttachmentLength;

                        // The run's target count drops by one; the finish checks below and in the
                        // completion handler compare against it.
                        currentEvritraMailItem.UploadAttachmentCount -= 1;

                        // Counters are taken back by state so that success plus fail can still
                        // reach UploadAttachmentCount: with 4 files and 1 failed, cancelling the
                        // failed file leaves count 3 and fail index 0.
                        switch (laitem.UploadState)
                        {
                            case UploadStates.Sucess:
                                currentEvritraMailItem.UploadSucessAttachmentIndex -= 1;
                                break;
                            case UploadStates.Fail:
                                currentEvritraMailItem.UploadFailAttachmentIndex -= 1;
                                break;
                            case UploadStates.Begin:
                                // A file that is still uploading is stopped at the API, which then
                                // raises no completion for it. One completion subscription is taken
                                // off, to balance the one its upload thread added.
                                ServerApi.SendCancleThreadByAttachmentCacheSafePath(laitem.AttachmentCacheSafePath);
                                ServerApi.BeginGetOneUploadCompleteEvent -= ServerApi_BeginGetOneUploadCompleteEvent;
                                break;
                            case UploadStates.Await:
                                break;

                        }


                        // Overall percentage after the removal, e.g. 30 MB sent of 120 MB left
                        // gives 25. When nothing is left the total is 0, the double division gives
                        // NaN or infinity, and their conversion to int has no fixed value.
                        int p = (int)((double)currentEvritraMailItem.PastUploadAttachmentAllLength / (double)currentEvritraMailItem.AttachmentAllLength * 100);
                        // Out-of-range results, including those of the zero-total case, show as 0
                        // on the main bar.
                        if (p < 0 || p == int.MinValue || p == int.MaxValue)
                        {
                            p = 0;
                        }
                        lenovoawaitform.UpdataMainProgressBar(p);


                        //移除正在上传的任务和等待上传任务
                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(laitem);
                    }

                }



                //清理移除上传的线程

                if (removeDic.Count != 0)
                {
                    Thread t = new Thread(new ParameterizedThreadStart(ClearRemoveCacheThread));
                    t.Start(removeDic);
                }

                //移除等待中的附件
                for (int i = currentEvritraMailItem.CacheAttachmentList.Count - 1; i > -1; i--)
                {
                    // Waiting items for the cancelled attachments are dropped by reference too;
                    // the outer loop runs backwards so a removal does not skip the next item, and
                    // the inner loop walks attachmentList, not the list being changed.
                    EvritraAttachmentItem lai = currentEvritraMailItem.CacheAttachmentList[i];

                    foreach (object obj in attachmentList)
                    {
                        if (lai.OutlookAttachment == obj)
                        {
                            currentEvritraMailItem.CacheAttachmentList.Remove(lai);
                        }
                    }
                }

                // Cancelling frees upload slots, so waiting files start at once to fill them
                // instead of waiting for the next completion.
                if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                {
                    // The running count is read once: with MaxThreadCount 3, 1 thread running and
                    // 5 files waiting, the loop starts 2 and leaves 3 in CacheAttachmentList.
                    int threadCount = threadDic.Count;
                    for (int i = 0; i < CommonConfigure.MaxThreadCount - threadCount && currentEvritraMailItem.CacheAttachmentList.Count != 0; i++)
                    {
                        //从缓存中获取附件，并将这个附件从等待列表中移除
                        EvritraAttachmentItem currentLen = currentEvritraMailItem.CacheAttachmentList.First();
                        currentEvritraMailItem.CacheAttachmentList.Remove(currentLen);



                        //调用UploadAttachment上传附件




                        Action<ParamBase> failAction = UploadOneFail;
                        Action<ParamBase> sucessAction = UploadOneSucess;
                        Func<ParamBase, bool> saveAttachment = SaveAttachment;
                        Action<ParamBase> uploadProgress = UploadProgress;







                        // The 14 slots are the layout ThreadUploadOneAttachment reads and that
                        // returns as e.Param in the completion handler: 0 cache name, 1 display
                        // name, 2 Outlook attachment and threadDic key, 3 size, 4 to 7 callbacks,
                        // 8 mail, 9 target folder, 10 page code, 11 expiry, 12 path type, 13
                        // access string.
                        object[] param = new object[14];
                        param[0] = currentLen.AttachmentCacheSafePath;
                        param[1] = currentLen.AttachmentDisplayName;
                        param[2] = currentLen.OutlookAttachment;
                        param[3] = currentLen.AttachmentLength;
                        param[4] = saveAttachment;
                        param[5] = failAction;
                        param[6] = sucessAction;
                        param[7] = uploadProgress;
                        param[8] = mailItemObj;
                        param[9] = tempShareFolder;
                        param[10] = ServerHelper.Enum.PageCode.Write;
                        param[11] = currentLen.ValidDateTime;
                        param[12] = pathtype_;


                        // Access string from the folder's privileges: w needs upload and
                        // upload-link rights, r needs download and download-link rights, and p
                        // needs preview plus either link right. Download, download-link and
                        // preview rights without upload rights give rp.
                        string accessstr = string.Empty;
                        if (CLDPrivilege.CanUpload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                        {
                            accessstr += "w";
                        }
                        if (CLDPrivilege.CanDownload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_))
                        {
                            accessstr += "r";
                        }
                        if (CLDPrivilege.CanPreview((LD_PRIVILEGE)accessmode_))
                        {
                            if (CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                            {
                                accessstr += "p";
                            }
                        }
                        param[13] = accessstr;
                        // After a full cancel no thread starts; the file has already left the
                        // waiting list and is not put back.
                        if (!cancleTask)
                        {
                            Thread programThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            // The attachment object is the key the success and fail callbacks
                            // later remove. Add throws if that object still has an entry, and the
                            // outer catch then logs it and ends the refill.
                            threadDic.Add(param[2], programThread);
                            programThread.Start(param);
                        }
                    }
                }
                else
                {
                    // With nothing waiting, the run ends here only when every file still counted
                    // has succeeded, e.g. 3 left and 3 successes; if any of them failed, the
                    // window stays open.
                    if (currentEvritraMailItem.UploadAttachmentCount == currentEvritraMailItem.UploadSucessAttachmentIndex)
                    {
                        //完成上传所有附件，关闭进度条窗口

                        if (lenovoawaitform != null)
                        {
                            lenovoawaitform.AutoCloseForm();

                        }
                        ClearEvritraMailItem();
                        //博联取消动画
                        StopStoryboard();
                    }
                }

                Logger.Debugs("CancleTaskByNames End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CancleTaskByNames Ex...");
                Logger.Debugs(ex);
            }

        }

        /// <summary>
        /// 清理一个列表里面的线程
        /// </summary>
        /// <param name="obj"></param>
        private void ClearRemoveCacheThread(object obj)
        {
            try
            {
                Logger.Debugs("ClearRemoveCacheThread Begin...");

                // Receives the removeDic built by one of the cancel methods, which no other code
                // uses after handing it over.
                Dictionary<Object, Thread> d = obj as Dictionary<Object, Thread>;

                // Same backward walk by position, because entries are removed while the loop runs.
                for (int i = d.Count - 1; i > -1; i--)
                {
                    KeyValuePair<object, Thread> kvp = d.Skip(i).First();
                    // Thread.Abort raises ThreadAbortException in the upload thread, and Join
                    // waits until that thread has ended before its entry is dropped; a thread that
                    // has already finished returns from Join at once.
                    kvp.Value.Abort();
                    kvp.Value.Join();
                    //手动回收垃圾
                    GC.Collect();
                    d.Remove(kvp.Key);
                }
                Logger.Debugs("ClearRemoveCacheThread End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ClearRemoveCacheThread Ex...");
                Logger.Debugs(ex);
            }
        }
        #endregion

        #region 动画

        /// <summary>

        /// 开启动画效果

        /// </summary>

        public void StartStoryboard()
        {
            // isAnimation also marks a run in progress, so a second call during a run changes
            // nothing.
            if (isAnimation)
            {
                return;
            }
            AwaitButton.Visible = true;
            isAnimation = true;
            // The delegate is called directly through Invoke, so the image is set on the calling
            // thread.
            SetImageMapDelegate Method = new SetImageMapDelegate(SetImageMap);
            // Images live under Assets/loading in the add-in's base directory; 0.png is the first
            // frame.
            string imagerPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            imagerPath = Path.Combine(imagerPath, "0.png");
            Method.Invoke(imagerPath);
        }

        /// <summary>
        /// 结束动画效果
        /// </summary>
        public void StopStoryboard()
        {
            // Resetting the floor lets the next run's UpdateProgressValue start again from 0.
            progressvalue = 0;

            isAnimation = false;
            Outlook.Inspector inspector = ThisAddIn.CommonApplication.ActiveInspector();
            Outlook._MailItem mailitem = inspector.CurrentItem as Outlook._MailItem;

            AwaitButton.Visible = false;
            SetImageMapDelegate Method = new SetImageMapDelegate(SetImageMap);
            string imagerPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            // The 100 image is set on the button even though it is hidden.
            imagerPath = Path.Combine(imagerPath, "100.png");
            Method.Invoke(imagerPath);
        }

        /// <summary>
        /// True from StartStoryboard to StopStoryboard. The click handler reads it to bring the
        /// open window forward instead of starting a second run, and the Close handler reads it to
        /// warn the user.
        /// </summary>
        private bool isAnimation = false;

        #region

        /// <summary>
        /// Highest value shown so far in the run; UpdateProgressValue never shows less.
        /// </summary>
        private int progressvalue;

        private int index;

        private System.Timers.Timer tmr;

        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        private delegate void SetImageMapDelegate(string path);

        /// <summary>
        /// Last image loaded; each SetImageMap call replaces it with a new Bitmap.
        /// </summary>
        Bitmap map;

        /// <summary>
        /// new Bitmap throws when the file is missing, so every value UpdateProgressValue can pick
        /// needs its own image; the exception goes to the caller's catch.
        /// </summary>
        private void SetImageMap(string path)
        {
            map = new Bitmap(path);
            AwaitButton.Image = map;
        }

        /// <summary>
        /// Maps a percentage to loading/&lt;value&gt;.png after clamping and applying the floor: -5
        /// shows 0, 140 shows 100, and 37 after 40 shows 40 again.
        /// </summary>
        public void UpdateProgressValue(int value)
        {
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 100)
            {
                value = 100;
            }

            // The icon never goes back below the floor held in progressvalue, which rises with
            // each value shown.
            if (value < progressvalue)
            {
                value = progressvalue;
            }
            progressvalue = value;

            SetImageMapDelegate Method = new SetImageMapDelegate(SetImageMap);
            string imagerPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            imagerPath = Path.Combine(imagerPath, value.ToString() + ".png");
            Method.Invoke(imagerPath);

        }
        #endregion
        #endregion

        #region 上传文件

        /// <summary>
        /// 检查设置条件，判断邮件是否需要上传附件
        /// </summary>
        /// <param name="mailitem"></param>
        /// <returns></returns>
        private bool CheckIsUploadAttachments(Outlook._MailItem mailitem)
        {
            // Starts false and becomes true only when the loop breaks on an attachment to upload,
            // so an empty collection or an exception returns false.
            bool isUploadAttachment = false;
            try
            {
                Logger.Debugs("CheckIsUploadAttachments Begin...");
                // 是否添加附件菲盍耍
                bool issizeChecked = true;

                //默认读邮件时上传所有附件，不需要去检查是否需要添加附件
                issizeChecked = false;

                List<string> cidList = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);

                // Checks from the last attachment to the first and stops at the first one with
                // nonzero size that is not a body image, is not the tip image and is not excluded
                // by the extension filter.
                for (int i = mailitem.Attachments.Count; i > 0; i--)
                {
                    Outlook.Attachment attachment = mailitem.Attachments[i];
                    // Zero-size attachments never count as files to upload.
                    if (attachment.Size != 0)
                    {
                        bool isContinue = false;
                        foreach (string cid in cidList.DefaultIfEmpty(""))
                        {
                            if (attachment.DisplayName == cid || attachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg" || attachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg")
                            {
                                isContinue = true;
                                break;
                            }
                        }
                        // The extension filter applies only when FileType is on and FileFilter is
                        // neither empty nor equal to CommonConfigure.FileDemoStr.
                        if (!isContinue && ThisAddIn.CurrentUserModel.FileType && ThisAddIn.CurrentUserModel.FileFilter != CommonConfigure.FileDemoStr && !String.IsNullOrEmpty(ThisAddIn.CurrentUserModel.FileFilter))
                        {
                            // FileFilter is a comma list compared exactly as written, with no
                            // trimming or case folding. With .exe,.bat the name setup.exe gives
                            // .exe and is skipped, but SETUP.EXE is not; a name without a dot
                            // gives a dot plus the whole name.
                            string[] fileArray = ThisAddIn.CurrentUserModel.FileFilter.Split(new char[] { ',' });
                            string suffix = "." + attachment.FileName.Split(new char[] { '.' }).Last();
                            foreach (string fileType in fileArray)
                            {
                                if (suffix == fileType)
                                {
                                    isContinue = true;
                                    break;
                                }
                            }

                        }
                        if (!isContinue)
                        {
                            // Limits are compared in MB, so 5,242,880 bytes is 5.0 MB, and a
                            // MaxAttchmentSize of -1 stands for int.MaxValue, meaning no upper
                            // limit.
                            if (issizeChecked)
                            {
                                //380MB : 380 * 1024 * 1024 byte 399966208 byte
                                double displaysize = attachment.Size / 1024.0 / 1024.0;
                                if (displaysize < ThisAddIn.CurrentUserModel.MinAttchmentSize || displaysize > (ThisAddIn.CurrentUserModel.MaxAttchmentSize == -1 ? (int.MaxValue) : ThisAddIn.CurrentUserModel.MaxAttchmentSize))
                                {
                                    isUploadAttachment = false;
                                    continue;

                                }
                                else
                                {
                                    isUploadAttachment = true;
                                    break;
                                }
                            }
                            else
                            {
                                isUploadAttachment = true;
                                break;
                            }

                        }
                        else
                        {
                            isUploadAttachment = false;
                        }
                    }
                    else
                    {
                        isUploadAttachment = false;
                    }
                }
                Logger.Debugs("CheckIsUploadAttachments End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CheckIsUploadAttachments Ex...");
                Logger.Debugs(ex);
            }
            return isUploadAttachment;
        }
        /// <summary>
        /// 上传附件按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveToSkyDrive_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {

                Logger.Debugs("SaveToSkyDrive_Click Begin...");
                // When not logged in, the modal configure form is shown. IsLogin is checked again
                // afterwards, because the user may have logged in there or closed the form without
                // doing so.
                if (!ThisAddIn.IsLogin)
                {
                    EvritraConfigureForm configform = new EvritraConfigureForm();
                    configform.LinkValidDate = ThisAddIn.LinkValidDate;
                    configform.InitConfigureForm(ThisAddIn.CurrentUserModel);
                    configform.ShowDialog();
                }
                if (!ThisAddIn.IsLogin)
                {
                    return;
                }
                // A session older than CommonConfigure.ChaoShiHours since BefortLoginDateTime is
                // treated as ended: IsLogin is cleared and the click stops, so the next click goes
                // through the configure form. Each reply the handlers accept moves
                // BefortLoginDateTime forward.
                if ((DateTime.Now - CommonConfigure.BefortLoginDateTime).TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    ThisAddIn.IsLogin = false;

                    string noticeMsg = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_WITH_SERVER_TIME_OUT);
                    MessageBox.Show(noticeMsg, CommonConfigure.EvritraStr);
                    return;
                }
                //获取当前菲
                Outlook.Inspector inspector = ThisAddIn.CommonApplication.ActiveInspector();
                //获取当前邮件体
                Outlook._MailItem mailitem = inspector.CurrentItem as Outlook._MailItem;

                //窗體冉氐
                string mailsubject = mailitem.Subject;
                //当前邮件体不需要上传附件

                if (!CheckIsUploadAttachments(mailitem))
                {
                    Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件邮件名称 ： " + mailsubject);

                    string noticeNoUpload = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_NOTICE_NO_UPLOAD);

                    MessageBox.Show(noticeNoUpload);
                    return;
                }

                // A run is still going when the icon is animating and its window exists; the click
                // then only brings that window forward.
                if (isAnimation && lenovoawaitform != null)
                {
                    lenovoawaitform.Focus();
                    return;
                }


                // The folder picker is set up through both instance and static members: FileType
                // is set on the class, and the chosen folder is read back from the static
                // FileName.
                EvritraExplorerForm dialog = new EvritraExplorerForm();
                String Tittle = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_TITTLE);
                dialog.Title = Tittle;
                EvritraExplorerForm.FileType = "dir";
                dialog.IsMultSelected = false;
                dialog.IsOpen = false;
                DialogResult result = dialog.ShowDialog();


                // Cancel leaves the previous run's folder, path type and access mode in the fields
                // and starts nothing.
                if (result == DialogResult.OK)
                {
                    tempShareFolder = EvritraExplorerForm.FileName;
                    pathtype_ = dialog.PathType;
                    accessmode_ = dialog.AccessMode;
                }
                else
                {
                    return;
                }
                //博联开始动画
                cancleTask = false;
                // cancleTask is cleared first so this run's upload threads can start;
                // StartStoryboard then shows the button and sets isAnimation.
                StartStoryboard();
                //添加动画完毕后再开始上传

                if (lenovoawaitform == null)
                {
                    // A window is created only when none is open; it is shown again after the
                    // worker thread starts.
                    InitEvritraAwaitForm();
                }
                else
                {
                    lenovoawaitform.Focus();
                }

                lenovoawaitform.mailItemObj = mailitem;


                // The run state is emptied before this mail's attachments are added; the worker
                // thread sets the byte totals later.
                ClearEvritraMailItem();

                currentEvritraMailItem.OutlookMailItem = mailitem;
                // Starts at the full attachment count. The filtering in
                // CheckAttachmentDisplayToForm and CheckAttachments subtracts each dropped file,
                // and BeginUploadAllAttachment finally sets it to the number of files queued.
                currentEvritraMailItem.UploadAttachmentCount = mailitem.Attachments.Count;

                Logger.Debugs("SaveToSkyDrive_Click Run : 开启线程开始上传附件");

                // 开启线程开始上传附件
                Thread t = new Thread(new ParameterizedThreadStart(CheckAttachmentDisplayToForm));
                // Saving the files and asking the server happen on this worker thread, so the
                // click handler returns while they run.
                t.Start(mailitem);

                // 弹出和开启RegainAwaitStateForm窗体，显示进度条
                lenovoawaitform.Show();

                Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件邮件名称 ： " + mailsubject);
                Logger.Debugs("SaveToSkyDrive_Click End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("SaveToSkyDrive_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void CheckAttachmentDisplayToForm(object obj)
        {
            try
            {
                Logger.Debugs("CheckAttachmentDisplayToForm Begin...");
                Thread.Sleep(500);
                // obj is the mail item passed by the click handler.
                Outlook._MailItem mailitem = obj as Outlook._MailItem;

                // One item per attachment in Outlook's 1-based order, with no bytes sent yet.
                for (int i = 1; i < mailitem.Attachments.Count + 1; i++)
                {
                    Outlook.Attachment oAttach = mailitem.Attachments[i];

                    EvritraAttachmentItem laitem = new EvritraAttachmentItem();
                    laitem.OutlookAttachment = oAttach;
                    // The name goes through CommonConfigure.ExChar here and in
                    // BeginUploadAllAttachment, so FindEvritraAttachmentItemByName lookups made
                    // with either name agree.
                    laitem.AttachmentDisplayName = CommonConfigure.ExChar(oAttach.DisplayName);
                    laitem.PastUploadAttachmentLength = 0;
                    laitem.AttachmentLength = oAttach.Size;
                    currentEvritraMailItem.EvritraAttachmentItemList.Add(laitem);

                }


                List<string> cidList = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);

                // Filtering runs backwards so RemoveAt does not shift items not yet visited. Kept
                // files get AttachmentPosition 1; zero-length files, body images and files
                // matching the extension filter are removed and taken off UploadAttachmentCount.
                for (int i = currentEvritraMailItem.EvritraAttachmentItemList.Count - 1; i > -1; i--)
                {
                    Outlook.Attachment attachment = currentEvritraMailItem.EvritraAttachmentItemList[i].OutlookAttachment as Outlook.Attachment;
                    EvritraAttachmentItem litem = currentEvritraMailItem.EvritraAttachmentItemList[i];
                    if (litem.AttachmentLength != 0)
                    {
                        bool isContinue = false;
                        // The name list is used without a default entry here, so an empty list
                        // goes straight to the extension filter.
                        foreach (string cid in cidList)
                        {
                            if (attachment.DisplayName == cid)
                            {
                                isContinue = true;
                                break;
                            }
                        }
                        if (!isContinue && ThisAddIn.CurrentUserModel.FileType && ThisAddIn.CurrentUserModel.FileFilter != CommonConfigure.FileDemoStr && !String.IsNullOrEmpty(ThisAddIn.CurrentUserModel.FileFilter))
                        {
                            string[] fileArray = ThisAddIn.CurrentUserModel.FileFilter.Split(new char[] { ',' });
                            string suffix = "." + attachment.FileName.Split(new char[] { '.' }).Last();
                            foreach (string fileType in fileArray)
                            {
                                if (suffix == fileType)
                                {
                                    isContinue = true;
                                    break;
                                }
                            }

                        }
                        if (!isContinue)
                        {
                            litem.AttachmentPosition = 1;
                        }
                        else
                        {
                            litem.AttachmentPosition = 0;
                            currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                            currentEvritraMailItem.UploadAttachmentCount -= 1;
                        }
                    }
                    else
                    {
                        litem.AttachmentPosition = 0;
                        currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                        currentEvritraMailItem.UploadAttachmentCount -= 1;
                    }
                }

                bool check = true;

                //默认读邮件时上传所有附件，不需要去检查是否需要添加附件

                check = false;

                // With check false, CheckAttachments saves each kept file into
                // LDServerApi.CachePath and returns the sum of their sizes, which becomes the
                // run's byte total.
                long attachmentsize = CheckAttachments(mailitem, check);

                // The handler is subscribed before the request is sent, so a reply that comes
                // quickly is still seen; it removes itself once it accepts a Middle reply.
                ServerApi.BeginGetValidateFileSizeCompleteEvent += ServerApi_BeginGetValidateFileSizeCompleteEvent;

                currentEvritraMailItem.AttachmentAllLength = attachmentsize;
                currentEvritraMailItem.PastUploadAttachmentAllLength = 0;


                // The total goes as a string, tagged with PageCode.Middle, which the handler
                // checks. The handler passes e.AppData on to BeginUploadAllAttachment, which reads
                // it as the mail item.
                ServerApi.SendValidateFileSize(tempShareFolder, attachmentsize.ToString(), PageCode.Middle, obj);
                Logger.Debugs("CheckAttachmentDisplayToForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CheckAttachmentDisplayToForm Ex...");
                Logger.Debugs(ex);
            }
        }

        private void ServerApi_BeginGetValidateFileSizeCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Begin...");
                // Handle lives on the shared event args: once any subscriber has dealt with this
                // reply, later ones return at once.
                if (e.Handle)
                {
                    return;
                }

                // Only Middle replies belong to this flow. Accepting one refreshes the session
                // time, marks it handled and unsubscribes, so each validation request is served
                // once.
                if ((PageCode)(e.UserState) == PageCode.Middle)
                {
                    // 批量记录上次登录时间
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    //删除发送附件时进入的校验附件的大小（如果附件没达到要求上传，将会弹框提示）

                    ServerApi.BeginGetValidateFileSizeCompleteEvent -= ServerApi_BeginGetValidateFileSizeCompleteEvent;
                }
                else
                {
                    return;
                }

                // Only a Success result starts the uploads.
                if (ErrorCode.Success == e.Data)
                {
                    BeginUploadAllAttachment(e.AppData);//上传一次性全部附件
                }
                else
                {
                    // 网盘空间不足，其他问题提供不同的提示信息！
                    if (ServerHelper.Enum.ErrorCode.OverLimit == e.Data)
                    {
                        // On OverLimit, the first parameter holds a JSON error body. Its
                        // Message is shown to the user. An empty body shows nothing.
                        object[] param = e.Param;
                        // An empty body shows no message, but the window and the animation are
                        // still closed below.
                        string errorMsg = param[0].ToString();
                        if (errorMsg != "")
                        {
                            System.Web.Script.Serialization.JavaScriptSerializer jsonserializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                            ErrorJson errorJson = jsonserializer.Deserialize<ErrorJson>(errorMsg);
                            MessageBox.Show(errorJson.Message, CommonConfigure.EvritraStr);
                        }
                    }
                    else
                    {
                        //当附件大小超过对应的存储空间限制，所展示的提示语句
                        string notice = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_NOTICE_SIZE_OVERFLOW);

                        MessageBox.Show(notice, CommonConfigure.EvritraStr);
                    }
                    // Every failure ends the run before any upload starts: the window closes,
                    // RemoveEvritraAttachmentByState prunes the list, and the icon stops.
                    if (lenovoawaitform != null)
                    {
                        lenovoawaitform.AutoCloseForm();
                    }
                    currentEvritraMailItem.RemoveEvritraAttachmentByState();
                    StopStoryboard();
                }

                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }



        /// <summary>
        /// 上传文件到服务段
        /// </summary>
        /// <param name="obj"></param>
        private void BeginUploadAllAttachment(object obj)
        {
            try
            {
                Logger.Debugs("BeginUploadAllAttachment Begin...");
                //统计加载、打开云附件
                if (ThisAddIn.CurrentUserJson != null)
                {
                    NoteUserBase note = new NoteUserBase
                    {
                        Category = Categorys.CategoryName1,
                        ActionName = ActionNames.ReadUpload,
                        Content = Contents.File,
                        Uid = ThisAddIn.CurrentUserJson.User_id != "" ? ThisAddIn.CurrentUserJson.User_id : ThisAddIn.CurrentUserJson.Uid.ToString(),
                        Aid = ThisAddIn.CurrentUserJson.Account_id
                    };
                    ServerApi.SendNoteUserAction(note);
                }


                // obj is the mail item carried through the size validation reply.
                Outlook._MailItem mailItem = obj as Outlook._MailItem;
                //当前上传状态
                List<string> attachmentNameList = new List<string>();

                List<object> attachmentFilterList = new List<object>();

                // 将附件对象添加到 EvritraAttachmentItemList 属性、计算附件总数和总大小

                foreach (EvritraAttachmentItem laitem in currentEvritraMailItem.EvritraAttachmentItemList)
                {
                    Outlook.Attachment attachment = laitem.OutlookAttachment as Outlook.Attachment;
                    // Only files marked with AttachmentPosition 1 are queued, each with a window
                    // row at 0 percent. attachmentNameList and attachmentFilterList are filled
                    // together, so index i names and points to the same attachment.
                    if (laitem.AttachmentPosition == 1)
                    {
                        Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件名称 ： " + attachment.DisplayName);
                        if (lenovoawaitform != null)
                        {

                            string waitValue = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_VALUE_UPLOADING);
                            lenovoawaitform.AddDataRow(
                                CommonConfigure.ExChar(attachment.DisplayName),  //附件名
                                waitValue,
                                (0).ToString(),
                                laitem.OutlookAttachment,                        //附件object
                                CommonConfigure.ToSizeString(laitem.AttachmentLength));//附件大小
                        }

                        attachmentNameList.Add(CommonConfigure.ExChar(attachment.DisplayName));//Upload中用到，显示在线程返回结果中，用于标示文件
                        attachmentFilterList.Add(attachment);
                    }

                }

                //上传附件数量赋值

                currentEvritraMailItem.UploadAttachmentCount = attachmentFilterList.Count;

                // The window's totals are reset to the queued count with nothing done.
                if (lenovoawaitform != null)
                {
                    lenovoawaitform.InitEvritraAwaitForm(currentEvritraMailItem.UploadAttachmentCount, 0);
                }



                // These four callbacks go to the API with every upload: save, fail, success and
                // progress.
                Action<ParamBase> failAction = UploadOneFail;
                Action<ParamBase> sucessAction = UploadOneSucess;
                Func<ParamBase, bool> saveAttachment = SaveAttachment;
                Action<ParamBase> uploadProgress = UploadProgress;
                //有效期为永久有效

                DateTime validatedt = DateTime.MaxValue;



                // 开启线程一次性上传所有附件
                for (int i = 0; i < attachmentNameList.Count; i++)
                {
                    //缓存中附件的名字
                    string attachmentCacheSafeName = Guid.NewGuid().ToString() + GetFileNamePart(attachmentNameList[i].Remove(0, attachmentNameList[i].LastIndexOf('.')+1));

                    // The cache name built just above is a new GUID followed by the text after the
                    // last dot of the display name, passed through GetFileNamePart: report.pdf
                    // gives the GUID plus pdf. A name without a dot keeps the whole name, since
                    // LastIndexOf gives -1 and Remove(0, 0) takes nothing off.
                    string attachmentDisplayName = attachmentNameList[i];

                    object attachmentobj = attachmentFilterList[i];

                    // The item keeps its cache name, under which a cancel stops its upload.
                    EvritraAttachmentItem cacheItem = currentEvritraMailItem.FindEvritraAttachmentItemByObj(attachmentobj);
                    if (cacheItem != null)
                    {
                        cacheItem.AttachmentCacheSafePath = attachmentCacheSafeName;
                    }

                    Outlook.Attachment tmpattachment = attachmentobj as Outlook.Attachment;


                    // The first MaxThreadCount files start now and the rest wait. With
                    // MaxThreadCount 3 and 5 files, indexes 0 to 2 get threads and 3 and 4 go to
                    // CacheAttachmentList, to start one at a time as completions arrive.
                    if (i < CommonConfigure.MaxThreadCount)
                    {
                        object[] param = new object[14];
                        param[0] = attachmentCacheSafeName;
                        param[1] = attachmentNameList[i];
                        param[2] = attachmentobj;
                        param[3] = tmpattachment.Size;
                        param[4] = saveAttachment;
                        param[5] = failAction;
                        param[6] = sucessAction;
                        param[7] = uploadProgress;
                        param[8] = mailItem;
                        param[9] = tempShareFolder;
                        // Middle is the tag both completion handlers accept; every upload in this
                        // flow carries it.
                        param[10] = PageCode.Middle;
                        param[11] = validatedt;
                        param[12] = pathtype_;


                        string accessstr = string.Empty;
                        if (CLDPrivilege.CanUpload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                        {
                            accessstr += "w";
                        }
                        if (CLDPrivilege.CanDownload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_))
                        {
                            accessstr += "r";
                        }
                        if (CLDPrivilege.CanPreview((LD_PRIVILEGE)accessmode_))
                        {
                            if (CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                            {
                                accessstr += "p";
                            }
                        }
                        param[13] = accessstr;
                        if (!cancleTask)
                        {
                            Thread programThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            // Taken under the lock of the success and fail callbacks, which remove
                            // entries while this loop still adds.
                            lock (lockobj)
                            {
                                threadDic.Add(param[2], programThread);
                            }
                            programThread.Start(param);
                        }


                    }

                    else
                    {

                        // A waiting entry keeps the cache name, object, name, size and expiry:
                        // everything needed to build the same 14-slot array when its turn comes.
                        EvritraAttachmentItem applyinfo = new EvritraAttachmentItem();
                        applyinfo.AttachmentCacheSafePath = attachmentCacheSafeName;
                        applyinfo.OutlookAttachment = attachmentobj;
                        applyinfo.AttachmentDisplayName = attachmentDisplayName;
                        applyinfo.AttachmentLength = tmpattachment.Size;
                        applyinfo.ValidDateTime = validatedt;
                        currentEvritraMailItem.CacheAttachmentList.Add(applyinfo);
                    }

                }

                Logger.Debugs("BeginUploadAllAttachment End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("BeginUploadAllAttachment Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 线程一次性上传全部附件
        /// </summary>
        /// <param name="obj">对象</param>
        private void ThreadUploadOneAttachment(object obj)
        {
            try
            {
                Logger.Debugs("ThreadUploadOneAttachment Begin...");
                // Unpacks the 14-slot array in the order the callers fill it; the casts to
                // PageCode and DateTime need those slots to hold values of those types.
                object[] param = obj as object[];

                String attachmentCachePath = param[0] as string;

                String attachmentDisplayName = param[1] as string;

                object attachmentObj = param[2];

                long attachmentLength = Convert.ToInt64(param[3]);

                Func<ParamBase, bool> saveAttachment = param[4] as Func<ParamBase, bool>;

                Action<ParamBase> failAction = param[5] as Action<ParamBase>;

                Action<ParamBase> sucessAction = param[6] as Action<ParamBase>;

                Action<ParamBase> progressAction = param[7] as Action<ParamBase>;

                object mailatobj = param[8];

                string tmpFolder = param[9].ToString();

                PageCode page = (PageCode)param[10];

                DateTime validdt = (DateTime)param[11];
                string pathtype = (string)param[12];
                string accessmode = (string)param[13];

                // Each upload thread adds one subscription to the completion event. The handler
                // removes one for each reply it accepts, and the cancel paths remove one for each
                // stopped upload, so the number of subscriptions follows the number of open
                // uploads.
                ServerApi.BeginGetOneUploadCompleteEvent += ServerApi_BeginGetOneUploadCompleteEvent;

                // The item is found by display name and moved to Begin, the state the cancel
                // methods use to decide what to stop at the API.
                EvritraAttachmentItem tmpLen = currentEvritraMailItem.FindEvritraAttachmentItemByName(attachmentDisplayName);

                if (tmpLen != null)
                {
                    tmpLen.UploadState = UploadStates.Begin;
                }

                // PageCode.Middle is sent as the tag the completion handler accepts.
                ServerApi.SendOneUpLoad(
                    attachmentCachePath,
                    attachmentDisplayName,
                    attachmentObj,
                    attachmentLength,
                    saveAttachment,
                    failAction,
                    sucessAction,
                    progressAction,
                    mailatobj,
                    tmpFolder,
                    PageCode.Middle,
                    validdt,
                    pathtype,
                    accessmode,
                    !ThisAddIn.IsAccountAuthenticated,
                    false);

                Logger.Debugs("ThreadUploadOneAttachment End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传一个文件完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ServerApi_BeginGetOneUploadCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent Begin...");

                // The whole body runs under lockobj, which the success and fail callbacks also
                // take, so the counters, threadDic and the waiting list are changed by only one of
                // them at a time.
                lock (lockobj)
                {
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Begin : 接收 UpLoad Complete Event");
                    // Each open upload added its own subscription, so one reply calls this method
                    // several times with the same args. The first call sets Handle and
                    // unsubscribes once; removing a handler does not change the list of an event
                    // already being raised, so the remaining calls see Handle and return.
                    if (e.Handle)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : UpLoad Complete Event已经处理过");
                        return;
                    }

                    if ((PageCode)(e.UserState) == PageCode.Middle)
                    {
                        // 批量记录上次登录时间
                        CommonConfigure.BefortLoginDateTime = DateTime.Now;
                        e.Handle = true;
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 删除 UpLoad Complete Event");
                        ServerApi.BeginGetOneUploadCompleteEvent -= ServerApi_BeginGetOneUploadCompleteEvent;
                    }
                    else
                    {
                        return;
                    }

                    // App data slot 0 is the mail item, used when a waiting file starts; slot 1 is
                    // the error body on OverLimit.
                    object[] appData = e.AppData as object[];

                    Outlook._MailItem mail = appData[0] as Outlook._MailItem;

                    if (ErrorCode.Success != e.Data)
                    {
                        String errorText = "";

                        if (ServerHelper.Enum.ErrorCode.OverLimit == e.Data)
                        {
                            // For OverLimit, the second app-data entry holds a JSON error body
                            // whose Message becomes the reason shown. Other errors use the
                            // localized generic reason.
                            string content = appData[1].ToString();
                            if (content != "")
                            {
                                JavaScriptSerializer jsonserializer = new JavaScriptSerializer();
                                ErrorJson errorJson = jsonserializer.Deserialize<ErrorJson>(content);
                                errorText = errorJson.Message;
                            }
                        }
                        else
                        {
                            errorText = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_CHANGE_ERROR_TEXT);
                        }



                        // e.Param is the same 14-slot array the upload thread started with, so a
                        // retry can reuse it unchanged.
                        object[] param1 = e.Param;
                        String attachmentDisplayName = param1[1] as String;

                        object attachmentObj = param1[2];

                        Double attachmentLength = Convert.ToDouble(param1[3]);

                        Func<ParamBase, bool> saveAttachment = param1[4] as Func<ParamBase, bool>;

                        Action<ParamBase> failAction = param1[5] as Action<ParamBase>;

                        Action<ParamBase> sucessAction = param1[6] as Action<ParamBase>;

                        Action<ParamBase> progressAction = param1[7] as Action<ParamBase>;

                        object mailatobj = param1[8];

                        string tmpFolder = param1[9].ToString();

                        PageCode page = (PageCode)param1[10];

                        DateTime validdt = (DateTime)param1[11];


                        // The OK/Cancel question is modal and is asked while lockobj is held, so
                        // the success and fail callbacks of other uploads wait until it is
                        // answered.
                        DialogResult dr = MessageBox.Show(
                            Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_ERROR_START) +
                             "\"" + attachmentDisplayName + "\"" +
                            Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_ERROR_UPLOAD_FAIL) + "; " +
                            "\r\n" +
                            Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_ERROR_REASON) + errorText + "；\r\n" +
                            Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_ERROR_REGAIN_UPLOAD), CommonConfigure.EvritraStr,
                            MessageBoxButtons.OKCancel);

                        // A retry needs OK and no cancel since the run began; otherwise the
                        // failure counts toward the finish check below.
                        if (dr == DialogResult.OK && !cancleTask)
                        {
                            // 重新发送
                            // 发送一个附件的进程

                            EvritraAttachmentItem tmpLen = currentEvritraMailItem.FindEvritraAttachmentItemByName(attachmentDisplayName);

                            //还原附件状态

                            if (tmpLen != null)
                            {
                                // Bytes already reported for the file are taken off the run total,
                                // so the retry does not count them twice.
                                currentEvritraMailItem.PastUploadAttachmentAllLength -= tmpLen.PastUploadAttachmentLength;
                                tmpLen.UploadState = UploadStates.Begin;
                            }

                            // UploadOneFail raised the fail counter for this attempt; it is taken
                            // back so the retry can still end as a success.
                            currentEvritraMailItem.UploadFailAttachmentIndex -= 1;

                            Thread programThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            // The key is free again only if UploadOneFail has removed it; Add
                            // throws on a key still present, and the outer catch logs that.
                            threadDic.Add(param1[2], programThread);
                            programThread.Start(e.Param);
                            // Returning here keeps the slot busy with the retry, so no waiting
                            // file starts for it.
                            return;
                        }
                    }

                    // The run is complete when success plus fail equals the target count. Only an
                    // all-success run closes the window and stops the icon: with 4 files, 3
                    // successes and 1 failure the sums match but the window stays open.
                    if (currentEvritraMailItem.UploadFailAttachmentIndex + currentEvritraMailItem.UploadSucessAttachmentIndex == currentEvritraMailItem.UploadAttachmentCount)
                    {
                        if (currentEvritraMailItem.UploadFailAttachmentIndex == 0)
                        {
                            Logger.Debugs("SelectAttachementsSizeUpload Run : 附件受到限制的上传方式，附件全部上传成功，邮件可以发送");
                            // 关闭RegainAwaitStateForm窗体
                            if (lenovoawaitform != null)
                            {
                                lenovoawaitform.AutoCloseForm();
                            }
                            //博联取消动画
                            StopStoryboard();
                        }
                    }
                    else
                    {

                        // Otherwise the slot this reply freed goes to the first waiting file, if
                        // there is one.
                        if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                        {
                            //从缓存中获取附件，并将这个附件从等待列表中移除

                            EvritraAttachmentItem currentEvritraAttachmentItem = currentEvritraMailItem.CacheAttachmentList.First();

                            currentEvritraMailItem.CacheAttachmentList.Remove(currentEvritraAttachmentItem);

                            //调用UploadAttachment上传附件

                            Action<ParamBase> failAction = UploadOneFail;
                            Action<ParamBase> sucessAction = UploadOneSucess;
                            Func<ParamBase, bool> saveAttachment = SaveAttachment;
                            Action<ParamBase> uploadProgress = UploadProgress;

                            object[] param = new object[14];
                            param[0] = currentEvritraAttachmentItem.AttachmentCacheSafePath;
                            param[1] = currentEvritraAttachmentItem.AttachmentDisplayName;
                            param[2] = currentEvritraAttachmentItem.OutlookAttachment;
                            param[3] = currentEvritraAttachmentItem.AttachmentLength;
                            param[4] = saveAttachment;
                            param[5] = failAction;
                            param[6] = sucessAction;
                            param[7] = uploadProgress;
                            param[8] = mail;
                            param[9] = tempShareFolder;
                            param[10] = PageCode.Middle;
                            param[11] = currentEvritraAttachmentItem.ValidDateTime;
                            param[12] = pathtype_;


                            string accessstr = string.Empty;
                            if (CLDPrivilege.CanUpload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                            {
                                accessstr += "w";
                            }
                            if (CLDPrivilege.CanDownload((LD_PRIVILEGE)accessmode_) && CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_))
                            {
                                accessstr += "r";
                            }
                            if (CLDPrivilege.CanPreview((LD_PRIVILEGE)accessmode_))
                            {
                                if (CLDPrivilege.CanCreateDownloadLink((LD_PRIVILEGE)accessmode_) || CLDPrivilege.CanCreateUploadLink((LD_PRIVILEGE)accessmode_))
                                {
                                    accessstr += "p";
                                }
                            }
                            param[13] = accessstr;
                            if (!cancleTask)
                            {
                                Thread programThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                                threadDic.Add(param[2], programThread);
                                programThread.Start(param);
                            }
                        }
                    }
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : 接收 UpLoad Complete Event");
                }
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        #region 检查附件

        /// <summary>
        /// 检查附件数量以及计算附件总大小
        /// </summary>
        /// <param name="mailitem"></param>
        /// <returns></returns>
        private Int64 CheckAttachments(Outlook._MailItem mailitem, bool check)
        {
            try
            {


                Int64 attachmentsize = 0;

                Logger.Debugs("CheckAttachments Begin : MailItem发送邮件名称 ： " + mailitem.Subject);
                // Walks the list backwards so RemoveAt does not skip items; each kept file is
                // saved into the cache folder and its size added to the total.
                for (int i = currentEvritraMailItem.EvritraAttachmentItemList.Count - 1; i > -1; i--)
                {
                    EvritraAttachmentItem laitem = currentEvritraMailItem.EvritraAttachmentItemList[i];
                    Outlook.Attachment attachment = laitem.OutlookAttachment as Outlook.Attachment;

                    // With check on, files outside the MB limits are dropped before any save; a
                    // MaxAttchmentSize of -1 means no upper limit.
                    if (check)
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小需要检查 ");
                        double displaysize = attachment.Size / 1024.0 / 1024.0;

                        if (displaysize < ThisAddIn.CurrentUserModel.MinAttchmentSize || displaysize > (ThisAddIn.CurrentUserModel.MaxAttchmentSize == -1 ? int.MaxValue : ThisAddIn.CurrentUserModel.MaxAttchmentSize))
                        {
                            //移除不在上传范围菲窍低辏减少前端和服务端的枚慨，提高效率
                            currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                            currentEvritraMailItem.UploadAttachmentCount -= 1;
                            continue;

                        }
                        else
                        {
                            if (laitem.AttachmentPosition == 1)
                            {
                                try
                                {
                                    // CreateDirectory does nothing when the folder already exists.
                                    Directory.CreateDirectory(LDServerApi.CachePath);
                                    string savePath = GetCacheFilePath(attachment.DisplayName);
                                    attachment.SaveAsFile(savePath);

                                    laitem.AttachmentPosition = 1;
                                    attachmentsize += attachment.Size;
                                }
                                catch (Exception ex)
                                {
                                    // A failed save, including the ArgumentException
                                    // GetCacheFilePath raises for a bad name, drops only this file
                                    // and lowers the target count.
                                    Logger.Debugs(ex);
                                    //移除不在上传范围附件，减少前端和服务端的枚慨，提高效率
                                    currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                                    currentEvritraMailItem.UploadAttachmentCount -= 1;
                                }
                            }
                            continue;
                        }
                    }
                    else
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小不需要检查 ");
                        if (laitem.AttachmentPosition == 1)
                        {
                            try
                            {
                                Directory.CreateDirectory(LDServerApi.CachePath);
                                // With check off, the name passes through ExChar before it becomes
                                // the cache file name.
                                string savePath = GetCacheFilePath(CommonConfigure.ExChar(attachment.DisplayName));
                                attachment.SaveAsFile(savePath);
                                laitem.AttachmentPosition = 1;
                                attachmentsize += attachment.Size;
                            }
                            catch (Exception ex)
                            {
                                Logger.Debugs(ex);
                                //移除不在上传范围附件，减少前端和服务端的枚慨，提高效率
                                currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                                currentEvritraMailItem.UploadAttachmentCount -= 1;
                            }
                        }
                        continue;
                    }


                }

                Logger.Debugs("CheckAttachments End : MailItem发送邮件名称 ： " + mailitem.Subject);
                return attachmentsize;
            }
            catch (System.Exception ex)
            {
                // Any exception outside the per-file tries gives a total of 0, which is then sent
                // to the size validation.
                return 0;
            }
        }

        /// <summary>
        /// Keeps the text after the last directory, alternate or volume separator: a/b/c.txt gives
        /// c.txt and C:x gives x, while a name with none of them comes back whole, because the
        /// index is -1.
        /// </summary>
        private static string GetFileNamePart(string name)
        {
            int index = name.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, Path.VolumeSeparatorChar });
            return name.Substring(index + 1);
        }

        /// <summary>
        /// Builds a path directly under LDServerApi.CachePath from the last name part. A part that
        /// is empty or holds only dots and spaces, such as .. or " . ", throws ArgumentException;
        /// report.pdf gives CachePath\report.pdf.
        /// </summary>
        private static string GetCacheFilePath(string name)
        {
            string fileName = GetFileNamePart(name);
            if (fileName.Trim('.', ' ').Length == 0)
            {
                throw new ArgumentException("Invalid attachment file name: " + name);
            }
            return Path.Combine(LDServerApi.CachePath, fileName);
        }
        #endregion
        /// <summary>
        /// 清理当前的LenovoMailItem
        /// </summary>
        private void ClearEvritraMailItem()
        {
            try
            {
                Logger.Debugs("ClearEvritraMailItem Begin...");
                // Counters and lists are reset; AttachmentAllLength and
                // PastUploadAttachmentAllLength are left as they are, and
                // CheckAttachmentDisplayToForm sets them for each new run.
                currentEvritraMailItem.OutlookMailItem = null;
                currentEvritraMailItem.UploadAttachmentCount = 0;
                currentEvritraMailItem.UploadFailAttachmentIndex = 0;
                currentEvritraMailItem.UploadSucessAttachmentIndex = 0;
                currentEvritraMailItem.CacheAttachmentList.Clear();
                currentEvritraMailItem.EvritraAttachmentItemList.Clear();
                Logger.Debugs("ClearEvritraMailItem End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ClearEvritraMailItem Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 初始化进度条窗体
        /// </summary>
        public void InitEvritraAwaitForm()
        {
            try
            {
                Logger.Debugs("InitEvritraAwaitForm Begin...");

                // 实例化 RegainAwaitStateForm 类
                lenovoawaitform = new EvritraAwaitForm();

                // The window's cancel events drive CancleTask and CancleTaskByNames; its
                // FormClosed handler detaches them and clears the field.
                lenovoawaitform.CancleTask += new EvritraAwaitForm.CancleTaskDeleget(CancleTask);
                lenovoawaitform.CancleTaskByNames += new EvritraAwaitForm.CancleTaskByNamesDelegate(CancleTaskByNames);

                // 为 RegainAwaitStateForm 类的 FormClosing 事件添加处理程序
                lenovoawaitform.FormClosing += new FormClosingEventHandler(lenovoawaitform_FormClosing);
                // 为 RegainAwaitStateForm 类的 FormClosed 事件添加处理程序
                lenovoawaitform.FormClosed += new FormClosedEventHandler(lenovoawaitform_FormClosed);

                // 弹出RegainAwaitStateForm窗体，显示进度条
                lenovoawaitform.Show();

                // The window is filled from the current run, so reopening it through AwaitButton
                // during uploads lists the files still in the list.
                lenovoawaitform.InitEvritraAwaitForm(currentEvritraMailItem.UploadAttachmentCount, currentEvritraMailItem.UploadSucessAttachmentIndex);

                foreach (EvritraAttachmentItem laitem in currentEvritraMailItem.EvritraAttachmentItemList)
                {
                    // Per-file percentage, e.g. 2 MB sent of 8 MB gives 25; an empty RestTime
                    // shows the waiting text.
                    int datavalue = (int)((double)laitem.PastUploadAttachmentLength / (double)laitem.AttachmentLength * 100);

                    string Waiting = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_UPLOADSTATE_WAITING);

                    lenovoawaitform.AddDataRow
                    (
                        laitem.AttachmentDisplayName,
                        laitem.RestTime == "" ? Waiting : laitem.RestTime,
                                                       datavalue.ToString(),
                        laitem.OutlookAttachment,
                                                       CommonConfigure.ToSizeString(laitem.AttachmentLength)
                    );
                }

                Logger.Debugs("InitEvritraAwaitForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("InitEvritraAwaitForm Ex...");
                Logger.Debugs(ex);
            }
        }

        #region 局部方法
        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="parambase"></param>
        private bool SaveAttachment(ParamBase parambase)
        {
            try
            {
                Logger.Debugs("SaveAttachment Begin...");
                // Called by the API with a SaveParam. It writes the Outlook attachment to the
                // cache path the API chose and returns false, rather than throwing, when that
                // fails.
                SaveParam sparam = parambase as SaveParam;
                bool isSaved = false;

                Outlook.Attachment attachment = sparam.AttachmentObj as Outlook.Attachment;

                // 保存附件到本地
                try
                {
                    //附件目錄已經建立了
                    attachment.SaveAsFile(sparam.AttachmentCachePath);
                    isSaved = true;
                }
                catch (Exception ex)
                {
                    Logger.Debugs("SaveAttachment Ex...");
                    Logger.Debugs(ex);
                    isSaved = false;
                }

                Logger.Debugs("SaveAttachment End...");
                return isSaved;
            }
            catch (Exception ex)
            {
                Logger.Debugs("SaveAttachment Ex...");
                Logger.Debugs(ex);
                return false;
            }
        }

        /// <summary>
        /// 上传进度
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadProgress(ParamBase parambase)
        {
            try
            {
                ProgressParam pparam = parambase as ProgressParam;

                // The item is found by the attachment object and keeps the file's total sent
                // bytes, while the run total grows only by the new bytes in this report.
                EvritraAttachmentItem laitem = currentEvritraMailItem.FindEvritraAttachmentItemByObj(pparam.AttachmentObj);

                laitem.PastUploadAttachmentLength = pparam.PastUploadLength;
                // Uploads report from their own threads, so the sum is changed under a lock.
                lock (currentEvritraMailItem)
                {
                    currentEvritraMailItem.PastUploadAttachmentAllLength += pparam.NowUploadLength;
                }

                // Run percentage, e.g. 30 MB of 120 MB gives 25; the icon and the main bar both
                // use it.
                int datavalue = (int)((double)currentEvritraMailItem.PastUploadAttachmentAllLength / (double)currentEvritraMailItem.AttachmentAllLength * 100);

                UpdateProgressValue(datavalue);

                if (lenovoawaitform != null)
                {

                    // datagridview对应此文件的值
                    double speedBytePerSec = (double)pparam.PastUploadLength / Convert.ToInt32(pparam.OutTime);

                    if (!double.IsInfinity(speedBytePerSec) && pparam.IsDisplaySpeed)
                    {

                        string upLoadSpeed = CommonConfigure.ToSpeedString(speedBytePerSec);

                        // RestTime is in seconds, so 75 shows as 00:01:15.
                        TimeSpan lastNeedTime = TimeSpan.FromSeconds(Convert.ToDouble(pparam.RestTime));
                        lenovoawaitform.UpdataDataRow(pparam.AttachmentDisplayName, pparam.Value, lastNeedTime.ToString(), upLoadSpeed);
                    }
                    else
                    {
                        lenovoawaitform.UpdataDataRow(pparam.AttachmentDisplayName, pparam.Value, null, null);
                    }

                    // 更新进度条委托进度
                    lenovoawaitform.UpdataMainProgressBar(datavalue);
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadProgress Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传附件失败时的处理事件
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadOneFail(ParamBase parambase)
        {
            // Runs under lockobj, which the success callback and the completion handler also take.
            lock (lockobj)
            {
                try
                {
                    Logger.Debugs("UploadOneFail Begin : 附件上传失败");

                    FailParam fparam = parambase as FailParam;

                    object attachmentObj = fparam.AttachmentObj;

                    if (lenovoawaitform != null)
                        lenovoawaitform.UpdataDataRow(fparam.AttachmentDisplayName, 0, Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_ERROR_UPLOAD_FAIL), "");

                    // The completion handler compares this counter with the success counter and
                    // the target count.
                    currentEvritraMailItem.UploadFailAttachmentIndex += 1;
                    EvritraAttachmentItem tmpLen = currentEvritraMailItem.FindEvritraAttachmentItemByName(fparam.AttachmentDisplayName);

                    if (tmpLen != null)
                    {
                        tmpLen.UploadState = UploadStates.Fail;
                    }

                    // Dictionary.Remove returns false without throwing when the entry is already
                    // gone, e.g. after a cancel.
                    threadDic.Remove(fparam.AttachmentObj);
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
        /// 上传附件成功的处理事件
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadOneSucess(ParamBase parambase)
        {
            // Runs under lockobj, like the fail callback and the completion handler.
            lock (lockobj)
            {
                try
                {
                    Logger.Debugs("UploadOneSucess Begin : 附件上传成功");
                    SucessParam sparam = parambase as SucessParam;

                    Outlook._MailItem mailitem = sparam.MailitemObj;

                    String attachmentDisplayName = sparam.AttachmentDisplayName;

                    // The file's row leaves the window.
                    if (lenovoawaitform != null)
                    {
                        // 删除DataGridView对应的行
                        lenovoawaitform.RemoveDataRow(sparam.AttachmentDisplayName);
                    }

                    //附件上传传成功，删除一个任务，并将状态改为上传成功


                    EvritraAttachmentItem tmpLen = currentEvritraMailItem.FindEvritraAttachmentItemByName(sparam.AttachmentDisplayName);
                    //把正常上传完成的附件从 EvritraAttachmentItemList中移除，避免用户终止任务时移除没有上传的附件
                    if (tmpLen != null)
                    {
                        tmpLen.UploadState = UploadStates.Sucess;
                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(tmpLen);
                    }

                    // Counted even when no item was found by name, so the finish check still
                    // advances.
                    currentEvritraMailItem.UploadSucessAttachmentIndex += 1;
                    threadDic.Remove(sparam.AttachmentObj);
                    Logger.Debugs("UploadOneSucess End : 附件上传成功");
                }
                catch (Exception ex)
                {
                    Logger.Debugs("UploadOneSucess Ex...");
                    Logger.Debugs(ex);
                }
            }
                      
        }
        #region 关闭等待窗体后的处理

        /// <summary>
        /// RegainAwaitStateForm类的 FormClosed 事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lenovoawaitform_FormClosed(object sender, FormClosedEventArgs e)
        {

            try
            {
                Logger.Debugs("lenovoawaitform_FormClosed Begin...");
                // Detaches the window and clears the field, so the next click or AwaitButton
                // creates a new window.
                lenovoawaitform.mailItemObj = null;
                lenovoawaitform.CancleTask -= new EvritraAwaitForm.CancleTaskDeleget(CancleTask);
                lenovoawaitform.CancleTaskByNames = new EvritraAwaitForm.CancleTaskByNamesDelegate(CancleTaskByNames);
                lenovoawaitform.FormClosing -= new FormClosingEventHandler(lenovoawaitform_FormClosing);
                lenovoawaitform.FormClosed -= new FormClosedEventHandler(lenovoawaitform_FormClosed);
                lenovoawaitform = null;
                Logger.Debugs("lenovoawaitform_FormClosed End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("lenovoawaitform_FormClosed Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// RegainAwaitStateForm类的 FormClosing 事件处理方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lenovoawaitform_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                Logger.Debugs("lenovoawaitform_FormClosing Begin...");

                Logger.Debugs("lenovoawaitform_FormClosing End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("lenovoawaitform_FormClosing Ex...");
                Logger.Debugs(ex);
            }
        }

        #endregion
        #endregion

        #endregion

        private void UserSetButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("UserSetButton_Click Begin : ");

                // An expired session only clears IsLogin here; the configure form is shown modally
                // either way.
                if ((DateTime.Now - CommonConfigure.BefortLoginDateTime).TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    ThisAddIn.IsLogin = false;
                }
                EvritraConfigureForm configform = new EvritraConfigureForm();
                configform.LinkValidDate = ThisAddIn.LinkValidDate;
                configform.InitConfigureForm(ThisAddIn.CurrentUserModel);
                configform.ShowDialog();
                Logger.Debugs("UserSetButton_Click End : ");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UserSetButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void AwaitButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("AwaitButton_Click Begin...");
                // The button is visible only during a run; an open window is brought forward, and
                // a closed one is rebuilt from the current state.
                if (lenovoawaitform != null)
                {
                    lenovoawaitform.Focus();
                }
                else
                {
                    InitEvritraAwaitForm();
                }
                Logger.Debugs("AwaitButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AwaitButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        private void EvritraReadMailRibbon_Close(object sender, EventArgs e)
        {
            // Only a warning: EventArgs offers no way to cancel the close, so running uploads are
            // left as they are.
            if (isAnimation)
            {
                string noticeMsg = Language.LanguageManager.GetString(Language.LD_STRING_TABLE.READMAIL_NOTICE_MSG);
                MessageBox.Show(noticeMsg, CommonConfigure.EvritraStr);
            }
        }


    }
}
