using System;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// One reading of the weather station: temperature in °F, relative humidity in % and
    /// pressure in inHg.
    /// </summary>
    public class WeatherDataReceivedEventArgs : EventArgs
    {
        public WeatherDataReceivedEventArgs(double fahrenheit, double relativeHumidity, double pBar)
        {
            Fahrenheit = fahrenheit;
            RelativeHumidity = relativeHumidity;
            PBar = pBar;
        }

        public double Fahrenheit { get; }

        public double RelativeHumidity { get; }

        public double PBar { get; }
    }
}
