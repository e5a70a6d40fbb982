using System;
using JalvoTo.Enums;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised once a valid licence has been loaded.
    /// </summary>
    public class LicenseLoadedEventArgs : EventArgs
    {
        public LicenseLoadedEventArgs(LicenseType licenseType, int daysRemaining)
        {
            LicenseType = licenseType;
            DaysRemaining = daysRemaining;
        }

        public LicenseType LicenseType { get; }

        public int DaysRemaining { get; }
    }
}
