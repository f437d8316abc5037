namespace BralaRa.Model
{
    /// <summary>
    /// One share link inserted into a mail from the drive, kept under its mail's CacheMailShareObj.
    /// </summary>
    public class CacheAttachmentShareObj
    {
        #region 属性
        private string _OnlyAttachment = "";
        public string OnlyAttachment
        {
            set { _OnlyAttachment = value; }
            get { return _OnlyAttachment; }
        }

        private string _AttachmentDisplayName = "";
        public string AttachmentDisplayName
        {
            set { _AttachmentDisplayName = value; }
            get { return _AttachmentDisplayName; }
        }

        private string _ShareLinkHtml = "";
        public string ShareLinkHtml
        {
            set { _ShareLinkHtml = value; }
            get { return _ShareLinkHtml; }
        }
        #endregion
    }
}
