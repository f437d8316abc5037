namespace CommonHelper.Language
{
    /// <summary>
    /// The language family of the culture set with LanguageManager.SetLanguage.
    /// </summary>
    public enum LD_LANG
    {
        LS_LANG_ENUS,
        LS_LANG_ZHCN,
        LS_LANG_ZHTW
    }
}
