/*
 * Edits the weather station settings in a dialog and announces the outcome through the mediator.
 * The dialog's view model is built from the model's current station type and the application
 * settings. The dialog result decides which values go into a WeatherSettingsChangedEventArgs: on
 * save, the edited values from the view model; otherwise, the values already stored on the model.
 * In both cases the event is raised, so listeners always hear once per Execute.
 */
using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Controls;
using JalvoTo.Extensions;
using JalvoTo.Models;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels.Settings;
using JalvoTo.Views.Settings;
using Jalvoto.Communication.Communication;

namespace JalvoTo.Commands
{
    public class ShowWeatherSettingsCommand : ICommand
    {
        readonly ApplicationSettingsModel _settings;
        /// <summary>
        /// Takes the currently selected station type, which may be null, plus the settings, and
        /// returns the dialog's view model.
        /// </summary>
        readonly Func<CommunicationPortType?, ApplicationSettingsModel, WeatherSettingsViewModel> _viewModelFactory;
        readonly Func<WeatherSettingsViewModel, WeatherSettingsWindow> _viewFactory;
        readonly IMediator _mediator;
        readonly EvterexRacerModel _model;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public ShowWeatherSettingsCommand(IMediator mediator, EvterexRacerModel model, ApplicationSettingsModel settings, Func<CommunicationPortType?, ApplicationSettingsModel, WeatherSettingsViewModel> viewModelFactory, Func<WeatherSettingsViewModel, WeatherSettingsWindow> viewFactory, IWindowService windowService)
        {
            _settings = settings;
            _viewFactory = viewFactory;
            _mediator = mediator;
            _viewModelFactory = viewModelFactory;
            _model = model;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            var viewModel = _viewModelFactory(_model.SelectedWeatherStationType, _settings);
            var view = _viewFactory(viewModel);
            // The view is shown directly as the dialog rather than being wrapped in a PopupWindow.
            var dialogResult = this._windowService.ShowDialog(view);
            if (dialogResult == true)
            {
                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.WeatherStationSettingsSaved);
                // Without a selected port, an empty port name is sent instead of null.
                var newPort = string.Empty;
                if (viewModel.SelectedComPort != null)
                {
                    newPort = viewModel.SelectedComPort.PortName;
                }
                // The final argument is false in both branches.
                _mediator.RaiseEvent(new WeatherSettingsChangedEventArgs(viewModel.IsWeatherStationEnabled,
                        viewModel.WeatherStationUpdatePeriod, viewModel.SelectedWeatherStationType, newPort,
                        viewModel.SelectedSourceFolder, viewModel.IsAutomaticDetection, false));
            }
            else
            {
                //when it is cancelled
                _mediator.RaiseEvent(new WeatherSettingsChangedEventArgs(_model.IsWeatherStationEnabled,
                        _model.WeatherStationUpdatePeriod, _model.SelectedWeatherStationType, _model.WeatherStationComPort,
                        _model.WeatherStationSelectedFolder, _model.IsWeatherStationComPortAutomaticSelection, false));
            }

        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
