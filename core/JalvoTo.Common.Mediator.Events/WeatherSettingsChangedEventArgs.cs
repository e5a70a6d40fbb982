using System;
using Jalvoto.Communication.Communication;

namespace JalvoTo.Common.Mediator.Events
{
    /// <summary>
    /// Carries the weather station settings. The period is given in seconds and exposed as a
    /// TimeSpan. IsFromLoad is true when the settings come from a loaded file.
    /// </summary>
    public class WeatherSettingsChangedEventArgs : EventArgs
    {
        public WeatherSettingsChangedEventArgs(bool isEnabled, double updatePeriodSeconds, CommunicationPortType? selectedType,
            string comPort, string sourceFolder, bool isAutomaticDetection, bool? isFromLoad)
        {
            IsEnabled = isEnabled;
            UpdatePeriod = TimeSpan.FromSeconds(updatePeriodSeconds);
            SelectedType = selectedType;
            ComPort = comPort;
            SourceFolder = sourceFolder;
            IsAutomaticDetection = isAutomaticDetection;
            IsFromLoad = isFromLoad;
        }

        public bool IsEnabled { get; }

        public TimeSpan UpdatePeriod { get; }

        public CommunicationPortType? SelectedType { get; }

        public string ComPort { get; }

        public string SourceFolder { get; }

        public bool IsAutomaticDetection { get; }

        public bool? IsFromLoad { get; }
    }
}
