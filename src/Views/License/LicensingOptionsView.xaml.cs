using System.Windows.Controls;
using JalvoTo.ViewModels.Licensing;

namespace JalvoTo.Views.License
{
    /// <summary>
    /// The licence options; Enter licence swaps them for the licence entry, Back swaps back.
    /// </summary>
    public partial class LicensingOptionsView : UserControl
    {
        public LicensingOptionsView(LicensingViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
