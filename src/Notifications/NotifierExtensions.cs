using JalvoTo.Models;
using JalvoTo.Service.Window;
using ToastNotifications;

namespace JalvoTo.Notifications
{
    /// <summary>
    /// The application's own toast messages.
    /// </summary>
    public static class NotifierExtensions
    {
        /// <summary>
        /// Closing the toast with its button stores that the notice was dismissed, so it is not
        /// shown again until a licence is applied.
        /// </summary>
        public static void ShowLicenseExpiringSoonMessage(this Notifier notifier, IWindowService windowService, ApplicationSettingsModel settings, int daysRemaining)
        {
            notifier.Notify(string.Format("Your licence expires in {0} days. Renew it to keep using SnapOptima.", daysRemaining), () =>
            {
                settings.Settings.HasDismissedLicenseExpiryMessage = true;
                settings.Save();
            });
        }

        public static void ShowSnapshotTakenMessage(this Notifier notifier, IWindowService windowService, string filename)
        {
            notifier.Notify(string.Format("Snapshot saved to {0}", filename));
        }
    }
}
