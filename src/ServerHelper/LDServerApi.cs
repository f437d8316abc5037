/*
 * Talks to the drive server over HTTP for sign-in, account data, folder browsing, share links and
 * attachment uploads. Every public Send member wraps its work in Run, which starts a background
 * thread; the work builds a URL through Url (which adds the static token), sends it through
 * Request or PostFile, maps the status with ToErrorCode and passes the result to Raise. Login is
 * the only place that sets token, so it has to succeed before other requests carry a session, and
 * HOST must already hold the server address. Each upload files an UploadTask under its cache name
 * so a cancel call from another thread can flag it and abort its request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using CommonHelper;
using CommonHelper.Def;
using CommonHelper.Enum;
using ServerHelper.Def;
using ServerHelper.Enum;
using ServerHelper.Structs;

namespace ServerHelper
{
    /// <summary>
    /// The drive client: HTTP requests to HOST (see stubs/DriveServer for the other side). Each Send* member starts a
    /// worker thread and returns; the worker ends by raising the member's event once, with one args object for all
    /// subscribers and the PageCode as UserState.
    /// </summary>
    public class LDServerApi : ILDServerApi
    {
        #region 静态设置
        /// <summary>
        /// Used only to guard the lazy creation in Instance.
        /// </summary>
        private static readonly object lockobj = new object();
        private static LDServerApi _Instance;
        public static ILDServerApi Instance
        {
            get
            {
                lock (lockobj)
                {
                    // Checked inside the lock, so two threads asking at the same moment still get
                    // one object.
                    if (_Instance == null)
                    {
                        _Instance = new LDServerApi();
                    }
                    return _Instance;
                }
            }
        }

        //服务器地址，总以'/'结尾 (高级设置中的服务器地址)
        private static string _HOST = "";
        /// <summary>
        /// Url and SendLoginWEB append API names straight after it, so a value without the trailing
        /// '/' produces addresses such as "hostapi/login".
        /// </summary>
        public static string HOST
        {
            set { _HOST = value; }
            get { return _HOST; }
        }

        //认证服务器地址：IsUseCertification时登录请求发往此处
        private static string _HOSTCERTIFICATION = "";
        /// <summary>
        /// Used only while IsUseCertification is true and this is not empty; otherwise LoginHost
        /// falls back to HOST.
        /// </summary>
        public static string HOSTCERTIFICATION
        {
            set { _HOSTCERTIFICATION = value; }
            get { return _HOSTCERTIFICATION; }
        }

        private static bool _IsUseCertification = false;
        public static bool IsUseCertification
        {
            set { _IsUseCertification = value; }
            get { return _IsUseCertification; }
        }

        private static string _ShareFolder = "/outlook_CloudAttachments";
        public static string ShareFolder
        {
            set { _ShareFolder = value; }
            get { return _ShareFolder; }
        }

        /// <summary>
        /// Fixed when the type initialises; upload cache names are relative to it, and uploads
        /// create the folder when it is missing.
        /// </summary>
        private static readonly string _CachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evritra", "EvritraData", "Cache");
        public static string CachePath
        {
            get { return _CachePath; }
        }

        //登录后的会话令牌
        private static string _token = "";
        /// <summary>
        /// Read-only from outside; only a successful Login sets it, and Url sends it as the token
        /// value, so before sign-in requests carry an empty token.
        /// </summary>
        public static string token
        {
            get { return _token; }
        }

        /// <summary>
        /// Sent as the client value with each login request.
        /// </summary>
        private static string _OutlookVersion = "";
        public static string OutlookVersion
        {
            set { _OutlookVersion = value; }
            get { return _OutlookVersion; }
        }
        #endregion

        #region 事件
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetLoginCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetAccountInfoCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetUserInfoCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetLinkInfoCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetServerFunsCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetVersionCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetOneUploadCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetOneUploadThreadCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetValidateFileSizeCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetTreeInfoCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetShareLinkCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetCreateFolderCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetDeleteFolderCompleteEvent;
        public event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetRenameFloderCompleteEvent;
        #endregion

        #region [ProcessLogger]
        private ILogger logger;
        public ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    // Named after the runtime type, so a subclass logs under its own name.
                    logger = LoggerManager.Instance.Create(LayerEnum.App, this.GetType().ToString());
                }
                return logger;
            }
        }
        #endregion

        /// <summary>
        /// Running uploads by the cache name they were started with, so SendCancleThreadByAttachmentCacheSafePath can stop them.
        /// </summary>
        private readonly Dictionary<string, UploadTask> uploadTasks = new Dictionary<string, UploadTask>();

        /// <summary>
        /// Cancelled is set under the uploadTasks lock and read by the worker between steps;
        /// Request holds the request currently in flight so a cancel can abort it.
        /// </summary>
        private class UploadTask
        {
            public bool Cancelled;
            public HttpWebRequest Request;
        }

        #region 登录与信息
        /// <summary>
        /// Data: Success, LoginFailed, PasswordExpired (token is then set, for the reset-password page) or a transport
        /// code. AppData: the reply JSON text.
        /// </summary>
        public void SendLogin(string userName, string password, PageCode page, string macAddress)
        {
            // Login runs on the worker thread, and the reply text becomes both AppData and
            // Param[0], failures included.
            Run("SendLogin", () =>
            {
                string reply;
                ErrorCode code = Login(userName, password, macAddress, out reply);
                Raise(BeginGetLoginCompleteEvent, code, reply, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// Signs in a browser session: logs in and opens HOST + "user/login?" + the new session's token. No event.
        /// </summary>
        public void SendLoginWEB(string userName, string password, PageCode page)
        {
            Run("SendLoginWEB", () =>
            {
                string reply;
                // Uses its own request instead of Login, so the stored token stays as it was and
                // only the browser receives the new session's token.
                int status = Request("POST", LoginHost() + "api/login", Encode("user", userName, "password", password, "client", OutlookVersion), out reply);
                // Any other status, including no reply, ends with nothing but the log lines.
                if (status == 200)
                {
                    // Appends the bare token value rather than a name=value pair; a reply without
                    // a token opens the page with an empty query.
                    Process.Start(HOST + "user/login?" + Field(reply, "token"));
                }
            });
        }

        /// <summary>AppData: the account JSON (BralaRa.Model.AccountJson).</summary>
        public void SendGetAccountInfo(PageCode page)
        {
            // Every GetJson call sends a GET carrying only the token and raises the reply text as
            // both AppData and Param[0].
            GetJson("SendGetAccountInfo", Url("api/account"), page, () => BeginGetAccountInfoCompleteEvent);
        }

        /// <summary>AppData: the user JSON (BralaRa.Model.UserJson).</summary>
        public void SendGetUserInfo(PageCode page)
        {
            GetJson("SendGetUserInfo", Url("api/user"), page, () => BeginGetUserInfoCompleteEvent);
        }

        /// <summary>AppData: the link configuration JSON (BralaRa.JsonModel.ConfigJson, with delivery_max_valid).</summary>
        public void SendGetLinkInfo(PageCode page)
        {
            GetJson("SendGetLinkInfo", Url("api/linkconfig"), page, () => BeginGetLinkInfoCompleteEvent);
        }

        /// <summary>AppData: the server functions JSON (ServerHelper.JsonModel.ServerFunsJson).</summary>
        public void SendGetServerFuns(PageCode page)
        {
            GetJson("SendGetServerFuns", Url("api/functions"), page, () => BeginGetServerFunsCompleteEvent);
        }

        /// <summary>AppData: the version JSON (BralaRa.JsonModel.VersionJson) read from url.</summary>
        public void SendGetVersion(string url, PageCode page)
        {
            // url is used exactly as given, so this request can go outside HOST and carries no
            // token.
            GetJson("SendGetVersion", url, page, () => BeginGetVersionCompleteEvent);
        }

        /// <summary>
        /// Data: Success when the account's free space holds size bytes, else OverLimit. AppData: appData handed back.
        /// Param[0]: the reply JSON (on OverLimit an error JSON with message).
        /// </summary>
        public void SendValidateFileSize(string folder, string size, PageCode page, object appData)
        {
            Run("SendValidateFileSize", () =>
            {
                string reply;
                // size is passed through as text and not checked here; a 413 reply maps to
                // OverLimit and any 2xx to Success.
                int status = Request("GET", Url("api/space", "path", folder, "size", size), null, out reply);
                Raise(BeginGetValidateFileSizeCompleteEvent, ToErrorCode(status), appData, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// Logs one user action on the server. No event.
        /// </summary>
        public void SendNoteUserAction(NoteUserBase note)
        {
            Run("SendNoteUserAction", () =>
            {
                string reply;
                // Encode escapes every value and sends a null one as empty; both the reply and the
                // status are discarded.
                Request("POST", Url("api/note"), Encode("category", note.Category, "action", note.ActionName, "content", note.Content,
                    "uid", note.Uid, "aid", note.Aid.ToString()), out reply);
            });
        }
        #endregion

        #region 上传
        /// <summary>
        /// Writes the attachment to CachePath\cachePath through preUpload, creates folder when missing, uploads the file
        /// as folder/displayName with progress, makes its share link when isCreateLink, then calls success or fail and
        /// raises BeginGetOneUploadCompleteEvent. AppData: {mailItem, reply text (an error JSON on OverLimit)}.
        /// Param: {cachePath, displayName, attachmentObj, size, preUpload, fail, success, progress, mailItem, folder,
        /// page, validTime, pathType, access}. A cancelled upload ends without callbacks or event.
        /// </summary>
        public void SendOneUpLoad(string cachePath, string displayName, object attachmentObj, long size, Func<ParamBase, bool> preUpload,
            Action<ParamBase> fail, Action<ParamBase> success, Action<ParamBase> progress, object mailItem, string folder, PageCode page,
            DateTime validTime, string pathType, string access, bool notAuth, bool isCreateLink)
        {
            // A snapshot of the arguments, made before the worker starts, that handlers index
            // into; notAuth and isCreateLink are not part of it.
            object[] param = new object[] { cachePath, displayName, attachmentObj, size, preUpload, fail, success, progress, mailItem, folder, page, validTime, pathType, access };
            // Filed on the calling thread before the worker starts, so a cancel issued right after
            // this call already finds the task; a later upload under the same cachePath replaces
            // this entry.
            UploadTask task = BeginTask(cachePath);
            Run("SendOneUpLoad", () =>
            {
                // cachePath is a name relative to CachePath, and this one file is the upload's
                // only block.
                string file = Path.Combine(CachePath, cachePath);
                // Called once, with i = 0; it creates the cache folder and lets preUpload write
                // the attachment, returning null when preUpload reports failure.
                Func<int, string> block = i =>
                {
                    Directory.CreateDirectory(CachePath);
                    return preUpload(new SaveParam { AttachmentObj = attachmentObj, AttachmentCachePath = file }) ? file : null;
                };
                // With blockCount 1 and deleteBlocks false, the cache file is deleted only after
                // it was sent successfully.
                Upload(task, cachePath, displayName, attachmentObj, size, 1, block, false, fail, success, progress, mailItem, folder, page,
                    validTime, pathType, access, notAuth, isCreateLink, param, () => BeginGetOneUploadCompleteEvent);
            });
        }

        /// <summary>
        /// The chunked variant: chunk i is written by preUpload (SaveThreadParam) to CachePath\chunkContext[i], sent, and
        /// deleted. Ends like SendOneUpLoad (always with a share link) through BeginGetOneUploadThreadCompleteEvent;
        /// Param is the caller's param.
        /// </summary>
        public void SendOneUploadThread(object[] param, string cachePath, Dictionary<int, string> chunkContext, string displayName, object attachmentObj,
            long size, Func<ParamBase, bool> preUpload, Action<ParamBase> fail, Action<ParamBase> success, Action<ParamBase> progress,
            object mailItem, string folder, PageCode page, DateTime validTime, string pathType, string access, bool notAuth)
        {
            // Filed before the worker starts, as in SendOneUpLoad.
            UploadTask task = BeginTask(cachePath);
            Run("SendOneUploadThread", () =>
            {
                Func<int, string> block = i =>
                {
                    Directory.CreateDirectory(CachePath);
                    // chunkContext[i] throws KeyNotFoundException for a missing index, which
                    // Upload turns into SaveFailed, so the keys must run from 0 to Count - 1.
                    string file = Path.Combine(CachePath, chunkContext[i]);
                    // Clears any leftover chunk file so preUpload starts from nothing; File.Delete
                    // ignores a file that does not exist.
                    File.Delete(file);
                    return preUpload(new SaveThreadParam { AttachmentObj = attachmentObj, BlockAttachmentCachePath = file, BlockIndex = i }) ? file : null;
                };
                // Always makes the link; each chunk file is deleted after it is sent, whatever the
                // result.
                Upload(task, cachePath, displayName, attachmentObj, size, chunkContext.Count, block, true, fail, success, progress, mailItem, folder,
                    page, validTime, pathType, access, notAuth, true, param, () => BeginGetOneUploadThreadCompleteEvent);
            });
        }

        public void SendCancleThreadByAttachmentCacheSafePath(string attachmentCacheSafePath)
        {
            try
            {
                Logger.Debugs("SendCancleThreadByAttachmentCacheSafePath Begin...");
                lock (uploadTasks)
                {
                    UploadTask task;
                    // An unknown name, or an upload that has already finished and been removed, is
                    // ignored.
                    if (uploadTasks.TryGetValue(attachmentCacheSafePath, out task))
                    {
                        // Set before the abort, so the worker sees the flag once the aborted
                        // request returns and then skips callbacks and the event.
                        task.Cancelled = true;
                        if (task.Request != null)
                        {
                            // Abort makes the pending GetRequestStream, write or GetResponse fail
                            // with a WebException on the worker; Request stays null until the
                            // first chunk's request exists.
                            task.Request.Abort();
                        }
                    }
                }
                Logger.Debugs("SendCancleThreadByAttachmentCacheSafePath End...");
            }
            catch (Exception ex)
            {
                Logger.Debugs("SendCancleThreadByAttachmentCacheSafePath Ex...");
                Logger.Debugs(ex);
            }
        }

        private UploadTask BeginTask(string key)
        {
            UploadTask task = new UploadTask();
            lock (uploadTasks)
            {
                // Replaces any task under the same key; the older task keeps running but can no
                // longer be found by name, and when it ends it leaves the new entry in place.
                uploadTasks[key] = task;
            }
            return task;
        }

        private void Upload(UploadTask task, string cachePath, string displayName, object attachmentObj, long size, int blockCount, Func<int, string> block,
            bool deleteBlocks, Action<ParamBase> fail, Action<ParamBase> success, Action<ParamBase> progress, object mailItem, string folder, PageCode page,
            DateTime validTime, string pathType, string access, bool notAuth, bool isCreateLink, object[] param,
            Func<EventHandler<AsyncEventWithDataArgs<ErrorCode>>> completeEvent)
        {
            string reply = "";
            ErrorCode code = ErrorCode.Success;
            // Joins with exactly one slash: folder "/a/" and name "x.pdf" give "/a/x.pdf", and
            // folder "/" gives "/x.pdf".
            string path = folder.TrimEnd('/') + "/" + displayName;
            // MailitemObj is null when mailItem is not an Outlook mail; the link fields stay unset
            // unless the link step below runs.
            SucessParam sucess = new SucessParam { AttachmentObj = attachmentObj, AttachmentDisplayName = displayName, MailitemObj = mailItem as Microsoft.Office.Interop.Outlook._MailItem, AttachmentCacheSafePath = cachePath, AttachmentSize = size };
            try
            {
                // Creates the folder first, with parents=1; if this fails, no chunk is sent and
                // the upload ends in fail.
                code = ToErrorCode(Request("POST", Url("api/folder/create", "path_type", pathType, "path", folder, "parents", "1"), "", out reply));
                // One clock for the whole upload, so speed and remaining time cover all chunks
                // together.
                Stopwatch watch = Stopwatch.StartNew();
                // Bytes reported so far across all chunks; the progress callback moves it forward.
                long offset = 0;
                // Stops at the first failed chunk or once cancelled; between chunks the flag is
                // the only check, while inside a chunk only Abort breaks the request.
                for (int i = 0; i < blockCount && code == ErrorCode.Success && !task.Cancelled; i++)
                {
                    // A null path means preUpload could not write this block.
                    string file = block(i);
                    if (file == null)
                    {
                        code = ErrorCode.SaveFailed;
                        break;
                    }
                    // start is this chunk's offset in the whole file; after two successful 4 MB
                    // chunks it is 8388608.
                    long start = offset;
                    // A single block reports its cache file's actual length as total, while
                    // chunked uploads report the given size.
                    long total = blockCount == 1 ? new FileInfo(file).Length : size;
                    // The callback turns bytes sent within this chunk into whole-file figures:
                    // with start 4096 and done 1024, past is 5120.
                    code = ToErrorCode(PostFile(task, Url("api/upload", "path_type", pathType, "path", path, "offset", start.ToString(), "total", total.ToString()), file, done =>
                    {
                        long past = start + done;
                        // past - offset is the growth since the previous report; Math.Max keeps
                        // the size at least past, so Value never goes over 100.
                        progress(ToProgress(attachmentObj, displayName, past, past - offset, Math.Max(total, past), watch));
                        // offset follows each report, so the next chunk starts right after the
                        // bytes this one reported.
                        offset = past;
                    }, out reply));
                    // Chunk files go at once; the whole-file copy once it is stored (a retry writes it again).
                    if (deleteBlocks || code == ErrorCode.Success)
                    {
                        File.Delete(file);
                    }
                }
                // The link is made only after every chunk succeeded and no cancel arrived.
                if (code == ErrorCode.Success && isCreateLink && !task.Cancelled)
                {
                    // The same link request as SendGetShareInfo; its reply replaces the upload
                    // reply in the event.
                    code = ToErrorCode(Request("POST", Url("api/link", "path_type", pathType, "path", path, "access", access, "expiration", Expiration(validTime), "auth", notAuth ? "0" : "1"), "", out reply));
                    // OutLink receives the whole reply text, not a single URL.
                    sucess.OutLink = reply;
                    // A preview link is read only when access contains a lowercase 'p'; Field
                    // gives "" when the reply has none.
                    sucess.PreviewLink = access.Contains("p") ? Field(reply, "preview") : "";
                    sucess.DownLoadLink = Field(reply, "download");
                }
            }
            catch (Exception ex)
            {
                // The cache file could not be written, read or removed here.
                Logger.Debugs(ex);
                // Every exception thrown by the steps above ends as SaveFailed.
                code = ErrorCode.SaveFailed;
            }
            finally
            {
                // Removes the entry only while it is still this task, so a newer upload filed
                // under the same name stays cancellable.
                lock (uploadTasks)
                {
                    UploadTask current;
                    if (uploadTasks.TryGetValue(cachePath, out current) && current == task)
                    {
                        uploadTasks.Remove(cachePath);
                    }
                }
            }
            // A cancelled upload stops here after cleanup: neither callback runs and no event is
            // raised.
            if (task.Cancelled)
            {
                Logger.Debugs("Upload cancelled : " + displayName);
                return;
            }
            if (code == ErrorCode.Success)
            {
                success(sucess);
            }
            else
            {
                // FailParam gets mailItem exactly as it was passed, without the cast SucessParam
                // uses.
                fail(new FailParam { AttachmentObj = attachmentObj, AttachmentDisplayName = displayName, MailitemObj = mailItem });
            }
            // Raised after the callback; the reply in AppData is the link reply when a link was
            // made, otherwise the last upload or folder reply.
            Raise(completeEvent(), code, new object[] { mailItem, reply }, param, page);
        }

        /// <summary>
        /// Streams the file as the body of one upload request, reporting the bytes sent (at most every 200 ms, and at the end).
        /// </summary>
        private int PostFile(UploadTask task, string url, string file, Action<long> sent, out string reply)
        {
            reply = "";
            try
            {
                // The file stays open for the whole request; an error opening it is not caught
                // here and reaches Upload.
                using (FileStream stream = File.OpenRead(file))
                {
                    HttpWebRequest request = CreateRequest("POST", url);
                    request.ContentType = "application/octet-stream";
                    request.ContentLength = stream.Length;
                    // Without write buffering the body goes out as it is written, so progress
                    // follows the network; this needs ContentLength set first.
                    request.AllowWriteStreamBuffering = false;
                    // Ten minutes each for the whole request and for every single read or write.
                    request.Timeout = request.ReadWriteTimeout = 10 * 60 * 1000;
                    // Checked and stored under the lock, so a cancel either finds this request to
                    // abort or came earlier and stops it here.
                    lock (uploadTasks)
                    {
                        if (task.Cancelled)
                        {
                            // Status 0 maps to ErrorToRefreshFailed, but the worker sees Cancelled
                            // and ends without reporting.
                            return 0;
                        }
                        task.Request = request;
                    }
                    // 64 KB reads, so a 1 MB file takes 16 writes.
                    byte[] buffer = new byte[64 * 1024];
                    long done = 0;
                    Stopwatch lastReport = Stopwatch.StartNew();
                    using (Stream body = request.GetRequestStream())
                    {
                        int read;
                        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            body.Write(buffer, 0, read);
                            done += read;
                            // At most one report every 200 ms and none for the last bytes; the
                            // full count is reported only after a 2xx reply, so a rejected chunk
                            // never shows as complete.
                            if (lastReport.ElapsedMilliseconds >= 200 && done < stream.Length)
                            {
                                sent(done);
                                lastReport.Restart();
                            }
                        }
                    }
                    // GetResponse waits for the server's status once the whole body is written.
                    int status = ReadReply(request, out reply);
                    if (status >= 200 && status < 300)
                    {
                        sent(done);
                    }
                    return status;
                }
            }
            catch (WebException ex)
            {
                // Aborts and network errors land here; without a response the status is 0.
                return ReadReply(ex, out reply);
            }
            catch (UriFormatException)
            {
                // Raised by CreateRequest when the URL cannot be used.
                reply = "";
                return 0;
            }
        }

        private static ProgressParam ToProgress(object attachmentObj, string displayName, long past, long now, long size, Stopwatch watch)
        {
            double seconds = watch.Elapsed.TotalSeconds;
            // Extrapolates the average rate: 10 s for 2 MB out of 8 MB gives 10 × 6 / 2 = 30 s
            // left; before any bytes are sent it is 0.
            double rest = past == 0 ? 0 : seconds * (size - past) / past;
            // Value uses integer arithmetic, so 5120 of 20480 gives 25 and an empty upload counts
            // as 100; speed is flagged for display only after the first full second.
            return new ProgressParam
            {
                AttachmentObj = attachmentObj,
                AttachmentDisplayName = displayName,
                PastUploadLength = past,
                NowUploadLength = now,
                Value = size == 0 ? 100 : (int)(past * 100 / size),
                RestTime = ((long)Math.Round(rest)).ToString(),
                OutTime = ((long)seconds).ToString(),
                IsDisplaySpeed = seconds >= 1
            };
        }

        /// <summary>
        /// "-1" for a link without end (DateTime.MaxValue), else the local time with its offset.
        /// </summary>
        private static string Expiration(DateTime validTime)
        {
            // DateTime.MaxValue is the only sentinel; other times go through DateTimeOffset, which
            // gives a Utc value +00:00 and any other Kind the local zone's offset.
            return validTime == DateTime.MaxValue ? "-1" : new DateTimeOffset(validTime).ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
        }
        #endregion

        #region 网盘目录
        /// <summary>
        /// path is "databox" + the folder path. AppData: {tree JSON (content: entries with path, size, …), node}.
        /// </summary>
        public void SendGetTreeInfo(TreeNode node, string path, string fileType, PageCode page, string pathType)
        {
            Run("SendGetTreeInfo", () =>
            {
                string reply;
                // DrivePath removes the explorer root before the path is sent.
                int status = Request("GET", Url("api/tree", "path_type", pathType, "path", DrivePath(path), "file_type", fileType), null, out reply);
                Raise(BeginGetTreeInfoCompleteEvent, ToErrorCode(status), new object[] { reply, node }, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// The account's starred entries, raised as BeginGetTreeInfoCompleteEvent like SendGetTreeInfo.
        /// </summary>
        public void SendGetFavoriteTreeInfo(TreeNode node, PageCode page)
        {
            Run("SendGetFavoriteTreeInfo", () =>
            {
                string reply;
                // Sends no path or type filter; node, page and the event work as in
                // SendGetTreeInfo.
                int status = Request("GET", Url("api/favorites"), null, out reply);
                Raise(BeginGetTreeInfoCompleteEvent, ToErrorCode(status), new object[] { reply, node }, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// Makes a share link for path. AppData: {link JSON (MelbeNex.Model.ShareLinkJson), download URL or, on failure,
        /// the error message, node, preview URL ("" for folders or without 'p'), permission}.
        /// </summary>
        public void SendGetShareInfo(string parentPath, string path, long neid, bool isDir, PageCode page, DateTime validTime, string pathType,
            string permission, bool notAuth, object node)
        {
            Run("SendGetShareInfo", () =>
            {
                string reply;
                ErrorCode code = ToErrorCode(Request("POST", Url("api/link", "path_type", pathType, "path", path, "access", permission,
                    "expiration", Expiration(validTime), "auth", notAuth ? "0" : "1"), "", out reply));
                // A preview link only on success, only for files, and only when permission
                // contains a 'p' in either case.
                string preview = code == ErrorCode.Success && !isDir && permission.ToLower().Contains("p") ? Field(reply, "preview") : "";
                // The second slot changes meaning on failure: the download URL on Success,
                // otherwise the server's message field or "".
                object[] appData = { reply, code == ErrorCode.Success ? Field(reply, "download") : Field(reply, "message"), node, preview, permission };
                Raise(BeginGetShareLinkCompleteEvent, code, appData, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// path is "/databox" + the folder path. AppData and Param[0]: the reply (the new entry, or an error JSON).
        /// </summary>
        public void SendCreateFolder(string path, string pathType, PageCode page)
        {
            // Only create passes its path through DrivePath; delete and rename send their paths as
            // given.
            FolderRequest("SendCreateFolder", Url("api/folder/create", "path_type", pathType, "path", DrivePath(path)), page, () => BeginGetCreateFolderCompleteEvent);
        }

        public void SendDeleteFolder(string path, string pathType, PageCode page)
        {
            FolderRequest("SendDeleteFolder", Url("api/folder/delete", "path_type", pathType, "path", path), page, () => BeginGetDeleteFolderCompleteEvent);
        }

        public void SendRenameFolder(string oldPath, string newPath, string pathType, PageCode page)
        {
            FolderRequest("SendRenameFolder", Url("api/folder/rename", "path_type", pathType, "path", oldPath, "new_path", newPath), page, () => BeginGetRenameFloderCompleteEvent);
        }

        private void FolderRequest(string name, string url, PageCode page, Func<EventHandler<AsyncEventWithDataArgs<ErrorCode>>> completeEvent)
        {
            Run(name, () =>
            {
                string reply;
                int status = Request("POST", url, "", out reply);
                Raise(completeEvent(), ToErrorCode(status), reply, new object[] { reply }, page);
            });
        }

        /// <summary>
        /// Drops the explorer's "databox" root from a path: "databox/a" and "/databox/a" give "/a".
        /// </summary>
        private static string DrivePath(string path)
        {
            string trimmed = path.TrimStart('/');
            // Only a whole first segment matches, so "databoxes/a" is kept and becomes
            // "/databoxes/a".
            if (trimmed == "databox" || trimmed.StartsWith("databox/"))
            {
                trimmed = trimmed.Substring("databox".Length);
            }
            // The result always has one leading slash; "databox" alone gives "/".
            return "/" + trimmed.TrimStart('/');
        }
        #endregion

        #region HTTP
        private ErrorCode Login(string userName, string password, string macAddress, out string reply)
        {
            // Sends the MAC address and client as extra form fields; reply is returned whatever
            // the status.
            int status = Request("POST", LoginHost() + "api/login", Encode("user", userName, "password", password, "mac", macAddress, "client", OutlookVersion), out reply);
            // 401 and 403 both count as rejected credentials here, ahead of ToErrorCode, where 401
            // would become TOKEN_EXPRIED.
            if (status == 401 || status == 403)
            {
                return ErrorCode.LoginFailed;
            }
            // Any other status, including a 2xx other than 200, goes through ToErrorCode without a
            // token being read.
            if (status != 200)
            {
                return ToErrorCode(status);
            }
            // Stored before the expiry check, so an expired password still leaves a token for the
            // reset-password page.
            _token = Field(reply, "token");
            // JavaScriptSerializer reads a JSON true as a bool, which Field writes as "True"; a
            // JSON string "true" would not match.
            return Field(reply, "password_expired") == "True" ? ErrorCode.PasswordExpired : ErrorCode.Success;
        }

        private static string LoginHost()
        {
            // Falls back to HOST when certification is off or its address is empty.
            return IsUseCertification && !string.IsNullOrEmpty(HOSTCERTIFICATION) ? HOSTCERTIFICATION : HOST;
        }

        private void GetJson(string name, string url, PageCode page, Func<EventHandler<AsyncEventWithDataArgs<ErrorCode>>> completeEvent)
        {
            Run(name, () =>
            {
                string reply;
                int status = Request("GET", url, null, out reply);
                Raise(completeEvent(), ToErrorCode(status), reply, new object[] { reply }, page);
            });
        }

        private void Run(string name, System.Action work)
        {
            // Every call gets a new thread of its own, with no pool and no limit.
            Thread thread = new Thread(() =>
            {
                try
                {
                    Logger.Debugs(name + " Begin...");
                    work();
                    Logger.Debugs(name + " End...");
                }
                catch (Exception ex)
                {
                    // An exception escaping work is logged and swallowed, and that call then
                    // raises no event, so a subscriber waiting for it hears nothing.
                    Logger.Debugs(name + " Ex...");
                    Logger.Debugs(ex);
                }
            });
            // Background threads do not keep the process alive, so a request still running at exit
            // is dropped.
            thread.IsBackground = true;
            thread.Start();
        }

        private void Raise(EventHandler<AsyncEventWithDataArgs<ErrorCode>> handler, ErrorCode code, object appData, object[] param, PageCode page)
        {
            Logger.Debugs("Raise " + page + " : " + code);
            // Handlers run synchronously on this worker thread; an exception from one skips the
            // rest and ends in Run's catch.
            if (handler != null)
            {
                handler(this, new AsyncEventWithDataArgs<ErrorCode>(code, appData, param, page));
            }
        }

        private static ErrorCode ToErrorCode(int status)
        {
            // Any 2xx status counts as Success, for example 201 or 204.
            if (status >= 200 && status < 300)
            {
                return ErrorCode.Success;
            }
            switch (status)
            {
                case 0:
                    // 0 is what Request and ReadReply return when no reply arrived at all.
                    return ErrorCode.ErrorToRefreshFailed;
                case 401:
                    return ErrorCode.TOKEN_EXPRIED;
                case 413:
                    return ErrorCode.OverLimit;
                default:
                    // Every other status, such as 400, 404 or 500, becomes ServerError.
                    return ErrorCode.ServerError;
            }
        }

        private static string Url(string api, params string[] pairs)
        {
            // The token goes first: Url("api/tree", "path", "/a b") gives HOST +
            // "api/tree?token=…&path=%2Fa%20b".
            List<string> all = new List<string> { "token", token };
            all.AddRange(pairs);
            return HOST + api + "?" + Encode(all.ToArray());
        }

        /// <summary>
        /// "k1=v1&amp;k2=v2…" from name/value pairs, values escaped.
        /// </summary>
        private static string Encode(params string[] pairs)
        {
            StringBuilder text = new StringBuilder();
            // Reads the pairs two at a time; a trailing name without a value is dropped, and a
            // null value is sent as empty.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                text.Append(text.Length == 0 ? "" : "&").Append(pairs[i]).Append('=').Append(Uri.EscapeDataString(pairs[i + 1] ?? ""));
            }
            return text.ToString();
        }

        private static HttpWebRequest CreateRequest(string method, string url)
        {
            // A URL whose request is not an HttpWebRequest is reported through the same
            // UriFormatException as a malformed one.
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest ?? throw new UriFormatException(url);
            request.Method = method;
            // Every request uses the proxy that WinHttpWrapper provides.
            request.Proxy = WinHttpWrapper.Proxy;
            return request;
        }

        /// <summary>
        /// Sends one request (form: a url-encoded body, or null for none) and gives the HTTP status with the reply text;
        /// status 0 when no answer came.
        /// </summary>
        private static int Request(string method, string url, string form, out string reply)
        {
            try
            {
                HttpWebRequest request = CreateRequest(method, url);
                // GET callers pass null and send no body; folder and link requests pass "" and
                // send an empty form body with ContentLength 0.
                if (form != null)
                {
                    byte[] body = Encoding.UTF8.GetBytes(form);
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                return ReadReply(request, out reply);
            }
            catch (WebException ex)
            {
                // Error statuses such as 404 also arrive as a WebException, and their body still
                // becomes reply.
                return ReadReply(ex, out reply);
            }
            catch (UriFormatException)
            {
                // HOST is not set to a server address
                reply = "";
                return 0;
            }
        }

        private static int ReadReply(HttpWebRequest request, out string reply)
        {
            try
            {
                // GetResponse throws for statuses outside 2xx, and the catch turns that back into
                // the status and body.
                return ReadReply((HttpWebResponse)request.GetResponse(), out reply);
            }
            catch (WebException ex)
            {
                return ReadReply(ex, out reply);
            }
        }

        private static int ReadReply(WebException ex, out string reply)
        {
            HttpWebResponse response = ex.Response as HttpWebResponse;
            // No response means no connection or an aborted request, reported as status 0 with an
            // empty reply.
            if (response == null)
            {
                reply = "";
                return 0;
            }
            return ReadReply(response, out reply);
        }

        private static int ReadReply(HttpWebResponse response, out string reply)
        {
            // The response is disposed after reading, even when reading throws.
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The body is decoded as UTF-8 whatever charset the reply declares.
                reply = reader.ReadToEnd();
                // The numeric status, for example 413, which ToErrorCode turns into OverLimit.
                return (int)response.StatusCode;
            }
        }

        /// <summary>
        /// One top-level value of a JSON object as text ("" when the text is no JSON object or lacks the key).
        /// </summary>
        private static string Field(string json, string key)
        {
            try
            {
                // Parses the whole reply on every call; a nested object comes back as a dictionary
                // and converts to its type name, so only simple values read usefully.
                Dictionary<string, object> values = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
                object value;
                // Numbers and booleans are written with the invariant culture, so 1.5 gives "1.5"
                // and true gives "True".
                return values != null && values.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
            }
            catch (ArgumentException)
            {
                return "";
            }
            catch (InvalidOperationException)
            {
                return "";
            }
        }
        #endregion
    }
}
