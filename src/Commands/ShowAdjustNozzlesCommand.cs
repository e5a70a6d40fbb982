/*
 * Opens the nozzle offset tool as a modal popup, then settles the shared fuel system's all-nozzles
 * offset once the dialog closes. The fuel system panel is hidden while the dialog is open and
 * shown again afterwards, both through mediator events. The dialog's view model records whether a
 * change was previewed and whether it was applied, and Execute reads both flags to decide what to
 * do. The shared offset is zeroed before and after the dialog.
 */
using System;
using System.Windows.Input;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels;
using JalvoTo.ViewModels.Tools;
using JalvoTo.Views.Tools;

namespace JalvoTo.Commands
{
    public class ShowAdjustNozzlesCommand : ICommand
    {
        readonly Func<JalvoToViewModel> _jalvoToViewModelFactory;
        readonly IWindowService _windowService;
        readonly IMediator _mediator;
        public event EventHandler CanExecuteChanged;

        public ShowAdjustNozzlesCommand(Func<JalvoToViewModel> jalvoToViewModelFactory, IWindowService windowService, IMediator mediator)
        {
            _jalvoToViewModelFactory = jalvoToViewModelFactory;
            _windowService = windowService;
            _mediator = mediator;
        }

        public void Execute(object parameter)
        {
            var jalvoToViewModel = _jalvoToViewModelFactory();
            // The view model gets the main view model from the factory and the same mediator, so
            // it works on the same Calculation.FuelSystem that this method adjusts afterwards.
            var viewModel = new AdjustNozzlesViewModel(jalvoToViewModel, _mediator);
            // The popup is given the view model's apply command with the Apply caption, and its
            // clear command.
            var window = new PopupWindow(new AdjustNozzleWindow(viewModel), Properties.Resources.AdjustNozzleOffsets,
                true, viewModel.ApplyNozzleOffsetsCommand, Properties.Resources.Apply, viewModel.ClearNozzleOffsetsCommand);
            _mediator.RaiseEvent(FuelSystemPanelEventArgs.HideHidingPanelEvent);

            // Starts the dialog from an offset of zero, so a value left over from an earlier run
            // is not treated as part of this edit.
            jalvoToViewModel.Calculation.FuelSystem.AdjustAllNozzlesOffset = 0;
            _windowService.ShowDialog(window);

            // A previewed change that was not applied (a cancel) is backed out by negating the
            // offset and updating again; an unpreviewed one was never added.
            if (viewModel.IsPreviewNozzleChange && !viewModel.IsAppliedChange)
            {
                // For example, a previewed offset of 3 becomes -3 before the update runs.
                jalvoToViewModel.Calculation.FuelSystem.AdjustAllNozzlesOffset *= -1;
                jalvoToViewModel.Calculation.FuelSystem.UpdateNozzleOffsets();
            }
            else if(viewModel.IsAppliedChange)
            {
                // Applied after a preview: nothing more is done here. Applied without a preview:
                // the offset is pushed with UpdateNozzleOffsets first, then made permanent.
                if (!viewModel.IsPreviewNozzleChange)
                {
                    jalvoToViewModel.Calculation.FuelSystem.UpdateNozzleOffsets();
                    jalvoToViewModel.Calculation.FuelSystem.ApplyNozzleOffsetsPermanently();
                }
            }

            //Reset after window is closed
            jalvoToViewModel.Calculation.FuelSystem.AdjustAllNozzlesOffset = 0;

            // Tracking runs after every close, whether the change was applied or cancelled.
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.NozzleOffsetAdjustment);
            _mediator.RaiseEvent(FuelSystemPanelEventArgs.ShowHidingPanelEvent);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
