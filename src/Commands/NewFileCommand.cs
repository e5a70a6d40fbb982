using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Common.Mediator;
using JalvoTo.Common.Mediator.Events;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Starts a new blank file: a fresh model is raised with an empty file name and the new-file
    /// flag set, as the shell does when no last file exists.
    /// </summary>
    public class NewFileCommand : ICommand
    {
        readonly IMediator _mediator;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public NewFileCommand(IMediator mediator, IWindowService windowService)
        {
            _mediator = mediator;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.NewFile);
            // A fresh model, because the shared one is loaded from the event's file.
            _mediator.RaiseEvent(new LoadFileEventArgs(new EvterexRacerModel { Version = 2 }, string.Empty, true, false));
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
