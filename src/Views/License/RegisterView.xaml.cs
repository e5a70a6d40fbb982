using System.Windows.Controls;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Views.License
{
    /// <summary>
    /// Licence entry: the user fields, the licence code and its result.
    /// </summary>
    public partial class RegisterView : UserControl
    {
        public RegisterView(LicensingViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
