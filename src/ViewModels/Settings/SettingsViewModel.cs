using JalvoTo.Models;

namespace JalvoTo.ViewModels.Settings
{
    /// <summary>
    /// Copies of the settings the dialog edits, so a cancelled dialog leaves the stored settings
    /// untouched. ShowSettingsCommand writes them back on OK.
    /// </summary>
    public class SettingsViewModel : BaseViewModel
    {
        public SettingsViewModel(ApplicationSettingsModel settings)
        {
            CustomRpm = settings.Settings.CustomRpm;
            IsBroadcastEnabled = settings.Settings.IsBroadcastEnabled;
            BroadcastIntervalPeriod = settings.Settings.BroadcastIntervalPeriod;
            UserPassphrase = settings.Settings.UserPassphrase;
        }

        public double CustomRpm { get; set; }

        public bool IsBroadcastEnabled { get; set; }

        /// <summary>
        /// Minutes between broadcasts.
        /// </summary>
        public int BroadcastIntervalPeriod { get; set; }

        public string UserPassphrase { get; set; }
    }
}
