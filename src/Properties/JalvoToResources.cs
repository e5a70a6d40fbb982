namespace JalvoTo.Properties
{
    /// <summary>
    /// Names under which the bootstrapper registers the two notifiers.
    /// </summary>
    public static class JalvoToResources
    {
        public const string JalvoTo_CurrentLicenseNotifier = JalvoToAutofacBootStrapper.UserDismissableNotifierKey;

        public const string JalvoTo_SnapshotQuotaNotifier = JalvoToAutofacBootStrapper.TimeBasedNotifierKey;
    }
}
