namespace MelbeNex
{
    /// <summary>
    /// Outlook release, from the major number of Application.Version.
    /// </summary>
    public enum OutlookVersion
    {
        Unknown,
        Outlook95,
        Outlook97,
        Outlook2000,
        OutlookXP,
        Outlook2003,
        Outlook2007,
        Outlook2010,
        Outlook2013,
        Outlook2016
    }
}
