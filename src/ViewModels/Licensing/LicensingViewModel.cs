using System.Windows.Input;
using JalvoTo.Commands.Licensing;
using JalvoTo.Models;
using JalvoTo.Service.Window;
using JalvoTo.Services.License;
using JalvoTo.Services.License.Extensions;

namespace JalvoTo.ViewModels.Licensing
{
    /// <summary>
    /// The licence entry shared by the register and licensing options views. The commands are
    /// built here with this instance, because ApplyLicenseCommand takes the view model and
    /// resolving it from the container would be circular.
    /// </summary>
    public class LicensingViewModel : BaseViewModel
    {
        private readonly ILicenseManager _licenseManager;
        private readonly string _initialLicense;
        private bool _isBusy;
        private string _lblInvalidLicenseEntered;
        private string _txtLicenseCode;
        private bool _showEnterLicense;

        public LicensingViewModel(ApplicationSettingsModel settings, ILicenseManager licenseManager, IWindowService windowService)
        {
            _licenseManager = licenseManager;
            _initialLicense = LicenseState();
            ApplyLicenseCommand = new ApplyLicenseCommand(settings, licenseManager, this, windowService);
            // Entering a licence needs the licence server, so the option is offered only when it
            // answers.
            EnterLicenseCommand = new EnterLicenseCommand(() => licenseManager.PingLicenseServiceAsync().Result);
            ContinueEvaluationCommand = new ContinueEvaluationCommand(licenseManager.IsValid());
            PurchaseCommand = new PurchaseCommand(windowService);
        }

        public ICommand ApplyLicenseCommand { get; }
        public ICommand EnterLicenseCommand { get; }
        public ICommand ContinueEvaluationCommand { get; }
        public ICommand PurchaseCommand { get; }
        public ICommand GoBackCommand { get; } = new GoBackCommand();
        public ICommand LoadLicenseFromFileCommand { get; } = new LoadLicenseFromFileCommand();

        public string UserName { get; set; }
        public string TeamName { get; set; }
        public string UserEmail { get; set; }

        public string txtLicenseCode
        {
            get { return _txtLicenseCode; }
            set
            {
                _txtLicenseCode = value;
                NotifyOfPropertyChange(() => txtLicenseCode);
            }
        }

        public string lblInvalidLicenseEntered
        {
            get { return _lblInvalidLicenseEntered; }
            set
            {
                _lblInvalidLicenseEntered = value;
                NotifyOfPropertyChange(() => lblInvalidLicenseEntered);
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyOfPropertyChange(() => IsBusy);
            }
        }

        /// <summary>
        /// True while the licence entry is shown.
        /// </summary>
        public bool ShowEnterLicense => _showEnterLicense;

        /// <summary>
        /// True while the options, among them continuing the evaluation, are shown.
        /// </summary>
        public bool ShowContinueEvaluation => !_showEnterLicense;

        /// <summary>
        /// True once the licence differs from the one in force when this view model was built.
        /// </summary>
        public bool LicenseChanged => LicenseState() != _initialLicense;

        public void SetShowEnterLicense()
        {
            SetShown(true);
        }

        public void SetShowContinueEvaluation()
        {
            SetShown(false);
        }

        private void SetShown(bool enterLicense)
        {
            _showEnterLicense = enterLicense;
            NotifyOfPropertyChange(() => ShowEnterLicense);
            NotifyOfPropertyChange(() => ShowContinueEvaluation);
        }

        private string LicenseState()
        {
            return string.Join("|", _licenseManager.IsValid(), _licenseManager.GetLicenseTypeString(), _licenseManager.GetDaysRemaining());
        }
    }
}
