using System;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace JalvoTo.Calculator.Model
{
    // Units: temperatures in °F and °C; PBar in inHg (mmHg = inHg × 25.4, hPa = inHg × 33.8639);
    // Altitude and DAlt in feet; RelativeHumidity in %; AbsoluteHumidity in g/m³; air densities
    // in kg/m³.
    /// <summary>
    /// The weather: air and fuel temperatures, humidity and pressure (entered, or from Altitude when
    /// UseAltitude is set), and the dew point, humidity and density results.
    /// </summary>
    public class WeatherDataModel
    {
        private readonly object _lock = new object();
        private double? _pBar = 29.92126;
        private double? _altitude = 0;

        public event EventHandler<CalculationUpdatedEventArgs> CalculationUpdated;

        public double? Fahrenheit { get; set; } = 59;

        [XmlIgnore]
        public double Celsius { get => (Fahrenheit - 32) * 5 / 9 ?? 0; set => Fahrenheit = value * 9 / 5 + 32; }

        public string TempUnits { get; set; } = "°F";

        public double? FuelTempFahrenheit { get; set; } = 59;

        [XmlIgnore]
        public double FuelTempCelsius { get => (FuelTempFahrenheit - 32) * 5 / 9 ?? 0; set => FuelTempFahrenheit = value * 9 / 5 + 32; }

        public string FuelTempUnits { get; set; } = "°F";

        public bool FuelChiller { get; set; }

        public double? RelativeHumidity { get; set; } = 50;

        public bool UseAltitude { get; set; }

        /// <summary>
        /// The standard-atmosphere pressure at Altitude when UseAltitude is set, else the entered one.
        /// </summary>
        public double? PBar
        {
            get => !UseAltitude ? _pBar : _altitude == null ? null : 29.92126 * Math.Pow(1 - 6.8753e-6 * _altitude.Value, 5.2559);
            set => _pBar = value;
        }

        /// <summary>
        /// The entered altitude when UseAltitude is set, else the pressure altitude of PBar.
        /// </summary>
        public double? Altitude
        {
            get => UseAltitude ? _altitude : _pBar == null ? null : 145442.16 * (1 - Math.Pow(_pBar.Value / 29.92126, 0.190263));
            set => _altitude = value;
        }

        [XmlIgnore]
        public double mmHg { get => (PBar ?? 0) * 25.4; set => PBar = value / 25.4; }

        [XmlIgnore]
        public double hPa { get => (PBar ?? 0) * 33.8639; set => PBar = value / 33.8639; }

        public string PBarUnits { get; set; } = "Bar";

        public string DewPointUnits { get; set; } = "°F";

        [XmlIgnore]
        public double DewPointCelsius { get; private set; }

        public double DewPointFahrenheit => DewPointCelsius * 9 / 5 + 32;

        [XmlIgnore]
        public double? AbsoluteHumidity { get; private set; }

        [XmlIgnore]
        public double? DAlt { get; private set; }

        internal double? AirDensity { get; private set; }

        internal double? DryAirDensity { get; private set; }

        public Task CalculateAsync() => Task.Run(() =>
        {
            Update();
            OnCalculationUpdated();
        });

        internal void OnCalculationUpdated() => CalculationUpdated?.Invoke(this, new CalculationUpdatedEventArgs(CalculationProviderType.Weather));

        /// <summary>
        /// Computes the results. A null input leaves the results that need it null, and the dew
        /// point as it was.
        /// </summary>
        internal void Update()
        {
            lock (_lock)
            {
                double? celsius = (Fahrenheit - 32) * 5 / 9, kelvin = celsius + 273.15, pressure = PBar * 33.8639;
                // Vapour pressure in hPa.
                var vapour = RelativeHumidity / 100 * 6.1078 * Math.Pow(10, 7.5 * celsius / (237.3 + celsius) ?? 0);
                AbsoluteHumidity = 216.7 * vapour / kelvin;
                DryAirDensity = pressure * 100 / (287.058 * kelvin);
                AirDensity = (pressure - vapour) * 100 / (287.058 * kelvin) + vapour * 100 / (461.495 * kelvin);
                DAlt = AirDensity == null ? null : 145442.16 * (1 - Math.Pow(AirDensity.Value / 1.225, 0.234969));
                if (RelativeHumidity > 0 && celsius != null)
                {
                    var a = Math.Log(RelativeHumidity.Value / 100) + 17.27 * celsius.Value / (237.7 + celsius.Value);
                    DewPointCelsius = 237.7 * a / (17.27 - a);
                }
            }
        }
    }
}
