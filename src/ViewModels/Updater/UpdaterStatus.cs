/*
 * Updater progress states numbered 1 to 6, so no member is zero.
 */
namespace JalvoTo.ViewModels.Updater
{
    public enum UpdaterStatus
    {
        Checking = 1,
        Found = 2,
        NotFound = 3,
        Downloading = 4,
        Install = 5,
        Error = 6
    }
}
