using System.Collections.Generic;

namespace MelbeNex
{
    /// <summary>
    /// Every attachment of every mail being sent through the drive, with the byte totals of the
    /// overall progress. The list is also the lock that callers take while they walk it.
    /// </summary>
    public class EvritraAttachments
    {
        #region 单例
        private static readonly EvritraAttachments _Instance = new EvritraAttachments();
        public static EvritraAttachments Instance
        {
            get { return _Instance; }
        }

        private EvritraAttachments()
        {
        }
        #endregion

        #region 属性
        private readonly List<EvritraAttachmentItem> _EvritraAttachmentItemList = new List<EvritraAttachmentItem>();
        public List<EvritraAttachmentItem> EvritraAttachmentItemList
        {
            get { return _EvritraAttachmentItemList; }
        }

        //所有邮件所有附件总大小
        private long _AllMailAllAttachmentAllLength = 0;
        public long AllMailAllAttachmentAllLength
        {
            set { _AllMailAllAttachmentAllLength = value; }
            get { return _AllMailAllAttachmentAllLength; }
        }

        //所有邮件已经上传的字节数
        private long _PastUploadAllMailAllAttachmentAllLength = 0;
        public long PastUploadAllMailAllAttachmentAllLength
        {
            set { _PastUploadAllMailAllAttachmentAllLength = value; }
            get { return _PastUploadAllMailAllAttachmentAllLength; }
        }
        #endregion

        #region 方法
        public void AddEvritraAttachmentItem(EvritraAttachmentItem item)
        {
            lock (_EvritraAttachmentItemList)
            {
                if (item != null && !_EvritraAttachmentItemList.Contains(item))
                {
                    _EvritraAttachmentItemList.Add(item);
                }
            }
        }

        public void RemoveEvritraAttachmentItem(EvritraAttachmentItem item)
        {
            lock (_EvritraAttachmentItemList)
            {
                _EvritraAttachmentItemList.Remove(item);
            }
        }

        /// <summary>
        /// Drops every attachment of the mail whose hash code is mailId.
        /// </summary>
        public void ClearEvritraAttachmentItem(int mailId)
        {
            lock (_EvritraAttachmentItemList)
            {
                _EvritraAttachmentItemList.RemoveAll(a => a.MailId == mailId);
            }
        }

        /// <summary>
        /// Finds the item holding this very attachment object (by reference) in the mail mailId;
        /// mailId 0 searches every mail.
        /// </summary>
        public EvritraAttachmentItem FindAttachmentItem(int mailId, object attachmentObj)
        {
            lock (_EvritraAttachmentItemList)
            {
                return _EvritraAttachmentItemList.Find(a => (mailId == 0 || a.MailId == mailId) && ReferenceEquals(a.OutlookAttachment, attachmentObj));
            }
        }
        #endregion
    }
}
