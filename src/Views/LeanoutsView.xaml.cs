/*
 * A user control whose view model, passed in, becomes its DataContext.
 */
using System.Windows.Controls;
using JalvoTo.ViewModels.Tools;

namespace JalvoTo.Views
{
    public partial class LeanoutsView : UserControl
    {
        public LeanoutsView(LeanoutsViewModel viewModel)
        {
            // Set before InitializeComponent, so the elements built from the XAML already inherit
            // the view model.
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
