/*
 * The shell view model holds the calculation model and the child view models, and reacts to
 * mediator events for startup, file loading, file saving and saved snapshots. The constructor
 * checks the license first, ending the process if it is invalid, then subscribes to the four event
 * types and hooks license expiry. At startup it picks a default, last or blank file and raises a
 * LoadFileEventArgs for it, which this class also subscribes to. Loading rebinds the nozzle
 * setters, fills the model, recalculates weather and then the fuel system, and broadcasts the
 * file's weather station settings, with IsBusy set for the duration.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Commands;
using JalvoTo.Extensions;
using JalvoTo.Notifications;
using JalvoTo.Models;
using JalvoTo.Properties;
using JalvoTo.Service.Notification;
using JalvoTo.Services.License;
using JalvoTo.Services.License.Extensions;
using JalvoTo.Service.Weather;
using JalvoTo.Service.Window;
using JalvoTo.Shared;
using Autofac;
using JalvoTo.Views.License;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Service.Snapshot;
using ToastNotifications;
using JalvoTo.Services.Logging;
using NLog;
using NLog.Fluent;

namespace JalvoTo.ViewModels
{
    /// <summary>
    /// Exported to MEF under its own concrete type; the constructor marked ImportingConstructor
    /// supplies every dependency.
    /// </summary>
    [Export(typeof(JalvoToViewModel))]
    public class JalvoToViewModel : BaseViewModel, ISingleInstance, IShell, IAmObserver<LoadFileEventArgs>, IAmObserver<SaveFileEventArgs>, IAmObserver<JalvoToStartupEventArgs>, IAmObserver<SavedSnapshotEventArgs>
    {
        private readonly ApplicationSettingsModel Settings;
        private readonly INotificationService _notificationService;
        private readonly ILicenseManager _licenseManager;
        private readonly IMediator _mediator;
        private readonly TooltipsCollection _tooltipsCollection;
        private readonly IWeatherService _weatherService;
        private readonly Func<RegisterView> _registerViewFactory;
        private readonly IWindowService _windowService;
        private readonly ISnapshotService _snapshotService;
        /// <summary>
        /// Two separate Notifier instances, resolved by name from the Autofac scope, so license and
        /// snapshot messages can be configured independently.
        /// </summary>
        private readonly Notifier currentLicenseNotifier;
        private readonly Notifier snapshotQuotaNotifier;
        private EvterexRacerModel _calculation;
        private ICommand _closeWindowCommand;
        private ICommand _showDebugCommand;
        /// <summary>
        /// Set by InitialiseExtraBindings; each lambda reads Calculation when it is invoked, so it
        /// acts on whichever model is current at that moment.
        /// </summary>
        private Action<int> _setNozzleCount;
        private Action<int> _setPrimaryNozzleCount;
        private Action<int> _setSecondaryNozzleCount;
        private int _injectorCount;
        private string _title;
        private string _daysLeft;
        private string _filename;
        /// <summary>
        /// Set on the first expiry callback so the expiry message box appears only once, even if
        /// the event fires again.
        /// </summary>
        private bool _licenseExpired;
        private bool _disposedForLicenseBeingExpired;
        private bool _createNewFileWithoutConfirmation;
        private int _selectedInjectorCount;
        private bool _isBusy;

        [ImportingConstructor]
        public JalvoToViewModel(ILicenseManager licenseManager,
            INotificationService notificationService,
            ApplicationSettingsModel settings,
            IMediator mediator,
            IWeatherService weatherService,
            IWindowService windowService,
            ISnapshotService snapshotService,
            Func<RegisterView> registerViewFactory,
            EvterexRacerModel model,
            MenuViewModel menuViewModel,
            FilePropertiesViewModel filePropertiesViewModel,
            FuelSystemViewModel fuelSystemViewModel,
            WeatherViewModel weatherViewModel,
            CalculationViewModel calculationViewModel,
            TooltipsCollection tooltipsCollection,
            ILifetimeScope scope)
        {
            _notificationService = notificationService;
            _licenseManager = licenseManager;
            Settings = settings;
            _mediator = mediator;
            _tooltipsCollection = tooltipsCollection;
            _weatherService = weatherService;
            _registerViewFactory = registerViewFactory;
            _windowService = windowService;
            _snapshotService = snapshotService;
            // ResolveNamed throws if no Notifier is registered under the resource key, so
            // construction fails without both registrations.
            currentLicenseNotifier = scope.ResolveNamed<Notifier>(JalvoToResources.JalvoTo_CurrentLicenseNotifier);
            snapshotQuotaNotifier = scope.ResolveNamed<Notifier>(JalvoToResources.JalvoTo_SnapshotQuotaNotifier);

            MenuViewModel = menuViewModel;
            FilePropertiesViewModel = filePropertiesViewModel;
            FuelSystemViewModel = fuelSystemViewModel;
            WeatherViewModel = weatherViewModel;
            CalculationViewModel = calculationViewModel;

            // Calculation must be assigned before InitialiseExtraBindings, which reads
            // Calculation.FuelSystem.Injector.Count and would otherwise hit a null model.
            Calculation = model;
            // The custom RPM is an application setting; files neither save nor load it.
            Calculation.FuelSystem.CustomRpm = settings.Settings.CustomRpm;

            InitialiseExtraBindings();

            // May end the process when the license is invalid; in that case no subscriptions below
            // are ever made.
            GetLicenseStatus();

            _mediator.Subscribe<LoadFileEventArgs>(this);
            _mediator.Subscribe<SaveFileEventArgs>(this);
            _mediator.Subscribe<JalvoToStartupEventArgs>(this);
            _mediator.Subscribe<SavedSnapshotEventArgs>(this);

            var lm = _licenseManager;
            // The handler ends the application, so expiry while running is never recoverable.
            lm.LicenseExpired += CheckForValidLicense;
        }

        public EvterexRacerModel Calculation
        {
            get { return _calculation; }
            set
            {
                // Equals on the same instance returns early, so reassigning the current model
                // raises no change notification.
                if (Equals(_calculation, value)) return;

                _calculation = value;
                NotifyOfPropertyChange(() => Calculation);
            }
        }

        public ICommand CloseWindowCommand
        {
            get { return _closeWindowCommand; }
            set
            {
                if (Equals(_closeWindowCommand, value)) return;
                _closeWindowCommand = value;
                NotifyOfPropertyChange(() => CloseWindowCommand);
            }
        }

        public ICommand ShowDebugCommand
        {
            get { return _showDebugCommand; }
            set
            {
                if (Equals(_showDebugCommand, value)) return;
                _showDebugCommand = value;
                NotifyOfPropertyChange(() => ShowDebugCommand);
            }
        }

        public Action<int> SetNozzleCount
        {
            get { return _setNozzleCount; }
            set
            {
                if (Equals(_setNozzleCount, value)) return;
                _setNozzleCount = value;
                NotifyOfPropertyChange(() => SetNozzleCount);
            }
        }

        public Action<int> SetPrimaryNozzleCount
        {
            get { return _setPrimaryNozzleCount; }
            set
            {
                if (Equals(_setPrimaryNozzleCount, value)) return;
                _setPrimaryNozzleCount = value;
                NotifyOfPropertyChange(() => SetPrimaryNozzleCount);
            }
        }

        public Action<int> SetSecondaryNozzleCount
        {
            get { return _setSecondaryNozzleCount; }
            set
            {
                if (Equals(_setSecondaryNozzleCount, value)) return;
                _setSecondaryNozzleCount = value;
                NotifyOfPropertyChange(() => SetSecondaryNozzleCount);
            }
        }

        public int InjectorCount
        {
            get { return _injectorCount; }
            set
            {
                if (_injectorCount == value) return;
                _injectorCount = value;
                NotifyOfPropertyChange(() => InjectorCount);
            }
        }

        public string Title
        {
            get { return _title; }
            private set
            {
                // The comparison ignores case, so a new title differing only in letter case is not
                // stored; setting "abc" over "ABC" keeps "ABC".
                if (string.Equals(_title, value, StringComparison.OrdinalIgnoreCase)) return;
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public string Filename
        {
            get { return _filename; }
            set
            {
                // Same case-insensitive rule as Title: a filename differing only in case neither
                // replaces the stored one nor notifies.
                if (string.Equals(_filename, value, StringComparison.OrdinalIgnoreCase)) return;
                _filename = value;
                NotifyOfPropertyChange(() => Filename);
            }
        }

        public string DaysLeft
        {
            get { return _daysLeft; }
            private set
            {
                if (string.Equals(_daysLeft, value, StringComparison.OrdinalIgnoreCase)) return;
                _daysLeft = value;
                NotifyOfPropertyChange(() => DaysLeft);
            }
        }

        /// <summary>
        /// Loads the startup file first, then decides on the expiry warning and the broadcast
        /// notification.
        /// </summary>
        public void Handle(JalvoToStartupEventArgs eventArgs)
        {
            LoadStartupFile();

            var daysRemaining = _licenseManager.GetDaysRemaining();

            if (!Settings.Settings.HasDismissedLicenseExpiryMessage)
            {
                // Only non-evaluation licenses are warned, and only at 30 days or fewer; 30
                // remaining shows the message, 31 does not, and a dismissed message suppresses it
                // entirely.
                if (!_licenseManager.IsEvaluation() && daysRemaining <= 30)
                {
                    currentLicenseNotifier.ShowLicenseExpiringSoonMessage(_windowService, Settings, daysRemaining);
                }
            }

            // Evaluation licenses and disabled broadcasts return before the interval is set, so
            // neither reaches the notification service here.
            if (_licenseManager.IsEvaluation() || !Settings.Settings.IsBroadcastEnabled) return;

            _notificationService.SetNotificationInterval(Settings.Settings.BroadcastIntervalPeriod);
            _notificationService.SendNotification();
        }

        /// <summary>
        /// async void because it is an event handler; a null File returns before IsBusy is touched,
        /// so the busy flag is never left set for an ignored event.
        /// </summary>
        public async void Handle(LoadFileEventArgs eventArgs)
        {
            if (eventArgs.File == null)
            {
                return;
            }

            IsBusy = true;

            // A failed calculation still ends the busy state; its exception goes on to the
            // dispatcher's error report.
            try
            {
                // Runs before LoadFromModel, so SelectedInjectorCount here still reflects the
                // previous model; ForceNozzleUpdates below refreshes it after the load.
                InitialiseExtraBindings();

                Calculation.LoadFromModel(eventArgs.File);

                // Lite values are applied after the file's values, so they override whatever the
                // file contained.
                if (_licenseManager.IsLite())
                {
                    Calculation.SetLiteValues();
                }

                // New blank files arrive with string.Empty, which Path.GetFileName returns
                // unchanged, leaving an empty Filename.
                Filename = Path.GetFileName(eventArgs.FileName);

                // Raises collection-changed notifications on the loaded nozzle collections so
                // bound views redraw the new counts.
                ForceNozzleUpdates();

                // Awaited one after the other: the fuel system calculation starts only after the
                // weather calculation completes.
                await Calculation.Weather.CalculateAsync();

                await Calculation.FuelSystem.CalculateAsync();

                // Passes the loaded file's weather station settings to other subscribers so they
                // follow the file just opened.
                _mediator.RaiseEvent(new WeatherSettingsChangedEventArgs(
                    Calculation.IsWeatherStationEnabled,
                    Calculation.WeatherStationUpdatePeriod,
                    Calculation.SelectedWeatherStationType,
                    Calculation.WeatherStationComPort,
                    Calculation.WeatherStationSelectedFolder,
                    Calculation.IsWeatherStationComPortAutomaticSelection,
                    true));

                _notificationService.SendNotification();

                // Forwarded only after both calculations finish, so the fuel system view model
                // sees the recalculated model.
                FuelSystemViewModel.Handle(eventArgs);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public void Handle(SaveFileEventArgs eventArgs)
        {

        }

        /// <summary>
        /// Chooses what to load at startup and raises a LoadFileEventArgs for it rather than
        /// loading directly, so every path goes through the same load handler.
        /// </summary>
        private void LoadStartupFile()
        {
            if (Settings.Settings.IsFirstRun)
            {
                // On first run an empty save folder gets the default save path and is saved
                // immediately, before the user is prompted.
                if (string.IsNullOrEmpty(Settings.Settings.SaveFolder))
                {
                    Settings.Settings.SaveFolder = FileExtensions.GetDefaultSavePath();
                    Settings.Save();
                }

                if (MessageBox.Show(
                        Application.Current.MainWindow,
                        LocalizedStrings.LoadLastFile_Message, LocalizedStrings.LoadLastFile_Caption,
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The default file comes from an embedded application resource; if LoadStream
                    // returns null, no load event is raised and the model stays as constructed.
                    var defaultFile = LoadFileCommand.LoadStream(Application.GetResourceStream(new Uri("/SnapOptima;component/DefaultFile.snap", UriKind.Relative)).Stream);

                    if (defaultFile != null)
                    {
                        _mediator.RaiseEvent(new LoadFileEventArgs(defaultFile, "DefaultFile.snap", false, true));
                    }
                }
                else
                {
                    // Declining starts a blank file at version 2, using the current model itself
                    // as the file with an empty name.
                    Calculation.Version = 2;
                    _mediator.RaiseEvent(new LoadFileEventArgs(Calculation, string.Empty, true, false));
                }

                // Cleared and saved whichever answer was given, so the next start takes the else
                // branch and the prompt is not repeated.
                Settings.Settings.IsFirstRun = false;
                Settings.Save();
            }
            else
            {
                if (!string.IsNullOrEmpty(Settings.Settings.LastFile))
                {
                    if (File.Exists(Settings.Settings.FullLastFilePath))
                    {
                        Filename = Path.GetFileName(Settings.Settings.FullLastFilePath);

                        // FileShare.ReadWrite lets the file open even while another process holds
                        // it open for writing.
                        using (var fileStream = File.Open(Settings.Settings.FullLastFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            var lastFile = LoadFileCommand.LoadStream(fileStream);

                            if (lastFile != null)
                            {
                                // Filename was already set before reading, so a load failure is
                                // logged with the file's name.
                                Filename = Path.GetFileName(Settings.Settings.FullLastFilePath);
                                _mediator.RaiseEvent(new LoadFileEventArgs(lastFile, Filename, false, false));
                            }
                            else
                            {
                                LoggingService.Logger.Log(LogLevel.Warn).Message(Resources.ERROR_FILE_CANNOT_BE_LOADED).Property(Resources.APPLICATION_FILENAME_PROPERTY, Filename).Write();

                                _windowService.ShowMessageBox(
                                    Resources.Application_Title, Resources.ERROR_FILE_CANNOT_BE_LOADED,
                                    MessageBoxButton.OK);
                            }
                        }

                        // Returns whether or not the read succeeded, so an unreadable last file
                        // leaves no blank file loaded.
                        return;
                    }
                }

                // Reached when no last file is recorded or the recorded path no longer exists;
                // starts a blank version 2 file.
                Calculation.Version = 2;
                _mediator.RaiseEvent(new LoadFileEventArgs(Calculation, string.Empty, true, false));
            }
        }

        public bool CreateNewFileWithoutConfirmation
        {
            get { return _createNewFileWithoutConfirmation; }
            set
            {
                if (_createNewFileWithoutConfirmation == value) return;
                _createNewFileWithoutConfirmation = value;
                NotifyOfPropertyChange(() => CreateNewFileWithoutConfirmation);
            }
        }

        /// <summary>
        /// Builds the title as "&lt;application title&gt; - &lt;license type&gt;" and stores the
        /// remaining days as text.
        /// </summary>
        private void GetLicenseStatus()
        {
            Title = string.Format("{0} - {1}", Resources.Application_Title, _licenseManager.GetLicenseTypeString());

            DaysLeft = _licenseManager.GetDaysRemaining().ToString();

            if (!_licenseManager.IsValid())
            {
                var status = _licenseManager.GetRawStatus();
                LoggingService.Logger.Log(LogLevel.Error).Message(Resources.ERROR_INVALID_LICENSE + status + Resources.ERROR_LICENSE_APPLICATION_SHUTDOWN).Property(Resources.LICENCE_STATUS_PROPERTY, status.ToString()).Write();

                var result = _windowService.ShowMessageBox(
                    Resources.Application_Title, Resources.ERROR_INVALID_LICENSE + status + Resources.ERROR_LICENSE_APPLICATION_SHUTDOWN,
                    MessageBoxButton.OK);

                // Exits with the current Environment.ExitCode once the message box is dismissed,
                // so LicenseLoadedEventArgs is raised only for a valid license.
                Environment.Exit(Environment.ExitCode);
            }

            _mediator.RaiseEvent(new LicenseLoadedEventArgs(_licenseManager.GetLicenseType(), _licenseManager.GetDaysRemaining())
            );
        }

        /// <summary>
        /// Handler for the license manager's expiry event: it shows the message on the first call
        /// only, but exits the process on every call.
        /// </summary>
        private void CheckForValidLicense(object sender, EventArgs e)
        {
            if (!_licenseExpired)
            {
                _licenseExpired = true;
                var status = _licenseManager.GetRawStatus();

                var result = _windowService.ShowMessageBox(
                    Resources.Application_Title, Resources.ERROR_LICENSE_EXPIRED_SHUTDOWN1
                    + status + Resources.ERROR_LICENSE_EXPIRED_SHUTDOWN2, MessageBoxButton.OK);
            }

            Environment.Exit(Environment.ExitCode);
        }

        public int SelectedInjectorCount
        {
            get { return _selectedInjectorCount; }
            set
            {
                if (_selectedInjectorCount == value) return;
                _selectedInjectorCount = value;
                NotifyOfPropertyChange(() => SelectedInjectorCount);
            }
        }

        /// <summary>
        /// Raises change events on the primary manifold, secondary manifold and injector
        /// collections, then syncs SelectedInjectorCount with the injector count.
        /// </summary>
        public void ForceNozzleUpdates()
        {
            Calculation.FuelSystem.PrimaryManifold.ForceCollectionChangedEvent();
            Calculation.FuelSystem.SecondaryManifold.ForceCollectionChangedEvent();
            Calculation.FuelSystem.Injector.ForceCollectionChangedEvent();

            SelectedInjectorCount = Calculation.FuelSystem.Injector.Count;
        }

        /// <summary>
        /// Called from the constructor and from each file load; it rebuilds the three nozzle
        /// setters and resets SelectedInjectorCount from the current model.
        /// </summary>
        public void InitialiseExtraBindings()
        {
            SetNozzleCount = (x => Calculation.FuelSystem.SetInjectorCount(x));
            SetPrimaryNozzleCount = (x => Calculation.FuelSystem.SetPrimaryManifoldCount(x));
            SetSecondaryNozzleCount = (x => Calculation.FuelSystem.SetSecondaryManifoldCount(x));

            SelectedInjectorCount = Calculation.FuelSystem.Injector.Count;
        }

        /// <summary>
        /// Set for the duration of a file load; the finally block in the load handler clears it
        /// even when a calculation throws.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                NotifyOfPropertyChange(() => IsBusy);
            }
        }

        public CalculationViewModel CalculationViewModel { get; private set; }
        public MenuViewModel MenuViewModel { get; private set; }
        public FilePropertiesViewModel FilePropertiesViewModel { get; private set; }
        public FuelSystemViewModel FuelSystemViewModel { get; private set; }
        public WeatherViewModel WeatherViewModel { get; private set; }

        /// <summary>
        /// Shows the snapshot notification with the saved snapshot's file name through the snapshot
        /// notifier.
        /// </summary>
        public void Handle(SavedSnapshotEventArgs eventArgs)
        {
            snapshotQuotaNotifier.ShowSnapshotTakenMessage(_windowService, eventArgs.Filename);
        }
    }
}
