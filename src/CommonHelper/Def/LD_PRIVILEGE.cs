using System;

namespace CommonHelper.Def
{
    /// <summary>
    /// Access bits of a drive folder or file (TreeNodeJson.Access_mode); 2047 is every right.
    /// </summary>
    [Flags]
    public enum LD_PRIVILEGE
    {
        PREVIEW = 1,
        DOWNLOAD = 2,
        UPLOAD = 4,
        DELETE = 8,
        RENAME = 16,
        CREATE_FOLDER = 32,
        CREATE_DOWNLOAD_LINK = 64,
        CREATE_UPLOAD_LINK = 128,
        COPY = 256,
        MOVE = 512,
        SHARE = 1024
    }
}
