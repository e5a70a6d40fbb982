/*
 * Nozzle adjustment window that sets the given view model as DataContext before its XAML
 * components are built.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using JalvoTo.ViewModels.Tools;

namespace JalvoTo.Views.Tools
{
    public partial class AdjustNozzleWindow 
    {
        public AdjustNozzleWindow(AdjustNozzlesViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
