using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using JalvoTo.Services.Logging;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Opens the log folder in Explorer, creating it first if no log has been written yet.
    /// </summary>
    public class ViewLogFolderCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            Directory.CreateDirectory(LoggingService.LogFolder);
            Process.Start(LoggingService.LogFolder);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
