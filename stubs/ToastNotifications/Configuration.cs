// Stand-in for ToastNotifications' window position provider (ToastNotifications.Position) and
// lifetime supervisors (ToastNotifications.Lifetime).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace ToastNotifications.Position
{
    /// <summary>
    /// The corners of the parent window where toasts can be placed.
    /// </summary>
    public enum Corner
    {
        TopRight
    }

    /// <summary>
    /// Places toasts inside the parent window's client area, offsetX from its right edge and
    /// offsetY below its top, each further toast below the previous one.
    /// </summary>
    public class WindowPositionProvider
    {
        private readonly double _offsetX;
        private readonly double _offsetY;

        /// <summary>
        /// TopRight is the only corner, so corner decides nothing yet.
        /// </summary>
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        internal Window ParentWindow { get; }

        /// <summary>
        /// Screen position, in device-independent units, of a toast width wide that has stacked
        /// units of earlier toasts above it.
        /// </summary>
        internal Point GetPosition(double width, double stacked)
        {
            var client = (FrameworkElement)VisualTreeHelper.GetChild(ParentWindow, 0);
            Point corner = client.PointToScreen(new Point(client.ActualWidth, 0));
            corner = PresentationSource.FromVisual(client).CompositionTarget.TransformFromDevice.Transform(corner);
            return new Point(corner.X - _offsetX - width, corner.Y + _offsetY + stacked);
        }
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        internal int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount(count);
        }
    }

    /// <summary>
    /// Keeps toasts open until closed, at most the maximum count at once: a further toast closes
    /// the oldest.
    /// </summary>
    public class CountBasedLifetimeSupervisor
    {
        private readonly int _maximum;

        public CountBasedLifetimeSupervisor(MaximumNotificationCount maximumNotificationCount)
        {
            _maximum = maximumNotificationCount.Count;
        }

        /// <summary>
        /// The open toasts, oldest first.
        /// </summary>
        internal List<Window> Open { get; } = new List<Window>();

        internal virtual void Add(Window toast)
        {
            Open.Add(toast);
            toast.Closed += (s, e) => Open.Remove(toast);
            if (Open.Count > _maximum)
                Open[0].Close();
        }
    }

    /// <summary>
    /// Like CountBasedLifetimeSupervisor, and also closes each toast once its lifetime has passed.
    /// </summary>
    public class TimeAndCountBasedLifetimeSupervisor : CountBasedLifetimeSupervisor
    {
        private readonly TimeSpan _lifetime;

        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
            : base(maximumNotificationCount)
        {
            _lifetime = notificationLifetime;
        }

        internal override void Add(Window toast)
        {
            var timer = new DispatcherTimer(_lifetime, DispatcherPriority.Normal, (s, e) => toast.Close(), toast.Dispatcher);
            toast.Closed += (s, e) => timer.Stop();
            base.Add(toast);
        }
    }
}
