using System;
using System.Windows.Input;
using JalvoTo.Service.Window;
using JalvoTo.Views.Updater;

namespace JalvoTo.Commands
{
    /// <summary>
    /// Shows the updater. The updater's view model tracks the feature use when it starts checking.
    /// </summary>
    public class CheckUpdatesCommand : ICommand
    {
        readonly Func<UpdaterView> _viewFactory;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public CheckUpdatesCommand(Func<UpdaterView> viewFactory, IWindowService windowService)
        {
            _viewFactory = viewFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            _windowService.ShowDialog(_viewFactory());
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
