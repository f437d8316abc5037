using System;

namespace DBHelper.Model
{
    /// <summary>
    /// The last received mail whose attachments the auto backup uploaded (table RecordMail).
    /// A new record has UploadLastMailTime DateTime.MinValue: nothing is backed up yet.
    /// </summary>
    public class RecordMailModel
    {
        public int ID { get; set; }
        public string UploadLastMailName { get; set; } = "";
        public DateTime UploadLastMailTime { get; set; }
    }
}
