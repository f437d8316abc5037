/*
 * Plain data holder for a user-action note, with five read-write properties backed by private
 * fields; strings start empty and the number at zero, so an unset note reads as blanks rather than
 * nulls.
 */
namespace ServerHelper.Structs
{
    /// <summary>
    /// One user-action note, sent with LDServerApi.SendNoteUserAction.
    /// </summary>
    public class NoteUserBase
    {
        private string _Category = "";
        public string Category
        {
            // Setters store any value unchecked, so assigning null here makes the getter return
            // null.
            set { _Category = value; }
            get { return _Category; }
        }

        private string _ActionName = "";
        public string ActionName
        {
            set { _ActionName = value; }
            get { return _ActionName; }
        }

        private string _Content = "";
        public string Content
        {
            set { _Content = value; }
            get { return _Content; }
        }

        private string _Uid = "";
        public string Uid
        {
            set { _Uid = value; }
            get { return _Uid; }
        }

        private long _Aid = 0;
        public long Aid
        {
            set { _Aid = value; }
            get { return _Aid; }
        }
    }
}
