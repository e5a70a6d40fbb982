using System.Windows.Controls;
using JalvoTo.ViewModels.Settings;

namespace JalvoTo.Views.Settings
{
    /// <summary>
    /// The application settings form; SettingsViewModel becomes its DataContext.
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView(SettingsViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
