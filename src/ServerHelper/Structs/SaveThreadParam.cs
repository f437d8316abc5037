namespace ServerHelper.Structs
{
    /// <summary>
    /// Given to the pre-upload callback of a chunked upload once per chunk: it writes chunk BlockIndex of the file
    /// to BlockAttachmentCachePath.
    /// </summary>
    public class SaveThreadParam : ParamBase
    {
        private string _BlockAttachmentCachePath = "";
        public string BlockAttachmentCachePath
        {
            internal set { _BlockAttachmentCachePath = value; }
            get { return _BlockAttachmentCachePath; }
        }

        private int _BlockIndex = 0;
        public int BlockIndex
        {
            internal set { _BlockIndex = value; }
            get { return _BlockIndex; }
        }
    }
}
