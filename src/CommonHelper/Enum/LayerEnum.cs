namespace CommonHelper.Enum
{
    /// <summary>
    /// The layer a logger writes for; it appears in every log line.
    /// </summary>
    public enum LayerEnum
    {
        UI,
        App,
        GUI,
        UICODE,
        AddIn,
        PASSIVE_LAYER,
        PRESENTATION
    }
}
