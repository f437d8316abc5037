namespace ServerHelper.Structs
{
    /// <summary>
    /// Given to the pre-upload callback, which writes the attachment to AttachmentCachePath (a file under LDServerApi.CachePath).
    /// </summary>
    public class SaveParam : ParamBase
    {
        private string _AttachmentCachePath = "";
        public string AttachmentCachePath
        {
            internal set { _AttachmentCachePath = value; }
            get { return _AttachmentCachePath; }
        }
    }
}
