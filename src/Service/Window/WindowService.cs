using System.Collections.Generic;
using System.Windows;
using JalvoTo.Service.FeatureTracking;

namespace JalvoTo.Service.Window
{
    /// <summary>
    /// Shows dialogs owned by the main window and keeps the open ones on a stack, so the current
    /// window is the dialog opened last, or the main window when no dialog is open.
    /// </summary>
    public class WindowService : IWindowService
    {
        private readonly Stack<System.Windows.Window> _dialogs = new Stack<System.Windows.Window>();

        public WindowService(IFeatureTrackingService featureTrackingService)
        {
            FeatureTrackingService = featureTrackingService;
        }

        public IFeatureTrackingService FeatureTrackingService { get; private set; }

        public bool? ShowDialog(System.Windows.Window window)
        {
            // An owner must already be shown; before the shell opens there is none.
            var owner = GetMainApplicationWindow();
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
            }
            _dialogs.Push(window);
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                _dialogs.Pop();
            }
        }

        /// <summary>
        /// Closes the dialog opened last; with no dialog open nothing is closed.
        /// </summary>
        public void CloseCurrentWindow()
        {
            if (_dialogs.Count > 0)
            {
                _dialogs.Peek().Close();
            }
        }

        public void CloseMainWindow()
        {
            GetMainApplicationWindow().Close();
        }

        public System.Windows.Window GetMainApplicationWindow()
        {
            // MainWindow may only be read on the UI thread; weather station errors ask from others.
            return Application.Current.Dispatcher.Invoke(() => Application.Current.MainWindow);
        }

        public System.Windows.Window GetCurrentWindow()
        {
            return _dialogs.Count > 0 ? _dialogs.Peek() : GetMainApplicationWindow();
        }

        public MessageBoxResult ShowMessageBox(string title, string message, MessageBoxButton buttons)
        {
            return MessageBox.Show(message, title, buttons);
        }
    }
}
