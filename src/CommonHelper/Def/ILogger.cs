using System;

namespace CommonHelper.Def
{
    /// <summary>
    /// Writes lines to the add-in's log file. The Debugs* variants mark their lines with a tag
    /// (Folder, Upload, UploadLittle, NetSelect) so one part can be followed.
    /// </summary>
    public interface ILogger
    {
        void Debugs(string message);

        void Debugs(Exception ex);

        void DebugsFolder(string message);

        void DebugsUpload(string message);

        void DebugsUploadLittle(string message);

        void DebugsNetSelect(string message);
    }
}
