namespace ServerHelper.Enum
{
    /// <summary>
    /// Action of a user-action note (NoteUserBase.ActionName).
    /// </summary>
    public static class ActionNames
    {
        public const string SendUpload = "send_upload";
        public const string ReadUpload = "read_upload";
        public const string LocalUpload = "local_upload";
        public const string NetDownload = "net_download";
    }
}
