/*
 * Backs a dialog that shifts every fuel nozzle offset at once by writing to the shared
 * calculation's fuel system through the parent view model. Construction turns on adjust-all mode,
 * and the offset property writes straight through. Previewing recomputes the offsets and resets
 * the three state flags. Closing the window runs the apply command, which marks the change applied
 * unless the clear command has already marked it cancelled.
 */
using System.Windows.Input;
using JalvoTo.Commands;
using JalvoTo.Common.Mediator;

namespace JalvoTo.ViewModels.Tools
{
    public class AdjustNozzlesViewModel : BaseViewModel
    {
        private readonly JalvoToViewModel _viewModel;
        private readonly IMediator _mediator;

        public AdjustNozzlesViewModel(JalvoToViewModel viewModel, IMediator mediator)
        {
            _viewModel = viewModel;
            _mediator = mediator;
            // Adjust-all mode is on from the moment the dialog's view model exists, before any
            // preview runs.
            _viewModel.Calculation.FuelSystem.UseAdjustAllNozzles = true;

            PreviewNozzleChangesCommand = new AsyncCommand(parameter =>
            {
                IsBusy = true;
                _viewModel.IsBusy = true;
                // A second preview first clears the offsets left by the previous one before it
                // recomputes.
                if (IsPreviewNozzleChange)
                    _viewModel.Calculation.FuelSystem.ClearNozzleOffsets();
                _viewModel.Calculation.FuelSystem.UpdateNozzleOffsets();
                // The parent busy flag covers only the recompute; the dialog's own flag stays set
                // until the state flags are reset.
                _viewModel.IsBusy = false;
                IsPreviewNozzleChange = true;
                // A new preview starts out neither applied nor cancelled, so the next close
                // without Cancel applies it.
                IsAppliedChange = false;
                IsCancelled = false;
                IsBusy = false;
                // The parent refresh runs last, after the flags are settled.
                _viewModel.ForceNozzleUpdates();
            });

            // The window runs this on every close, a Cancel included (after ClearNozzleOffsetsCommand),
            // so a cancel stays a cancel, and a preview stays marked for ShowAdjustNozzlesCommand.
            ApplyNozzleOffsetsCommand = new AsyncCommand(parameter =>
            {
                // Cancel beats apply: once cancelled, only a new preview clears the flag again.
                if (IsCancelled) return;
                IsAppliedChange = true;
            });

            ClearNozzleOffsetsCommand = new AsyncCommand(parameter =>
            {
                // This sets only the flag; offsets are left as they are here.
                IsCancelled = true;
            });
        }

        public int AdjustAllNozzlesOffset
        {
            get { return _viewModel.Calculation.FuelSystem.AdjustAllNozzlesOffset; }
            set
            {
                // Unchanged values skip both the write to the fuel system and the notification.
                if (AdjustAllNozzlesOffset == value) return;
                _viewModel.Calculation.FuelSystem.AdjustAllNozzlesOffset = value;
                NotifyOfPropertyChange(() => AdjustAllNozzlesOffset);
            }
        }

        private bool _isBusy;

        /// <summary>
        /// Kept apart from the parent's IsBusy so the dialog can show its own progress.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                NotifyOfPropertyChange(() => IsBusy);
                NotifyOfPropertyChange(() => IsBusy);
            }
        }

        private ICommand _applyNozzleOffsetsCommand;
        /// <summary>
        /// Set once in the constructor; the setter raises change notification only when a different
        /// command is assigned.
        /// </summary>
        public ICommand ApplyNozzleOffsetsCommand
        {
            get { return _applyNozzleOffsetsCommand; }
            set
            {
                if (Equals(_applyNozzleOffsetsCommand, value)) return;
                _applyNozzleOffsetsCommand = value;
                NotifyOfPropertyChange(() => ApplyNozzleOffsetsCommand);
            }
        }

        private ICommand _clearNozzleOffsetsCommand;
        public ICommand ClearNozzleOffsetsCommand
        {
            get { return _clearNozzleOffsetsCommand; }
            set
            {
                if (Equals(_clearNozzleOffsetsCommand, value)) return;
                _clearNozzleOffsetsCommand = value;
                NotifyOfPropertyChange(() => ClearNozzleOffsetsCommand);
            }
        }

        private ICommand _previewNozzleChangesCommand;
        public ICommand PreviewNozzleChangesCommand
        {
            get { return _previewNozzleChangesCommand; }
            set
            {
                if (Equals(_previewNozzleChangesCommand, value)) return;
                _previewNozzleChangesCommand = value;
                NotifyOfPropertyChange(() => PreviewNozzleChangesCommand);
            }
        }

        private bool _isPreviewNozzleChange;
        public bool IsPreviewNozzleChange
        {
            get { return _isPreviewNozzleChange; }
            set
            {
                if (_isPreviewNozzleChange == value) return;
                _isPreviewNozzleChange = value;
                NotifyOfPropertyChange(() => IsPreviewNozzleChange);
            }
        }

        private bool _isAppliedChange;
        public bool IsAppliedChange
        {
            get { return _isAppliedChange; }
            set
            {
                if (_isAppliedChange == value) return;
                _isAppliedChange = value;
                NotifyOfPropertyChange(() => IsAppliedChange);
            }
        }

        /// <summary>
        /// Becomes true on Cancel and false again only when a preview runs.
        /// </summary>
        private bool _isCancelled;
        public bool IsCancelled
        {
            get { return _isCancelled; }
            set
            {
                if (_isCancelled == value) return;
                _isCancelled = value;
                NotifyOfPropertyChange(() => IsCancelled);
            }
        }
    }
}
