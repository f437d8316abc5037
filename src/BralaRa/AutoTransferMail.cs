/*
 * Moves the attachments of received Outlook mails to a share folder through the server API,
 * handling one mail at a time. A mail from ThisAddIn.AwaitAutoUploadMailList becomes current only
 * while MailThreadDic is empty. A worker thread then filters its attachments, saves them to the
 * local cache and sends their total size for validation. Success starts up to
 * CommonConfigure.MaxThreadCount upload threads and parks the rest. Each upload-complete event
 * then retries a failed file, starts a parked one, or records the finished mail and calls
 * RemoveThread to take the next. All steps share the single currentEvritraMailItem.
 */
using CommonHelper;
using CommonHelper.Enum;
using DBHelper;
using MelbeNex;
using BralaRa.JsonModel;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using ServerHelper;
using ServerHelper.Def;
using ServerHelper.Enum;
using ServerHelper.Structs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;

namespace BralaRa
{
    /// <summary>
    /// One instance drives the whole pipeline. Its dictionaries and currentEvritraMailItem are
    /// plain fields touched from Outlook calls, worker threads and server-API callbacks. lockobj is
    /// held around the upload-complete, fail and success callbacks and around the threadDic
    /// additions in BeginUploadAllAttachment.
    /// </summary>
    public class AutoTransferMail
    {
        // 记录或者日志接口
        private CommonHelper.Def.ILogger logger;

        /// <summary>
        /// 记录或者日志接口
        /// </summary>
        private CommonHelper.Def.ILogger Logger
        {
            get
            {
                if (this.logger == null)
                {
                    // Created on first access and named after the runtime type of this instance.
                    this.logger = LoggerManager.Instance.Create(LayerEnum.App, this.GetType().ToString());
                }
                return this.logger;
            }
        }

        /// <summary>
        /// Static, so every instance of this class locks the same object and their upload callbacks
        /// are serialized against each other too.
        /// </summary>
        private static readonly object lockobj = new object();

        // 服务器Api接口
        private ILDServerApi serverApi;

        /// <summary>
        /// 服务器Api接口
        /// </summary>
        private ILDServerApi ServerApi
        {
            get
            {
                if (this.serverApi == null)
                {
                    // One LDServerApi per instance, created on first use. Every request and event
                    // subscription in this class goes to this same object, which is why each
                    // handler removes its own subscription once it has handled its event.
                    this.serverApi = new LDServerApi();
                }
                return this.serverApi;
            }
        }

        private SQLiteHelper sqlHelper;
        public SQLiteHelper SqlHelper
        {
            get
            {
                // Each read stores the SQLiteHelper singleton into the field again before
                // returning it.
                this.sqlHelper=SQLiteHelper.Instance;
                return this.sqlHelper;
            }
        }


        /// <summary>
        /// 线程 mailitem 对应表
        /// </summary>
        private Dictionary<_MailItem, Thread> MailThreadDic = new Dictionary<_MailItem, Thread>();

        /// <summary>
        /// Share folder id from the latest single-mail SaveToSkyDrive call. RemoveThread passes it
        /// on to the next mail, and every upload parameter array carries it.
        /// </summary>
        private string tempShareFolder = "";
        /// <summary>
        /// Holds the attachment lists, counters and byte totals for the mail currently being
        /// processed. A second mail cannot be handled alongside it because both would write these
        /// same fields.
        /// </summary>
        private EvritraMailItem currentEvritraMailItem = new EvritraMailItem();

        // 当前附件正在上传的线程对应表
        private Dictionary<object, Thread> threadDic = new Dictionary<object, Thread>();

        // outlook上传前邮件数量
        public static int BeforeCount = -1;

        // outlook上传邮件时,报错数量
        public static int ErrorCount = 0;

        public AutoTransferMail()
        { }

