/*
 * WPF command that copies a string parameter to the Windows Forms clipboard. Null or non-string
 * parameters are ignored, and CanExecute always returns true.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;

namespace JalvoTo.Commands.ControlsCommands
{
    public class CopyToClipboardCommand : ICommand
    {
        public void Execute(object parameter)
        {
            var value = parameter as string;

            if (value != null)
            {
                Clipboard.SetText(value);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
