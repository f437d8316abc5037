/*
 * Tracks the upload progress of the attachments of one Outlook mail object. It keeps counters for
 * successful, failed and total uploads, total and uploaded byte sizes, a list of attachment
 * wrappers and a cache list of wrappers waiting to be uploaded. Wrappers are found in the main
 * list by display name, by reference to the Outlook attachment, or by that attachment's ToString
 * text, and each lookup returns the first match or null. RemoveEvritraAttachmentByState drops
 * every wrapper not in the Sucess state, takes its counts and bytes off the totals and empties the
 * cache. GetFirstCacheEvritraAttachmentItem hands out cached wrappers front first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using System.Threading;
namespace MelbeNex
{
    public class EvritraMailItem
    {
        private Object outlookMailItem;
        private Boolean isSend = false;

        public Object OutlookMailItem
        {
            get { return outlookMailItem; }
            set { outlookMailItem = value; }
        }
        public Boolean IsSend
        {
            get { return isSend; }
            set { isSend = value; }
        }
        //已经准备上传的附件的数量
        private int _UploadSucessAttachmentIndex = 0;
        public int UploadSucessAttachmentIndex
        {
            set { _UploadSucessAttachmentIndex = value; }
            get { return _UploadSucessAttachmentIndex; }
        }
        //已经失败上传的附件的数量
        private int _UploadFailAttachmentIndex = 0;
        public int UploadFailAttachmentIndex
        {
            set { _UploadFailAttachmentIndex = value; }
            get { return _UploadFailAttachmentIndex; }
        }
        //附件上传总数
        private int _UploadAttachmentCount = 0;
        public int UploadAttachmentCount
        {
            set { _UploadAttachmentCount = value; }
            get { return _UploadAttachmentCount; }
        }
        //用来缓存可以上传的Lenovo附件
        private List<EvritraAttachmentItem> _CacheAttachmentList = new List<EvritraAttachmentItem>();
        public List<EvritraAttachmentItem> CacheAttachmentList
        {
            set { _CacheAttachmentList = value; }
            get { return _CacheAttachmentList; }
        }
        //Lenovo附件列表
        private List<EvritraAttachmentItem> _EvritraAttachmentItemList = new List<EvritraAttachmentItem>();
        public List<EvritraAttachmentItem> EvritraAttachmentItemList
        {
            set { _EvritraAttachmentItemList = value; }
            get { return _EvritraAttachmentItemList; }
        }

        private Dictionary<Object, Thread> _ThreadDic = new Dictionary<Object, Thread>();
        public Dictionary<Object, Thread> ThreadDic
        {
            set { _ThreadDic = value; }
            get { return _ThreadDic; }
        }
        
        private int _ShareIndex = 0;
        public int ShareIndex
        {
            set { _ShareIndex = value; }
            get { return _ShareIndex; }
        }
        private long _AttachmentAllLength = 0; //附件总大小
        public long AttachmentAllLength
        {
            set
            {
                // Negative values are clamped to zero, so the subtractions in
                // RemoveEvritraAttachmentByState cannot drive the total below zero; e.g. 100 minus
                // 150 stores 0.
                if (value < 0)
                {
                    value = 0;
                }
                _AttachmentAllLength = value;
            }
            get { return _AttachmentAllLength; }
        }
        private long _PastUploadAttachmentAllLength = 0;//已经 上传的字节数
        public long PastUploadAttachmentAllLength
        {
            set
            {
                // Same clamp as AttachmentAllLength, so the uploaded byte count never goes
                // negative.
                if (value < 0)
                {
                    value = 0;
                }
                _PastUploadAttachmentAllLength = value;
            }

            get { return _PastUploadAttachmentAllLength; }
        }
        //根据附件的名字 查找对应 的Lenovo附件对象
        public EvritraAttachmentItem FindEvritraAttachmentItemByName(string attachmentDisplayName)
        {
            // Linear scan over EvritraAttachmentItemList; with duplicate display names only the
            // first entry is returned, and null means no entry matched.
            EvritraAttachmentItem lenovoattachmentitem = null;
            foreach (EvritraAttachmentItem lenovoattachmentitemlist in EvritraAttachmentItemList)
            {
                if (lenovoattachmentitemlist.AttachmentDisplayName == attachmentDisplayName)
                {
                    lenovoattachmentitem = lenovoattachmentitemlist;
                    break;
                }
            }
            return lenovoattachmentitem;
        }
        //根据附件的对象 查找对应 的Lenovo附件对象
        public EvritraAttachmentItem FindEvritraAttachmentItemByObj(object attachmentobj)
        {
            EvritraAttachmentItem lenovoattachmentitem = null;
            foreach (EvritraAttachmentItem lenovoattachmentitemlist in EvritraAttachmentItemList)
            {
                // Both sides are compared as references, so only the very same attachment object
                // matches, not an equal-looking one.
                if (lenovoattachmentitemlist.OutlookAttachment == attachmentobj)
                {
                    lenovoattachmentitem = lenovoattachmentitemlist;
                    break;
                }
            }
            return lenovoattachmentitem;
        }
        //根据附件的对象 字符串查找对应 的Lenovo附件对象
        public EvritraAttachmentItem FindEvritraAttachmentItemByObjName(string attachmentobj)
        {
            EvritraAttachmentItem lenovoattachmentitem = null;
            foreach (EvritraAttachmentItem lenovoattachmentitemlist in EvritraAttachmentItemList)
            {
                // Compares ToString text, so each entry reached before a match must have a
                // non-null OutlookAttachment.
                if (lenovoattachmentitemlist.OutlookAttachment.ToString() == attachmentobj)
                {
                    lenovoattachmentitem = lenovoattachmentitemlist;
                    break;
                }
            }
            return lenovoattachmentitem;
        }
        //在 对应 的Lenovo附件列表中 根据Lenovo附件对象 移除
        public void RemoveEvritraAttachmentByObj(EvritraAttachmentItem lenovoattachmentitem)
        {
            // The null check lets the result of a Find method be passed in directly, even when
            // nothing was found.
            if (lenovoattachmentitem != null)
            {
                EvritraAttachmentItemList.Remove(lenovoattachmentitem);
            }
        }
        //在 对应 的Lenovo附件列表中 根据Lenovo附件对象 移除非成功上传状态的附件
        public void RemoveEvritraAttachmentByState()
        {
            // Walks from the end so removing an entry does not shift the indices still to be
            // visited.
            for (int i = EvritraAttachmentItemList.Count - 1; i >= 0; i--)
            {
                EvritraAttachmentItem lenovoattachmentitem = EvritraAttachmentItemList[i];
                if (lenovoattachmentitem.UploadState != UploadStates.Sucess)
                {
                    // Example: three attachments of 100, 200 and 300 bytes where only the 200-byte
                    // one, with 50 bytes uploaded, is not Sucess: the count goes from 3 to 2, the
                    // total from 600 to 400, and the uploaded bytes drop by 50.
                    UploadAttachmentCount--;
                    AttachmentAllLength -= lenovoattachmentitem.AttachmentLength;
                    PastUploadAttachmentAllLength -= lenovoattachmentitem.PastUploadAttachmentLength;
                    EvritraAttachmentItemList.Remove(lenovoattachmentitem);
                }
            }
            // The whole cache is cleared, including any successful wrappers still queued in it.
            CacheAttachmentList.Clear();
        }
        //获取附件缓存列表中的 第一个Lenovo附件对象
        public EvritraAttachmentItem GetFirstCacheEvritraAttachmentItem()
        {
            // First() throws InvalidOperationException on an empty cache, so callers must check
            // CacheAttachmentList.Count first; the taken item is removed, so repeated calls yield
            // the cache in order.
            EvritraAttachmentItem lenovoattachmentitem= CacheAttachmentList.First();
            CacheAttachmentList.Remove(lenovoattachmentitem);
            return lenovoattachmentitem;
        }

    }
}
