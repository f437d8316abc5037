/*
 * Uploads local files picked in an Outlook compose window, or takes links to files already in the
 * cloud, and inserts share-link HTML for each into the mail's body, showing progress on the await
 * button and in an await form. The upload button checks login, picks files and starts a worker
 * that sizes them and asks the server to validate the total. The reply starts up to MaxThreadCount
 * upload threads and queues the rest, and each completion event, filtered by page code and mail,
 * frees a slot for the next queued file. The upload threads share currentEvritraMailItem's counts
 * and byte totals, and threadDic keyed by file path.
 */
using CommonHelper.Def;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Timers;
using System.Web.Script.Serialization;
using System.Windows.Forms;

using CommonHelper;
using CommonHelper.Enum;
using CommonHelper.Language;

using DBHelper.Model;

using MelbeNex;
using MelbeNex.Model;
using BralaRa.Forms;
using BralaRa.JsonModel;
using BralaRa.Model;

using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;

using Newtonsoft.Json;

using ServerHelper;
using ServerHelper.Def;
using ServerHelper.Enum;
using ServerHelper.Structs;

using Exception = System.Exception;
using Action = System.Action;

namespace BralaRa
{
    public partial class EvritraMailRibbon
    {

        /// <summary>
        /// Created on first access from LDServerApi.Instance and cached in serverApi, so every
        /// request and every event subscription in this ribbon goes through that one object. The
        /// completion handlers below subscribe on it and remove themselves from it, so they must
        /// see the same instance each time.
        /// </summary>
        public ServerHelper.Def.ILDServerApi ServerApi
        {
            get
            {
                if (serverApi == null)
                {
                    serverApi = ServerHelper.LDServerApi.Instance;
                }
                return serverApi;
            }
        }
        /// <summary>
        /// 收集Lenovo相关信息的写入
        /// </summary>
        private CommonHelper.Def.ILogger logger;
        /// <summary>
        /// Created on first use with the UI-code layer and this runtime type's name, then reused
        /// for all logging in this class, including calls made from the upload worker threads and
        /// the server callbacks.
        /// </summary>
        public CommonHelper.Def.ILogger Logger
        {
            get {

                if (logger == null)
                {
                    logger = LoggerManager.Instance.Create(LayerEnum.UICODE, base.GetType().ToString());
                }
                return logger; 
            
            }
           
        }

        private ServerHelper.Def.ILDServerApi serverApi;
        
        /// <summary>
        /// The await form that lists each file with its progress and offers cancel actions; null
        /// while no form is open. InitEvritraAwaitForm creates it and lenovoawaitform_FormClosed
        /// sets it back to null, which is why most uses check it for null first.
        /// </summary>
        private EvritraAwaitForm lenovoawaitform;

        int shareindex;

        /// <summary>
        /// Chooses the sizing loop in CheckAttachmentDisplayToForm. While false, its default value,
        /// every picked file is sized and listed; when true, files are handled only if the user
        /// model's MinAttchmentSize is 0 and MaxAttchmentSize is -1.
        /// </summary>
        bool check;

        /// <summary>
        /// Static, so one lock is shared by the ribbons of every open compose window. It guards
        /// changes to threadDic, the block copies in SaveThreadAttachment and the block progress
        /// and success callbacks, all of which run on upload threads at the same time.
        /// </summary>
        private static readonly object lockobj = new object();


        /// <summary>
        /// This ribbon's upload bookkeeping: attachments in flight, the queue of files waiting for
        /// a free thread, the counts of requested, succeeded and failed files, the total and
        /// uploaded byte counts that give the overall percentage, and ShareIndex, the position
        /// passed when each share link goes into the body.
        /// </summary>
        public EvritraMailItem currentEvritraMailItem = new EvritraMailItem();

        /// <summary>
        /// The mail of this compose window, fetched from the active inspector on the first button
        /// click and cleared when the ribbon closes. Server events whose mail item is a different
        /// object are left alone, since they belong to another compose window's ribbon.
        /// </summary>
        private Microsoft.Office.Interop.Outlook._MailItem currentmailitem;

        /// <summary>
        /// Signature used to set the await button's image from the path of a frame file.
        /// </summary>
        private delegate void SetImageMapDelegate(string path);

        /// <summary>
        /// The bitmap last loaded for the await button; each new frame replaces it.
        /// </summary>
        Bitmap map;

        System.Timers.Timer tmr;

        /// <summary>
        /// True between StartStoryboard and StopStoryboard, that is while a batch is running. The
        /// upload button reads it before starting a batch to decide whether the new files start
        /// fresh byte totals or join the running ones.
        /// </summary>
        private bool isAnimation;

        /// <summary>
        /// Maps each file's full path, passed as param[2] to its upload thread, to that thread. Its
        /// count is the number of uploads running, which sets how many queued files
        /// CancleTaskByNames may start. Fail callbacks and the block completion handler remove
        /// entries so a retried file can be added again under the same key, since Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        private Dictionary<object,Thread> threadDic = new Dictionary<object, Thread>();

        /// <summary>
        /// Set by CancleTask and cleared when new files are picked. It is checked before each
        /// upload thread starts and while files are being sized, so cancelled work neither lists
        /// new files nor starts new uploads.
        /// </summary>
        public bool cancleTask;//立即停止线程标志

        /// <summary>
        /// Highest percentage shown on the await button during this batch. UpdateProgressValue
        /// never lets the shown frame drop below it, and StopStoryboard resets it to 0 for the next
        /// batch.
        /// </summary>
        int progressvalue;

        int index;

        /// <summary>
        /// 上传附件的主线程
        /// </summary>
        private Thread mainThread;

        /// <summary>
        /// 分享查询文件夹
        /// </summary>
        public string ShareFolder;
        /// <summary>
        /// Runs when the compose window's ribbon loads. It sets this thread's UI culture from
        /// LanguageManager so localized strings match the chosen language, resets all upload state,
        /// and hides the await button, which stays hidden until a batch starts.
        /// </summary>
        private void EvritraMailRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            
            Thread.CurrentThread.CurrentUICulture = LanguageManager.GetCultureInfo();
            try
            {
                Logger.Debugs("EvritraMailRibbon_Load Begin...");
                // Starts the ribbon with no requested, succeeded, failed or queued files, so the
                // completion checks begin from zero.
                ClearEvritraMailItem();
                
                this.AwaitButton.Visible = false;

                Logger.Debugs("EvritraMailRibbon_Load End...");

            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraMailRibbon_Load Ex...");
                Logger.Debugs(ex);
            }
        }

