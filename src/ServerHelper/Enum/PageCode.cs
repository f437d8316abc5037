namespace ServerHelper.Enum
{
    /// <summary>
    /// Tells which page sent a request. It comes back as UserState, so each handler takes only its own replies.
    /// </summary>
    public enum PageCode
    {
        MainPage,
        ThisAddIn,
        SaveToSkyDrive,
        EvritraMailRibbon,
        Middle,
        Write,
        NEW_FOLDER
    }
}
