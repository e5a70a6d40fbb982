/*
 * Exposes the main menu's commands for binding and tracks the version of the loaded file. Most
 * commands are injected; exit is built locally from the window service. The view model subscribes
 * to the mediator at construction, and that subscription delivers file-load events to Handle,
 * which updates Version and raises change notification for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Commands;
using JalvoTo.Commands.Licensing;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using Caliburn.Micro;

namespace JalvoTo.ViewModels
{
    [Export(typeof (MenuViewModel))]
    public class MenuViewModel : BaseViewModel, ISingleInstance, IShell, IAmObserver<LoadFileEventArgs>
    {
        private readonly EvterexRacerModel _model;
        private readonly IWindowService _windowService;
        private readonly IMediator _mediator;
        private readonly ICommand _showLicensingInformationCommand;
        private readonly ICommand _showLicensingOptionsCommand;
        private readonly ICommand _showLeanoutsCommand;
        private readonly ICommand _saveFileCommand;
        private readonly ICommand _showAboutCommand;
        private readonly ICommand _showSettingsCommand;
        private readonly ICommand _showWeatherSettingsCommand;
        private readonly ICommand _chooseDefaultSaveFolderCommand;
        private readonly ICommand _restoreFolderCommand;
        private readonly ICommand _showAdjustNozzlesCommand;
        private readonly ICommand _showFlowOffsetCommand;
        private readonly ICommand _checkUpdatesCommand;
        private readonly ICommand _exitApplicationCommand;
        private readonly ICommand _viewLogFolderCommand;
        private readonly ICommand _showCompressionRatioCalculatorCommand;
        private readonly ICommand _newFileCommand;
        private readonly ICommand _loadFileCommand;
        private int _version;

        public MenuViewModel(NewFileCommand newFileCommand, LoadFileCommand loadFileCommand,
                             SaveFileCommand saveFileCommand,
                             ChooseDefaultSaveFolderLocationCommand chooseDefaultSaveFolderCommand,
                             RestoreFolderCommand restoreFolderCommand,
                             ShowSettingsCommand showSettingsCommand,
                             ShowWeatherSettingsCommand showWeatherSettingsCommand,
                             ShowAdjustNozzlesCommand showAdjustNozzlesCommand,
                             ShowFlowOffsetCommand showFlowOffsetCommand,
                             ShowLicensingInformationCommand showLicensingInformationCommand,
                             ShowLicensingOptionsCommand showLicensingOptionsCommand,
                             ShowAboutCommand showAboutCommand,
                             CheckUpdatesCommand checkUpdatesCommand,
                             ViewLogFolderCommand viewLogFolderCommand,
                             ShowCompressionRatioCalculatorCommand showCompressionRatioCalculatorCommand,
                             EvterexRacerModel model, IWindowService windowService,
                             IMediator mediator)
        {
            _model = model;
            _windowService = windowService;
            _mediator = mediator;
            // Subscribing here, before the command fields are set, means Handle may run as soon as
            // a LoadFileEventArgs is published.
            _mediator.Subscribe(this);
            _newFileCommand = newFileCommand;
            _loadFileCommand = loadFileCommand;
            _saveFileCommand = saveFileCommand;
            _chooseDefaultSaveFolderCommand = chooseDefaultSaveFolderCommand;
            _restoreFolderCommand = restoreFolderCommand;
            _showSettingsCommand = showSettingsCommand;
            _showWeatherSettingsCommand = showWeatherSettingsCommand;
            _showAdjustNozzlesCommand = showAdjustNozzlesCommand;
            _showFlowOffsetCommand = showFlowOffsetCommand;
            _showLicensingInformationCommand = showLicensingInformationCommand;
            _showLicensingOptionsCommand = showLicensingOptionsCommand;
            _showAboutCommand = showAboutCommand;
            _checkUpdatesCommand = checkUpdatesCommand;
            _viewLogFolderCommand = viewLogFolderCommand;
            _showCompressionRatioCalculatorCommand = showCompressionRatioCalculatorCommand;
            // Exiting only asks the window service to close the main window; any shutdown work
            // follows from that.
            _exitApplicationCommand = new DelegateCommand(o => _windowService.CloseMainWindow());
        }

        public ICommand NewFileCommand
        {
            get { return _newFileCommand; }
        }

        public ICommand LoadFileCommand
        {
            get { return _loadFileCommand; }
        }

        public ICommand ShowLicensingInformationCommand
        {
            get { return _showLicensingInformationCommand; }
        }

        public ICommand ShowLicensingOptionsCommand
        {
            get { return _showLicensingOptionsCommand; }
        }

        public ICommand ShowLeanoutsCommand
        {
            get { return _showLeanoutsCommand; }
        }

        public ICommand SaveFileCommand
        {
            get { return _saveFileCommand; }
        }

        public ICommand ShowAboutCommand
        {
            get { return _showAboutCommand; }
        }

        public ICommand ShowSettingsCommand
        {
            get { return _showSettingsCommand; }
        }

        public ICommand ShowWeatherSettingsCommand
        {
            get { return _showWeatherSettingsCommand; }
        }

        public ICommand ChooseDefaultSaveFolderCommand
        {
            get { return _chooseDefaultSaveFolderCommand; }
        }

        public ICommand RestoreFolderCommand
        {
            get { return _restoreFolderCommand; }
        }

        public ICommand ShowAdjustNozzlesCommand
        {
            get { return _showAdjustNozzlesCommand; }
        }

        public ICommand ShowFlowOffsetCommand
        {
            get { return _showFlowOffsetCommand; }
        }

        public ICommand CheckUpdatesCommand
        {
            get { return _checkUpdatesCommand; }
        }

        public ICommand ExitApplicationCommand
        {
            get { return _exitApplicationCommand; }
        }

        public ICommand ViewLogFolderCommand
        {
            get { return _viewLogFolderCommand; }
        }

        public ICommand ShowCompressionRatioCalculatorCommand
        {
            get { return _showCompressionRatioCalculatorCommand; }
        }

        /// <summary>
        /// Raises change notification only when the value changes, so setting the same version
        /// twice leaves bindings undisturbed.
        /// </summary>
        [ReadOnlyProperty]
        public int Version
        {
            get { return _version; }
            set
            {
                if (_version == value)
                    return;
                _version = value;
                NotifyOfPropertyChange("Version");
            }
        }

        /// <summary>
        /// A file with no version is treated as version 1.
        /// </summary>
        public void Handle(LoadFileEventArgs eventArgs)
        {
            Version = eventArgs.File.Version.GetValueOrDefault(1);
        }
    }
}