        /// <summary>
        /// 清除线程
        /// </summary>
        public void ClearThreadDic()
        {
            try
            {
                Logger.Debugs("ClearThreadDic Begin...");
                // Entries whose thread is still null mark a mail that has been claimed but not yet
                // started, so they are skipped.
                foreach (KeyValuePair<_MailItem, Thread> pair in MailThreadDic)
                {
                    if (pair.Value != null)
                    {
                        // Abort raises a ThreadAbortException in the worker. Join then blocks the
                        // caller until that thread has actually ended, so the dictionary is
                        // cleared only after it stops running.
                        pair.Value.Abort();
                        pair.Value.Join();
                        GC.Collect();
                    }
                }

                // The same abort-and-wait is applied to every attachment upload thread, which is
                // keyed by its Outlook attachment object.
                foreach (KeyValuePair<object, Thread> pair in threadDic)
                {
                    if (pair.Value != null)
                    {
                        pair.Value.Abort();
                        pair.Value.Join();
                        GC.Collect();
                    }
                }
                // Emptying MailThreadDic makes the queue look idle, so the next
                // SaveToSkyDrive(string) call can claim a new mail. The mail queue and
                // currentEvritraMailItem are left as they are.
                MailThreadDic.Clear();
                threadDic.Clear();
                Logger.Debugs("ClearThreadDic End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("ClearThreadDic Ex...");
                Logger.Debugs(ex);
            }
        }

        private bool cancleTask = false;

        /// <summary>
        /// 开始上传队列中最先收到的邮件
        /// </summary>
        /// <param name="shareFolder"></param>
        public void SaveToSkyDrive(string shareFolder)
        {
            try
            {
                Logger.Debugs("SaveToSkyDrive Begin...");
                // With an empty queue there is nothing to claim, and the busy state is left
                // unchanged.
                if (ThisAddIn.AwaitAutoUploadMailList.Count == 0)
                {
                    Logger.Debugs("SaveToSkyDrive Run : ThisAddIn.AwaitAutoUploadMailList.Count == 0 Return");
                    return;
                }
                // This gate keeps one mail in flight. While a mail is being processed the call
                // does nothing, and queued mails wait until RemoveThread frees the slot.
                if (MailThreadDic.Count == 0)
                {
                    _MailItem currentMailItem = null;
                    // Mails are taken from the front, and any mail received at or before
                    // UploadLastMailTime is dropped from the queue for good. Example: with a
                    // recorded time of 10:00 and a queue of [09:55, 10:05, 10:20], 09:55 is
                    // discarded, 10:05 is chosen and 10:20 stays queued.
                    while (ThisAddIn.AwaitAutoUploadMailList.Count != 0)
                    {
                        _MailItem mailItem = ThisAddIn.AwaitAutoUploadMailList[0];
                        ThisAddIn.AwaitAutoUploadMailList.RemoveAt(0);
                        if (mailItem.ReceivedTime > ThisAddIn.CurrentRecordMailModel.UploadLastMailTime)
                        {
                            currentMailItem = mailItem;
                            break;
                        }
                    }
                    if (currentMailItem != null)
                    {
                        // The null placeholder claims the slot before any work starts, so
                        // MailThreadDic.Count is already 1. The single-mail overload replaces it
                        // with the real thread.
                        MailThreadDic.Add(currentMailItem, null);
                        this.SaveToSkyDrive(currentMailItem, shareFolder);
                    }
                }
                Logger.Debugs("SaveToSkyDrive End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("SaveToSkyDrive Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 开始上传ThisAddIn.AwaitAutoUploadMailList为空时收到的邮件
        /// </summary>
        /// <param name="currentmailitem"></param>
        /// <param name="shareFolder"></param>
        public void SaveToSkyDrive(_MailItem currentmailitem, string shareFolder)
        {
            try
            {
                Logger.Debugs("SaveToSkyDrive Begin Single...");
                // Stored before the early exits so that RemoveThread, which may run from here,
                // hands the same folder to the next mail.
                tempShareFolder = shareFolder;
                // The user settings gate the transfer. A missing user model, AttachmentType off or
                // AutoTransfer off each release the mail through RemoveThread, which also moves on
                // to the next queued mail.
                if (ThisAddIn.CurrentUserModel == null || !ThisAddIn.CurrentUserModel.AttachmentType)
                {
                    RemoveThread(currentmailitem);
                    return;
                }

                if (!ThisAddIn.CurrentUserModel.AutoTransfer)
                {
                    RemoveThread(currentmailitem);
                    return;
                }
                Logger.Debugs("SaveToSkyDrive_Click Begin...");
                string mailitemSubject = currentmailitem.Subject;

                // This check runs on the calling thread. A mail with no attachment worth uploading
                // is released before the shared mail state is reset or a thread is created.
                if (!CheckIsUploadAttachments(currentmailitem))
                {
                    Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件邮件名称 ： " + mailitemSubject);
                    RemoveThread(currentmailitem);
                    return;
                }
                // currentEvritraMailItem is one shared instance reused for every mail. It must be
                // reset before a new mail is loaded, or counters and lists from the previous mail
                // would carry over.
                ClearEvritraMailItem();
                currentEvritraMailItem.OutlookMailItem = currentmailitem;
                // The count starts as every attachment of the mail. Each attachment that
                // CheckAttachmentDisplayToForm or CheckAttachments drops lowers it by one.
                currentEvritraMailItem.UploadAttachmentCount = currentmailitem.Attachments.Count;
                Logger.Debugs("SaveToSkyDrive_Click Run : 开启线程开始上传附件");
                // The indexer replaces the null placeholder, or adds the entry when this overload
                // is called directly. The new thread runs CheckAttachmentDisplayToForm with the
                // mail as its argument.
                MailThreadDic[currentmailitem] = new Thread(new ParameterizedThreadStart(this.CheckAttachmentDisplayToForm));
                MailThreadDic[currentmailitem].Start(currentmailitem);

                Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件邮件名称 ： " + mailitemSubject);
                Logger.Debugs("SaveToSkyDrive End Single...");
            }
            catch (System.Exception ex)
            {
                // Any exception here releases the mail, so the queue does not stall on it.
                RemoveThread(currentmailitem);
                Logger.Debugs("SaveToSkyDrive Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 检查附件大小，并通知ServerApi上传附件
        /// </summary>
        /// <param name="obj"></param>
        private void CheckAttachmentDisplayToForm(object obj)
        {
            // Runs on the per-mail worker thread started by SaveToSkyDrive, and fills
            // currentEvritraMailItem for this mail.
            _MailItem mailitem = obj as _MailItem;
            try
            {
                Logger.Debugs("CheckAttachmentDisplayToForm Begin...");

                // Outlook's Attachments collection is 1-based, hence the loop from 1 through Count
                // inclusive. Every attachment is added here and filtered afterwards.
                for (int i = 1; i < mailitem.Attachments.Count + 1; i++)
                {
                    Attachment attachment = mailitem.Attachments[i];
                    EvritraAttachmentItem item = new EvritraAttachmentItem()
                    {
                        OutlookAttachment = attachment,
                        AttachmentDisplayName = CommonConfigure.ExChar(attachment.DisplayName),
                        PastUploadAttachmentLength = 0,
                        AttachmentLength = attachment.Size,
                    };
                    currentEvritraMailItem.EvritraAttachmentItemList.Add(item);
                }

                // Image names referenced by the HTML body. Attachments with these names are
                // treated as embedded content and are not uploaded.
                List<string> inlineNames = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);
                // The loop walks backward so that RemoveAt(j) never shifts items not yet visited.
                // Example: with 4 attachments, one of zero size and one named in the body, two are
                // removed and UploadAttachmentCount drops from 4 to 2.
                for (int j = currentEvritraMailItem.EvritraAttachmentItemList.Count - 1; j > -1; j--)
                {
                    Attachment outlookAttachment = currentEvritraMailItem.EvritraAttachmentItemList[j].OutlookAttachment as Attachment;
                    EvritraAttachmentItem attachmentitem = currentEvritraMailItem.EvritraAttachmentItemList[j];
                    // A zero-length attachment goes straight to the removal branch below, without
                    // any name checks.
                    if (attachmentitem.AttachmentLength != 0)
                    {
                        bool isInlineFile = false;
                        foreach (var item in inlineNames.DefaultIfEmpty(""))
                        {
                            // An attachment is skipped if its name matches an image referenced in
                            // the HTML body, or matches the fixed tip image. The loop runs once
                            // even when the body references no inline name, so the fixed-name
                            // comparison always takes effect.
                            if (outlookAttachment.DisplayName == item || outlookAttachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg" || outlookAttachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg")
                            {
                                isInlineFile = true;
                                break;
                            }
                        }
                        // Names of 190 characters or more are also skipped. Count() on a string
                        // counts its chars.
                        if (!isInlineFile && outlookAttachment.DisplayName.Count() >= 190)
                        {
                            isInlineFile = true;
                        }
                        // The extension filter applies only when FileType is on and FileFilter is
                        // neither empty nor equal to CommonConfigure.FileDemoStr.
                        if (!isInlineFile && ThisAddIn.CurrentUserModel.FileType && ThisAddIn.CurrentUserModel.FileFilter != CommonConfigure.FileDemoStr && !String.IsNullOrEmpty(ThisAddIn.CurrentUserModel.FileFilter))
                        {
                            string[] extFilters = ThisAddIn.CurrentUserModel.FileFilter.Split(',');
                            // The extension is the text after the last dot, with a dot put in
                            // front: "a.tar.gz" gives ".gz", and a name without a dot such as
                            // "README" gives ".README". Filter entries are split on commas without
                            // trimming, and the comparison is exact and case-sensitive.
                            string outlookAttachmentExtend = "." + outlookAttachment.FileName.Split('.').Last();
                            foreach (var item in extFilters)
                            {
                                if (outlookAttachmentExtend == item)
                                {
                                    isInlineFile = true;
                                    break;
                                }
                            }
                        }
                        if (!isInlineFile)
                        {
                            // Position 1 marks an attachment for upload. CheckAttachments and
                            // BeginUploadAllAttachment act only on items with this mark.
                            attachmentitem.AttachmentPosition = 1;
                        }
                        else
                        {
                            attachmentitem.AttachmentPosition = 0;
                            currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(j);
                            currentEvritraMailItem.UploadAttachmentCount -= 1;
                        }
                    }
                    else
                    {
                        attachmentitem.AttachmentPosition = 0;
                        currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(j);
                        currentEvritraMailItem.UploadAttachmentCount -= 1;
                    }
                }
                bool isCanCheckAttachment = true;
                // With the flag false, CheckAttachments skips the min/max size test. It only saves
                // each marked attachment to the cache and adds up the sizes.
                isCanCheckAttachment = false;
                // This is the sum, in bytes, of the attachments that were saved to the cache.
                // Attachments whose save failed are removed from the list inside the call.
                long attachmentLength = CheckAttachments(mailitem, isCanCheckAttachment);

                // The handler is subscribed before the request goes out so the answer cannot
                // arrive unheard. The handler unsubscribes itself once it has processed a
                // SaveToSkyDrive answer.
                this.ServerApi.BeginGetValidateFileSizeCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(this.ServerApi_BeginGetValidateFileSizeCompleteEvent);
                currentEvritraMailItem.AttachmentAllLength = attachmentLength;
                currentEvritraMailItem.PastUploadAttachmentAllLength = 0;
                // The mail travels as app data and comes back as e.AppData in the validation
                // handler.
                this.ServerApi.SendValidateFileSize(tempShareFolder, attachmentLength.ToString(), PageCode.SaveToSkyDrive, mailitem);
                Logger.Debugs("CheckAttachmentDisplayToForm End...");
            }
            catch (System.Exception ex)
            {
                // If filtering, caching or the request throws, the mail is released and the next
                // queued mail can start.
                RemoveThread(mailitem);
                Logger.Debugs("CheckAttachmentDisplayToForm Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 验证附件大小返回事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerApi_BeginGetValidateFileSizeCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            // Here AppData is the mail itself, unlike the upload-complete event, where the mail is
            // the first element of an array.
            _MailItem mailitem = e.AppData as _MailItem;
            try
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Begin...");
                // The args object can reach several subscribers. Once one of them has set Handle,
                // the others return at once.
                if (e.Handle)
                {
                    return;
                }
                // Events for other page codes are ignored and the subscription is kept, so the
                // SaveToSkyDrive answer is still received later.
                if ((PageCode)(e.UserState) == PageCode.SaveToSkyDrive)
                {
                    CommonConfigure.BefortLoginDateTime = DateTime.Now;
                    e.Handle = true;
                    // Removing with a new delegate works because delegate equality compares target
                    // and method. After this, the next mail's subscription is the only one left.
                    ServerApi.BeginGetValidateFileSizeCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(this.ServerApi_BeginGetValidateFileSizeCompleteEvent);
                }
                else
                {
                    return;
                }
                if (e.Data == ErrorCode.Success)
                {
                    // Only a Success answer continues to the upload stage, with the same mail
                    // passed through.
                    this.BeginUploadAllAttachment(e.AppData);
                }
                else if (e.Data == ErrorCode.OverLimit)
                {
                    // On OverLimit the first element of Param holds a JSON error body. It is
                    // parsed here, but the result does not change what happens next: the mail is
                    // released either way.
                    object[] param = e.Param;
                    string error = param[0].ToString();
                    if (error != "")
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        ErrorJson json = serializer.Deserialize<ErrorJson>(error);
                    }
                    // Any outcome other than Success ends the mail through RemoveThread, so the
                    // queue moves on without recording the mail as done.
                    RemoveThread(mailitem);
                }
                else
                    RemoveThread(mailitem);
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetValidateFileSizeCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传所有附件
        /// </summary>
        /// <param name="obj"></param>
        private void BeginUploadAllAttachment(object obj)
        {
            // Runs wherever the validation event is raised. It splits the remaining attachments
            // into uploads started now and uploads parked for later.
            _MailItem mailitem = obj as _MailItem;
            try
            {
                Logger.Debugs("BeginUploadAllAttachment Begin...");
                // When user data is present, a ReadUpload file action is reported first. Uid uses
                // User_id unless it is an empty string, in which case Uid is sent as text.
                if (ThisAddIn.CurrentUserJson != null)
                {
                    NoteUserBase Param = new NoteUserBase
                    {
                        Category = Categorys.CategoryName1,
                        ActionName = ActionNames.ReadUpload,
                        Content = Contents.File,
                        Uid = ThisAddIn.CurrentUserJson.User_id != "" ? ThisAddIn.CurrentUserJson.User_id : ThisAddIn.CurrentUserJson.Uid.ToString(),
                        Aid = ThisAddIn.CurrentUserJson.Account_id,
                    };
                    ServerApi.SendNoteUserAction(Param);
                }
                List<string> attachmentDisplayNameList = new List<string>();
                List<object> outlookAttachmentObjList = new List<object>();
                // Two parallel lists are built in list order, so the name at index i always
                // belongs to the attachment object at index i.
                foreach (var item in currentEvritraMailItem.EvritraAttachmentItemList)
                {
                    EvritraAttachmentItem litem = item;
                    Attachment outlookAttachment = litem.OutlookAttachment as Attachment;
                    if (litem.AttachmentPosition == 1)
                    {
                        Logger.Debugs("SaveToSkyDrive_Click End : MailItem上传附件名称 ： " + outlookAttachment.DisplayName);
                        attachmentDisplayNameList.Add(CommonConfigure.ExChar(outlookAttachment.DisplayName));
                        outlookAttachmentObjList.Add(outlookAttachment);
                    }
                }
                // The count is reset to the number of attachments actually queued. The completion
                // check in the upload-complete handler compares against this value.
                currentEvritraMailItem.UploadAttachmentCount = outlookAttachmentObjList.Count;

                // The same four callbacks go to every upload. The server API calls them before
                // saving, during progress, on failure and on success.
                Action<ParamBase> uploadFailCallBack = new Action<ParamBase>(UploadOneFail);
                Action<ParamBase> uploadSucessCallBack = new Action<ParamBase>(UploadOneSucess);
                Func<ParamBase, bool> preUploadCallBack = new Func<ParamBase, bool>(SaveAttachment);
                Action<ParamBase> progressCallBack = new Action<ParamBase>(UploadProgress);
                // DateTime.MaxValue is passed as the validity time of every upload and parked
                // attachment.
                DateTime validTime = DateTime.MaxValue;

                for (int i = 0; i < attachmentDisplayNameList.Count; i++)
                {
                    // A new GUID followed by the text after the last dot. For "report.pdf",
                    // LastIndexOf gives 6 and Remove(0, 7) leaves "pdf", so the result is
                    // "<guid>pdf". A name without a dot keeps its full name after the GUID. The
                    // complete handler's retry check looks for a cache file with this name.
                    string validDisplayName = Guid.NewGuid().ToString()
                        + attachmentDisplayNameList[i].Remove(0, attachmentDisplayNameList[i].LastIndexOf('.') + 1);
                    string orginalAttachmentDisplayName = attachmentDisplayNameList[i];
                    object attachmentObj = outlookAttachmentObjList[i];
                    Attachment attachment = attachmentObj as Attachment;
                    // The first MaxThreadCount attachments start now, and the rest are parked in
                    // CacheAttachmentList. Example: with MaxThreadCount 2 and 5 attachments,
                    // indices 0 and 1 start and indices 2 to 4 are parked.
                    if (i < CommonConfigure.MaxThreadCount)
                    {
                        // ThreadUploadOneAttachment and the complete handler read this
                        // twelve-element layout by position. Any array built elsewhere, including
                        // param2 for parked items, must keep the same order.
                        object[] param = { validDisplayName, attachmentDisplayNameList[i],
                                         outlookAttachmentObjList[i], attachment.Size,
                                         preUploadCallBack,uploadFailCallBack,uploadSucessCallBack,
                                         progressCallBack,mailitem,tempShareFolder,
                                         PageCode.SaveToSkyDrive,validTime};
                        if (!cancleTask)
                        {
                            Thread thread = new Thread(new ParameterizedThreadStart(this.ThreadUploadOneAttachment));
                            // threadDic is keyed by the Outlook attachment object. Adding the same
                            // attachment twice would throw, which is why the success and failure
                            // callbacks remove the entry. They do so under lockobj on upload
                            // threads already started by this loop, so the entry is added under it.
                            lock (lockobj)
                            {
                                threadDic.Add(param[2], thread);
                            }
                            thread.Start(param);
                        }
                    }
                    else
                    {
                        //缓存附件
                        EvritraAttachmentItem aitem = new EvritraAttachmentItem()
                        {
                            AttachmentCacheSafePath = validDisplayName,
                            OutlookAttachment = attachmentObj,
                            AttachmentDisplayName = orginalAttachmentDisplayName,
                            AttachmentLength = attachment.Size,
                            ValidDateTime = validTime,
                        };
                        // A parked item stores the same values, and the complete handler rebuilds
                        // them into the twelve-element array when it starts this attachment.
                        currentEvritraMailItem.CacheAttachmentList.Add(aitem);
                    }
                }
                Logger.Debugs("BeginUploadAllAttachment End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("BeginUploadAllAttachment Ex...");
                Logger.Debugs(ex);
                // Any failure while queuing the uploads releases the mail.
                RemoveThread(mailitem);
            }
        }

        /// <summary>
        /// 线程上传附件
        /// </summary>
        /// <param name="obj"></param>
        private void ThreadUploadOneAttachment(object obj)
        {
            try
            {
                Logger.Debugs("ThreadUploadOneAttachment Begin...");
                // Unpacks the twelve-element array in the order that BeginUploadAllAttachment and
                // the complete handler build it.
                object[] param = obj as object[];
                string validDisplayName = param[0] as String;
                string attachmentDisplayName = param[1] as String;
                object outlookattachment = param[2];
                long attachmentLength = Convert.ToInt64(param[3]);
                Func<ParamBase, bool> preUploadCallBack = param[4] as Func<ParamBase, bool>;
                Action<ParamBase> uploadFailCallBack = param[5] as Action<ParamBase>;
                Action<ParamBase> uploadSucessCallBack = param[6] as Action<ParamBase>;
                Action<ParamBase> progressCallBack = param[7] as Action<ParamBase>;
                object mailitemobj = param[8];
                string shareFolderId = param[9].ToString();
                PageCode pageCode = (PageCode)param[10];
                DateTime validTime = (DateTime)param[11];

                _MailItem mailITem = mailitemobj as _MailItem;
                if (mailITem != null)
                {
                    Logger.Debugs("ThreadUploadOneAttachment Run MailItem Subject : " + mailITem.Subject);
                }
                else
                {
                    Logger.Debugs("ThreadUploadOneAttachment Run MailItem Subject is null");
                }
                Logger.Debugs("ThreadUploadOneAttachment Run attachmentDisplayName : " + attachmentDisplayName);

                //监听上传事件
                ServerApi.BeginGetOneUploadCompleteEvent += new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(this.ServerApi_BeginGetOneUploadCompleteEvent);

                // The lookup is by display name. If no item matches, no state is changed and the
                // upload still goes ahead.
                EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByName(attachmentDisplayName);
                if (item != null)
                {
                    item.UploadState = UploadStates.Begin;
                }

                // The account's auth status is passed inverted; with no account info the account
                // counts as not authenticated. The "self" and "rp" literals are forwarded to the
                // server API unchanged.
                ServerApi.SendOneUpLoad(validDisplayName, attachmentDisplayName, outlookattachment,
                    attachmentLength, preUploadCallBack, uploadFailCallBack, uploadSucessCallBack,
                    progressCallBack, mailitemobj, shareFolderId, PageCode.SaveToSkyDrive, validTime, "self",
                    "rp", !ThisAddIn.IsAccountAuthenticated, false);

                Logger.Debugs("ThreadUploadOneAttachment End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("ThreadUploadOneAttachment Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 移除线程，刷新线程队列
        /// </summary>
        /// <param name="mailitem"></param>
        private void RemoveThread(_MailItem mailitem)
        {
            try
            {
                Logger.Debugs("RemoveThread Begin...");
                // Removing a mail that is not in the dictionary does nothing. The code below still
                // runs, so this call also serves to pull the next mail.
                MailThreadDic.Remove(mailitem);

                // The next mail is claimed only when nothing else is in progress, which keeps to
                // the one-mail-at-a-time rule.
                if (ThisAddIn.AwaitAutoUploadMailList.Count != 0 && MailThreadDic.Count == 0)
                {
                    // The head of the queue is taken as it is, without the ReceivedTime comparison
                    // that SaveToSkyDrive(string) applies.
                    _MailItem mailITem = ThisAddIn.AwaitAutoUploadMailList[0];
                    ThisAddIn.AwaitAutoUploadMailList.RemoveAt(0);
                    MailThreadDic.Add(mailITem, null);
                    // The single-mail overload calls RemoveThread again on each early exit. A run
                    // of mails with nothing to upload is therefore handled by nested calls, one
                    // level deeper per mail.
                    this.SaveToSkyDrive(mailITem, tempShareFolder);
                }
                Logger.Debugs("RemoveThread End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("RemoveThread Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传完成某个附件事件-并检查后续上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerApi_BeginGetOneUploadCompleteEvent(object sender, AsyncEventWithDataArgs<ErrorCode> e)
        {
            object[] appData;
            _MailItem mailitem;
            object[] param;
            string filePath;
            string attachmentDisplayName;
            object attachmentObj;
            EvritraAttachmentItem failItem;
            Thread failThread;
            EvritraAttachmentItem cacheAttachmentItem;
            Action<ParamBase> uploadFailCallBack;
            Action<ParamBase> uploadSucessCallBack;
            Func<ParamBase, bool> preUploadCallBack;
            Action<ParamBase> progressCallBack;
            object[] param2;
            Thread currentThread;
            try
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent Begin...");
                // The lock serializes this handler with the fail and success callbacks, which
                // change the same counters and threadDic.
                lock (lockobj)
                {
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Begin : 接收 UpLoad Complete Event");
                    if (e.Handle)
                    {
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : UpLoad Complete Event已经处理过");
                        return;
                    }
                    if ((PageCode)(e.UserState) == PageCode.SaveToSkyDrive)
                    {
                        CommonConfigure.BefortLoginDateTime = DateTime.Now;
                        e.Handle = true;
                        Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent Run : 删除 UpLoad Complete Event");
                        ServerApi.BeginGetOneUploadCompleteEvent -= new EventHandler<AsyncEventWithDataArgs<ErrorCode>>(this.ServerApi_BeginGetOneUploadCompleteEvent);
                    }
                    else
                    {
                        return;
                    }
                    // The mail is the first element of AppData. It is used when a completed mail
                    // is recorded and released.
                    appData = e.AppData as object[];
                    mailitem = appData[0] as _MailItem;
                    // A failed upload is retried only if the cache file still exists. Otherwise
                    // the code falls through and the failure counts toward completion.
                    if (e.Data != ErrorCode.Success)
                    {
                        param = e.Param;
                        filePath = param[0] as String;
                        attachmentDisplayName = param[1] as String;
                        attachmentObj = param[2];
                        long attachmentLength = Convert.ToInt64(param[3]);
                        preUploadCallBack = param[4] as Func<ParamBase, bool>;
                        uploadFailCallBack = param[5] as Action<ParamBase>;
                        uploadSucessCallBack = param[6] as Action<ParamBase>;
                        progressCallBack = param[7] as Action<ParamBase>;
                        _MailItem mailitemobj = param[8] as _MailItem;
                        string shareFolderId = param[9].ToString();
                        PageCode pagecode = (PageCode)param[10];
                        DateTime validTime = (DateTime)param[11];
                        // The cache file is looked up by the first parameter element, the
                        // GUID-based name, inside LDServerApi.CachePath.
                        if (!cancleTask && File.Exists(Path.Combine(LDServerApi.CachePath, filePath)))
                        {
                            //启动单独上传附件该任务线程
                            failItem = currentEvritraMailItem.FindEvritraAttachmentItemByName(attachmentDisplayName);
                            if (failItem != null)
                            {
                                // Progress already credited to the mail total is taken back before
                                // the retry. Example: an attachment failed after 300 of 1,000
                                // bytes, so 300 is subtracted and the new attempt is counted from
                                // zero.
                                currentEvritraMailItem.PastUploadAttachmentAllLength -= failItem.PastUploadAttachmentLength;
                                failItem.UploadState = UploadStates.Begin;
                            }
                            // This undoes the increment made by UploadOneFail, so the attachment
                            // being retried does not count as finished.
                            currentEvritraMailItem.UploadFailAttachmentIndex -= 1;
                            failThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                            // The original e.Param is reused as the thread argument. Add throws if
                            // the key is still present, and UploadOneFail removes it for this
                            // reason.
                            threadDic.Add(e.Param[2], failThread);
                            failThread.Start(e.Param);
                            return;
                        }
                    }
                    // A mail is done when failures plus successes equal the queued count. Example:
                    // 3 attachments with MaxThreadCount 2 — the first event sees 1 and starts the
                    // parked one, the second sees 2 with nothing parked, and the third sees 3 and
                    // finishes the mail.
                    if (currentEvritraMailItem.UploadFailAttachmentIndex + currentEvritraMailItem.UploadSucessAttachmentIndex == currentEvritraMailItem.UploadAttachmentCount)
                    {
                        //附件全部上传成功
                        if (currentEvritraMailItem.UploadFailAttachmentIndex == 0)
                        {
                            Logger.Debugs("SelectAttachementsSizeUpload Run : 附件受到限制的上传方式，附件全部上传成功，邮件可以发送");
                            // Only a mail with no failed attachment is recorded. Its subject
                            // (empty when null) and ReceivedTime are stored in SQLite, and that
                            // time is what SaveToSkyDrive(string) compares queued mails against.
                            if (mailitem.Subject == null)
                            {
                                ThisAddIn.CurrentRecordMailModel.UploadLastMailName = "";
                            }
                            else
                            {
                                ThisAddIn.CurrentRecordMailModel.UploadLastMailName = mailitem.Subject;
                            }
                            ThisAddIn.CurrentRecordMailModel.UploadLastMailTime = mailitem.ReceivedTime;
                            this.SqlHelper.UpdataRecordMail(ThisAddIn.CurrentRecordMailModel);
                        }
                        // The mail is released whether or not it was recorded, which lets the next
                        // queued mail start.
                        RemoveThread(mailitem);
                    }
                    else
                    {
                        // Each completion starts at most one parked attachment, so the number of
                        // running uploads never grows beyond the number first started.
                        if (currentEvritraMailItem.CacheAttachmentList.Count != 0)
                        {
                            //从缓存附件列表取第一个附件进行上传
                            cacheAttachmentItem = currentEvritraMailItem.CacheAttachmentList.First();
                            currentEvritraMailItem.CacheAttachmentList.Remove(cacheAttachmentItem);

                            // New delegates are made for the same four methods, matching what
                            // BeginUploadAllAttachment passes.
                            uploadFailCallBack = new Action<ParamBase>(UploadOneFail);
                            uploadSucessCallBack = new Action<ParamBase>(UploadOneSucess);
                            preUploadCallBack = new Func<ParamBase, bool>(SaveAttachment);
                            progressCallBack = new Action<ParamBase>(UploadProgress);
                            param2 = new object[]{ cacheAttachmentItem.AttachmentCacheSafePath,
                                 cacheAttachmentItem.AttachmentDisplayName,cacheAttachmentItem.OutlookAttachment,
                                 cacheAttachmentItem.AttachmentLength,preUploadCallBack,uploadFailCallBack,
                                 uploadSucessCallBack,progressCallBack,mailitem,tempShareFolder,
                                 PageCode.SaveToSkyDrive,cacheAttachmentItem.ValidDateTime};
                            if (!cancleTask)
                            {
                                currentThread = new Thread(new ParameterizedThreadStart(ThreadUploadOneAttachment));
                                threadDic.Add(param2[2], currentThread);
                                currentThread.Start(param2);
                            }
                        }
                    }
                    Logger.Debugs("ServerApi_BeginGetUpLoadCompleteEvent End : 接收 UpLoad Complete Event");
                }
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("ServerApi_BeginGetOneUploadCompleteEvent Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传前回调
        /// </summary>
        /// <param name="parambase"></param>
        private bool SaveAttachment(ParamBase parambase)
        {
            try
            {
                Logger.Debugs("SaveAttachment Begin...");
                // The server API calls this before an upload. The return value reports whether the
                // attachment file was written to the cache path it supplied.
                SaveParam param = parambase as SaveParam;
                bool result = false;
                Attachment attachment = param.AttachmentObj as Attachment;
                try
                {
                    // If the save throws, the inner catch logs it and returns false instead of
                    // letting the exception escape.
                    attachment.SaveAsFile(param.AttachmentCachePath);
                    result = true;
                }
                catch(System.Exception ex)
                {
                    Logger.Debugs("SaveAttachment eeeeeee");
                    Logger.Debugs(ex);
                    result = false;
                }
               Logger.Debugs("SaveAttachment End...");
                return result;
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("SaveAttachment Ex...");
                Logger.Debugs(ex);
                return false;
            }
        }

        /// <summary>
        /// 上传中回调
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadProgress(ParamBase parambase)
        {
            try
            {
                // PastUploadLength is the running total for this attachment, while NowUploadLength
                // is the newest increment added to the mail total. Example: increments of 100 then
                // 200 leave the item at 300 and add 300 to the mail total.
                ProgressParam param = parambase as ProgressParam;
                EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByObj(parambase.AttachmentObj);
                item.PastUploadAttachmentLength = param.PastUploadLength;
                currentEvritraMailItem.PastUploadAttachmentAllLength += param.NowUploadLength;
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("UploadProgress Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传附件失败回调
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadOneFail(ParamBase parambase)
        {
            try
            {
                // Shares lockobj with the complete handler, so the failure count and threadDic
                // change together.
                lock (lockobj)
                {
                    Logger.Debugs("UploadOneFail Begin : 附件上传失败");
                    FailParam param = parambase as FailParam;
                    // The failure counts toward the completion sum unless the complete handler
                    // retries the attachment and takes it back.
                    currentEvritraMailItem.UploadFailAttachmentIndex += 1;
                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByName(param.AttachmentDisplayName);

                    if (item != null)
                    {
                        item.UploadState = UploadStates.Fail;
                    }
                    // Removing the key frees it so that a retry can add the same attachment object
                    // to threadDic again.
                    threadDic.Remove(parambase.AttachmentObj);
                    Logger.Debugs("UploadOneFail End : 附件上传失败");
                }
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("UploadOneFail Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 上传附件成功回调
        /// </summary>
        /// <param name="parambase"></param>
        private void UploadOneSucess(ParamBase parambase)
        {
            try
            {
                // Runs under the same lock as the failure callback, for the same reason.
                lock (lockobj)
                {
                    Logger.Debugs("UploadOneSucess Begin : 附件上传成功");
                    SucessParam param = parambase as SucessParam;
                    EvritraAttachmentItem item = currentEvritraMailItem.FindEvritraAttachmentItemByName(param.AttachmentDisplayName);
                    if (item != null)
                    {
                        item.UploadState = UploadStates.Sucess;
                        // The item is marked successful and then passed to
                        // RemoveEvritraAttachmentByObj.
                        currentEvritraMailItem.RemoveEvritraAttachmentByObj(item);
                    }
                    // The success is counted even when no item matched the display name.
                    currentEvritraMailItem.UploadSucessAttachmentIndex += 1;
                    threadDic.Remove(param.AttachmentObj);
                }
                Logger.Debugs("UploadOneSucess End : 附件上传成功");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("UploadOneSucess Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 清空currentEvritraMailItem
        /// </summary>
        private void ClearEvritraMailItem()
        {
            try
            {
                // The byte totals are not reset here. CheckAttachmentDisplayToForm sets both of
                // them before the size validation request.
                Logger.Debugs("ClearEvritraMailItem Begin...");
                currentEvritraMailItem.OutlookMailItem = null;
                currentEvritraMailItem.UploadAttachmentCount = 0;
                currentEvritraMailItem.UploadFailAttachmentIndex = 0;
                currentEvritraMailItem.UploadSucessAttachmentIndex = 0;
                currentEvritraMailItem.CacheAttachmentList.Clear();
                currentEvritraMailItem.EvritraAttachmentItemList.Clear();
                Logger.Debugs("ClearEvritraMailItem End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("ClearEvritraMailItem Ex...");
                Logger.Debugs(ex);
            }
        }

        /// <summary>
        /// 校验附件，并返回附件总大小
        /// </summary>
        /// <param name="mailitem"></param>
        /// <param name="check"></param>
        private long CheckAttachments(_MailItem mailitem, bool check)
        {
            try
            {
                // Sums the sizes of attachments that were saved successfully. This is the value
                // sent for size validation.
                long attachmentLength = 0;
                Logger.Debugs("CheckAttachments Begin : MailItem发送邮件名称 ： " + mailitem.Subject);

                // The loop walks backward so that removing the current item does not shift items
                // not yet visited.
                for (int i = currentEvritraMailItem.EvritraAttachmentItemList.Count - 1; i > -1; i--)
                {
                    EvritraAttachmentItem item = currentEvritraMailItem.EvritraAttachmentItemList[i];
                    Attachment outlookAttachment = item.OutlookAttachment as Attachment;
                    if (check)
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小需要检查 ");
                        // Bytes are converted to megabytes, so 5,242,880 bytes gives 5.0. A
                        // MaxAttchmentSize of -1 means no upper limit, since it is replaced by
                        // Int32.MaxValue. Items outside the range are dropped.
                        double length = outlookAttachment.Size / 1024.0 / 1024.0;
                        if (length < ThisAddIn.CurrentUserModel.MinAttchmentSize || length > (ThisAddIn.CurrentUserModel.MaxAttchmentSize == -1 ? Int32.MaxValue : ThisAddIn.CurrentUserModel.MaxAttchmentSize))
                        {
                            currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                            currentEvritraMailItem.UploadAttachmentCount -= 1;
                        }
                        else
                        {
                            if (item.AttachmentPosition == 1)
                            {
                                try
                                {
                                    // Creating a directory that already exists is a no-op. The
                                    // file name is ExChar of the display name, not the GUID name.
                                    Directory.CreateDirectory(LDServerApi.CachePath);
                                    string path = Path.Combine(LDServerApi.CachePath, CommonConfigure.ExChar(outlookAttachment.DisplayName));
                                    // A failed save removes the item and lowers the upload count,
                                    // so that attachment is neither totalled nor uploaded.
                                    outlookAttachment.SaveAsFile(path);
                                    item.AttachmentPosition = 1;
                                    attachmentLength += outlookAttachment.Size;
                                }
                                catch (System.Exception ex)
                                {
                                    Logger.Debugs(ex);
                                    currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                                    currentEvritraMailItem.UploadAttachmentCount -= 1;
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.Debugs("CheckAttachments Run : 附件大小不需要检查 ");
                        if (item.AttachmentPosition == 1)
                        {
                            try
                            {
                                // Same save as the checked branch, but without the size range
                                // test.
                                Directory.CreateDirectory(LDServerApi.CachePath);
                                string path = Path.Combine(LDServerApi.CachePath, CommonConfigure.ExChar(outlookAttachment.DisplayName));
                                outlookAttachment.SaveAsFile(path);
                                item.AttachmentPosition = 1;
                                attachmentLength += outlookAttachment.Size;
                            }
                            catch (System.Exception ex)
                            {
                                Logger.Debugs(ex);
                                currentEvritraMailItem.EvritraAttachmentItemList.RemoveAt(i);
                                currentEvritraMailItem.UploadAttachmentCount -= 1;
                            }
                        }
                    }
                }
                Logger.Debugs("CheckAttachments End : MailItem发送邮件名称 ： " + mailitem.Subject);
                return attachmentLength;
            }
            catch (System.Exception)
            {
                // Any unexpected exception returns 0, and the validation request is then sent with
                // a total of zero.
                return 0;
            }
        }

        /// <summary>
        /// 检查是否是需要上传的附件
        /// </summary>
        /// <param name="mailitem"></param>
        /// <returns></returns>
        private bool CheckIsUploadAttachments(_MailItem mailitem)
        {
            // Returns true once at least one attachment would be uploaded. It applies the same
            // filters as CheckAttachmentDisplayToForm, and the two must be kept in step.
            bool result = false;
            try
            {
                Logger.Debugs("CheckIsUploadAttachments Begin...");
                bool isSizeChecked = true;
                // With the size check off, the first attachment that passes the name and extension
                // filters ends the loop with true.
                isSizeChecked = false;
                List<string> inlineNames = CommonConfigure.GetInternalFileNames(mailitem.HTMLBody);
                // Walks from the last attachment down to index 1, because the collection is
                // 1-based.
                for (int i = mailitem.Attachments.Count; i > 0; i--)
                {
                    Attachment outlookAttachment = mailitem.Attachments[i];
                    if (outlookAttachment.Size != 0)
                    {
                        bool isInlineFile = false;
                        foreach (var item in inlineNames.DefaultIfEmpty(""))
                        {
                            // The same inline-name and tip-image comparison as in
                            // CheckAttachmentDisplayToForm.
                            if (outlookAttachment.DisplayName == item || outlookAttachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg" || outlookAttachment.DisplayName == "提示：请在邮件正文中下载云附件(Tip：please download cloud attachment in the mail).jpg")
                            {
                                isInlineFile = true;
                                break;
                            }
                        }
                        if (!isInlineFile && outlookAttachment.DisplayName.Count() >= 190)
                        {
                            isInlineFile = true;
                        }
                        if (!isInlineFile && ThisAddIn.CurrentUserModel.FileType && ThisAddIn.CurrentUserModel.FileFilter != CommonConfigure.FileDemoStr && !String.IsNullOrEmpty(ThisAddIn.CurrentUserModel.FileFilter))
                        {
                            string[] extFilters = ThisAddIn.CurrentUserModel.FileFilter.Split(',');
                            // The extension is built the same way: "." plus the text after the
                            // last dot, compared exactly against each comma-separated filter
                            // entry.
                            string outlookAttachmentExtend = "." + outlookAttachment.FileName.Split('.').Last();
                            foreach (var item in extFilters)
                            {
                                if (outlookAttachmentExtend == item)
                                {
                                    isInlineFile = true;
                                    break;
                                }
                            }
                        }
                        if (!isInlineFile)
                        {
                            if (isSizeChecked)
                            {
                                double length = outlookAttachment.Size / 1024.0 / 1024.0;
                                // The same megabyte range test as in CheckAttachments. An
                                // attachment outside the range is skipped and the loop goes on.
                                if (length < ThisAddIn.CurrentUserModel.MinAttchmentSize || length > (ThisAddIn.CurrentUserModel.MaxAttchmentSize == -1 ? Int32.MaxValue : ThisAddIn.CurrentUserModel.MaxAttchmentSize))
                                {
                                    result = false;
                                    continue;
                                }
                                else
                                {
                                    result = true;
                                    break;
                                }
                            }
                            else
                            {
                                result = true;
                                break;
                            }
                        }
                        else
                        {
                            // Since the loop stops at the first true, these false assignments only
                            // keep the result false while nothing has qualified.
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                Logger.Debugs("CheckIsUploadAttachments End...");
            }
            catch (System.Exception ex)
            {
                Logger.Debugs("CheckIsUploadAttachments Ex...");
                Logger.Debugs(ex);
            }
            // After an exception, the value held so far is returned, which is false unless a
            // qualifying attachment had already been found.
            return result;
        }
    }
}
