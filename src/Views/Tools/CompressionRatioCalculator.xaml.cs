/*
 * Compression ratio calculator window whose constructor sets the given view model as DataContext,
 * then builds its XAML controls.
 */
using System.Windows;
using System.Windows.Controls;
using JalvoTo.ViewModels.Tools;

namespace JalvoTo.Views.Tools
{
    public partial class CompressionRatioCalculator
    {
        public CompressionRatioCalculator(CompressionRatioCalculatorViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
