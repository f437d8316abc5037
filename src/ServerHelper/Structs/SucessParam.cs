/*
 * Carries what the success callback gets for one stored attachment: its display name, the Outlook
 * mail item it belongs to, a path, its size in bytes, the share link as a JSON string, and
 * separate preview and download links. The Outlook using supplies the _MailItem type. Every setter
 * is internal, so code outside the assembly only reads these values. Each string starts empty, the
 * size starts at zero and the mail item starts null until it is set.
 */
using Microsoft.Office.Interop.Outlook;

namespace ServerHelper.Structs
{
    /// <summary>
    /// Given to the success callback: the stored file and its share link (all links empty when no link was asked for).
    /// </summary>
    public class SucessParam : ParamBase
    {
        private string _AttachmentDisplayName = "";
        public string AttachmentDisplayName
        {
            internal set { _AttachmentDisplayName = value; }
            get { return _AttachmentDisplayName; }
        }

        /// <summary>
        /// Stays null unless it is set, so a reader must check it before calling Outlook members on
        /// it.
        /// </summary>
        private _MailItem _MailitemObj = null;
        public _MailItem MailitemObj
        {
            internal set { _MailitemObj = value; }
            get { return _MailitemObj; }
        }

        private string _AttachmentCacheSafePath = "";
        public string AttachmentCacheSafePath
        {
            internal set { _AttachmentCacheSafePath = value; }
            get { return _AttachmentCacheSafePath; }
        }

        private long _AttachmentSize = 0;
        public long AttachmentSize
        {
            internal set { _AttachmentSize = value; }
            get { return _AttachmentSize; }
        }

        //分享链接的JSON (MelbeNex.Model.ShareLinkJson)
        private string _OutLink = "";
        public string OutLink
        {
            internal set { _OutLink = value; }
            get { return _OutLink; }
        }

        private string _PreviewLink = "";
        public string PreviewLink
        {
            internal set { _PreviewLink = value; }
            get { return _PreviewLink; }
        }

        private string _DownLoadLink = "";
        public string DownLoadLink
        {
            internal set { _DownLoadLink = value; }
            get { return _DownLoadLink; }
        }
    }
}
