/*
 * Drives an update dialog through a single status value. InitializeAsync compares the installed
 * version with the latest one, the download command fetches the update while reporting progress,
 * and the install command starts the downloaded file and ends the application. Each status change
 * raises notifications for every derived flag, so bound views can switch what they show. Failures
 * at any step set the Error status and put a German message in ErrorMessage. Download uses
 * LatestUpdateVersion, which only InitializeAsync sets, and only when a newer version exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Commands;
using JalvoTo.Service;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Updater;
using JalvoTo.Service.Window;

namespace JalvoTo.ViewModels.Updater
{

    /// <summary>
    /// The private UpdateStatus is the one source of the public Is/Has flags, so views bind to the
    /// flags and never see the status enum itself.
    /// </summary>
    public class UpdaterViewModel : BaseViewModel
    {

        #region Fields
        
        private readonly IUpdateService _updateService;
        
        private readonly IWindowService _windowService;

        /// <summary>
        /// Starts at the enum's default value until InitializeAsync sets Checking.
        /// </summary>
        private UpdaterStatus _updateStatus;
       
        private UpdateInformation _latestUpdateVersion;
        
        private UpdateInformation _currentVersion;

        /// <summary>
        /// Holds hundreds of bytes, not bytes; see DownloadUpdateProgressChanged.
        /// </summary>
        private int _bytesToDownload;

        private int _bytesReceivedForDownload;
        
        private string _errorMessage;
        
        private ICommand _downloadCommand;
       
        private ICommand _installCommand;
        
        private readonly ICommand _cancelCommand;
        
        #endregion

        #region Constructor

        /// <summary>
        /// The cancel command is created once into a readonly field, while download and install go
        /// through their setters, which raise change notifications; Download is wrapped in
        /// AsyncCommand because it awaits the service.
        /// </summary>
        public UpdaterViewModel(IUpdateService updateService, IWindowService windowService)
        {
            _updateService = updateService;
            _windowService = windowService;
            _cancelCommand = new DelegateCommand(Cancel);
            DownloadCommand = new AsyncCommand(Download);
            InstallCommand = new DelegateCommand(Install);
        }

        #endregion

        #region Properties

        private UpdaterStatus UpdateStatus
        {
            get { return _updateStatus; }
            set
            {
                // Setting the same status again returns here, so repeated assignments raise no
                // notifications.
                if (_updateStatus == value)
                {
                    return;
                }
                _updateStatus = value;
                NotifyOfPropertyChange(() => HasErrors);
                NotifyOfPropertyChange(() => IsCheckingUpdates);
                NotifyOfPropertyChange(() => IsDownloading);
                NotifyOfPropertyChange(() => IsDownloaded);
                NotifyOfPropertyChange(() => HasUpdates);
                NotifyOfPropertyChange(() => HasNoUpdates);
                NotifyOfPropertyChange(() => IsDownloaded);

                // Adds HasNotes and Notes to the notifications, which the list above leaves out.
                OnOtherPropertiesChanged();
            }
        }

        /// <summary>
        /// Download sets Install again after its await, and the setter's equality check turns that
        /// second assignment into a no-op.
        /// </summary>
        private void DownloadUpdateCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {            
            UpdateStatus = UpdaterStatus.Install;
        }

        private void DownloadUpdateProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // The cast applies to the long value before the division, and the result is truncated.
            // For example, 1,234,567 bytes becomes 12,345, and the received/total ratio stays
            // about right for a progress bar.
            BytesToDownload = (int) e.TotalBytesToReceive/100;
            BytesReceivedForDownload = (int) e.BytesReceived/100;
        }

        /// <summary>
        /// Sets Checking first so the view can show progress, then reads the current version and
        /// passes the latest update to IsLatestVersionAsync. Any exception from these calls ends in
        /// the Error status with the message prefixed by "Fehler:".
        /// </summary>
        public override async System.Threading.Tasks.Task InitializeAsync()
        {
            try
            {
                // Not awaited, so the check goes on without waiting for tracking to finish.
                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.CheckForUpdates);
                UpdateStatus = UpdaterStatus.Checking;
                CurrentVersion = await _updateService.GetCurrentVersionAsync();
                var latestUpdate = await _updateService.GetLatestUpdateAsync();
                var isLatestVersion = await _updateService.IsLatestVersionAsync(latestUpdate);
                if (isLatestVersion)
                {
                    UpdateStatus = UpdaterStatus.NotFound;
                }
                else
                {                        
                    // Stored only when an update exists, so Notes and HasNotes stay empty when the
                    // installed version is already the latest.
                    LatestUpdateVersion = latestUpdate;
                    UpdateStatus = UpdaterStatus.Found;
                }
            }
            catch (Exception e)
            {
                UpdateStatus = UpdaterStatus.Error;
                ErrorMessage = string.Format("Fehler: {0}", e.Message);
            }
        }

        /// <summary>
        /// Raises notifications for every derived property at once, including the note texts that
        /// depend on LatestUpdateVersion.
        /// </summary>
        private void OnOtherPropertiesChanged()
        {
            NotifyOfPropertyChange(() => HasUpdates);
            NotifyOfPropertyChange(() => HasErrors);
            NotifyOfPropertyChange(() => HasNoUpdates);
            NotifyOfPropertyChange(() => IsCheckingUpdates);
            NotifyOfPropertyChange(() => IsDownloaded);
            NotifyOfPropertyChange(() => IsDownloading);
            NotifyOfPropertyChange(() => HasNotes);
            NotifyOfPropertyChange(() => Notes);
        }

        #endregion

        #region Commands

        public ICommand DownloadCommand
        {
            get { return _downloadCommand; }
            set
            {
                if (Equals(_downloadCommand, value))
                {
                    return;
                }
                _downloadCommand = value;
                NotifyOfPropertyChange(() => DownloadCommand);
            }
        }

        public ICommand InstallCommand
        {
            get { return _installCommand; }
            set
            {
                if (Equals(_installCommand, value))
                {
                    return;
                }
                _installCommand = value;
                NotifyOfPropertyChange(() => InstallCommand);
            }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        /// <summary>
        /// Ignores the command parameter and only closes the window; it does not stop a running
        /// download.
        /// </summary>
        private void Cancel(object x)
        {
            _windowService.CloseCurrentWindow();
        }

        private async void Download(object x)
        {
            // Set before the try, so the view shows the downloading state even if tracking or the
            // download throws at once.
            UpdateStatus = UpdaterStatus.Downloading;
            try
            {
                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.DownloadUpdate);
                await _updateService.DownloadUpdateAsync(LatestUpdateVersion,
                    DownloadUpdateProgressChanged, DownloadUpdateCompleted);
                UpdateStatus = UpdaterStatus.Install;
                // Clears any earlier error text after a successful download.
                ErrorMessage = string.Empty;
            }
            catch (ChecksumMismatchException)
            {
                UpdateStatus = UpdaterStatus.Error;
                ErrorMessage = "Dateiprüfsumme stimmt nicht überein. Bitte versuchen Sie, das Update erneut runterzuladen";
            }
            catch (System.Net.HttpListenerException)
            {
                UpdateStatus = UpdaterStatus.Error;
                ErrorMessage = "Keine Internetverbindung verfügbar.";
            }
            catch (Exception e)
            {
                UpdateStatus = UpdaterStatus.Error;
                ErrorMessage = string.Format("Fehler: {0}", e.Message);
            }
        }

        /// <summary>
        /// Builds the process from the directory and file name of the path the update service
        /// reports. Nothing starts until the user answers Yes. On No the method returns and the
        /// status does not change.
        /// </summary>
        private void Install(object x)
        {
            try
            {
                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.InstallUpdate);
                var process = new Process();
                process.StartInfo.WorkingDirectory = Path.GetDirectoryName(_updateService.FullDownloadedFilePath);
                process.StartInfo.FileName = Path.GetFileName(_updateService.FullDownloadedFilePath);

                var result = _windowService.ShowMessageBox("Soll die Installation des Updates gestartet werden?", "Installation...",
                        MessageBoxButton.YesNo);

                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        process.Start();
                        // Ends this application right after the process starts, passing on the
                        // current exit code.
                        Environment.Exit(Environment.ExitCode);
                    }
                    catch (Exception e)
                    {
                        UpdateStatus = UpdaterStatus.Error;
                        ErrorMessage = string.Format("Fehler: {0}", e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                UpdateStatus = UpdaterStatus.Error;
                ErrorMessage = string.Format("Fehler: {0}", e.Message);
            }
        }
      
        #endregion
        /// <summary>
        /// Notes and HasNotes are derived from this value, so they are notified together with it.
        /// </summary>
        public UpdateInformation LatestUpdateVersion
        {
            get { return _latestUpdateVersion; }
            set
            {
                if (Equals(_latestUpdateVersion, value))
                {
                    return;
                }
                _latestUpdateVersion = value;
                NotifyOfPropertyChange(() => LatestUpdateVersion);
                NotifyOfPropertyChange(() => Notes);
                NotifyOfPropertyChange(() => HasNotes);
            }
        }

        public UpdateInformation CurrentVersion
        {
            get { return _currentVersion; }
            set
            {
                if (Equals(_currentVersion, value))
                {
                    return;
                }
                _currentVersion = value;
                NotifyOfPropertyChange(() => CurrentVersion);
            }
        }

        public bool HasNotes
        {
            // False when there is no update, no note list or an empty list.
            get { return LatestUpdateVersion != null && LatestUpdateVersion.Notes != null && LatestUpdateVersion.Notes.Any(); }
        }

        public string Notes
        {
            get
            {
                if (LatestUpdateVersion == null || LatestUpdateVersion.Notes == null)
                {
                    return string.Empty;
                }
                // Each note gets a leading dash and goes on its own line. For example, notes "Fix"
                // and "New" give "-Fix" and "-New" on two lines. An empty list gives an empty
                // string.
                return string.Join( Environment.NewLine, LatestUpdateVersion.Notes.Select(n => "-" + n));
            }
        }

        /// <summary>
        /// These flags each compare against one status value, so at most one of them is true at any
        /// time.
        /// </summary>
        public bool HasErrors
        {
            get { return UpdateStatus == UpdaterStatus.Error; }
        }

        public bool IsCheckingUpdates
        {
            get { return UpdateStatus == UpdaterStatus.Checking; }
        }

        public bool HasUpdates
        {
            get { return UpdateStatus == UpdaterStatus.Found; }
        }

        public bool HasNoUpdates
        {
            get { return UpdateStatus == UpdaterStatus.NotFound; }
        }

        public bool IsDownloading
        {
            get { return UpdateStatus == UpdaterStatus.Downloading; }
        }

        public bool IsDownloaded
        {
            // True in the Install status, which both the completion callback and Download set once
            // the download has finished.
            get { return UpdateStatus == UpdaterStatus.Install; }
        }

        public int BytesToDownload
        {
            get { return _bytesToDownload; }
            // Written only by the progress callback, in units of hundreds of bytes.
            set { if (_bytesToDownload == value)
                {
                    return;
                }
                _bytesToDownload = value; 
                NotifyOfPropertyChange(() => BytesToDownload);}
        }

        public int BytesReceivedForDownload
        {
            get { return _bytesReceivedForDownload; }
            set { if (_bytesReceivedForDownload == value)
                {
                    return;
                }
                _bytesReceivedForDownload = value;
                NotifyOfPropertyChange(() => BytesReceivedForDownload);}
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // Uses an ordinal comparison, so only an exact change of text raises a
                // notification.
                if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                {
                    return;
                }
                _errorMessage = value;
                NotifyOfPropertyChange(() => ErrorMessage);
            }
        }        
    }
}
