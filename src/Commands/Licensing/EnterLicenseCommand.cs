/*
 * Command that moves the licensing view model, passed as the parameter, to its enter-license state
 * only when an optional check passes. The check runs once, on a background task, during the first
 * Execute, and its result then drives CanExecute.
 */
using System.Windows.Input;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Commands.Licensing
{
    using System;

    public class EnterLicenseCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private bool _initialized;
        /// <summary>
        /// Starts true so the command is enabled before the check has run.
        /// </summary>
        private bool _canExecuteFlag = true;

        public EnterLicenseCommand(Func<bool> canExecute = null)
        {
            _canExecute = canExecute;
        }

        public async void Execute(object parameter)
        {
            var viewModel = (LicensingViewModel) parameter;

            // When no check was supplied, Execute does nothing.
            if (_canExecute != null)
            {
                if (!_initialized)
                {
                    // The check is evaluated only on the first call, and
                    // InvalidateRequerySuggested makes WPF query CanExecute again with the new
                    // flag.
                    _canExecuteFlag = await TaskEx.Run(() => _canExecute());
                    CommandManager.InvalidateRequerySuggested();
                }
                _initialized = true;

                if (_canExecuteFlag)
                {
                    viewModel.SetShowEnterLicense();
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecuteFlag;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
