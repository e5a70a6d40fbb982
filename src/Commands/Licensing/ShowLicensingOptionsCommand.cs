/*
 * Command that shows the license details popup as a modal dialog through the window service and
 * reacts when that popup is closed after a license change. Each Execute gets a fresh view model
 * from the factory. The close handler captures that view model, so it sees the LicenseChanged flag
 * as it was set while the dialog was open. A valid new license leads to an application restart,
 * and an invalid one leads to an offer to exit.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Controls;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using JalvoTo.Services;
using JalvoTo.Services.License;
using JalvoTo.ViewModels.Licensing;
using JalvoTo.Views;
using JalvoTo.Views.License;


namespace JalvoTo.Commands.Licensing
{
    public class ShowLicensingOptionsCommand : ICommand
    {
        private readonly ILicenseManager _licenseManager;
        private readonly ApplicationSettingsModel _settings;
        private readonly Func<LicensingViewModel> _viewModelFactory;
        private readonly IWindowService _windowService;

        public ShowLicensingOptionsCommand(ILicenseManager licenseManager, ApplicationSettingsModel settings,
            Func<LicensingViewModel> viewModelFactory, IWindowService windowService)
        {
            _licenseManager = licenseManager;
            _settings = settings;
            _viewModelFactory = viewModelFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            var viewModel = _viewModelFactory();

            var view = new LicensingOptionsView(viewModel);

            // PopupWindow receives the close delegate. Setting Cancel on the CancelEventArgs it
            // passes keeps the popup open.
            _windowService.ShowDialog(new PopupWindow(
                    view,
                    "License Details",
                    false,
                    new DelegateCommand(obj => OnPopUpCloseCommand(obj, viewModel)),
                    "NoResize",
                    null
                )
            );
        }

        private void OnPopUpCloseCommand(object obj, LicensingViewModel viewModel)
        {
            var args = obj as CancelEventArgs;
            // Parameters of other types are ignored, as are closes where the license did not
            // change.
            if (args != null)
            {
                if (viewModel.LicenseChanged)
                {
                    // With a valid new license, the user is told a restart is needed and the
                    // application restarts so the license takes effect.
                    if (_licenseManager.IsValid())
                    {
                        _windowService.ShowMessageBox("Restart Required",
                           "Your JalvoTo must be restarted to take effect. Click OK to restart.", MessageBoxButton.OK);

                        Restart();
                    }
                    else
                    {
                        var showWarning = _windowService.ShowMessageBox("Close Application?",
                            "Your not registered copy of JalvoTo will be closed. Click yes to continue", MessageBoxButton.YesNo);

                        // Exit(0) ends the process at once. Choosing No sets Cancel so the popup
                        // stays open.
                        if (showWarning == MessageBoxResult.Yes)
                        {
                            Environment.Exit(0);
                        }
                        else
                        {
                            args.Cancel = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The main window must be a JalvoToView or the cast throws. Clearing ShowSaveDialog comes
        /// before shutdown, and the new instance is started from the resource assembly's location.
        /// </summary>
        private void Restart()
        {
            ((JalvoToView)Application.Current.MainWindow).ShowSaveDialog = false;
            Process.Start(Application.ResourceAssembly.Location);
            // Shutdown runs after Process.Start, so the new instance is already launching when
            // this one exits.
            Application.Current.Shutdown();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
