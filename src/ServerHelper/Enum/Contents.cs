namespace ServerHelper.Enum
{
    /// <summary>
    /// What a user action worked on (NoteUserBase.Content).
    /// </summary>
    public static class Contents
    {
        public const string File = "file";
        public const string Folder = "folder";
        public const string FileAndFolder = "file_and_folder";
    }
}
