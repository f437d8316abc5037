using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace BralaRa
{
    /// <summary>
    /// The markers that tie a mail's HTML body to its share block (see
    /// CommonConfigure.ShareLinkAddToHTMLBody). Each mark carries its own id, so two mails never
    /// share markers. A marker is the rest of an opening div tag: "id='…'>" as the add-in writes
    /// it, and "id=…>" as Outlook's editor rewrites it once the value needs no quotes.
    /// ShareMarkTwo/Two2 name the container div, ShareMarkOne/One2 the div holding the link table.
    /// Instance is the registry of the mark in use per mail (matched by reference).
    /// </summary>
    public class ShareMark
    {
        #region 单例
        private static readonly ShareMark _Instance = new ShareMark();
        public static ShareMark Instance
        {
            get { return _Instance; }
        }
        #endregion

        #region 属性
        private readonly string _ShareMarkOne;
        public string ShareMarkOne
        {
            get { return _ShareMarkOne; }
        }

        private readonly string _ShareMarkOne2;
        public string ShareMarkOne2
        {
            get { return _ShareMarkOne2; }
        }

        private readonly string _ShareMarkTwo;
        public string ShareMarkTwo
        {
            get { return _ShareMarkTwo; }
        }

        private readonly string _ShareMarkTwo2;
        public string ShareMarkTwo2
        {
            get { return _ShareMarkTwo2; }
        }
        #endregion

        private readonly List<KeyValuePair<_MailItem, ShareMark>> markList = new List<KeyValuePair<_MailItem, ShareMark>>();

        private ShareMark()
        {
            // Letters and digits only, so the editor's unquoted form is exactly ShareMark…2.
            string key = Guid.NewGuid().ToString("N");
            _ShareMarkOne = "id='EvritraShare" + key + "'>";
            _ShareMarkOne2 = "id=EvritraShare" + key + ">";
            _ShareMarkTwo = "id='EvritraDiv" + key + "'>";
            _ShareMarkTwo2 = "id=EvritraDiv" + key + ">";
        }

        #region 方法
        public ShareMark CreateShareMark()
        {
            return new ShareMark();
        }

        /// <summary>
        /// Gives the mail this mark unless it already has one: a mail keeps its first mark, so
        /// every later link lands in the block that mark names.
        /// </summary>
        public void InsertMailItemShareMark(_MailItem mailItem, ShareMark mark)
        {
            lock (markList)
            {
                if (FindShareMarkByMailItem(mailItem) == null)
                {
                    markList.Add(new KeyValuePair<_MailItem, ShareMark>(mailItem, mark));
                }
            }
        }

        public ShareMark FindShareMarkByMailItem(_MailItem mailItem)
        {
            lock (markList)
            {
                return markList.Find(m => ReferenceEquals(m.Key, mailItem)).Value;
            }
        }

        public void RemoveShareMarkByMailItem(_MailItem mailItem)
        {
            lock (markList)
            {
                markList.RemoveAll(m => ReferenceEquals(m.Key, mailItem));
            }
        }
        #endregion
    }
}
