using System;
using System.Windows.Input;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Runs the delegate synchronously, so a caller can read what it set once Execute returns.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Never raised, because the command is always enabled.
        /// </summary>
        public event EventHandler CanExecuteChanged;
    }
}
