/*
 * Window bound to an updater view model, which it starts initializing asynchronously once the
 * window has loaded.
 */
namespace JalvoTo.Views.Updater
{
    using JalvoTo.ViewModels.Updater;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Animation;

    public partial class UpdaterView : Window
    {
        public UpdaterView(UpdaterViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Runs on Loaded, after DataContext is set; the returned task is not awaited.
            Loaded += (_, __) => viewModel.InitializeAsync();
        }
    }
}
