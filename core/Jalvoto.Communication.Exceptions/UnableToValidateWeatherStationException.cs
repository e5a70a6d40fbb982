using System;

namespace Jalvoto.Communication.Exceptions
{
    /// <summary>
    /// No port gave a valid reading while the station was being validated.
    /// </summary>
    public class UnableToValidateWeatherStationException : Exception
    {
        public UnableToValidateWeatherStationException(Exception innerException)
            : base("Unable to validate the weather station.", innerException)
        {
        }
    }
}
