/*
 * Shows the About view as a modal popup. Each Execute builds a new view from the injected factory
 * and wraps it in a PopupWindow with the About title and the OK resource string. It then passes
 * the window to the window service's ShowDialog.
 */
using System;
using System.Windows.Input;
using JalvoTo.Controls;
using JalvoTo.Service.FeatureTracking;
using JalvoTo.Service.Window;

namespace JalvoTo.Commands
{
    public class ShowAboutCommand : ICommand
    {
        readonly Func<Views.AboutView> _viewFactory;
        readonly IWindowService _windowService;
        public event EventHandler CanExecuteChanged;

        public ShowAboutCommand(Func<Views.AboutView> viewFactory, IWindowService windowService)
        {
            _viewFactory = viewFactory;
            _windowService = windowService;
        }

        public void Execute(object parameter)
        {
            var window = new PopupWindow(_viewFactory(), Properties.Resources.About, 
                false, null, Properties.Resources.OK, null);

            this._windowService.ShowDialog(window);
        }

        /// <summary>
        /// The command is always enabled, so nothing here needs to raise CanExecuteChanged.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
