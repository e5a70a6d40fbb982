/*
 * Submits the licence code and user details from a licensing view model to the licence manager,
 * then reports the outcome through a message box. Execute clears the busy flag and starts
 * CheckInstalled without awaiting it. The status-label notification queued afterwards therefore
 * runs before the licence result arrives. A null result from ApplyLicenseAsync counts as success:
 * the email is stored, the expiry-dismissed flag is reset, settings are saved and a success box is
 * shown. A non-null result supplies the failure message. CanExecute enables the command only when
 * name, email and team are filled in.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Properties;
using JalvoTo.ViewModels.Licensing;
using JalvoTo.Services.License;
using Caliburn.Micro;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using Microsoft.AspNet.SignalR.Client;
using JalvoTo.Utility;
using JalvoTo.Service.FeatureTracking;

namespace JalvoTo.Commands.Licensing
{
    public class ApplyLicenseCommand : ICommand
    {
        private readonly ILicenseManager _licenseManager;
        private readonly ApplicationSettingsModel _settings;
        private readonly LicensingViewModel _licensingViewModel;        
        private readonly IWindowService _windowService;
        public ApplyLicenseCommand(ApplicationSettingsModel settings, ILicenseManager licenseManager, LicensingViewModel licensingViewModel, IWindowService windowService)
        {
            _settings = settings;
            _licenseManager = licenseManager;
            _licensingViewModel = licensingViewModel;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            // The command parameter, not the injected view model, is the one acted on; a parameter
            // of another type throws InvalidCastException here.
            var vm = (LicensingViewModel)parameter;            
            vm.IsBusy = false;
            vm.NotifyOfPropertyChange(() => vm.IsBusy);
            // CheckInstalled is async void, so control returns here at its first await while the
            // licence call is still pending.
            CheckInstalled(vm);
            Application.Current.Dispatcher?.Invoke(new System.Action(() => vm.NotifyOfPropertyChange(() => vm.lblInvalidLicenseEntered)));
        }

        private async void CheckInstalled(LicensingViewModel vm)
        {
            vm.IsBusy = true;
            vm.lblInvalidLicenseEntered = Strings.licensingviewmodel_wait;

            // Success is signalled by a null result; any returned object is treated as a failure
            // and its Message is shown.
            var result = await _licenseManager.ApplyLicenseAsync(vm.txtLicenseCode, vm.UserName, vm.TeamName, vm.UserEmail);
            if (result != null)
            {
                vm.lblInvalidLicenseEntered = result.Message;
                // The tracking task is started but not awaited, so its outcome does not delay the
                // message box.
                var t = _windowService.FeatureTrackingService.TrackFeatureAsync(Features.ApplyLicenseFail);
                Application.Current.Dispatcher?.Invoke (new System.Action(() => _windowService.ShowMessageBox(Strings.window_applylicence, vm.lblInvalidLicenseEntered, MessageBoxButton.OK)));                    
            }
            else
            {
                vm.lblInvalidLicenseEntered = Strings.window_licensesuccess;
                vm.SetShowContinueEvaluation();
                var t = _windowService.FeatureTrackingService.TrackFeatureAsync(Features.ApplyLicenseSuccess);
                // Settings changes and the message box run on the UI thread; if Dispatcher is null
                // this whole block is skipped.
                Application.Current.Dispatcher?.Invoke (new System.Action(() =>
                {
                    _settings.Settings.Email = vm.UserEmail;
                    _settings.Settings.HasDismissedLicenseExpiryMessage = false;
                    var clear = _settings.Save();
                    _windowService.ShowMessageBox(Strings.window_licensesuccess_heading, Strings.window_licensesuccess_message, MessageBoxButton.OK);
                }));
            }
            // Reached only after the message box closes, since Dispatcher.Invoke blocks until the
            // dispatched action returns.
            vm.IsBusy = false;
            return;
        }

        public bool CanExecute(object parameter)
        {
            if (parameter == null) return false;
            var vm = parameter as LicensingViewModel;

            // All three fields need non-whitespace text; a TeamName of "  " keeps the command
            // disabled.
            if (!string.IsNullOrWhiteSpace(vm.UserName) && !string.IsNullOrWhiteSpace(vm.UserEmail) && !string.IsNullOrWhiteSpace(vm.TeamName))
            {
                return true;
            }

            return false;
        }

        public event EventHandler CanExecuteChanged
        {
            //hooks to the project behavior to go ahead and update based on our business logic
            //this essentially does the work for us
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
