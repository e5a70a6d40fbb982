/*
 * Command that opens the online store page through the shell. If launching fails, it shows a
 * message box through the injected window service instead.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Service.Window;

namespace JalvoTo.Commands.Licensing
{
    public class PurchaseCommand : ICommand
    {
        private readonly IWindowService _windowService;

        public PurchaseCommand(IWindowService windowService)
        {
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            try
            {
                // Formatting with "{0}" yields the URL unchanged.
                OpenUrl(string.Format("{0}", "https://store.example/online-store"));
            }
            catch (Exception)
            {
                // Any exception from starting the process is treated as a missing default browser.
                // The message box result is not used.
                var result = _windowService.ShowMessageBox("Your computer doesn't seem to have any default internet browser. You need to have a proper internet browser installed to be able to purchase a license.", "JalvoTo Licensing", MessageBoxButton.OK);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        internal static void OpenUrl(string url)
        {
            // UseShellExecute lets the operating system pass the URL to its registered handler
            // rather than treating it as an executable path.
            Process.Start(new ProcessStartInfo(url, string.Empty) { UseShellExecute = true, Verb = "open", WindowStyle = ProcessWindowStyle.Maximized });
        }
    }
}
