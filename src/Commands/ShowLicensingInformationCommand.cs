/*
 * Shows the registration view in a modal popup titled with the licensing information resource,
 * with the OK resource string. Each Execute creates a new view from the injected factory and
 * passes it to the window service.
 */
using System;
using System.Windows.Input;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.Views.License;
using JalvoTo.Services.License;

namespace JalvoTo.Commands
{
    public class ShowLicensingInformationCommand : ICommand
    {
        readonly ILicenseManager _licenseManager;
        readonly IWindowService _windowService;
        readonly Func<RegisterView> _viewFactory;
        public event EventHandler CanExecuteChanged;

        public ShowLicensingInformationCommand(ILicenseManager licenseManager, Func<RegisterView> viewFactory, IWindowService windowService)
        {
            _licenseManager = licenseManager;
            _viewFactory = viewFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            // Unlike the tool commands, no feature use is tracked after this dialog closes.
            var window = new PopupWindow(_viewFactory(), Properties.Resources.LicensingInformation, 
                false, null, Properties.Resources.OK, null);

            this._windowService.ShowDialog(window);
        }

        /// <summary>
        /// The command is always available, so bound menu items or buttons stay enabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
