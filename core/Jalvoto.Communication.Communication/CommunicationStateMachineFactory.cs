using System;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Builds the state machine for the chosen station type. Nothing is opened or started here.
    /// </summary>
    public static class CommunicationStateMachineFactory
    {
        /// <summary>
        /// The serial source waits up to one interval for a line; an empty comPort selects the
        /// port automatically.
        /// </summary>
        public static CommunicationStateMachine CreateInstance(CommunicationPortType type, TimeSpan interval, string comPort, string sourceFolder)
        {
            var source = type == CommunicationPortType.ComPort
                ? (WeatherSource)new SerialWeatherSource(comPort, interval)
                : new FolderWeatherSource(sourceFolder);
            return new CommunicationStateMachine(source, interval);
        }
    }
}
