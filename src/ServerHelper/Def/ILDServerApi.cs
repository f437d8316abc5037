/*
 * Declares the drive client's requests together with the completion event each one ends with. A
 * caller subscribes to the event first and then calls the Send member; the handler runs on the
 * worker thread, not the caller's, and uses the PageCode it passed in to tell its own replies from
 * others. Uploads also report through their fail, success and progress delegates before the event,
 * while SendLoginWEB, SendNoteUserAction and SendCancleThreadByAttachmentCacheSafePath raise no
 * event at all.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ServerHelper.Enum;
using ServerHelper.Structs;

namespace ServerHelper.Def
{
    /// <summary>
    /// The drive client. Every Send* member returns at once; the request runs on a worker thread and ends by raising
    /// its Begin…CompleteEvent with the PageCode as UserState.
    /// </summary>
    public interface ILDServerApi
    {
        #region 事件
        /// <summary>
        /// Each event's args carry an ErrorCode as Data; Success means the request came back with a
        /// 2xx status.
        /// </summary>
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetLoginCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetAccountInfoCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetUserInfoCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetLinkInfoCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetServerFunsCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetVersionCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetOneUploadCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetOneUploadThreadCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetValidateFileSizeCompleteEvent;
        /// <summary>
        /// Raised by both SendGetTreeInfo and SendGetFavoriteTreeInfo, so handlers tell the two
        /// apart by PageCode.
        /// </summary>
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetTreeInfoCompleteEvent;
        /// <summary>
        /// Raised by SendGetShareInfo; uploads that create a link report through their own upload
        /// events instead.
        /// </summary>
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetShareLinkCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetCreateFolderCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetDeleteFolderCompleteEvent;
        event EventHandler<AsyncEventWithDataArgs<ErrorCode>> BeginGetRenameFloderCompleteEvent;
        #endregion

        #region 请求
        /// <summary>
        /// On success the session token is kept and sent with every later request.
        /// </summary>
        void SendLogin(string userName, string password, PageCode page, string macAddress);
        void SendLoginWEB(string userName, string password, PageCode page);
        void SendGetAccountInfo(PageCode page);
        void SendGetUserInfo(PageCode page);
        void SendGetLinkInfo(PageCode page);
        void SendGetServerFuns(PageCode page);
        void SendGetVersion(string url, PageCode page);
        void SendValidateFileSize(string folder, string size, PageCode page, object appData);
        void SendNoteUserAction(NoteUserBase note);
        /// <summary>
        /// The share link is made only when isCreateLink is true; notAuth true sends auth=0 with
        /// the link request.
        /// </summary>
        void SendOneUpLoad(string cachePath, string displayName, object attachmentObj, long size, Func<ParamBase, bool> preUpload,
            Action<ParamBase> fail, Action<ParamBase> success, Action<ParamBase> progress, object mailItem, string folder, PageCode page,
            DateTime validTime, string pathType, string access, bool notAuth, bool isCreateLink);
        /// <summary>
        /// chunkContext maps each chunk index to its cache file name, and its Count is the number
        /// of chunks; param is passed back as the event's Param.
        /// </summary>
        void SendOneUploadThread(object[] param, string cachePath, Dictionary<int, string> chunkContext, string displayName, object attachmentObj,
            long size, Func<ParamBase, bool> preUpload, Action<ParamBase> fail, Action<ParamBase> success, Action<ParamBase> progress,
            object mailItem, string folder, PageCode page, DateTime validTime, string pathType, string access, bool notAuth);
        /// <summary>
        /// Matches the cachePath an upload was started with; it stops that upload between chunks or
        /// aborts the request in flight, and the cancelled upload then raises nothing.
        /// </summary>
        void SendCancleThreadByAttachmentCacheSafePath(string attachmentCacheSafePath);
        /// <summary>
        /// node is handed back in AppData so the handler knows which tree node the reply belongs
        /// to.
        /// </summary>
        void SendGetTreeInfo(TreeNode node, string path, string fileType, PageCode page, string pathType);
        void SendGetFavoriteTreeInfo(TreeNode node, PageCode page);
        /// <summary>
        /// isDir true means no preview URL is extracted.
        /// </summary>
        void SendGetShareInfo(string parentPath, string path, long neid, bool isDir, PageCode page, DateTime validTime, string pathType,
            string permission, bool notAuth, object node);
        void SendCreateFolder(string path, string pathType, PageCode page);
        void SendDeleteFolder(string path, string pathType, PageCode page);
        void SendRenameFolder(string oldPath, string newPath, string pathType, PageCode page);
        #endregion
    }
}
