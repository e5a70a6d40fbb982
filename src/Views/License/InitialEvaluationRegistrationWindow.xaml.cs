using System.Windows;
using JalvoTo.Services.License;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Views.License
{
    /// <summary>
    /// First-run dialog. It closes with true once the evaluation is activated, and with false
    /// when the user exits without activating it or the last check failed.
    /// </summary>
    public partial class InitialEvaluationRegistrationWindow : Window
    {
        public InitialEvaluationRegistrationWindow(ILicenseManager licenseManager)
        {
            InitializeComponent();
            InitialEvaluationRegistrationViewModel viewModel = null;
            viewModel = new InitialEvaluationRegistrationViewModel(licenseManager, () => DialogResult = viewModel.HasErrors == false);
            DataContext = viewModel;
        }
    }
}
