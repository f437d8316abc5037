namespace ServerHelper.Structs
{
    /// <summary>
    /// Given to the fail callback when an upload did not complete.
    /// </summary>
    public class FailParam : ParamBase
    {
        private string _AttachmentDisplayName = "";
        public string AttachmentDisplayName
        {
            internal set { _AttachmentDisplayName = value; }
            get { return _AttachmentDisplayName; }
        }

        private object _MailitemObj = null;
        public object MailitemObj
        {
            internal set { _MailitemObj = value; }
            get { return _MailitemObj; }
        }
    }
}
