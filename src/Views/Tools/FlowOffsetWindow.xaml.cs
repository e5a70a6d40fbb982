/*
 * Flow offset window bound to the given view model. When a combo box selection is added, it marks
 * an RPM option as chosen and copies a fuel reading from the model into CustomFlowMeterFlow.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using JalvoTo.ViewModels.Tools;

namespace JalvoTo.Views.Tools
{
    public partial class FlowOffsetWindow
    {
        public FlowOffsetWindow(FlowOffsetViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }

        private void FlowOffsetRpmComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = (FlowOffsetViewModel)DataContext;
            if (e.AddedItems.Count > 0)
            {
                viewModel.HasSelectedFlowOffsetRpmOption = true;
                // The option is a double, so it is compared with a tolerance: 8000.001 counts as
                // 8000 and picks CurrentFuel, and any other value picks CurrentFuel9000.
                if (Math.Abs(viewModel.SelectedFlowOffsetRpmOption - 8000d) < 0.005)
                {
                    viewModel.CustomFlowMeterFlow = viewModel.Model.FuelSystem.CurrentFuel;
                    return;
                }
                viewModel.CustomFlowMeterFlow = viewModel.Model.FuelSystem.CurrentFuel9000;
            }
        }
    }
}
