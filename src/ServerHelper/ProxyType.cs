namespace ServerHelper
{
    /// <summary>
    /// How requests to the drive server reach it.
    /// </summary>
    public enum ProxyType
    {
        NoProxy,
        Default,
        UserProxy
    }
}
