using System.Collections.Generic;

namespace BralaRa.Model
{
    /// <summary>
    /// The share links inserted into one mail from the drive. Instance is the registry of all
    /// mails; mails are matched by reference (the same Outlook item object).
    /// </summary>
    public class CacheMailShareObj
    {
        #region 单例
        private static readonly CacheMailShareObj _Instance = new CacheMailShareObj(null);
        public static CacheMailShareObj Instance
        {
            get { return _Instance; }
        }
        #endregion

        private readonly object mailItemObj;
        private readonly List<CacheMailShareObj> mailShareList = new List<CacheMailShareObj>();
        private readonly List<CacheAttachmentShareObj> attachmentShareList = new List<CacheAttachmentShareObj>();

        private CacheMailShareObj(object mailItem)
        {
            mailItemObj = mailItem;
        }

        #region 方法
        public CacheMailShareObj CreateCacheMailShareObj(object mailItem)
        {
            return new CacheMailShareObj(mailItem);
        }

        public void InsertCacheMailShareObj(CacheMailShareObj obj)
        {
            lock (mailShareList)
            {
                if (obj != null && !mailShareList.Contains(obj))
                {
                    mailShareList.Add(obj);
                }
            }
        }

        public CacheMailShareObj FindCacheMailShareObjByMailItem(object mailItem)
        {
            lock (mailShareList)
            {
                return mailShareList.Find(m => ReferenceEquals(m.mailItemObj, mailItem));
            }
        }

        public void InsertCacheAttachmentShareObj(CacheMailShareObj mailShare, CacheAttachmentShareObj attShare)
        {
            lock (mailShare.attachmentShareList)
            {
                mailShare.attachmentShareList.Add(attShare);
            }
        }

        public CacheAttachmentShareObj FindCacheAttachmentShareObjByAttachmentId(CacheMailShareObj mailShare, string onlyAttachment)
        {
            lock (mailShare.attachmentShareList)
            {
                return mailShare.attachmentShareList.Find(a => a.OnlyAttachment == onlyAttachment);
            }
        }
        #endregion
    }
}
