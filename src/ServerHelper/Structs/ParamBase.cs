namespace ServerHelper.Structs
{
    /// <summary>
    /// Argument of the upload callbacks: the attachment (an Outlook attachment or a file path) the upload is for.
    /// </summary>
    public class ParamBase
    {
        private object _AttachmentObj = null;
        public object AttachmentObj
        {
            internal set { _AttachmentObj = value; }
            get { return _AttachmentObj; }
        }
    }
}
