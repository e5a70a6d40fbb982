/*
 * Builds a fresh settings view model and shows it in a popup. On OK it copies the view model's
 * values into the application settings and the shared model. It then saves the settings, tracks
 * the use and raises a settings-changed event.
 */
using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Controls;
using JalvoTo.Models;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels.Settings;
using JalvoTo.Views.Settings;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Edits the custom RPM and the broadcast settings. Only OK stores them and announces the
    /// change; cancel discards the dialog's copies.
    /// </summary>
    public class ShowSettingsCommand : ICommand
    {
        readonly ApplicationSettingsModel _settings;
        readonly EvterexRacerModel _model;
        readonly IMediator _mediator;
        readonly Func<SettingsViewModel> _viewModelFactory;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public ShowSettingsCommand(ApplicationSettingsModel settings, EvterexRacerModel model, IMediator mediator,
            Func<SettingsViewModel> viewModelFactory, IWindowService windowService)
        {
            _settings = settings;
            _model = model;
            _mediator = mediator;
            _viewModelFactory = viewModelFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            // A new view model comes from the factory on each run, so edits left over from a
            // cancelled dialog do not carry over.
            var viewModel = _viewModelFactory();
            var window = new PopupWindow(new SettingsView(viewModel), "Settings", true, null, Properties.Resources.OK, null);
            // Any result other than true, whether false or null, returns before a single value is
            // copied.
            if (_windowService.ShowDialog(window) != true) return;

            _settings.Settings.CustomRpm = viewModel.CustomRpm;
            _settings.Settings.IsBroadcastEnabled = viewModel.IsBroadcastEnabled;
            _settings.Settings.BroadcastIntervalPeriod = viewModel.BroadcastIntervalPeriod;
            _settings.Settings.UserPassphrase = viewModel.UserPassphrase;
            // The fuel system computes its second set of results at this RPM.
            _model.FuelSystem.CustomRpm = viewModel.CustomRpm;
            // The settings are saved only after every field is copied, so the file holds the
            // complete set. The event is raised last, so subscribers see values that are already
            // saved.
            _settings.Save();
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.SettingsSaved);
            _mediator.RaiseEvent(new SettingsChangedEventArgs());
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
