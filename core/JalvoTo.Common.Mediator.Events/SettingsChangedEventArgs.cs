using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised after the application settings have been changed.
    /// </summary>
    public class SettingsChangedEventArgs : EventArgs
    {
    }
}
