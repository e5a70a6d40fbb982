/*
 * Shows the leanouts view as a modal popup. Each Execute builds a view model over a model from the
 * injected factory, shows it through the window service, and records the feature use once the
 * dialog closes.
 */
using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels.Tools;
using JalvoTo.Views;

namespace JalvoTo.Commands
{
    public class ShowLeanoutsCommand : ICommand
    {
        readonly Func<EvterexRacerModel> _modelFactory;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public ShowLeanoutsCommand(Func<EvterexRacerModel> modelFactory, IWindowService windowService)
        {
            _modelFactory = modelFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            // The view model also receives the window service, which gives it access to the same
            // service this command uses for dialogs and tracking.
            var viewModel = new LeanoutsViewModel(_modelFactory(), _windowService);
            var window = new PopupWindow(new LeanoutsView(viewModel), Properties.Resources.Leanouts,
                false, null, Properties.Resources.OK, null);

            this._windowService.ShowDialog(window);
            // Tracking runs whatever the dialog result was.
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.Leanouts);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
