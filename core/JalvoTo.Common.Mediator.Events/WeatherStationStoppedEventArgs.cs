using System;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Raised when the weather station is switched off in the settings.
    /// </summary>
    public class WeatherStationStoppedEventArgs : EventArgs
    {
    }
}
