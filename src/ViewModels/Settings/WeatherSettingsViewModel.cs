using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using JalvoTo.Calculator.Model;
using JalvoTo.Models;
using Jalvoto.Communication.Communication;

namespace JalvoTo.ViewModels.Settings
{
    /// <summary>
    /// The weather station settings being edited. It starts from the station settings stored on
    /// the model; ShowWeatherSettingsCommand reads the result when the dialog is saved.
    /// </summary>
    public class WeatherSettingsViewModel : BaseViewModel
    {
        private readonly EvterexRacerModel _model;

        public WeatherSettingsViewModel(CommunicationPortType? selectedType, ApplicationSettingsModel settings, EvterexRacerModel model)
        {
            _model = model;
            SelectedWeatherStationType = selectedType;
            IsWeatherStationEnabled = model.IsWeatherStationEnabled;
            WeatherStationUpdatePeriod = model.WeatherStationUpdatePeriod;
            SelectedSourceFolder = model.WeatherStationSelectedFolder;
            IsAutomaticDetection = model.IsWeatherStationComPortAutomaticSelection;
        }

        public IEnumerable<CommunicationPortType> WeatherStationTypes =>
            Enum.GetValues(typeof(CommunicationPortType)).Cast<CommunicationPortType>();

        public CommunicationPortType? SelectedWeatherStationType { get; set; }

        public bool IsWeatherStationEnabled { get; set; }

        /// <summary>
        /// Seconds between readings.
        /// </summary>
        public int WeatherStationUpdatePeriod { get; set; }

        public string SelectedSourceFolder { get; set; }

        public bool IsAutomaticDetection { get; set; }

        public List<ComPortItem> ComPorts { get; private set; } = new List<ComPortItem>();

        /// <summary>
        /// Null when no port is selected.
        /// </summary>
        public ComPortItem SelectedComPort { get; set; }

        /// <summary>
        /// Lists the serial ports present now and selects the model's stored port if it is one.
        /// </summary>
        public override Task InitializeAsync()
        {
            ComPorts = SerialPort.GetPortNames().Select(name => new ComPortItem { PortName = name }).ToList();
            SelectedComPort = ComPorts.FirstOrDefault(port => port.PortName == _model.WeatherStationComPort);
            NotifyOfPropertyChange(nameof(ComPorts));
            NotifyOfPropertyChange(nameof(SelectedComPort));
            return Task.CompletedTask;
        }
    }
}
