using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;

namespace JalvoTo.Commands.Weather
{
    /// <summary>
    /// Reconnects the weather station with the settings stored on the model. IsFromLoad is false,
    /// because WeatherViewModel starts the source only then.
    /// </summary>
    public class TryConnectWeatherStationCommand : ICommand
    {
        readonly EvterexRacerModel _model;
        readonly IMediator _mediator;
        public event EventHandler CanExecuteChanged;

        public TryConnectWeatherStationCommand(EvterexRacerModel model, IMediator mediator)
        {
            _model = model;
            _mediator = mediator;
        }

        public void Execute(object parameter)
        {
            _mediator.RaiseEvent(new WeatherSettingsChangedEventArgs(_model.IsWeatherStationEnabled,
                    _model.WeatherStationUpdatePeriod, _model.SelectedWeatherStationType, _model.WeatherStationComPort,
                    _model.WeatherStationSelectedFolder, _model.IsWeatherStationComPortAutomaticSelection, false));
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
