namespace ServerHelper.Enum
{
    /// <summary>
    /// Category of a user-action note (NoteUserBase.Category).
    /// </summary>
    public static class Categorys
    {
        public const string CategoryName1 = "outlook";
    }
}
