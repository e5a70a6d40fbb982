using System;

namespace Jalvoto.Communication.Exceptions
{
    /// <summary>
    /// The station's data could not be read, or a line did not hold the three readings.
    /// </summary>
    public class UnableToReadDataFromWeatherStationException : Exception
    {
        public UnableToReadDataFromWeatherStationException(Exception innerException)
            : base("Unable to read data from the weather station.", innerException)
        {
        }
    }
}
