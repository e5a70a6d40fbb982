using System;
using System.Globalization;
using System.Linq;
using Jalvoto.Communication.Exceptions;

namespace Jalvoto.Communication.Communication
{
    /// <summary>
    /// Where weather readings come from. A reading is one line of text: temperature in °F,
    /// relative humidity in % and pressure in inHg, separated by commas or blanks, with a dot as
    /// the decimal mark, for example "71.6,40,29.92".
    /// </summary>
    public abstract class WeatherSource
    {
        private static readonly char[] Separators = { ',', ';', ' ', '\t' };

        /// <summary>
        /// Checks that the source gives readings and returns the first one.
        /// </summary>
        public abstract WeatherDataReceivedEventArgs Validate();

        /// <summary>
        /// Returns the newest reading, or null when nothing new has arrived since the last one.
        /// </summary>
        public abstract WeatherDataReceivedEventArgs Read();

        public virtual void Close()
        {
        }

        protected static WeatherDataReceivedEventArgs Parse(string line)
        {
            try
            {
                var values = (line ?? string.Empty).Split(Separators, StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
                if (values.Length != 3) throw new FormatException("Expected three readings in \"" + line + "\".");
                return new WeatherDataReceivedEventArgs(values[0], values[1], values[2]);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new UnableToReadDataFromWeatherStationException(e);
            }
        }
    }
}
