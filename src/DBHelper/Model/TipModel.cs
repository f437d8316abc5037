namespace DBHelper.Model
{
    /// <summary>
    /// Whether a named tip is no longer shown (table Tip, key Name).
    /// </summary>
    public class TipModel
    {
        public bool NextNoTip { get; set; }
    }
}
