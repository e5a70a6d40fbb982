/*
 * Contract for WPF window handling: showing dialogs and message boxes, closing or getting the
 * current or main window, and exposing feature tracking.
 */
using JalvoTo.Service.FeatureTracking;
using System.Windows;

namespace JalvoTo.Service.Window
{
    public interface IWindowService
    {
        /// <summary>
        /// Returns a nullable dialog result, as WPF's Window.ShowDialog does.
        /// </summary>
        bool? ShowDialog(System.Windows.Window window);

        void CloseCurrentWindow();

        void CloseMainWindow();

        System.Windows.Window GetMainApplicationWindow();

        System.Windows.Window GetCurrentWindow();

        /// <summary>
        /// Buttons default to a single OK button.
        /// </summary>
        MessageBoxResult ShowMessageBox(string title, string message, MessageBoxButton buttons = MessageBoxButton.OK);

        IFeatureTrackingService FeatureTrackingService { get; }
    }
}
