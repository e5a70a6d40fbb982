/*
 * Numbered feature identifiers that start at 1, so NewFile is 2, CompressionRatio is 13, and zero
 * is never a named member.
 */
namespace JalvoTo.Service.FeatureTracking
{
    public enum Features
    {
        LoadFile = 1,
        NewFile,
        SettingsSaved,
        WeatherStationSettingsSaved,
        CheckForUpdates,
        DownloadUpdate,
        InstallUpdate,
        ApplyLicenseSuccess,
        ApplyLicenseFail,
        Leanouts,
        FlowOffsetAdjustment,
        NozzleOffsetAdjustment,
        CompressionRatio
    }
}
