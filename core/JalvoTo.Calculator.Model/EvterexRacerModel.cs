using System;
using System.Reflection;
using System.Xml.Serialization;
using Jalvoto.Communication.Communication;

namespace JalvoTo.Calculator.Model
{
    // Units: WeatherStationUpdatePeriod in seconds; FuelSystem, Weather and CompressionRatio state
    // their own.
    /// <summary>
    /// The root model every view model shares, and the content of an .ark file (XmlSerializer).
    /// </summary>
    public class EvterexRacerModel
    {
        private FuelSystemModel _fuelSystem;

        public EvterexRacerModel() : this(new FuelSystemModel(), new WeatherDataModel(), new CompressionRatioModel())
        {
        }

        public EvterexRacerModel(FuelSystemModel fuelSystem, WeatherDataModel weather, CompressionRatioModel compressionRatio)
        {
            FuelSystem = fuelSystem;
            Weather = weather;
            CompressionRatio = compressionRatio;
        }

        public FuelSystemModel FuelSystem
        {
            get => _fuelSystem;
            set
            {
                _fuelSystem = value;
                value.Root = this;
            }
        }

        public WeatherDataModel Weather { get; set; }

        public CompressionRatioModel CompressionRatio { get; set; }

        public string Track { get; set; }

        public string TrackEvent { get; set; }

        public string Comments { get; set; }

        public DateTime DateTime { get; set; } = DateTime.Now;

        public int? Version { get; set; }

        public bool IsWeatherStationEnabled { get; set; }

        public int WeatherStationUpdatePeriod { get; set; } = 60;

        public CommunicationPortType? SelectedWeatherStationType { get; set; }

        public string WeatherStationComPort { get; set; }

        public string WeatherStationSelectedFolder { get; set; }

        public bool IsWeatherStationComPortAutomaticSelection { get; set; }

        /// <summary>
        /// Copies every saved value of source into this model and its parts, keeping their
        /// instances. DateTime stays: the file properties set it to the load time.
        /// </summary>
        public void LoadFromModel(EvterexRacerModel source)
        {
            var dateTime = DateTime;
            Copy(this, source);
            DateTime = dateTime;
        }

        /// <summary>
        /// A Lite licence has no tool screens, so what they set goes back to its defaults.
        /// </summary>
        public void SetLiteValues()
        {
            FuelSystem.LeanoutStages = FuelSystemModel.NewLeanouts();
            FuelSystem.FlowOffset = null;
            FuelSystem.UseFlowOffset = false;
            FuelSystem.Use9000RPM = false;
            FuelSystem.ClearNozzleOffsets();
        }

        /// <summary>
        /// Copies the properties XmlSerializer saves; the model parts are copied into in place.
        /// </summary>
        private static void Copy(object target, object source)
        {
            foreach (var property in target.GetType().GetProperties())
            {
                if (property.GetSetMethod() == null || property.IsDefined(typeof(XmlIgnoreAttribute)))
                {
                    continue;
                }
                var type = property.PropertyType;
                if (type.IsClass && type != typeof(string) && !type.IsArray)
                {
                    Copy(property.GetValue(target), property.GetValue(source));
                }
                else
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}
