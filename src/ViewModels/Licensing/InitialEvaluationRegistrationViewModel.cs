/*
 * Runs a one-time evaluation activation for a view and exposes its progress and outcome as
 * bindable properties. ActivateEvaluation moves work to a background task through CheckAsync,
 * which chains three steps: ping the license service, reject a machine already activated with the
 * trial key, then apply the trial license. Each step writes the shared _hasErrors and
 * _errorMessage fields directly, without notifications. ActivateEvaluation raises the change
 * notifications once the background work finishes, and calls the close action only on success.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JalvoTo.Calculator.Data;
using JalvoTo.Commands;
using JalvoTo.Extensions;
using JalvoTo.Services.License;

namespace JalvoTo.ViewModels.Licensing
{
    public class InitialEvaluationRegistrationViewModel : BindableBase
    {
        #region Fields
        private readonly ILicenseManager _licenseManager;
        /// <summary>
        /// Tri-state: null until a check has run, then true for a failed step or false for a passed
        /// one.
        /// </summary>
        private bool? _hasErrors;
        private String _errorMessage;
        private bool _autoLicenseEntered;
        private String _autoLicenseCode;
        private bool _attemptedActivationOnce;
        private readonly Action _onCloseAction;
        private bool _isBusy;
        /// <summary>
        /// The trial key is read once here for the machine-activation check.
        /// </summary>
        private readonly String _evalKey = Services.Properties.Resources.TrialLicenseKey;
        #endregion

        #region Constructor
        public InitialEvaluationRegistrationViewModel(ILicenseManager licenseManager, Action onCloseAction)
        {
            _hasErrors = null;
            _licenseManager = licenseManager;
            _onCloseAction = onCloseAction;
        }
        #endregion

        #region UI Bindings

        public bool? HasErrors
        {
            get { return _hasErrors; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        public bool DisplayErrorMessages
        {
            // True while _hasErrors is null or false, meaning before any attempt or after success.
            // It is false only after a failed step.
            get { return _hasErrors != true; }
        }

        public bool IsActivationButtonEnabled
        {
            // Enabled only when no error is recorded and no attempt has been made. After the first
            // attempt it stays disabled whatever the result.
            get { if (DisplayErrorMessages) return !AttemptedActivationOnce; return false;  }
        }

        private bool AutoLicenseEntered
        {
            get { return _autoLicenseEntered; }
            set
            {
                if (_autoLicenseEntered == value)
                {
                    return;
                }
                _autoLicenseEntered = value;
                OnPropertyChanged("AutoLicenseEntered");
           }
        }

        private string AutoLicenseCode
        {
            get { return _autoLicenseCode; }
            set
            {
                if (String.Equals(_autoLicenseCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                _autoLicenseCode = value;
                OnPropertyChanged("AutoLicenseCode");
              }
        }

        private bool AttemptedActivationOnce
        {
            get { return _attemptedActivationOnce; }
            set
            {
                if (_attemptedActivationOnce == value)
                {
                    return;
                }
                _attemptedActivationOnce = value;
                OnPropertyChanged("AttemptedActivationOnce");
                // The button's enabled state is derived from this flag, so its binding must
                // refresh too.
                OnPropertyChanged("IsActivationButtonEnabled");
             }
        }

        public string InstallationTypeSourceImage
        {
            get { return "standard"; }
        }

        #endregion

        #region Activation Functions

        private async Task Activate()
        {
            await TaskEx.Run(CheckTrialAsync);
        }

        private async Task ActivateLicense()
        {
            await TaskEx.Run(CheckLicenseAsync);
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public ICommand ActivateEvaluationCommand
        {
            get { return new DelegateCommand(ActivateEvaluation); }
        }

        public ICommand ExitWithoutActivationCommand
        {
            get { return new DelegateCommand(ExitWithoutActivation); }
        }
        
        /// <summary>
        /// Failing to reach the service records the server error text. A successful ping only
        /// clears the error flag and leaves any older message in place.
        /// </summary>
        private async Task CheckTrialAsync()
        {
            bool serverConnection = await _licenseManager.PingLicenseServiceAsync();
            if (!serverConnection)
            {
                _errorMessage = TranslateExtension.GetString("STR_LICENSING_ACTIVATION_STATUS_RESPONSE_ERROR_SERVER");
                _hasErrors = true;
            }
            else
            {
                _hasErrors = false;
            }
        }

        /// <summary>
        /// A machine already activated with the trial key counts as an error, so the evaluation
        /// cannot be activated twice on one machine.
        /// </summary>
        private async Task CheckLicenseAsync()
        {
            bool isCurrentMachineLicensed = await _licenseManager.CheckIsCurrentMachineActivatedAsync(_evalKey);
            if (isCurrentMachineLicensed)
            {
                _errorMessage = TranslateExtension.GetString("STR_LICENSING_ACTIVATION_STATUS_EVALUATION_HAS_BEEN_ACTIVATED");
                _hasErrors = true;
            }
            else
            {
                _hasErrors = false;
            }
        }

        /// <summary>
        /// This is async void because it is the command's handler, and nothing awaits it.
        /// </summary>
        private async void ActivateEvaluation(object param)
        {
            IsBusy = true;
            OnPropertyChanged("IsBusy");

            // The checks run off the calling thread, and their results are read from the fields
            // after the await.
            await TaskEx.Run(CheckAsync);
            IsBusy = false;
            // Only a completed chain closes the view. For example, a failed ping sets _hasErrors
            // to true, so the close action is skipped. AttemptedActivationOnce still becomes true,
            // so the button turns disabled and the server error stays visible.
            if (HasErrors == false)
            {
                _onCloseAction.Invoke();
            }

            AttemptedActivationOnce = true;
            // The check methods bypass property setters, so bindings learn of the new error state
            // only from these explicit notifications.
            OnPropertyChanged("HasErrors");
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("AttemptedActivationOnce");
            OnPropertyChanged("IsBusy");
        }

        private async Task CheckAsync()
        {
            await Activate();

            // Each step runs only if the previous one left no error, so a failed ping skips both
            // license calls.
            if (HasErrors != true)
            {
                await ActivateLicense();
                if (HasErrors == false)
                {
                    string evalKey = Services.Properties.Resources.TrialLicenseKey;

                    // A null response means the license was applied. Otherwise its Message becomes
                    // the displayed error.
                    var errorResponse = await _licenseManager.ApplyLicenseAsync(evalKey, _licenseManager.GetMachineId(), "Evaluation", "Evaluation");
                    if (errorResponse == null)
                    {
                        _hasErrors = false;
                    }
                    else
                    {
                        _hasErrors = true;
                        _errorMessage = errorResponse.Message;
                    }
                }
            }
        }

        /// <summary>
        /// Closes at once, without any license call or change to the error state.
        /// </summary>
        private void ExitWithoutActivation(object param)
        {
            _onCloseAction();
        }

        #endregion
    }
}
