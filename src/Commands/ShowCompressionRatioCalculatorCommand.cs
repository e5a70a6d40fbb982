/*
 * Shows the compression ratio calculator as a modal popup. Each Execute builds a new view model
 * over a model from the injected factory, shows it through the window service, and records the
 * feature use once the dialog closes.
 */
using System;
using System.Windows.Input;
using JalvoTo.Calculator.Model;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;
using JalvoTo.ViewModels.Tools;
using JalvoTo.Views.Tools;

namespace JalvoTo.Commands
{
    public class ShowCompressionRatioCalculatorCommand : ICommand
    {
        readonly Func<EvterexRacerModel> _modelFactory;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public ShowCompressionRatioCalculatorCommand(Func<EvterexRacerModel> modelFactory, IWindowService windowService)
        {
            _modelFactory = modelFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            // The factory is called again on each Execute, so the calculator sees whatever model
            // the factory returns at that moment.
            var viewModel = new CompressionRatioCalculatorViewModel(_modelFactory());
            var window = new PopupWindow(new CompressionRatioCalculator(viewModel), Properties.Resources.CompressionRatioCalculator, 
                false, null, Properties.Resources.OK, null);

            this._windowService.ShowDialog(window);
            // The return value of ShowDialog is not checked, so the feature is tracked however the
            // dialog was closed.
            _windowService.FeatureTrackingService.TrackFeatureAsync(Features.CompressionRatio);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
