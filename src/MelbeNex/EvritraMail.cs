/*
 * Keeps one process-wide list of EvritraMailItem objects, one for each Outlook mail still being
 * processed. Add, find and remove each lock the list, so upload worker threads and the caller's
 * thread can use them together. The list property hands out the live list itself, and enumerating
 * it through that property does not take the lock.
 */
using System.Collections.Generic;

namespace MelbeNex
{
    /// <summary>
    /// The mails waiting for their attachments' upload before they are sent. Mails are matched
    /// by reference (the same Outlook item object).
    /// </summary>
    public class EvritraMail
    {
        #region 单例
        private static readonly EvritraMail _Instance = new EvritraMail();
        public static EvritraMail Instance
        {
            get { return _Instance; }
        }

        private EvritraMail()
        {
        }
        #endregion

        private readonly List<EvritraMailItem> _EvritraMailItemList = new List<EvritraMailItem>();
        public List<EvritraMailItem> EvritraMailItemList
        {
            get { return _EvritraMailItemList; }
        }

        #region 方法
        public EvritraMailItem FindEvritraMailItem(object outlookMailItem)
        {
            lock (_EvritraMailItemList)
            {
                // Matches by object identity rather than Equals; returns null when no item wraps
                // that mail object.
                return _EvritraMailItemList.Find(m => ReferenceEquals(m.OutlookMailItem, outlookMailItem));
            }
        }

        public void AddEvritraMailItem(EvritraMailItem item)
        {
            lock (_EvritraMailItemList)
            {
                // Null is ignored, and so is an item the list already contains, so adding the same
                // item twice keeps one entry.
                if (item != null && !_EvritraMailItemList.Contains(item))
                {
                    _EvritraMailItemList.Add(item);
                }
            }
        }

        public void RemoveEvritraMailItem(EvritraMailItem item)
        {
            lock (_EvritraMailItemList)
            {
                // Removing an item that is not in the list does nothing.
                _EvritraMailItemList.Remove(item);
            }
        }
        #endregion
    }
}
