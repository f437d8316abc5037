/*
 * Holds the per-mail entries in one list shared by all callers; each method locks that list, so
 * adds, lookups and removals made from different threads never overlap.
 */
using System.Collections.Generic;

namespace BralaRa.Model
{
    /// <summary>
    /// Keeps one MailSavePath per open mail. Mails are matched by reference (the same Outlook item
    /// object), and every call may come from an upload thread.
    /// </summary>
    public class MailSavePathManager
    {
        #region 单例
        private static readonly MailSavePathManager _Instance = new MailSavePathManager();
        public static MailSavePathManager Instance
        {
            get { return _Instance; }
        }

        private MailSavePathManager()
        {
        }
        #endregion

        private readonly List<MailSavePath> _MailSavePathList = new List<MailSavePath>();

        #region 方法
        public void AddMailSavePath(MailSavePath path)
        {
            lock (_MailSavePathList)
            {
                // Null is ignored. Contains compares MailSavePath instances, so two separate
                // entries for the same mail can both be stored.
                if (path != null && !_MailSavePathList.Contains(path))
                {
                    _MailSavePathList.Add(path);
                }
            }
        }

        public MailSavePath FindMailSavePathByMailItemObj(object mailItem)
        {
            lock (_MailSavePathList)
            {
                // Returns the earliest entry for the mail, or null if there is none.
                return _MailSavePathList.Find(p => ReferenceEquals(p.MailItemObj, mailItem));
            }
        }

        public void RemoveMailSavePathByMailItemObj(object mailItem)
        {
            lock (_MailSavePathList)
            {
                // Removes every entry for the mail, including later duplicates that Find never
                // returns.
                _MailSavePathList.RemoveAll(p => ReferenceEquals(p.MailItemObj, mailItem));
            }
        }
        #endregion
    }
}
