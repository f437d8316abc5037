using System;

namespace DBHelper.Model
{
    /// <summary>
    /// A mail saved to Drafts at quit while its upload waited, found again by subject and
    /// creation time (table DraftBoxMail).
    /// </summary>
    public class DraftBoxMailModel
    {
        public string MailSubject { get; set; } = "";
        public DateTime MailCreateTime { get; set; }
    }
}
