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
    /// <summary>
    /// Opens the nozzle offset dialog, with the fuel panel hidden while the dialog is open.
    /// </summary>
    public class ShowAdjustNozzlesCommand : ICommand
    {
        readonly Func<JalvoToViewModel> _modelFactory;
        readonly IWindowService _windowService;
        readonly IMediator _mediator;
        public event EventHandler CanExecuteChanged;

        public ShowAdjustNozzlesCommand(Func<JalvoToViewModel> modelFactory, IWindowService windowService, IMediator mediator)
        {
            _modelFactory = modelFactory;
            _windowService = windowService;
            _mediator = mediator;
        }

        public void Execute(object parameter)
        {
            var model = _modelFactory();
            var viewModel = new AdjustNozzlesViewModel(model, _mediator);
            var window = new PopupWindow(new AdjustNozzleWindow(viewModel), Properties.Resources.AdjustNozzleOffsets,
                true, viewModel.ApplyNozzleOffsetsCommand, Properties.Resources.Apply, viewModel.ClearNozzleOffsetsCommand);
            _mediator.RaiseEvent(FuelSystemPanelEventArgs.HideHidingPanelEvent);

            // Each session starts from a zero offset, so the dialog begins from no adjustment.
            model.Calculation.FuelSystem.AdjustAllNozzlesOffset = 0;
            var dialogResult = _windowService.ShowDialog(window);

            // A previewed change that was not applied (a cancel) is backed out by negating the
            // offset and updating again; an unpreviewed one was never added.
            if (viewModel.IsPreviewNozzleChange && !viewModel.IsAppliedChange)
            {
                model.Calculation.FuelSystem.AdjustAllNozzlesOffset *= -1;
                model.Calculation.FuelSystem.UpdateNozzleOffsets();
            }
            else if(viewModel.IsAppliedChange)
            {
                // A previewed change that was then applied is left as it is. Only an unpreviewed
                // applied change is pushed and made permanent here.
                if (!viewModel.IsPreviewNozzleChange)
                {
                    model.Calculation.FuelSystem.UpdateNozzleOffsets();
                    model.Calculation.FuelSystem.ApplyNozzleOffsetsPermanently();
                }
            }

            //Reset after window is closed
            model.Calculation.FuelSystem.AdjustAllNozzlesOffset = 0;

            var trackingTask =
                _windowService.FeatureTrackingService.TrackFeatureAsync(Features.NozzleOffsetAdjustment);
            // This is raised on every close, whatever the outcome, to undo the hide above.
            _mediator.RaiseEvent(FuelSystemPanelEventArgs.ShowHidingPanelEvent);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
