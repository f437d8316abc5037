namespace DBHelper.Model
{
    /// <summary>
    /// Whether the next start offers to reopen the mails saved to Drafts at quit (table RecordDraftBox).
    /// </summary>
    public class RecordDraftBoxModel
    {
        public int ID { get; set; }
        public bool IsTipDraftBox { get; set; }
    }
}
