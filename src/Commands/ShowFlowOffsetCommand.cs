/*
 * Lets the user override the fuel system's flow with a measured flow meter value. The dialog is
 * shown with the fuel system panel hidden. Only a true dialog result changes the fuel system: a
 * per-fuel flow offset is set or cleared, the use is tracked, and a recalculation starts.
 */
using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels.Tools;
using JalvoTo.Views.Tools;

namespace JalvoTo.Commands
{
    public class ShowFlowOffsetCommand : ICommand
    {
        /// <summary>
        /// Unlike the factory-based commands, one model instance is held for the command's lifetime
        /// and exposed through Calculation.
        /// </summary>
        readonly EvterexRacerModel _model;
        readonly IWindowService _windowService;
        readonly IMediator _mediator;
        public event EventHandler CanExecuteChanged;

        public ShowFlowOffsetCommand(EvterexRacerModel model, IWindowService windowService, IMediator mediator)
        {
            _model = model;
            _windowService = windowService;
            _mediator = mediator;
        }

        public void Execute(object parameter)
        {
            var viewModel = new FlowOffsetViewModel(_model);
            var window = new PopupWindow(new FlowOffsetWindow(viewModel), Properties.Resources.FlowMeterOffset,
                true, null, Properties.Resources.Save, null);

            _mediator.RaiseEvent(FuelSystemPanelEventArgs.HideHidingPanelEvent);
            var dialogResult = this._windowService.ShowDialog(window);
            _mediator.RaiseEvent(FuelSystemPanelEventArgs.ShowHidingPanelEvent);

            // ShowDialog returns a nullable bool, so both false and null leave the fuel system
            // untouched.
            if (dialogResult == true)
            {
                if (viewModel.IsFlowOverrideEnabled)
                {
                    Calculation.FuelSystem.UseFlowOffset = true;
                    // A zero or negative custom flow still turns UseFlowOffset on but keeps the
                    // previous FlowOffset.
                    if (viewModel.CustomFlowMeterFlow > 0)
                    {
                        var fuelUsed = false;
                        // The option is a double, so it is compared within 0.005 of 8000. Any
                        // other option uses CurrentFuel9000 as the divisor.
                        if (Math.Abs(viewModel.SelectedFlowOffsetRpmOption - 8000.0) < 0.005)
                        {
                            fuelUsed = true;
                        }

                        // The offset is a ratio. For example, a custom flow of 120 with
                        // CurrentFuel at 100 at the 8000 option gives 1.2.
                        Calculation.FuelSystem.FlowOffset = viewModel.CustomFlowMeterFlow /
                                                           (fuelUsed ? Calculation.FuelSystem.CurrentFuel : Calculation.FuelSystem.CurrentFuel9000);
                    }
                }
                else
                {
                    Calculation.FuelSystem.UseFlowOffset = false;
                    Calculation.FuelSystem.FlowOffset = null;
                }

                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.FlowOffsetAdjustment);
                // Recalculation runs after both branches, so enabling and disabling the override
                // each take effect.
                Calculation.FuelSystem.CalculateAsync();
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public EvterexRacerModel Calculation
        {
            get { return _model; }
        }
    }
}
