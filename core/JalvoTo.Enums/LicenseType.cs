namespace JalvoTo.Enums
{
    /// <summary>
    /// The kinds of licence the licence manager reports.
    /// </summary>
    public enum LicenseType
    {
        Evaluation,
        Lite,
        Full
    }
}
