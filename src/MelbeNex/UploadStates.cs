namespace MelbeNex
{
    /// <summary>
    /// Upload state of one attachment. A new item waits (Await) until its upload begins.
    /// </summary>
    public enum UploadStates
    {
        Await,
        Begin,
        Sucess,
        Fail
    }
}
