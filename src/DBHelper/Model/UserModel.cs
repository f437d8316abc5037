using System;

namespace DBHelper.Model
{
    /// <summary>
    /// A signed-in user with the upload rules of the settings dialog (table User, key UserName).
    /// </summary>
    public class UserModel
    {
        public string UserName { get; set; } = "";
        public string PassWord { get; set; } = "";
        public bool IsLastLoginStatus { get; set; }
        public DateTime LastLoginTime { get; set; }
        /// <summary>
        /// Drive folder that receives the attachments of sent mail; empty means the default one.
        /// </summary>
        public string ShareFile { get; set; } = "";
        /// <summary>
        /// Cloud attachments on or off.
        /// </summary>
        public bool AttachmentType { get; set; } = true;
        /// <summary>
        /// Backs up the attachments of received mail.
        /// </summary>
        public bool AutoTransfer { get; set; }
        /// <summary>
        /// Applies FileFilter, a comma-separated list of extensions (".exe,.bat") to leave out.
        /// </summary>
        public bool FileType { get; set; }
        public string FileFilter { get; set; } = "";
        /// <summary>
        /// Applies the size range MinAttchmentSize..MaxAttchmentSize; Max -1 means no upper limit.
        /// </summary>
        public bool FanWei { get; set; }
        public double MinAttchmentSize { get; set; } = 0;
        public double MaxAttchmentSize { get; set; } = -1;
        public bool SendMailTip { get; set; }
        /// <summary>
        /// Link validity, an index 0..4 read by CommonConfigure.ToValidDateTime (1 = 7 days).
        /// </summary>
        public int ValidTimeInt { get; set; } = 1;
    }
}
