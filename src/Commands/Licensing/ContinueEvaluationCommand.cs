/*
 * Closes the PopupWindow passed as its parameter, with availability fixed once at construction.
 */
using System;
using System.Windows.Input;
using JalvoTo.Controls;

namespace JalvoTo.Commands.Licensing
{
    public class ContinueEvaluationCommand : ICommand
    {
        private bool isAllowed;
        public ContinueEvaluationCommand(bool isAllowed)
        {
            this.isAllowed = isAllowed;
        }
        public void Execute(object parameter)
        {
            ((PopupWindow)parameter).Close();
        }

        public bool CanExecute(object parameter)
        {
            return this.isAllowed;
        }

        /// <summary>
        /// Nothing raises this event, so CanExecute keeps its constructed value.
        /// </summary>
        public event EventHandler CanExecuteChanged;
    }
}