        public void SetEnabled(Boolean enabled)
        {
            try
            {
                Logger.Debugs("SetEnabled Begin...");

                Logger.Debugs("SetEnabled End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SetEnabled Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Stops every upload of this ribbon. It raises cancleTask so no new thread starts, hands
        /// all running threads to a background thread that aborts them, tells the server to cancel
        /// each file by its cache block name, closes the await form, drops attachment items by
        /// state and stops the animation. It is wired to the await form's CancleTask event, stored
        /// on the mail's MailSavePath and called when the ribbon closes.
        /// </summary>
        private void CancleTask()
        {
            try
            {
                Logger.Debugs("CancleTask Begin...");

                cancleTask = true;
                // Each pass moves the entry at position j from threadDic into removeDic. Counting
                // down from the end leaves the lower positions in place as entries leave, so after
                // Count passes threadDic is empty and removeDic owns every thread to abort.
                Dictionary<object, Thread> removeDic = new Dictionary<object, Thread>();
                for (int j = threadDic.Count - 1; j > -1; j--)
                {
                    KeyValuePair<object, Thread> pair = threadDic.Skip(j).First();
                    removeDic.Add(pair.Key, pair.Value);
                    threadDic.Remove(pair.Key);
                    // The key is the file's full path, which is also how attachment items are
                    // looked up. The server cancel needs the item's cache block name; a key with
                    // no item is still aborted but not reported to the server.
                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(pair.Key.ToString());
                    if (item != null)
                    {
                        ServerApi.SendCancleThreadByAttachmentCacheSafePath(item.AttachmentCacheSafePath);
                    }
                }

                // Abort and Join can block until a thread ends, so they run on a separate thread
                // rather than on the thread that raised the cancel, which is usually the UI
                // thread.
                if (removeDic.Count != 0)
                {
                    Thread thread_clear = new Thread(ClearRemoveCacheThread);
                    thread_clear.Start(removeDic);
                }
                
               

                if (lenovoawaitform != null)
                {
                    lenovoawaitform.AutoCloseForm();
                }

                currentEvritraMailItem.RemoveEvritraAttachmentByState();
                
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
        /// Runs on its own thread with the dictionary built by CancleTask or CancleTaskByNames.
        /// Each upload thread is aborted and then joined, so the next one is handled only after the
        /// previous has ended. In the worker, the abort surfaces as a ThreadAbortException that its
        /// catch logs and the runtime raises again at the end of that catch.
        /// </summary>
        private void ClearRemoveCacheThread(object obj)
        {
            try
            {
                Logger.Debugs("ClearRemoveCacheThread Begin...");

                Dictionary<object, Thread> removeDic = obj as Dictionary<object, Thread>;
                for (int j = removeDic.Count - 1; j > -1; j--)
                {
                    KeyValuePair<object, Thread> pair = removeDic.Skip(j).First();
                    pair.Value.Abort();
                    pair.Value.Join();
                    GC.Collect();
                    removeDic.Remove(pair.Key);
                }

                Logger.Debugs("ClearRemoveCacheThread End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("ClearRemoveCacheThread Ex...");
                Logger.Debugs(ex);
            }
            
        }

        /// <summary>
        /// Cancels only the files the user chose in the await form. attachmentList holds their
        /// keys, the same full-path objects stored in threadDic, and mailItemObj is the mail that
        /// queued uploads started here are bound to. It stops their threads, takes their sizes and
        /// counts out of the batch, drops them from the queue, then fills the freed thread slots
        /// from the queue or ends the batch when nothing is left.
        /// </summary>
        private void CancleTaskByNames(List<object> attachmentList, object mailItemObj)
        {
            try
            {
                Logger.Debugs("CancleTaskByNames Begin...");

                Dictionary<object, Thread> removeDic = new Dictionary<object, Thread>();
                // Keys are compared with == on object, which compares references, so an entry
                // matches only when the form hands back the same string instance that was stored
                // as the thread key.
                for (int j = threadDic.Count - 1; j > -1; j--)
                {
                    KeyValuePair<object, Thread> pair = threadDic.Skip(j).First();
                    foreach (object obj in attachmentList)
                    {
                        if (pair.Key == obj)
                        {
                            removeDic.Add(pair.Key, pair.Value);
                            threadDic.Remove(pair.Key);
                        }
                    }

                }
                // For each chosen file that still has an item, the server is told to cancel, and
                // the item's size, its uploaded bytes and one requested file are subtracted, so
                // the overall percentage and the completion checks count only what is left.
                foreach (object obj in attachmentList)
                {
                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(obj.ToString());

                    if (item != null)
                    {
                        ServerApi.SendCancleThreadByAttachmentCacheSafePath(item.AttachmentCacheSafePath);
                        currentEvritraMailItem.AttachmentAllLength -= item.AttachmentLength;
                        currentEvritraMailItem.PastUploadAttachmentAllLength -= item.PastUploadAttachmentLength;
                        currentEvritraMailItem.UploadAttachmentCount -= 1;

                        // A file that already finished also leaves its success or fail count;
                        // otherwise fail plus success would no longer match the reduced requested
                        // count and the completion check in the handlers could not be met.
                        switch (item.UploadState)
                        {
                            case UploadStates.Sucess:
                                currentEvritraMailItem.UploadSucessAttachmentIndex -= 1;
                                break;

                            case UploadStates.Fail:
                                currentEvritraMailItem.UploadFailAttachmentIndex -= 1;
                                break;

                            // A running upload subscribed one completion handler in
                            // ThreadUploadOneAttachment, chosen by the same 25165824-byte limit.
                            // One copy is removed here so that subscription does not outlive the
                            // cancelled upload.
                            case UploadStates.Begin:
                                if (item.AttachmentLength < 25165824L)
                                {
                                    ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                                }
                                else
                                {
                                    ServerApi.BeginGetOneUploadThreadCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadThreadCompleteEvent);
                                }
                                break;
                            // A queued file never subscribed a handler, so there is nothing to
                            // undo.
                            case UploadStates.Await:
                                break;
                        }

                        // Recomputes the overall percent from the reduced totals, for example 30
                        // of 120 bytes uploaded gives 25. When the total has dropped to 0 the
                        // division gives NaN or infinity, whose int cast can come out as
                        // int.MinValue or int.MaxValue; those and any negative value are shown as
                        // 0.
                        int value = (int)(((double)currentEvritraMailItem.PastUploadAttachmentAllLength / currentEvritraMailItem.AttachmentAllLength) * 100);

                        if (value < 0 || value == int.MinValue || value == int.MaxValue)
                        {
                            value = 0;
                        }

                        // This method is reached from the await form's own event, so the form is
                        // open here and the call is made without a null check.
                        lenovoawaitform.UpdataMainProgressBar(value);


                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(item);
                    }
                }
                if (removeDic.Count != 0)
                {
                    Thread thread_clear = new Thread(ClearRemoveCacheThread);
                    thread_clear.Start(removeDic);
                }

                // Chosen files still waiting in the queue are dropped by reference on
                // OutlookAttachment; the downward index keeps the loop valid while items are
                // removed from the list.
                for (int j = currentEvritraMailItem.CacheAttachmentList.Count - 1; j > -1; j--)
                {
                    EvritraAttachmentItem item = currentEvritraMailItem.CacheAttachmentList[j];
                    foreach (object obj in attachmentList)
                    {
                        if (item.OutlookAttachment == obj)
                        {
                            currentEvritraMailItem.CacheAttachmentList.Remove(item);
                        }
                    }
                }


                // Starts queued files in the freed slots: with MaxThreadCount 3 and one thread
                // still in threadDic, i is 1 and two queued files start. If the queue runs out
                // before the slots do, First throws and the outer catch logs it, keeping the
                // uploads already started.
                if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                {for (int i = this.threadDic.Count, o = 0; o < (CommonConfigure.MaxThreadCount - i); o++)
                    {
                        EvritraAttachmentItem item = currentEvritraMailItem.CacheAttachmentList.First();
                        currentEvritraMailItem.CacheAttachmentList.Remove(item);

                        Action<ParamBase> fail = new Action<ParamBase>(UploadOneFail);
                        Action<ParamBase> sucess = new Action<ParamBase>(UploadOneSucess);
                        Func<ParamBase, bool> saveblock = new Func<ParamBase, bool>(SaveAttachment);
                        Action<ParamBase> progress = new Action<ParamBase>(UploadProgress);

                        // Same fourteen-entry layout that BeginUploadAllAttachment builds and
                        // ThreadUploadOneAttachment unpacks; the valid time saved on the queued
                        // item is reused, and the mail passed in by the form takes slot 8.
                        object[] param = new object[]{
                                item.AttachmentCacheSafePath,
                                item.AttachmentDisplayName,
                                item.OutlookAttachment,
                                item.AttachmentLength,
                                saveblock,
                                fail,
                                sucess,
                                progress,
                                mailItemObj,
                                ShareFolder,
                                PageCode.EvritraMailRibbon,
                                item.ValidDateTime,
                                "self",
                                "rp"
                        };
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(ThreadUploadOneAttachment);
                            // The key param[2] is the file's full path, which matches the item's
                            // OutlookAttachment and the name used to find it later.
                            threadDic.Add(param[2], thread);
                            thread.Start(param);
                        }
                    }
                }
                else if (currentEvritraMailItem.UploadAttachmentCount == currentEvritraMailItem.UploadSucessAttachmentIndex)
                {
                    // Reached when nothing is queued and every remaining requested file has
                    // succeeded, so the batch is over: the form closes and the animation stops.
                    // With a failure left, the form stays open to show it.
                    if (lenovoawaitform != null)
                    {
                        lenovoawaitform.AutoCloseForm();
                    }
                    StopStoryboard();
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
        /// Shows the await button with frame 0 and marks the mail's save path as not complete. The
        /// isAnimation flag makes the call do nothing while a batch is already running, so adding
        /// files mid-batch neither resets the frame nor touches the save path again.
        /// </summary>
        public void StartStoryboard()
        {
            if (this.isAnimation)
            {
                return;
            }
            this.AwaitButton.Visible = true;
            this.isAnimation = true;

            // Clearing UploadComplete on the mail's save path records that uploads are running for
            // this mail until StopStoryboard sets it back; a mail with no save path yet is
            // skipped.
            MailSavePath savepath = MailSavePathManager.Instance.FindMailSavePathByMailItemObj(currentmailitem);
            if (savepath != null)
            {
                savepath.UploadComplete = false;
            }

            SetImageMapDelegate set = SetImageMap;
            // Frames are PNG files named by percentage in Assets\loading under the application's
            // base directory, so the start of a batch shows 0.png.
            string loadingpath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            loadingpath = Path.Combine(loadingpath, "0.png");

            set(loadingpath);
        }

        /// <summary>
        /// Ends a batch: resets the shown percentage and the animation flag, marks the mail's save
        /// path complete, hides the await button and loads frame 100.png. It runs when all uploads
        /// succeed, when uploads are cancelled and when the size check fails.
        /// </summary>
        public void StopStoryboard()
        {
            this.progressvalue = 0;
            this.isAnimation = false;

            MailSavePath savepath = MailSavePathManager.Instance.FindMailSavePathByMailItemObj(currentmailitem);
            if (savepath != null)
            {
                savepath.UploadComplete = true;
            }
            this.AwaitButton.Visible = false;

            SetImageMapDelegate set = SetImageMap;
            string loadingpath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            loadingpath = Path.Combine(loadingpath, "100.png");

            set(loadingpath);
        }

        private void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Loads the frame from disk and assigns it as the await button's image. It is called from
        /// StartStoryboard, StopStoryboard and UpdateProgressValue, so it runs on whichever thread
        /// reports progress.
        /// </summary>
        private void SetImageMap(string path)
        {
            this.map = new Bitmap(path);
            AwaitButton.Image = this.map;
        }

        /// <summary>
        /// Turns an overall percentage into a frame. The value is clamped to 0 through 100 and then
        /// never allowed below the last shown value: 137 becomes 100, and 40 after 55 stays 55, so
        /// a shrinking total or a retried file does not move the image back. The result names the
        /// file, e.g. 55 loads Assets\loading\55.png, so a frame must exist for every percentage.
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
            if (value < progressvalue)
            {
                value = progressvalue;
            }
            progressvalue = value;
            SetImageMapDelegate set = SetImageMap;


            string loadingpath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "loading");
            loadingpath = Path.Combine(loadingpath, value.ToString() + ".png");

            set(loadingpath);
        }

        /// <summary>
        /// Handles the local-upload button. It makes sure the user is logged in and within the
        /// session window, binds this ribbon to the compose mail and its save folder, lets the user
        /// pick files, and starts CheckAttachmentDisplayToForm on mainThread with them while the
        /// await form is shown. Files already in the current batch are rejected with a message.
        /// </summary>
        private void SaveToSkyDrive_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("SaveToSkyDrive_Click Begin...");

                // When not logged in, the configure form is shown modally so the user can log in;
                // the second check then stops here if IsLogin is still false after the form
                // closes.
                if (!ThisAddIn.IsLogin)
                {
                    EvritraConfigureForm configureForm = new EvritraConfigureForm();
                    configureForm.LinkValidDate = ThisAddIn.LinkValidDate;
                    configureForm.InitConfigureForm(ThisAddIn.CurrentUserModel);
                    configureForm.ShowDialog();
                }

                if (!ThisAddIn.IsLogin)
                {
                    return;
                }

                // Session timeout: once ChaoShiHours or more have passed since
                // BefortLoginDateTime, which every accepted server reply refreshes, the login flag
                // is dropped, the localized message is shown and nothing is uploaded.
                if ((DateTime.Now - CommonConfigure.BefortLoginDateTime).TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    ThisAddIn.IsLogin = false;
                    string msg = LanguageManager.GetString(LD_STRING_TABLE.ExceedLoginTime_NoteMailMessageFormat);
                    MessageBox.Show(msg, CommonConfigure.EvritraStr);
                    return;
                }


                // The mail is fetched from the active inspector once and kept for later clicks and
                // for filtering server events.
                if (currentmailitem == null)
                {
                    currentmailitem = ThisAddIn.CommonApplication.ActiveInspector().CurrentItem as _MailItem;
                }
                string subject = currentmailitem.Subject;

                Logger.Debugs("SaveToSkyDrive_Click Begin : MailItem上传附件邮件名称 ： ");

                // MailSavePathManager keeps one save path per mail, so later uploads and inserted
                // links for the same mail use the same cloud folder.
                MailSavePath path = MailSavePathManager.Instance.FindMailSavePathByMailItemObj(currentmailitem);

                // A new folder is LDServerApi.ShareFolder, '/', the current time in the full date
                // and time pattern with ':' replaced by '-', '_', a label, '_' and the first six
                // characters of a new Guid. A null or blank subject uses the localized upload
                // label; otherwise the subject, cut to its first 10 characters, passes through
                // ExChar. A 22-character subject goes through Remove(10, 12), which keeps
                // characters 0 to 9.
                if (path == null)
                {
                    String savepath = "";

                    String label = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachment_NoteMailMessageFormat);

                    if (subject == null)
                    {
                        savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + label + "_" + Guid.NewGuid().ToString().Remove(6);
                    }
                    else if (subject.Trim() == "")
                    {
                        savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + label + "_" + Guid.NewGuid().ToString().Remove(6);
                    }
                    else
                    {
                        int length = 10;
                        if (subject.Count() <= length)
                        {
                            savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(subject) + "_" + Guid.NewGuid().ToString().Remove(6);
                        }
                        else
                        {
                            savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(subject.Remove(length, subject.Count() - length)) + "_" + Guid.NewGuid().ToString().Remove(6);
                        }
                    }


                    // The new path also stores this ribbon's CancleTask, so the mail's uploads can
                    // be cancelled through its save path.
                    path = new MailSavePath() { MailItemObj = currentmailitem, SaveToSkyPath = savepath, CancleTask = new Action(CancleTask) };
                    MailSavePathManager.Instance.AddMailSavePath(path);
                    ShareFolder = savepath;
                }
                else
                {
                    // An existing path keeps its folder; if it has no cancel action yet, this
                    // ribbon's CancleTask is attached.
                    ShareFolder = path.SaveToSkyPath;
                    if (path.CancleTask == null)
                    {
                        path.CancleTask = new Action(CancleTask);
                    }
                }

                // A logging failure here is swallowed so it cannot stop the upload.
                try
                {
                    Logger.DebugsFolder(String.Concat("Local 文件目录:", ShareFolder, " Mailitem HashCode : ", path.MailItemObj.GetHashCode().ToString()));
                }
                catch (Exception)
                {

                }





                // Accounts that are not authenticated are warned first and answering No stops
                // here. Their uploads still run, but are sent with the unauthenticated flag and
                // their inserted links use the preview link.
                if (!ThisAddIn.IsAccountAuthenticated)
                {
                    string prompt = LanguageManager.GetString(LD_STRING_TABLE.AuthenticationMessage);
                    string note = LanguageManager.GetString(LD_STRING_TABLE.TipMessage);
                    switch (MessageBox.Show(prompt, note, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        case DialogResult.OK:
                        case DialogResult.Yes:
                            break;

                        default:
                            return;
                    }
                }
                String title = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachmentFormTitle);
                String filter = LanguageManager.GetString(LD_STRING_TABLE.AllFileFilter);
                // Multi-select dialog over all files; the localized filter label is joined with
                // "|*.*".
                OpenFileDialog open = new OpenFileDialog()
                {
                    Multiselect = true,
                    Title = title,
                    Filter = String.Concat(filter, "|*.*")
                };
                if (open.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        Logger.DebugsUpload(String.Concat("MailItem : ", currentmailitem.GetHashCode().ToString(), "选择文件完毕 ：时间 : ",
                                                          DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));
                            

                        // Reuses the open await form or creates one; InitEvritraAwaitForm also
                        // lists files already in progress from an earlier batch.
                        if (lenovoawaitform == null)
                        {
                            this.InitEvritraAwaitForm();
                        }
                        else
                        {
                            lenovoawaitform.Focus();
                        }
                        lenovoawaitform.mailItemObj = currentmailitem; 
                        currentEvritraMailItem.OutlookMailItem = currentmailitem;


                        List<String> fnames = new List<string>();//路径全名  这个值用于保存路径。
                        List<String> safename = new List<string>();//不含路径的名称   这个值用于向客户端显示。
                        // Walks the picked files from the end and skips, with a message, any whose
                        // full path already names an item in the batch. The two Reverse calls then
                        // restore the dialog's order, so fnames[i] and safename[i] stay paired.
                        for (int i = open.FileNames.Count() - 1; i >= 0; i--)
                        {
                            //获取取消上传的附件
                            EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(open.FileNames[i]);
                            if (item != null)
                            {
                                string mes = LanguageManager.GetString(LD_STRING_TABLE.NoteCancelAttachment_NoteMessageFormat);
                                MessageBox.Show(mes + open.FileNames[i], CommonConfigure.EvritraStr);
                                continue;
                            }

                            fnames.Add(open.FileNames[i]);
                            safename.Add(open.SafeFileNames[i]);
                        }


                        fnames.Reverse();
                        safename.Reverse();

                        // Every picked file was already in progress, so nothing is started.
                        if (fnames.Count == 0)
                        {
                            return;
                        }


                        // The requested count grows before sizing; CheckAttachmentDisplayToForm
                        // takes one off for each file skipped after a cancel, and the completion
                        // handlers compare the fail plus success counts with it.
                        currentEvritraMailItem.UploadAttachmentCount += fnames.Count;

                        Logger.Debugs("SaveToSkyDrive_Click Run : 开启线程开始上传附件");

                        // Clearing the flag lets this batch start even after an earlier cancel.
                        cancleTask = false;
                        // Whether a batch is already running is read before StartStoryboard sets
                        // the animation flag; the worker gets it to reset or extend the byte totals.
                        bool newBatch = !this.isAnimation;
                        StartStoryboard();

                        Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "开始等待动画 ：时间 : ",
                                                          DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                        List<Object> obj = new List<object>();
                        string[] fnamearray = fnames.ToArray();
                        string[] safenamearray = safename.ToArray();

                        string[] blockarray = new string[safenamearray.Count()];
                        long[] lengtharray = new long[safenamearray.Count()];

                        // Each file gets a cache block name of a new Guid plus the extension from
                        // its last dot: "report.final.pdf" gives the Guid followed by ".pdf", and
                        // a name with no dot gets the bare Guid. This name becomes
                        // AttachmentCacheSafePath, used for the cache copy and for server-side
                        // cancels.
                        for (int i = 0; i < blockarray.Count(); i++)
                        {
                            string name = "";
                            if (safenamearray[i].LastIndexOf('.') != -1)
                            {
                                name = safenamearray[i].Remove(0, safenamearray[i].LastIndexOf('.'));
                            }
                            blockarray[i] = Guid.NewGuid().ToString() + name;
                        }

                        // The list is read by index in CheckAttachmentDisplayToForm, the
                        // validation handler and BeginUploadAllAttachment: 0 full paths, 1 display
                        // names, 2 block names, 3 lengths that are filled in during sizing, 4 the
                        // mail, 5 the new-batch flag. Changing the order breaks all three.
                        obj.Add(fnamearray);
                        obj.Add(safenamearray);
                        obj.Add(blockarray);
                        obj.Add(lengtharray);
                        obj.Add(currentmailitem);
                        obj.Add(newBatch);


                        // Sizing and the server request run off the UI thread so the await form
                        // can show while files are measured.
                        mainThread = new Thread(CheckAttachmentDisplayToForm);
                        mainThread.Start(obj);
                        lenovoawaitform.Show();

                        Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "显示进度对话框 ：时间 : ",
                                                          DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                        Logger.Debugs(String.Concat("SaveToSkyDrive_Click End : MailItem上传附件邮件名称 ： ", subject));
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("SaveToSkyDrive_Click open.ShowDialog() == DialogResult.OK Ex...");
                        Logger.Debugs(ex);
                    }
                    
                }

            }
            catch (Exception ex)
            {
                Logger.Debugs("SaveToSkyDrive_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Runs on mainThread after an 800 ms pause. It reads each file's length into the shared
        /// lengths array, adds a waiting row to the await form, sums the sizes and adds an
        /// attachment item, then sets the form's counters and asks the server to validate the total
        /// for the share folder. The same list is sent as user data and returns in the validation
        /// reply, which hands it to BeginUploadAllAttachment with the lengths filled in.
        /// </summary>
        public void CheckAttachmentDisplayToForm(object obj)
        {
            try
            {
                Logger.Debugs("CheckAttachmentDisplayToForm Begin...");

                Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "检查文件大小，休眠800毫秒 前：时间 : ",
                                                                  DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                Thread.Sleep(800);

                Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "检查文件大小，休眠800毫秒 后：时间 : ",
                                                  DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                List<Object> param = obj as List<Object>;
                string[] filenamecollection = param[0] as string[];

                string[] safenamecollection = param[1] as string[];
                string[] blockcollection = param[2] as string[];
                long[] lengthcollection = param[3] as long[];

                long size = 0;

                // With check at its default false the plain loop below runs; the branch here
                // repeats the same steps only for a user model with MinAttchmentSize 0 and
                // MaxAttchmentSize -1.
                if (check)
                {
                    if (ThisAddIn.CurrentUserModel.MinAttchmentSize == 0 && ThisAddIn.CurrentUserModel.MaxAttchmentSize == -1)
                    {
                        #region 检查单个附件
                        for (int i = 0; i < filenamecollection.Length; i++)
                        {
                            string filename = filenamecollection[i];
                            string safename = safenamecollection[i];
                            string block = blockcollection[i];

                            FileInfo info = new FileInfo(filename);
                            long length = info.Length;
                            lengthcollection[i] = length;

                            // After a cancel, a remaining file only takes one off the requested
                            // count, so the count matches the files actually sent on.
                            if (!cancleTask)
                            {
                                if (lenovoawaitform != null)
                                {
                                    string notewait = LanguageManager.GetString(LD_STRING_TABLE.Await_NoteEvritraAwaitForm);
                                    lenovoawaitform.AddDataRow(safename, notewait, (0).ToString(), filename, CommonConfigure.ToSizeString(length));
                                }
                                Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "添加一条信息到UI上：附件名：", safename, " ：时间 : ",
                                                                  DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                                Directory.CreateDirectory(LDServerApi.CachePath);
                                Path.Combine(LDServerApi.CachePath, block);


                                // size is the byte total sent for validation and used as the batch
                                // total.
                                size += info.Length;

                                EvritraAttachmentItem attachmentitem = new EvritraAttachmentItem()
                                {
                                    AttachmentCacheSafePath = block,
                                    OutlookAttachment = filename,
                                    AttachmentDisplayName = safename,
                                    PastUploadAttachmentLength = 0,
                                    AttachmentLength = info.Length,
                                };
                                if (!this.cancleTask)
                                {
                                    currentEvritraMailItem.EvritraAttachmentItemList.Add(attachmentitem);
                                }
                                else
                                {
                                    currentEvritraMailItem.UploadAttachmentCount -= 1;
                                }
                            }
                            else
                            {
                                currentEvritraMailItem.UploadAttachmentCount -= 1;
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    #region 检查单个附件
                    for (int i = 0; i < filenamecollection.Length; i++)
                    {
                        string filename = filenamecollection[i];
                        string safename = safenamecollection[i];
                        string block = blockcollection[i];

                        // FileInfo.Length throws for a file that no longer exists; the outer catch
                        // then logs it and no size check is sent for the batch.
                        FileInfo info = new FileInfo(filename);
                        long length = info.Length;
                        lengthcollection[i] = length;

                        if (!cancleTask)
                        {
                            if (lenovoawaitform != null)
                            {
                                string notewait = LanguageManager.GetString(LD_STRING_TABLE.Await_NoteEvritraAwaitForm);
                                lenovoawaitform.AddDataRow(safename, notewait, (0).ToString(), filename, CommonConfigure.ToSizeString(length));
                            }
                            Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "添加一条信息到UI上：附件名：", safename, " ：时间 : ",
                                                              DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                            Directory.CreateDirectory(LDServerApi.CachePath);
                            Path.Combine(LDServerApi.CachePath, block);


                            size += info.Length;

                            EvritraAttachmentItem attachmentitem = new EvritraAttachmentItem()
                            {
                                AttachmentCacheSafePath = block,
                                OutlookAttachment = filename,
                                AttachmentDisplayName = safename,
                                PastUploadAttachmentLength = 0,
                                AttachmentLength = info.Length,
                            };

                            Logger.DebugsUpload(String.Concat("Attachment : ", attachmentitem.GetHashCode().ToString()));

                            if (!this.cancleTask)
                            {
                                currentEvritraMailItem.EvritraAttachmentItemList.Add(attachmentitem);
                            }
                            else
                            {
                                currentEvritraMailItem.UploadAttachmentCount -= 1;
                            }
                        }
                        else
                        {
                            currentEvritraMailItem.UploadAttachmentCount -= 1;
                        }
                    }
                    #endregion
                }

                // After a cancel nothing is sent and no upload starts.
                if (!this.cancleTask)
                {
                    if (lenovoawaitform != null)
                    {
                        lenovoawaitform.InitEvritraAwaitForm(currentEvritraMailItem.UploadAttachmentCount,
                            currentEvritraMailItem.UploadSucessAttachmentIndex);
                    }

                    if (ThisAddIn.CurrentUserModel != null)
                    {
                        // The size check, and so every upload of this batch, runs only when
                        // CommonConfigure.sharehtml is not empty.
                        if (CommonConfigure.sharehtml != "")
                        {
                            Logger.Debugs("UploadAttachments Run : Enter UploadAttachments(mailitem, check)");
                            // Subscribed once per request; the handler removes itself when it
                            // takes the reply for this mail.
                            ServerApi.BeginGetValidateFileSizeCompleteEvent += new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetValidateFileSizeCompleteEvent);
                            // A new batch resets both byte totals. If a batch was already
                            // animating when the files were picked, the new files' size is added
                            // to the running total so the overall progress covers both.
                            if ((bool)param[5])
                            {
                                currentEvritraMailItem.AttachmentAllLength = size;
                                currentEvritraMailItem.PastUploadAttachmentAllLength = 0;
                            }
                            else
                            {
                                currentEvritraMailItem.AttachmentAllLength += size;
                            }

                            Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "发送验证空间大小 ：时间 : ",
                                              DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                            // The reply comes back as BeginGetValidateFileSizeCompleteEvent, with
                            // the page code as UserState and obj as AppData, which is how the
                            // handler finds this mail and the file lists.
                            ServerApi.SendValidateFileSize(this.ShareFolder, size.ToString(), PageCode.EvritraMailRibbon, obj);
                        }
                    }
                    else
                    {
                        string text = LanguageManager.GetString(LD_STRING_TABLE.NoteLogin_NoteMessageFormat);
                        MessageBox.Show(text, CommonConfigure.EvritraStr);

                        Logger.Debugs("UploadAttachments Run : zBox邮件云附件未登录，请登录后进行操作");
                    }

                }
                Logger.Debugs("CheckAttachmentDisplayToForm End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("CheckAttachmentDisplayToForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Receives the server's answer to the size check. On success it starts the uploads; on an
        /// over-limit or any other error it shows a message, closes the await form, removes
        /// attachment items by state and stops the animation, ending the batch.
        /// </summary>
        private void ServerApi_BeginGetValidateFileSizeCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Begin...");

                // Another subscriber has already consumed this reply.
                if (e.Handle)
                {
                    return;
                }

                // Each compose window has its own ribbon, so only the reply for this ribbon's mail is
                // taken.
                if ((PageCode)e.UserState == PageCode.EvritraMailRibbon && ((List<object>)e.AppData)[4] == currentmailitem)
                {
                    // An accepted reply counts as activity and restarts the ChaoShiHours session
                    // window; marking it handled and unsubscribing means it is processed once.
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    ServerApi.BeginGetValidateFileSizeCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetValidateFileSizeCompleteEvent);
                }
                else
                {
                    return;
                }


                // On success e.AppData is the list built by the upload button, now with its
                // lengths filled in.
                if (e.Data == ErrorCode.Success)
                {
                    Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "返回验证空间大小 ：时间 : ",
                                                      DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                    BeginUploadAllAttachment(e.AppData);
                }
                else
                {
                    if (e.Data == ErrorCode.OverLimit)
                    {
                        // For an over-limit reply, e.Param[0] carries the server's JSON error,
                        // whose Message is shown. An empty string skips the message but still ends
                        // the batch.
                        object[] objs = e.Param;


                        string mes = objs[0].ToString();

                        if (mes != "")
                        {
                            JavaScriptSerializer serializer = new JavaScriptSerializer();
                            ErrorJson error = serializer.Deserialize<ErrorJson>(mes);

                            MessageBox.Show(error.Message, CommonConfigure.EvritraStr);
                        }

                        if (lenovoawaitform != null)
                        {
                            lenovoawaitform.AutoCloseForm();
                        }

                        currentEvritraMailItem.RemoveEvritraAttachmentByState();

                        StopStoryboard();
                    }
                    else
                    {
                        string netword = LanguageManager.GetString(LD_STRING_TABLE.NetworkError);

                        MessageBox.Show(netword, CommonConfigure.EvritraStr);

                        if (lenovoawaitform != null)
                        {
                            lenovoawaitform.AutoCloseForm();
                        }

                        currentEvritraMailItem.RemoveEvritraAttachmentByState();

                        StopStoryboard();

                    }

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
        /// Starts the validated batch. It reports a local-upload action, tags the mail with a share
        /// mark, then starts up to MaxThreadCount upload threads and puts the remaining files in
        /// CacheAttachmentList, from which the completion handlers start one file each time an
        /// upload finishes. With MaxThreadCount 3 and 5 files, files 0 to 2 start now and 3 and 4
        /// wait.
        /// </summary>
        private void BeginUploadAllAttachment(object obj)
        {
            try
            {
                Logger.Debugs("BeginUploadAllAttachment Begin...");


                // The reported user id falls back to Uid when User_id is empty.
                if (ThisAddIn.CurrentUserJson != null)
                {
                    NoteUserBase note = new NoteUserBase()
                    {
                        Category = Categorys.CategoryName1,
                        ActionName = ActionNames.LocalUpload,
                        Content = Contents.File,
                        Uid = ThisAddIn.CurrentUserJson.User_id != "" ? ThisAddIn.CurrentUserJson.User_id : ThisAddIn.CurrentUserJson.Uid.ToString(),
                        Aid = ThisAddIn.CurrentUserJson.Account_id,
                    };
                    ServerApi.SendNoteUserAction(note);
                }

                Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "开始上传文件 ：时间 : ",
                                                  DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                List<object> list = obj as List<object>;
                string[] filenamecollection = list[0] as string[];

                string[] safenamecollection = list[1] as string[];
                string[] blockcollection = list[2] as string[];
                long[] lengthcollection = list[3] as long[];
                _MailItem mailItem = list[4] as _MailItem;

                ShareMark mark = ShareMark.Instance.CreateShareMark();
                ShareMark.Instance.InsertMailItemShareMark(mailItem, mark);

                Action<ParamBase> fail = new Action<ParamBase>(UploadOneFail);
                Action<ParamBase> sucess = new Action<ParamBase>(UploadOneSucess);
                Func<ParamBase, bool> saveblock = new Func<ParamBase, bool>(SaveAttachment);
                Action<ParamBase> progress = new Action<ParamBase>(UploadProgress);

                // All files of this batch share one valid-until time from the user model; queued
                // items carry it in ValidDateTime so they get the same value when started later.
                DateTime valiTime = CommonConfigure.ToValidDateTime(ThisAddIn.CurrentUserModel.ValidTimeInt);



                for (int j = 0; j < blockcollection.Length; j++)
                {

                    // j counts only this batch's files, so threads still running from an earlier
                    // batch are not subtracted from the limit here.
                    if (j < CommonConfigure.MaxThreadCount)
                    {
                        // Parameter layout: 0 cache block name, 1 display name, 2 full path and
                        // threadDic key, 3 length, 4 copy callback, 5 fail, 6 success, 7 progress,
                        // 8 mail, 9 share folder, 10 page code, 11 valid time, 12 and 13 fixed
                        // strings passed on to the server call.
                        object[] param = new object[]{
                                blockcollection[j],
                                safenamecollection[j],
                                filenamecollection[j],
                                lengthcollection[j],
                                saveblock,
                                fail,
                                sucess,
                                progress,
                                mailItem,
                                ShareFolder,
                                PageCode.EvritraMailRibbon,
                                valiTime,
                                "self",
                                "rp"
                        };
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(ThreadUploadOneAttachment);
                            // Uploads started earlier in this loop may already finish and remove
                            // their entries on their own threads.
                            lock (lockobj)
                            {
                                threadDic.Add(param[2], thread);
                            }
                            thread.Start(param);
                        }


                    }
                    else
                    {
                        EvritraAttachmentItem attachmentitem = new EvritraAttachmentItem()
                        {
                            AttachmentCacheSafePath = blockcollection[j],
                            OutlookAttachment = filenamecollection[j],
                            AttachmentDisplayName = safenamecollection[j],
                            AttachmentLength = lengthcollection[j],
                            ValidDateTime = valiTime,
                        };
                        currentEvritraMailItem.CacheAttachmentList.Add(attachmentitem);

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
        /// Body of each upload thread. It unpacks the parameter array, marks the item Begin, and
        /// sends the file either in one request when it is under 25165824 bytes or as numbered
        /// blocks of that size through the threaded upload. Each path subscribes its completion
        /// handler once per file; the handler removes one subscription when it takes an event for
        /// this mail, and CancleTaskByNames removes one for a file it cancels mid-upload.
        /// </summary>
        private void ThreadUploadOneAttachment(object obj)
        {
            try
            {
                Logger.Debugs("ThreadUploadOneAttachment Begin...");


                object[] param = obj as object[];
                string cacheFilePath = param[0] as string;
                string safeFilename = param[1] as string;
                object objname = param[2];
                long filelength = (long)Convert.ToDouble(param[3]);
                Func<ParamBase, bool> copyAttachment = param[4] as Func<ParamBase, bool>;
                Action<ParamBase> fail = param[5] as Action<ParamBase>;
                Action<ParamBase> sucess = param[6] as Action<ParamBase>;
                Action<ParamBase> progress = param[7] as Action<ParamBase>;



                object objmailitem = param[8];
                string shareFolder = param[9].ToString();
                PageCode pagecode = (PageCode)param[10];
                DateTime validtime = (DateTime)param[11];
                string share = (string)param[12];
                string upint = (string)param[13];

                // Retries restart this method with the same parameter array, so the item goes back
                // to Begin each time.
                EvritraAttachmentItem att = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(objname.ToString());
                if (att != null)
                {
                    att.UploadState = UploadStates.Begin;
                }
                if (filelength < 25165824L)
                {
                    ServerApi.BeginGetOneUploadCompleteEvent += new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);

                    Logger.DebugsUploadLittle(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "开始上传大附件 ：时间 : ",
                                                      DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                    Logger.DebugsUploadLittle(String.Concat("Attachment : ", att.GetHashCode().ToString()));

                    ServerApi.SendOneUpLoad(cacheFilePath, safeFilename, objname, filelength, copyAttachment, fail, sucess, progress, objmailitem, shareFolder, PageCode.EvritraMailRibbon, validtime, share, upint, !ThisAddIn.IsAccountAuthenticated, true);
                }
                else
                {

                    // Block count, rounded up: a 60,000,000-byte file gives 60,000,000 /
                    // 25,165,824, about 2.38, so 3 blocks, the last holding 9,668,352 bytes. Each
                    // block index maps to a fresh Guid string in chunkcontext.
                    int count = (int)Math.Ceiling(filelength / 25165824d);
                    Dictionary<int, string> chunkcontext = new Dictionary<int, string>();
                    for (int i = 0; i < count; i++)
                    {
                        chunkcontext.Add(i, Guid.NewGuid().ToString());
                    }

                    // Blocked files use the thread variants of the callbacks: block copy instead
                    // of a whole-file copy, progress reported in increments, and fail and success
                    // callbacks that act only while the file is still in threadDic.
                    Func<ParamBase, bool> copythreadAttachment = new Func<ParamBase, bool>(SaveThreadAttachment);
                    Action<ParamBase> threadfail = new Action<ParamBase>(UploadOneThreadFail);
                    Action<ParamBase> threadsucess = new Action<ParamBase>(UploadOneThreadSucess);
                    Action<ParamBase> threadprogress = new Action<ParamBase>(UploadThreadProgress);

                    Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "开始上传大附件 ：时间 : ",
                                      DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                    Logger.DebugsUpload(String.Concat("Attachment : ", att.GetHashCode().ToString()));


                    ServerApi.BeginGetOneUploadThreadCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(ServerApi_BeginGetOneUploadThreadCompleteEvent);

                    // The whole param array is passed as well; it comes back as e.Param in the
                    // completion event, which restarts the same file with it on retry.
                    ServerApi.SendOneUploadThread(param, cacheFilePath, chunkcontext, safeFilename, objname, filelength, copythreadAttachment, threadfail, threadsucess, threadprogress, objmailitem, shareFolder, PageCode.EvritraMailRibbon, validtime, share, upint, !ThisAddIn.IsAccountAuthenticated);
                }


                Logger.Debugs("ThreadUploadOneAttachment End...");
            }
            catch (ThreadAbortException ex)
            {
                // A thread aborted by a cancel ends up here and is only logged.
                Logger.Debugs("ThreadUploadOneAttachment ThreadAbortException Ex...");
                Logger.Debugs(ex);
            }
            catch (ThreadInterruptedException ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment ThreadInterruptedException Ex...");
                Logger.Debugs(ex);
            }
            catch (ThreadStateException ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment ThreadStateException Ex...");
                Logger.Debugs(ex);
            }
            catch (Exception ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Completion event for single-request uploads. It takes the event only for this ribbon's
        /// mail, offers a retry on failure, and then either ends the batch when every requested
        /// file has a result or starts the next queued file in the slot that was freed.
        /// </summary>
        private void ServerApi_BeginGetOneUploadCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Begin : 接收 UpLoad Complete Event");


                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : UpLoad Complete Event已经处理过");
                    return;
                }

                // The server API is a shared instance, so other pages and the ribbons of other
                // compose windows receive the same event. Only events tagged with this ribbon's
                // PageCode and carrying its mail are handled. e.Handle marks the event consumed so
                // later subscribers skip it.
                if ((PageCode)e.UserState == PageCode.EvritraMailRibbon && ((object[])e.AppData)[0] == currentmailitem)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 删除 UpLoad Complete Event");

                    ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                }
                else
                {
                    return;
                }

                // AppData holds the mail at 0 and, for errors, the server's JSON text at 1.
                object[] objs = e.AppData as object[];

                Microsoft.Office.Interop.Outlook._MailItem item = objs[0] as Microsoft.Office.Interop.Outlook._MailItem;

                if (e.Data != ErrorCode.Success)
                {
                    #region 报错提醒

                    string mes = "";
                    // An over-limit failure shows the server's own message, falling back to the
                    // network-error text if that JSON cannot be read; other failures use the
                    // network-error text.
                    if (e.Data == ErrorCode.OverLimit)
                    {
                        string errorJson = objs[1].ToString();

                        if (!String.IsNullOrEmpty(errorJson))
                        {
                            try
                            {
                                JavaScriptSerializer serializer = new JavaScriptSerializer();
                                ErrorJson result = serializer.Deserialize<ErrorJson>(errorJson);
                                mes = result.Message;
                            }
                            catch (Exception ex)
                            {
                                mes = LanguageManager.GetString(LD_STRING_TABLE.NetworkError);
                                Logger.Debugs("JavaScriptSerializer Ex...");
                                Logger.Debugs(ex);
                            }
                        }
                    }
                    else
                    {
                        mes = LanguageManager.GetString(LD_STRING_TABLE.NetworkError);
                    }

                    // e.Param is the parameter array the upload thread was started with; the
                    // display name and the key are the entries used below.
                    object[] param = e.Param;

                    object[] param1 = param[0] as object[];

                    string safeFileName = param[1] as string;
                    object objname = param[2];

                    long length = (long)Convert.ToDouble(param[3]);

                    Func<ParamBase, bool> func1 = param[4] as Func<ParamBase, bool>;
                    Action<ParamBase> action1 = param[5] as Action<ParamBase>;
                    Action<ParamBase> action2 = param[6] as Action<ParamBase>;
                    Action<ParamBase> action3 = param[7] as Action<ParamBase>;
                    Func<ParamBase, bool> func2 = param[8] as Func<ParamBase, bool>;

                    string shareFolder = param[9].ToString();


                    PageCode pc = (PageCode)param[10];
                    DateTime dt = (DateTime)param[11];

                    string attachment = LanguageManager.GetString(LD_STRING_TABLE.Attachment);
                    string note = LanguageManager.GetString(LD_STRING_TABLE.FailUpload);
                    string reason = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachmentFailMessage);
                    string uploadFormat = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachmentFailMessage_NoteMessageFormat);


                    DialogResult result2 = MessageBox.Show(attachment + '\"' + safeFileName + '\"' + note + "; \r\n" + reason + mes + "；\r\n" + uploadFormat, CommonConfigure.EvritraStr,
                        MessageBoxButtons.OKCancel);

                    // Retry: the file's uploaded bytes come off the batch total so its new
                    // progress is not counted twice, and the failure counted for it is taken back.
                    // The key can be added again because UploadOneFail removed it from threadDic.
                    // The method returns so no queued file starts, since the retry takes the slot.
                    // With a cancel pending, OK leaves the file counted as failed.
                    if (result2 == DialogResult.OK)
                    {
                        if (!this.cancleTask)
                        {
                            EvritraAttachmentItem att = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(objname.ToString());
                            currentEvritraMailItem.PastUploadAttachmentAllLength -= att.PastUploadAttachmentLength;
                            if (att != null)
                            {
                                att.UploadState = UploadStates.Begin;
                            }
                            currentEvritraMailItem.UploadFailAttachmentIndex -= 1;

                            Thread thread1 = new Thread(ThreadUploadOneAttachment);
                            lock (lockobj)
                            {
                                threadDic.Add(e.Param[2], thread1);
                            }
                            thread1.Start(e.Param);
                            return;
                        }
                    }
                    else
                    {
                        // Dropping the file removes its size, its failure and its request from the
                        // counts, so the completion check below can still be met.
                        EvritraAttachmentItem att = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(objname.ToString());
                        currentEvritraMailItem.AttachmentAllLength -= att.AttachmentLength;
                        currentEvritraMailItem.UploadFailAttachmentIndex -= 1;
                        currentEvritraMailItem.UploadAttachmentCount -= 1;

                        if (att != null)
                        {
                            currentEvritraMailItem.RemoveEvritraAttachmentByObj(att);
                        }
                    }
                    #endregion
                }


                // The batch is finished when every requested file has a result: with 5 requested,
                // 4 succeeded and 1 failed is finished, 4 and 0 is not. Only a batch with no
                // failures closes the form and stops the animation; with failures the form stays
                // open to show them.
                if ((currentEvritraMailItem.UploadFailAttachmentIndex + currentEvritraMailItem.UploadSucessAttachmentIndex) == currentEvritraMailItem.UploadAttachmentCount)
                {
                    #region 上传结束，无其他附件待上传
                    try
                    {
                        Logger.Debugs("说明附件全部上传完毕 Begin...");

                        if (currentEvritraMailItem.UploadFailAttachmentIndex == 0)
                        {
                            Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 附件受到限制的上传方式，附件全部上传成功，邮件可以发送");

                            if (lenovoawaitform != null)
                            {
                                lenovoawaitform.AutoCloseForm();
                            }
                            StopStoryboard();

                            Logger.Debugs("currentEvritraMailItem.UploadFailAttachmentIndex = " + currentEvritraMailItem.UploadFailAttachmentIndex);
                            Logger.Debugs("currentEvritraMailItem.UploadSucessAttachmentIndex = " + currentEvritraMailItem.UploadSucessAttachmentIndex);
                            Logger.Debugs("currentEvritraMailItem.UploadAttachmentCount = " + currentEvritraMailItem.UploadAttachmentCount);
                            Logger.Debugs("currentEvritraMailItem.EvritraAttachmentItemList.Count" + currentEvritraMailItem.EvritraAttachmentItemList.Count);

                            
                        }

                        Logger.Debugs("说明附件全部上传完毕 End...");

                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("说明附件全部上传完毕 Ex...");
                        Logger.Debugs(ex);

                        StopStoryboard();
                    }

                    #endregion

                }
                else
                {
                    // Otherwise one queued file starts in place of the one that ended, keeping the
                    // running count at the limit; objs[0] is this event's mail.
                    if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                    {
                        EvritraAttachmentItem item1 = currentEvritraMailItem.CacheAttachmentList.First();
                        currentEvritraMailItem.CacheAttachmentList.Remove(item1);

                        Action<ParamBase> fail = new Action<ParamBase>(UploadOneFail);
                        Action<ParamBase> sucess = new Action<ParamBase>(UploadOneSucess);
                        Func<ParamBase, bool> saveblock = new Func<ParamBase, bool>(SaveAttachment);
                        Action<ParamBase> progress = new Action<ParamBase>(UploadProgress);
                        object[] param = new object[]{
                                item1.AttachmentCacheSafePath,
                                item1.AttachmentDisplayName,
                                item1.OutlookAttachment,
                                item1.AttachmentLength,
                                saveblock,
                                fail,
                                sucess,
                                progress,
                                objs[0],
                                ShareFolder,
                                PageCode.EvritraMailRibbon,
                                item1.ValidDateTime,
                                "self",
                                "rp"
                        };
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(ThreadUploadOneAttachment);
                            lock (lockobj)
                            {
                                threadDic.Add(param[2], thread);
                            }
                            thread.Start(param);
                        }

                    }
                }
                Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : 接收 UpLoad Complete Event");

            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Completion event for block uploads. It follows the single-request handler, but also
        /// removes the file's key from threadDic itself. An event for a file no longer in
        /// threadDic, such as one already cancelled, is consumed and then dropped.
        /// </summary>
        private void ServerApi_BeginGetOneUploadThreadCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            try
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent Begin : 接收 UpLoad Complete Event");


                if (e.Handle)
                {
                    Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent End : UpLoad Complete Event已经处理过");
                    return;
                }

                if ((PageCode)e.UserState == PageCode.EvritraMailRibbon && ((object[])e.AppData)[0] == currentmailitem)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;

                    ServerApi.BeginGetOneUploadThreadCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadThreadCompleteEvent);
                }
                else
                {
                    return;
                }

                object[] objs = e.AppData as object[];

                Microsoft.Office.Interop.Outlook._MailItem item = objs[0] as Microsoft.Office.Interop.Outlook._MailItem;

                // e.Param[2] is the file's full-path key.
                object fileobj = e.Param[2];

                // For a key no longer tracked the handler has already unsubscribed and marked the
                // event handled, so it stops here without touching any count.
                if (!threadDic.Keys.Contains(fileobj))
                {
                    return;
                }

                // Removing the key here is what lets a retry add it back, because
                // UploadOneThreadFail leaves it in place.
                lock (lockobj)
                {
                    threadDic.Remove(fileobj);
                }

                Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent Run : 删除 UpLoad Complete Event");

                EvritraAttachmentItem fileatt = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(fileobj.ToString());
                if (fileatt != null)
                {
                    Logger.DebugsUpload(String.Concat("Attachment : ", fileatt.GetHashCode().ToString()));
                }

                Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "上传附件结束 ：时间 : ",
                    DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                if (e.Data != ErrorCode.Success)
                {
                    #region 报错提醒

                    string mes = "";
                    if (e.Data == ErrorCode.OverLimit)
                    {
                        string errorJson = objs[1].ToString();

                        if (!String.IsNullOrEmpty(errorJson))
                        {
                            try
                            {
                                JavaScriptSerializer serializer = new JavaScriptSerializer();
                                ErrorJson result = serializer.Deserialize<ErrorJson>(errorJson);
                                mes = result.Message;
                            }
                            catch (Exception)
                            {
                                // Unreadable error JSON falls back to the upload-failed text.
                                mes = LanguageManager.GetString(LD_STRING_TABLE.FailUpload);
                            }
                        }
                    }
                    else
                    {
                        mes = LanguageManager.GetString(LD_STRING_TABLE.NetworkError);
                    }

                    object[] param = e.Param;

                    object[] param1 = param[0] as object[];

                    string safeFileName = param[1] as string;
                    object objname = param[2];

                    long length = (long)Convert.ToDouble(param[3]);

                    Func<ParamBase, bool> func1 = param[4] as Func<ParamBase, bool>;
                    Action<ParamBase> action1 = param[5] as Action<ParamBase>;
                    Action<ParamBase> action2 = param[6] as Action<ParamBase>;
                    Action<ParamBase> action3 = param[7] as Action<ParamBase>;
                    Func<ParamBase, bool> func2 = param[8] as Func<ParamBase, bool>;

                    string shareFolder = param[9].ToString();


                    PageCode pc = (PageCode)param[10];
                    DateTime dt = (DateTime)param[11];

                    string attachment = LanguageManager.GetString(LD_STRING_TABLE.Attachment);
                    string note = LanguageManager.GetString(LD_STRING_TABLE.FailUpload);
                    string reason = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachmentFailMessage);
                    string uploadFormat = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachmentFailMessage_NoteMessageFormat);


                    DialogResult result2 = MessageBox.Show(attachment + '\"' + safeFileName + '\"' + note + "; \r\n" + reason + mes + "；\r\n" + uploadFormat, CommonConfigure.EvritraStr, MessageBoxButtons.OKCancel);

                    // Retry and drop follow the same rules as in the single-request handler.
                    if (result2 == DialogResult.OK)
                    {
                        if (!this.cancleTask)
                        {
                            EvritraAttachmentItem att = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(objname.ToString());
                            currentEvritraMailItem.PastUploadAttachmentAllLength -= att.PastUploadAttachmentLength;
                            if (att != null)
                            {
                                att.UploadState = UploadStates.Begin;
                            }
                            currentEvritraMailItem.UploadFailAttachmentIndex -= 1;

                            Thread thread1 = new Thread(ThreadUploadOneAttachment);
                            lock (lockobj)
                            {
                                threadDic.Add(e.Param[2], thread1);
                            }
                            thread1.Start(e.Param);
                            return;
                        }
                    }
                    else
                    {
                        EvritraAttachmentItem att = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(objname.ToString());
                        currentEvritraMailItem.AttachmentAllLength -= att.AttachmentLength;
                        currentEvritraMailItem.UploadFailAttachmentIndex -= 1;
                        currentEvritraMailItem.UploadAttachmentCount -= 1;

                        if (att != null)
                        {
                            currentEvritraMailItem.RemoveEvritraAttachmentByObj(att);
                        }
                    }
                    #endregion
                }


                // Same completion rule as the single-request handler: fail plus success equal to
                // the requested count ends the batch.
                if ((currentEvritraMailItem.UploadFailAttachmentIndex + currentEvritraMailItem.UploadSucessAttachmentIndex) == currentEvritraMailItem.UploadAttachmentCount)
                {
                    #region 上传结束，无其他附件待上传
                    try
                    {
                        Logger.Debugs("说明附件全部上传完毕 Begin...");

                        if (currentEvritraMailItem.UploadFailAttachmentIndex == 0)
                        {
                            Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent Run : 附件受到限制的上传方式，附件全部上传成功，邮件可以发送");

                            if (lenovoawaitform != null)
                            {
                                lenovoawaitform.AutoCloseForm();
                            }
                            StopStoryboard();

                            Logger.Debugs("currentEvritraMailItem.UploadFailAttachmentIndex = " + currentEvritraMailItem.UploadFailAttachmentIndex);
                            Logger.Debugs("currentEvritraMailItem.UploadSucessAttachmentIndex = " + currentEvritraMailItem.UploadSucessAttachmentIndex);
                            Logger.Debugs("currentEvritraMailItem.UploadAttachmentCount = " + currentEvritraMailItem.UploadAttachmentCount);
                            Logger.Debugs("currentEvritraMailItem.EvritraAttachmentItemList.Count" + currentEvritraMailItem.EvritraAttachmentItemList.Count);
                        }

                        

                        Logger.Debugs("说明附件全部上传完毕 End...");

                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("说明附件全部上传完毕 Ex...");
                        Logger.Debugs(ex);

                        StopStoryboard();
                    }

                    #endregion

                }
                else
                {
                    //只要有Cache的附件，那么就此线程结束时，开启新线程
                    if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                    {
                        // A freed slot takes the next queued file, which starts with the
                        // single-request callbacks; ThreadUploadOneAttachment switches to blocks
                        // if it is large.
                        EvritraAttachmentItem item1 = currentEvritraMailItem.CacheAttachmentList.First();
                        currentEvritraMailItem.CacheAttachmentList.Remove(item1);

                        Action<ParamBase> fail = new Action<ParamBase>(UploadOneFail);
                        Action<ParamBase> sucess = new Action<ParamBase>(UploadOneSucess);
                        Func<ParamBase, bool> saveblock = new Func<ParamBase, bool>(SaveAttachment);
                        Action<ParamBase> progress = new Action<ParamBase>(UploadProgress);
                        object[] param = new object[]{
                                item1.AttachmentCacheSafePath,
                                item1.AttachmentDisplayName,
                                item1.OutlookAttachment,
                                item1.AttachmentLength,
                                saveblock,
                                fail,
                                sucess,
                                progress,
                                objs[0],
                                ShareFolder,
                                PageCode.EvritraMailRibbon,
                                item1.ValidDateTime,
                                "self",
                                "rp"
                        };
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(ThreadUploadOneAttachment);
                            lock (lockobj)
                            {
                                threadDic.Add(param[2], thread);
                            }
                            thread.Start(param);
                        }

                    }
                }
                Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent End : 接收 UpLoad Complete Event");

            }
            catch (Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadThreadCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Copy callback for block uploads: copies one block of the source file into its block
        /// cache file. It holds lockobj for the whole copy, so block copies of all files, in every
        /// compose window, run one at a time. It returns true only when the read and the write both
        /// finished.
        /// </summary>
        bool SaveThreadAttachment(ParamBase parambase)
        {
            bool saved = false;

            lock (lockobj)
            {
                try
                {
                    Logger.Debugs("SaveThreadAttachment Begin...");
                    Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "拷贝附件开始 ：时间 : ",
                        DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                    SaveThreadParam param = parambase as SaveThreadParam;


                    string tmpblockpath = param.BlockAttachmentCachePath;

                    FileStream fstream = new FileStream(param.AttachmentObj.ToString(), FileMode.Open, FileAccess.Read);

                    FileStream bstream = new FileStream(tmpblockpath, FileMode.OpenOrCreate, FileAccess.Write);

                    try
                    {
                        long tmpblocklength = 25165824L;
                        // One full block buffer is allocated for each call.
                        byte[] bytes = new byte[tmpblocklength];
                        // Block n starts at n times 25,165,824 bytes, so block 2 starts at
                        // 50,331,648. For the last block Read returns only what remains, e.g.
                        // 9,668,352 bytes of a 60,000,000-byte file, and only hasRead bytes are
                        // written.
                        long hasReadPastNum = param.BlockIndex * 25165824L;
                        fstream.Seek(hasReadPastNum, SeekOrigin.Begin);

                        int hasRead = fstream.Read(bytes, 0, Convert.ToInt32(tmpblocklength));
                        bstream.Write(bytes, 0, hasRead);
                        // The finally block closes both streams again; closing an already closed
                        // FileStream has no effect.
                        fstream.Close();
                        bstream.Close();
                        saved = true;

                        Logger.DebugsUpload(String.Concat("MailItem : ", currentEvritraMailItem.OutlookMailItem.GetHashCode().ToString(), "拷贝附件结束 ：时间 : ",
                                          DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));
                    }
                    catch (Exception ex)
                    {
                        fstream.Close();
                        bstream.Close();
                        Logger.Debugs(ex);
                        saved = false;
                    }
                    finally
                    {
                        fstream.Close();
                        bstream.Close();
                    }


                    Logger.Debugs("SaveThreadAttachment End...");
                }
                catch (Exception ex)
                {
                    Logger.Debugs("SaveThreadAttachment Ex...");
                    Logger.Debugs(ex);
                }
            }
            return saved;
        }

        /// <summary>
        /// Progress callback for block uploads. NowUploadLength is the bytes sent since the last
        /// report, so it is added to both the file's and the batch's uploaded counts. The file's
        /// percent, speed and remaining time follow from those sums, and the batch percent drives
        /// the button frame and the form's main bar.
        /// </summary>
        void UploadThreadProgress(ParamBase parambase)
        {
            try
            {
                lock (lockobj)
                {
                    ProgressParam param = parambase as ProgressParam;
                    EvritraAttachmentItem item = 
                        currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());
                    
                    item.PastUploadAttachmentLength += param.NowUploadLength;

                    // For example 10,000,000 of 40,000,000 bytes gives 25.
                    item.ProgressValue = (int)((((double)item.PastUploadAttachmentLength) /
                                    item.AttachmentLength) * 100);

                    
                    double past = Convert.ToDouble(param.OutTime);

                    double restTime_ = (past * (item.AttachmentLength - item.PastUploadAttachmentLength)) / item.PastUploadAttachmentLength;

                    Logger.DebugsUploadLittle(String.Concat("UploadProgress Attachment 显示进度: ", param.AttachmentDisplayName, " ：时间 : ",
                        DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                    // Speed is bytes per unit of OutTime: 10,000,000 bytes at OutTime 5 gives
                    // 2,000,000, and the 30,000,000 bytes left give a rest time of 15, shown as
                    // 00:00:15. With OutTime 0 the speed is infinite and the rest time 0, and the
                    // row is then updated without speed or time.
                    double speed = ((double)item.PastUploadAttachmentLength) / (Convert.ToInt32(param.OutTime));
                    double restTime = (item.AttachmentLength - item.PastUploadAttachmentLength) / speed;


                    item.RestTime = restTime.ToString("F0");
                    currentEvritraMailItem.PastUploadAttachmentAllLength += param.NowUploadLength;

                    // Batch percent from the accumulated bytes, clamped to 0 through 100 before
                    // UpdateProgressValue applies its own rule.
                    int value = (int)(((double)currentEvritraMailItem.PastUploadAttachmentAllLength / currentEvritraMailItem.AttachmentAllLength) * 100);
                    value = value < 0 ? 0 : value;
                    value = value > 100 ? 100 : value;

                    UpdateProgressValue(value);

                    if (lenovoawaitform != null)
                    {
                        double currentspeed = ((double)item.PastUploadAttachmentLength) / (Convert.ToInt32(param.OutTime));
                        
                        if (!Double.IsInfinity(currentspeed) && param.IsDisplaySpeed)
                        {
                            string speedstr = CommonConfigure.ToSpeedString(currentspeed);
                            TimeSpan restTimeSpan = TimeSpan.FromSeconds(Convert.ToInt32(item.RestTime));
                            lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, item.ProgressValue, restTimeSpan.ToString(), speedstr);
                        }
                        else
                        {
                            lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, item.ProgressValue, null, null);
                        }
                        lenovoawaitform.UpdataMainProgressBar(value);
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
        /// Fail callback for block uploads: marks the file's row and item failed and counts one
        /// failure, but only while the file is still in threadDic, so a cancelled file is not
        /// counted. The key stays for the completion handler to remove.
        /// </summary>
        void UploadOneThreadFail(ParamBase parambase)
        {
            try
            {
                Logger.Debugs("UploadFail Begin : 附件上传失败");

                FailParam param = parambase as FailParam;

                if (!threadDic.Keys.Contains(param.AttachmentObj))
                {
                    return;
                }

                string filepath = param.AttachmentObj as string;

                if (lenovoawaitform != null)
                {
                    lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, 0, "上传失败", "");
                }
                currentEvritraMailItem.UploadFailAttachmentIndex += 1;

                EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());
                if (item != null)
                {
                    item.UploadState = UploadStates.Fail;
                }

                Logger.Debugs("UploadFail End : 附件上传失败");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadOneFail Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Success callback for block uploads. Under lockobj, and only while the file is still in
        /// threadDic, it removes the row and the item, builds share-link HTML from the server's
        /// reply and inserts it into the mail body at ShareIndex, then advances ShareIndex and the
        /// success count.
        /// </summary>
        void UploadOneThreadSucess(ParamBase parambase)
        {
            try
            {
                lock (lockobj)
                {
                    Logger.Debugs("UploadSucess Begin : 附件上传成功");

                    SucessParam param = parambase as SucessParam;

                    if (!threadDic.Keys.Contains(param.AttachmentObj))
                    {
                        return;
                    }

                    MailItem mailitem = param.MailitemObj as MailItem;
                    string value = param.OutLink;
                    Logger.Debugs(param.AttachmentDisplayName + "..........................");

                    if (lenovoawaitform != null)
                    {
                        lenovoawaitform.RemoveDataRow(param.AttachmentDisplayName);
                    }

                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());

                    if (item != null)
                    {
                        item.UploadState = UploadStates.Sucess;

                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(item);
                    }


                    JavaScriptSerializer json = new JavaScriptSerializer();
                    // OutLink is JSON read as ShareLinkJson. An Expiration of "-1" keeps the
                    // localized no-reset text, any other value keeps its first ten characters, and
                    // a shorter or missing value is logged while the default text is kept.
                    ShareLinkJson fileItem = json.Deserialize<ShareLinkJson>(value);

                    string validTime = LanguageManager.GetString(LD_STRING_TABLE.NoResetValidTime);

                    try
                    {
                        if (fileItem.Expiration != "-1")
                        {
                            validTime = fileItem.Expiration.Remove(10);

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs(ex);
                    }

                    Directory.CreateDirectory(LDServerApi.CachePath);
                    Path.Combine(LDServerApi.CachePath, param.AttachmentCacheSafePath);

                    string attsize = CommonConfigure.ToSizeString(param.AttachmentSize);

                    // Icon by extension: the text after the last dot, or the whole name when there
                    // is no dot, since LastIndexOf gives -1 and the substring then starts at 0.
                    string typename = param.AttachmentDisplayName.Substring(param.AttachmentDisplayName.LastIndexOf(".") + 1);

                    string filepngname = CommonConfigure.GetFolderIcon_16(typename);


                    string preview = param.PreviewLink;

                    string preview_html = "";
                    // Without a preview link the preview cell is left empty.
                    if (preview == "")
                    {
                        preview_html = "";
                    }
                    else
                    {
                        preview_html = String.Format(CommonConfigure.Preview, preview, CommonConfigure.PreviewPic);
                    }

                    string download = param.DownLoadLink;

                    string download_html = "";
                    // Authenticated accounts get the download link; others get the preview link
                    // both for the download cell and for the main link.
                    if (ThisAddIn.IsAccountAuthenticated)
                    {
                        download_html = String.Format(CommonConfigure.Download, download, CommonConfigure.DownloadPic);
                    }
                    else
                    {
                        download_html = String.Format(CommonConfigure.Download, preview, CommonConfigure.DownloadPic);
                    }

                    // The share table template is filled with the main link, the icon path under
                    // CenterPic, the name cut to ShareListMaxChar, the size text, the two side
                    // images and the preview and download cells.
                    string subject_html = String.Format(CommonConfigure.NewShareTable, ThisAddIn.IsAccountAuthenticated ? download : preview,
                        CommonConfigure.CenterPic + "\\" + filepngname,
                        CommonConfigure.GetSpitChinessString(param.AttachmentDisplayName, CommonConfigure.ShareListMaxChar), attsize, CommonConfigure.LeftPic,
                        CommonConfigure.RightPic, preview_html, download_html);


                    // A share mark is inserted for the mail and then read back, and the stored
                    // mark is what is passed when the link goes into the body.
                    ShareMark shareMark = ShareMark.Instance.CreateShareMark();
                    ShareMark.Instance.InsertMailItemShareMark(mailitem, shareMark);
                    ShareMark storedMark = ShareMark.Instance.FindShareMarkByMailItem(mailitem);
                    // ShareIndex numbers the links placed in the body; it grows by one for each
                    // inserted link, here and in the other success callback and NetButton_Click.
                    mailitem.HTMLBody = CommonConfigure.ShareLinkAddToHTMLBody(mailitem.HTMLBody, storedMark, subject_html, validTime, true, currentEvritraMailItem.ShareIndex);



                    currentEvritraMailItem.ShareIndex += 1;
                    currentEvritraMailItem.UploadSucessAttachmentIndex += 1;

                    Logger.Debugs("UploadSucess End : 附件上传成功");
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadOneSucess Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Resets the mail link, the requested, success and fail counts and both attachment lists.
        /// The byte totals and ShareIndex are left as they are; the totals are reset when the next
        /// new batch is sized.
        /// </summary>
        private void ClearEvritraMailItem()
        {
            try
            {
                Logger.Debugs("ClearEvritraMailItem Begin...");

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
        /// Creates and shows the await form, connects its cancel events and close handlers, sets
        /// its counters from the current batch, and adds a row for each attachment still in
        /// progress with its percent and remaining time, or the Calculate string before any time is
        /// known.
        /// </summary>
        public void InitEvritraAwaitForm()
        {
            try
            {
                Logger.Debugs("InitEvritraAwaitForm Begin...");

                lenovoawaitform = new EvritraAwaitForm();

                lenovoawaitform.CancleTask += new EvritraAwaitForm.CancleTaskDeleget(CancleTask);
                lenovoawaitform.CancleTaskByNames += new EvritraAwaitForm.CancleTaskByNamesDelegate(CancleTaskByNames);
                lenovoawaitform.FormClosing += new FormClosingEventHandler(lenovoawaitform_FormClosing);
                lenovoawaitform.FormClosed += new FormClosedEventHandler(lenovoawaitform_FormClosed);

                lenovoawaitform.Show();

                lenovoawaitform.InitEvritraAwaitForm(currentEvritraMailItem.UploadAttachmentCount, currentEvritraMailItem.UploadSucessAttachmentIndex);

                foreach (EvritraAttachmentItem item in currentEvritraMailItem.EvritraAttachmentItemList)
                {
                    // For example 5,000,000 of 20,000,000 bytes lists the row at 25.
                    int value = (int)(((double)item.PastUploadAttachmentLength / item.AttachmentLength) * 100);
                    string notecalculate = LanguageManager.GetString(LD_STRING_TABLE.Calculate);

                    string time = item.RestTime == "" ? notecalculate : item.RestTime;
                    lenovoawaitform.AddDataRow(item.AttachmentDisplayName, time, value.ToString(), item.OutlookAttachment, CommonConfigure.ToSizeString(item.AttachmentLength));
                }
                Logger.Debugs("InitEvritraAwaitForm End...");

            }
            catch (Exception ex)
            {
                Logger.Debugs("InitEvritraAwaitForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Copy callback for single-request uploads: copies the whole source file to
        /// AttachmentCachePath, overwriting an older copy, and returns false if the copy throws.
        /// </summary>
        bool SaveAttachment(ParamBase parambase)
        {
            bool saved = false;
            try
            {
                Logger.Debugs("SaveAttachment Begin...");

                SaveParam param = parambase as SaveParam;

                try
                {
                    FileInfo info = new FileInfo(param.AttachmentObj.ToString());
                    info.CopyTo(param.AttachmentCachePath, true);
                    saved = true;
                }
                catch (Exception ex)
                {
                    Logger.Debugs(ex);
                    saved = false;
                }

                Logger.Debugs("SaveAttachment End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SaveAttachment Ex...");
                Logger.Debugs(ex);
            }
            return saved;
        }

        /// <summary>
        /// Progress callback for single-request uploads. Unlike the block version, the file's
        /// uploaded count is set from PastUploadLength, a running total, while the batch total
        /// still adds the NowUploadLength increment. The row's percent and rest time are taken from
        /// the parameter, and speed is PastUploadLength divided by OutTime.
        /// </summary>
        void UploadProgress(ParamBase parambase)
        {
            try
            {
                ProgressParam param = parambase as ProgressParam;
                EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());

                item.PastUploadAttachmentLength = param.PastUploadLength;

                currentEvritraMailItem.PastUploadAttachmentAllLength += param.NowUploadLength;

                int value = (int)(((double)currentEvritraMailItem.PastUploadAttachmentAllLength / currentEvritraMailItem.AttachmentAllLength) * 100);

                Logger.DebugsUploadLittle(String.Concat("UploadProgress Attachment 显示进度: ", param.AttachmentDisplayName, " ：时间 : ",
                    DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss.fff")));

                // The batch percent is clamped to 0 through 100 before it picks a frame.
                value = value < 0 ? 0 : value;
                value = value > 100 ? 100 : value;

                UpdateProgressValue(value);
                if (lenovoawaitform != null)
                {
                    double speed = ((double)param.PastUploadLength) / (Convert.ToInt32(param.OutTime));

                    if (!Double.IsInfinity(speed) && param.IsDisplaySpeed)
                    {
                        string speedstr = CommonConfigure.ToSpeedString(speed);

                        TimeSpan restTimeSpan = TimeSpan.FromSeconds(Convert.ToDouble(param.RestTime));

                        lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, param.Value, restTimeSpan.ToString(), speedstr);
                    }
                    else
                    {
                        lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, param.Value, null, null);
                    }

                    lenovoawaitform.UpdataMainProgressBar(value);
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadProgress Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Fail callback for single-request uploads: shows the localized failure text in the file's
        /// row, counts one failure, marks the item Fail and removes its key from threadDic, which
        /// lets the completion handler restart the file under the same key.
        /// </summary>
        void UploadOneFail(ParamBase parambase)
        {
            try
            {
                Logger.Debugs("UploadFail Begin : 附件上传失败");

                FailParam param = parambase as FailParam;

                string filepath = param.AttachmentObj as string;

                if (lenovoawaitform != null)
                {
                    string notefailupload = LanguageManager.GetString(LD_STRING_TABLE.FailUpload);
                    lenovoawaitform.UpdataDataRow(param.AttachmentDisplayName, 0, notefailupload, "");
                }
                currentEvritraMailItem.UploadFailAttachmentIndex += 1;

                EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());
                if (item != null)
                {
                    item.UploadState = UploadStates.Fail;
                }

                // The same lock as the success callbacks, which change threadDic on other upload
                // threads at the same time.
                lock (lockobj)
                {
                    threadDic.Remove(param.AttachmentObj);
                }

                Logger.Debugs("UploadFail End : 附件上传失败");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadOneFail Ex...");
                Logger.Debugs(ex);
            }

        }

        /// <summary>
        /// Success callback for single-request uploads. It updates the mail body in the same way as
        /// the block version, but without the threadDic check, and removes the file's key from
        /// threadDic itself before counting the success.
        /// </summary>
        void UploadOneSucess(ParamBase parambase)
        {
            try
            {
                lock (lockobj)
                {
                    Logger.Debugs("UploadSucess Begin : 附件上传成功");

                    SucessParam param = parambase as SucessParam;

                    MailItem mailitem = param.MailitemObj as MailItem;
                    string value = param.OutLink;
                    Logger.Debugs(param.AttachmentDisplayName + "..........................");

                    if (lenovoawaitform != null)
                    {
                        lenovoawaitform.RemoveDataRow(param.AttachmentDisplayName);
                    }

                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObjName(param.AttachmentObj.ToString());

                    if (item != null)
                    {
                        item.UploadState = UploadStates.Sucess;

                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(item);
                    }

                    JavaScriptSerializer json = new JavaScriptSerializer();
                    ShareLinkJson fileItem = json.Deserialize<ShareLinkJson>(value);

                    string validTime = LanguageManager.GetString(LD_STRING_TABLE.NoResetValidTime);

                    try
                    {
                        if (fileItem.Expiration != "-1")
                        {
                            validTime = fileItem.Expiration.Remove(10);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Debugs("获取Expiration错误");
                        Logger.Debugs(ex);
                    }

                    Directory.CreateDirectory(LDServerApi.CachePath);
                    Path.Combine(LDServerApi.CachePath, param.AttachmentCacheSafePath);

                    string attsize = CommonConfigure.ToSizeString(param.AttachmentSize);


                    string typename = param.AttachmentDisplayName.Substring(param.AttachmentDisplayName.LastIndexOf(".") + 1);

                    string filepngname = CommonConfigure.GetFolderIcon_16(typename);


                    string preview = param.PreviewLink;

                    string preview_html = "";
                    if (preview == "")
                    {
                        preview_html = "";
                    }
                    else
                    {
                        preview_html = String.Format(CommonConfigure.Preview, preview, CommonConfigure.PreviewPic);
                    }

                    string download = param.DownLoadLink;
                    string download_html = "";
                    if (ThisAddIn.IsAccountAuthenticated)
                    {
                        download_html = String.Format(CommonConfigure.Download, download, CommonConfigure.DownloadPic);
                    }
                    else
                    {
                        download_html = String.Format(CommonConfigure.Download, preview, CommonConfigure.DownloadPic);
                    }

                    string subject_html = String.Format(CommonConfigure.NewShareTable,  ThisAddIn.IsAccountAuthenticated ? download : preview, 
                                                                                        CommonConfigure.CenterPic + "\\" + filepngname,
                                                                                        CommonConfigure.GetSpitChinessString(param.AttachmentDisplayName, CommonConfigure.ShareListMaxChar), 
                                                                                        attsize, 
                                                                                        CommonConfigure.LeftPic,
                                                                                        CommonConfigure.RightPic, 
                                                                                        preview_html, 
                                                                                        download_html);



                    ShareMark shareMark = ShareMark.Instance.CreateShareMark();
                    ShareMark.Instance.InsertMailItemShareMark(mailitem, shareMark);
                    ShareMark storedMark = ShareMark.Instance.FindShareMarkByMailItem(mailitem);

                    mailitem.HTMLBody = CommonConfigure.ShareLinkAddToHTMLBody(mailitem.HTMLBody, storedMark, subject_html, validTime, true, currentEvritraMailItem.ShareIndex);
                    
                    currentEvritraMailItem.ShareIndex += 1;

                    threadDic.Remove(param.AttachmentObj);
                    currentEvritraMailItem.UploadSucessAttachmentIndex += 1;


                    Logger.Debugs("UploadSucess End : 附件上传成功");
                }
            }
            catch (Exception ex)
            {
                Logger.Debugs("UploadOneSucess Ex...");
                Logger.Debugs(ex);
            }
        }


        /// <summary>
        /// When the await form closes, its mail reference is cleared, its event links to this
        /// ribbon are undone and the field returns to null, so the next open creates a fresh form
        /// through InitEvritraAwaitForm. Uploads are not cancelled by closing the form.
        /// </summary>
        private void lenovoawaitform_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                Logger.Debugs("lenovoawaitform_FormClosed Begin...");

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

        /// <summary>
        /// When the compose window's ribbon closes, one single-request completion subscription is
        /// removed, all uploads of this ribbon are cancelled and the mail reference is dropped.
        /// </summary>
        private void EvritraMailRibbon_Close(object sender, EventArgs e)
        {
            try
            {
                Logger.Debugs("EvritraMailRibbon_Close Begin...");

                ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<ServerHelper.Def.AsyncEventWithDataArgs<ServerHelper.Enum.ErrorCode>>(ServerApi_BeginGetOneUploadCompleteEvent);
                CancleTask();

                currentmailitem = null;

                Logger.Debugs("EvritraMailRibbon_Close End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("EvritraMailRibbon_Close Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Opens the configure form modally; before that the login flag is dropped if the
        /// ChaoShiHours session window has passed, so the form opens in the logged-out state.
        /// </summary>
        private void UserSetButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("UserSetButton_Click Begin : ");
                if ((DateTime.Now - CommonConfigure.BefortLoginDateTime).TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    ThisAddIn.IsLogin = false;
                }

                EvritraConfigureForm configureForm = new EvritraConfigureForm();
                configureForm.LinkValidDate = ThisAddIn.LinkValidDate;
                configureForm.InitConfigureForm(ThisAddIn.CurrentUserModel);
                configureForm.ShowDialog();

                Logger.Debugs("UserSetButton_Click End : ");
            }
            catch (Exception ex)
            {
                Logger.Debugs("UserSetButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// Inserts links to files already in the cloud. After the same login and session checks as
        /// the upload button it opens the explorer form, reports the action, and for each link the
        /// form returns it records the link in the mail's share cache, makes sure the mail has a
        /// save folder, and inserts the link into the body at ShareIndex.
        /// </summary>
        private void NetButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("NetButton_Click Begin...");

                if (!ThisAddIn.IsLogin)
                {
                    EvritraConfigureForm configureForm = new EvritraConfigureForm();
                    configureForm.LinkValidDate = ThisAddIn.LinkValidDate;
                    configureForm.InitConfigureForm(ThisAddIn.CurrentUserModel);
                    configureForm.ShowDialog();
                }

                if (!ThisAddIn.IsLogin)
                {
                    return;
                }

                if ((DateTime.Now - CommonConfigure.BefortLoginDateTime).TotalHours >= CommonConfigure.ChaoShiHours)
                {
                    ThisAddIn.IsLogin = false;
                    string msg = LanguageManager.GetString(LD_STRING_TABLE.ExceedLoginTime_NoteMailMessageFormat);
                    MessageBox.Show(msg, CommonConfigure.EvritraStr);
                    return;
                }

                if (currentmailitem == null)
                {
                    currentmailitem = ThisAddIn.CommonApplication.ActiveInspector().CurrentItem as _MailItem;
                }

                EvritraExplorerForm evritraExplorerForm = new EvritraExplorerForm();

                string title = LanguageManager.GetString(LD_STRING_TABLE.NetSkyDriveCacheFileButton_TextButton);

                evritraExplorerForm.Title = title;
                EvritraExplorerForm.FileType = "";
                evritraExplorerForm.IsMultSelected = true;
                evritraExplorerForm.IsOpen = true;


                DialogResult result = evritraExplorerForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    if (ThisAddIn.CurrentUserJson != null)
                    {
                        NoteUserBase note = new NoteUserBase()
                        {
                            Category = Categorys.CategoryName1,
                            ActionName = ActionNames.NetDownload,
                            Content = evritraExplorerForm.Content,
                            Uid = ThisAddIn.CurrentUserJson.User_id != "" ? ThisAddIn.CurrentUserJson.User_id : ThisAddIn.CurrentUserJson.Uid.ToString(),
                            Aid = ThisAddIn.CurrentUserJson.Account_id,
                        };
                        ServerApi.SendNoteUserAction(note);
                    }


                    // Each shareLinkList entry is a ready HTML fragment inserted as it is, with an
                    // empty valid-time text.
                    foreach (string item in evritraExplorerForm.shareLinkList)
                    {
                        ShareMark shareMark = ShareMark.Instance.CreateShareMark();
                        ShareMark.Instance.InsertMailItemShareMark(currentmailitem, shareMark);

                        ShareMark storedMark = ShareMark.Instance.FindShareMarkByMailItem(currentmailitem);


                        CacheMailShareObj mailShare = CacheMailShareObj.Instance.FindCacheMailShareObjByMailItem(currentmailitem);
                        // identity is a new Guid for each link and becomes its attachment id in
                        // the share cache.
                        string identity = Guid.NewGuid().ToString();
                        if (mailShare == null)
                        {
                            mailShare = CacheMailShareObj.Instance.CreateCacheMailShareObj(currentmailitem);
                            CacheMailShareObj.Instance.InsertCacheMailShareObj(mailShare);

                            CacheAttachmentShareObj attShare = new CacheAttachmentShareObj()
                            {
                                OnlyAttachment = identity,
                                AttachmentDisplayName = evritraExplorerForm.AttachmentDiaplayName,
                                ShareLinkHtml = item,
                            };
                            CacheMailShareObj.Instance.InsertCacheAttachmentShareObj(mailShare, attShare);
                        }
                        else
                        {
                            CacheAttachmentShareObj attShare = CacheMailShareObj.Instance.FindCacheAttachmentShareObjByAttachmentId(mailShare, identity);
                            if (attShare == null)
                            {
                                attShare = new CacheAttachmentShareObj()
                                {
                                    OnlyAttachment = identity,
                                    AttachmentDisplayName = evritraExplorerForm.AttachmentDiaplayName,
                                    ShareLinkHtml = item,
                                };
                                CacheMailShareObj.Instance.InsertCacheAttachmentShareObj(mailShare, attShare);
                            }
                            else
                            {
                                identity = attShare.OnlyAttachment;
                            }
                        }





                        string sub = currentmailitem.Subject;

                        // Same folder naming and save-path rules as the upload button, so both
                        // buttons share one folder per mail.
                        MailSavePath path = MailSavePathManager.Instance.FindMailSavePathByMailItemObj(currentmailitem);

                        if (path == null)
                        {
                            String savepath = "";

                            String label = LanguageManager.GetString(LD_STRING_TABLE.UploadAttachment_NoteMailMessageFormat);

                            if (sub == null)
                            {
                                savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + label + "_" + Guid.NewGuid().ToString().Remove(6);
                            }
                            else if (sub.Trim() == "")
                            {
                                savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + label + "_" + Guid.NewGuid().ToString().Remove(6);
                            }
                            else
                            {
                                int length = 10;
                                if (sub.Count() <= length)
                                {
                                    savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(sub) + "_" + Guid.NewGuid().ToString().Remove(6);
                                }
                                else
                                {
                                    savepath = LDServerApi.ShareFolder + "/" + string.Format("{0:F}", DateTime.Now).Replace(":", "-") + "_" + CommonConfigure.ExChar(sub.Remove(length, sub.Count() - length)) + "_" + Guid.NewGuid().ToString().Remove(6);
                                }
                            }


                            path = new MailSavePath() { MailItemObj = currentmailitem, SaveToSkyPath = savepath, CancleTask = new Action(CancleTask) };
                            MailSavePathManager.Instance.AddMailSavePath(path);
                            ShareFolder = savepath;
                        }
                        else
                        {
                            ShareFolder = path.SaveToSkyPath;
                            if (path.CancleTask == null)
                            {
                                path.CancleTask = new Action(CancleTask);
                            }
                        }

                        try
                        {
                            Logger.DebugsFolder(String.Concat("Net   文件目录:", ShareFolder, " Mailitem HashCode : ", path.MailItemObj.GetHashCode().ToString()));
                        }
                        catch (Exception)
                        {

                        }

                        currentmailitem.HTMLBody = CommonConfigure.ShareLinkAddToHTMLBody(currentmailitem.HTMLBody, storedMark, item, "", true, currentEvritraMailItem.ShareIndex);
                        currentEvritraMailItem.ShareIndex += 1;
                    }
                }

                Logger.Debugs("NetButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("NetButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// The await button, visible only during a batch, reopens the await form with the current
        /// rows or brings the open form forward.
        /// </summary>
        private void AwaitButton_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Logger.Debugs("AwaitButton_Click Begin...");

                if (lenovoawaitform == null)
                {
                    this.InitEvritraAwaitForm();
                }
                else
                {
                    lenovoawaitform.Focus();
                }

                Logger.Debugs("AwaitButton_Click End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("AwaitButton_Click Ex...");
                Logger.Debugs(ex);
            }
        }

    }
}
