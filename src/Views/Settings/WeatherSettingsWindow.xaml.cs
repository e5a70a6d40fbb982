/*
 * Hosts the weather settings dialog: the constructor creates the save and cancel commands, loads
 * the XAML and assigns the view model. On load, the view model runs its asynchronous
 * initialization when it derives from BaseViewModel. Save sets DialogResult to true and cancel
 * sets it to false, then each closes the window, so the caller reads the outcome from
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using JalvoTo.Commands;
using JalvoTo.ViewModels;
using JalvoTo.ViewModels.Settings;

namespace JalvoTo.Views.Settings
{
    public partial class WeatherSettingsWindow
    {
        public WeatherSettingsWindow(WeatherSettingsViewModel viewModel)
        {
            // Before InitializeComponent, so the buttons' bindings read the commands.
            SaveSettingsCommand = new DelegateCommand(SaveSettings);
            CancelSettingsCommand = new DelegateCommand(CancelSettings);
            InitializeComponent();
            DataContext = viewModel;
        }

        private async void WeatherSettingsWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is BaseViewModel viewModel)
            {
                await viewModel.InitializeAsync();
            }
        }

        private void SettingsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            var viewModel = (WeatherSettingsViewModel)DataContext;
            var hasResult = DialogResult.HasValue;
        }

        private void SaveSettings(object obj)
        {
            DialogResult = true;
            Close();
        }

        private void CancelSettings(object obj)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Public so XAML bindings can reach them; both are assigned once, in the constructor.
        /// </summary>
        public ICommand SaveSettingsCommand { get; set; }
        public ICommand CancelSettingsCommand { get; set; }
    }
}
