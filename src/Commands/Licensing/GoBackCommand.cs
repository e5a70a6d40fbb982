/*
 * Command that returns the licensing view model, passed as the parameter, to its
 * continue-evaluation state.
 */
using System;
using System.Windows.Input;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Commands.Licensing
{
    public class GoBackCommand : ICommand
    {
        public void Execute(object parameter)
        {
            // The parameter must be a LicensingViewModel or the cast throws.
            LicensingViewModel viewModel = (LicensingViewModel)parameter;
            viewModel.SetShowContinueEvaluation();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
