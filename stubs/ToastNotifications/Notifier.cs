// Stand-in for ToastNotifications' Notifier and NotifierConfiguration, and the ShowError message
// of ToastNotifications.Messages.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    /// <summary>
    /// Shows small toast windows stacked at a corner of a parent window. The configuration action
    /// runs on the first notification.
    /// </summary>
    public class Notifier
    {
        private readonly Action<NotifierConfiguration> _configure;
        private NotifierConfiguration _configuration;

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            _configure = configureAction;
        }

        /// <summary>
        /// Shows message in a new toast on the configured dispatcher. onDismissed runs only when the
        /// user closes the toast with its button, not when its lifetime ends.
        /// </summary>
        public void Notify(string message, System.Action onDismissed = null)
        {
            if (_configuration == null)
            {
                _configuration = new NotifierConfiguration();
                _configure(_configuration);
            }
            _configuration.Dispatcher.BeginInvoke(new System.Action(() => Show(message, onDismissed)));
        }

        private void Show(string message, System.Action onDismissed)
        {
            var close = new Button { Content = "\u2715", Margin = new Thickness(4), Padding = new Thickness(4, 0, 4, 0), VerticalAlignment = VerticalAlignment.Top };
            var panel = new DockPanel();
            DockPanel.SetDock(close, Dock.Right);
            panel.Children.Add(close);
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 300, Margin = new Thickness(8) });
            var toast = new Window
            {
                Content = new Border { Child = panel, Background = Brushes.White, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) },
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                ShowActivated = false,
                Owner = _configuration.PositionProvider.ParentWindow
            };
            close.Click += (s, e) =>
            {
                toast.Close();
                onDismissed?.Invoke();
            };
            toast.Show();
            _configuration.LifetimeSupervisor.Add(toast);
            toast.Closed += (s, e) => Arrange();
            Arrange();
        }

        /// <summary>
        /// Places the open toasts from the corner outwards, oldest first, 5 apart.
        /// </summary>
        private void Arrange()
        {
            double stacked = 0;
            foreach (Window toast in _configuration.LifetimeSupervisor.Open)
            {
                Point position = _configuration.PositionProvider.GetPosition(toast.ActualWidth, stacked);
                toast.Left = position.X;
                toast.Top = position.Y;
                stacked += toast.ActualHeight + 5;
            }
        }
    }
}

namespace ToastNotifications.Core
{
    /// <summary>
    /// Where toasts appear, how long they stay and the dispatcher that shows them.
    /// </summary>
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }

        public CountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }

        public Dispatcher Dispatcher { get; set; }
    }
}

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        public static void ShowError(this Notifier notifier, string message)
        {
            notifier.Notify(message);
        }
    }
}
