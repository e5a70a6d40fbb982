using System;
using JalvoTo.Enums;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised once a valid licence has been loaded; nothing observes it yet.
    /// </summary>
    public class LicenseLoadedEventArgs : EventArgs
    {
        public LicenseLoadedEventArgs(LicenseType licenseType, int daysRemaining)
        {
        }
    }
}
