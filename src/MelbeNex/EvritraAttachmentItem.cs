/*
 * Holds one attachment's upload state as plain mutable values: its source object, cache and drive
 * paths, sizes, progress figures and the link's validity. The properties do no checks and no
 * locking, so each value is only as current as the last write to it from whichever thread made it.
 */
using System;

namespace MelbeNex
{
    /// <summary>
    /// One attachment (an Outlook.Attachment or a local file path) on its way to the drive.
    /// </summary>
    public class EvritraAttachmentItem
    {
        #region 属性
        //所属邮件 (the mail object's hash code)
        private int _MailId = 0;
        /// <summary>
        /// Stays 0 until the item is tied to a mail.
        /// </summary>
        public int MailId
        {
            set { _MailId = value; }
            get { return _MailId; }
        }

        private object _OutlookAttachment = null;
        /// <summary>
        /// Typed as object so it can hold either kind of source; readers must check the runtime
        /// type before using it.
        /// </summary>
        public object OutlookAttachment
        {
            set { _OutlookAttachment = value; }
            get { return _OutlookAttachment; }
        }

        private string _AttachmentDisplayName = "";
        public string AttachmentDisplayName
        {
            set { _AttachmentDisplayName = value; }
            get { return _AttachmentDisplayName; }
        }

        //本地缓存文件路径
        private string _AttachmentCacheSafePath = "";
        /// <summary>
        /// Empty until a cache file is chosen; LDServerApi files running uploads under the cache
        /// name they were started with, so cancelling an upload goes by this value.
        /// </summary>
        public string AttachmentCacheSafePath
        {
            set { _AttachmentCacheSafePath = value; }
            get { return _AttachmentCacheSafePath; }
        }

        //网盘目标路径
        private string _AttachmentSaveToSkyPath = "";
        public string AttachmentSaveToSkyPath
        {
            set { _AttachmentSaveToSkyPath = value; }
            get { return _AttachmentSaveToSkyPath; }
        }

        private long _AttachmentLength = 0;
        /// <summary>
        /// Total size in bytes; together with PastUploadAttachmentLength it gives the share already
        /// sent, for example 512 of 2048 bytes is 25 percent.
        /// </summary>
        public long AttachmentLength
        {
            set { _AttachmentLength = value; }
            get { return _AttachmentLength; }
        }

        //已经上传的字节数
        private long _PastUploadAttachmentLength = 0;
        public long PastUploadAttachmentLength
        {
            set { _PastUploadAttachmentLength = value; }
            get { return _PastUploadAttachmentLength; }
        }

        private int _AttachmentPosition = 0;
        public int AttachmentPosition
        {
            set { _AttachmentPosition = value; }
            get { return _AttachmentPosition; }
        }

        //分享链接有效期
        private DateTime _ValidDateTime;
        /// <summary>
        /// Holds default(DateTime) until set; LDServerApi.Expiration treats DateTime.MaxValue as a
        /// link that never ends.
        /// </summary>
        public DateTime ValidDateTime
        {
            set { _ValidDateTime = value; }
            get { return _ValidDateTime; }
        }

        private UploadStates _UploadState = UploadStates.Await;
        /// <summary>
        /// New items start as Await.
        /// </summary>
        public UploadStates UploadState
        {
            set { _UploadState = value; }
            get { return _UploadState; }
        }

        private int _ProgressValue = 0;
        /// <summary>
        /// A percentage; LDServerApi computes such values as past * 100 / size, and 100 for an
        /// empty file.
        /// </summary>
        public int ProgressValue
        {
            set { _ProgressValue = value; }
            get { return _ProgressValue; }
        }

        //剩余时间 ("" until the first progress report)
        private string _RestTime = "";
        public string RestTime
        {
            set { _RestTime = value; }
            get { return _RestTime; }
        }

        private string _Speed = "";
        /// <summary>
        /// Empty until set, like RestTime.
        /// </summary>
        public string Speed
        {
            set { _Speed = value; }
            get { return _Speed; }
        }
        #endregion
    }
}
