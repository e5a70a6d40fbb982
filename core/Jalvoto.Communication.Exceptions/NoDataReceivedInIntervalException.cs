using System;

namespace Jalvoto.Communication.Exceptions
{
    /// <summary>
    /// Nothing new came from the weather station within one read interval.
    /// </summary>
    public class NoDataReceivedInIntervalException : Exception
    {
        public NoDataReceivedInIntervalException(double intervalTimeInSeconds)
            : base("No new weather data in the last " + intervalTimeInSeconds + " s.")
        {
            IntervalTimeInSeconds = intervalTimeInSeconds;
        }

        public double IntervalTimeInSeconds { get; }
    }
}
