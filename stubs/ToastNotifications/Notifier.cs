// Stand-in for the ToastNotifications WPF library (pop-up toasts over a window), which can't be had here.
// Plain stand-in: the notifier keeps the messages it was asked to show, at most MaximumNotificationCount,
// instead of drawing toasts. Only the members the code calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Lifetime;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class NotifierConfiguration
    {
        public WindowPositionProvider PositionProvider { get; set; }
        public TimeAndCountBasedLifetimeSupervisor LifetimeSupervisor { get; set; }
        public Dispatcher Dispatcher { get; set; }
    }

    public class Notifier
    {
        private readonly NotifierConfiguration configuration = new NotifierConfiguration();
        private readonly List<KeyValuePair<string, string>> shown = new List<KeyValuePair<string, string>>();

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            configureAction(configuration);
        }

        internal void Show(string kind, string text)
        {
            lock (shown)
            {
                shown.Add(new KeyValuePair<string, string>(kind, text));
                // Only the count limit is applied, dropping the oldest messages first. The
                // lifetime, dispatcher and position in the configuration are ignored, so kept
                // messages never expire, whereas the library closes each toast once its lifetime
                // has passed.
                var max = configuration.LifetimeSupervisor?.MaximumNotificationCount.Count ?? int.MaxValue;
                while (shown.Count > max) shown.RemoveAt(0);
            }
        }
    }
}

namespace ToastNotifications.Messages
{
    public static class NotifierExtensions
    {
        public static void ShowInformation(this Notifier notifier, string message) => notifier.Show("Information", message);
        public static void ShowWarning(this Notifier notifier, string message) => notifier.Show("Warning", message);
        public static void ShowSuccess(this Notifier notifier, string message) => notifier.Show("Success", message);
        public static void ShowError(this Notifier notifier, string message) => notifier.Show("Error", message);
    }
}

namespace ToastNotifications.Lifetime
{
    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count) { Count = count; }
        public int Count { get; }
        public static MaximumNotificationCount FromCount(int count) => new MaximumNotificationCount(count);
    }

    public class TimeAndCountBasedLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumNotificationCount = maximumNotificationCount;
        }

        public TimeSpan NotificationLifetime { get; }
        public MaximumNotificationCount MaximumNotificationCount { get; }
    }
}

namespace ToastNotifications.Position
{
    public enum Corner { TopRight, TopLeft, BottomRight, BottomLeft }

    public class WindowPositionProvider
    {
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow; Corner = corner; OffsetX = offsetX; OffsetY = offsetY;
        }

        public Window ParentWindow { get; }
        public Corner Corner { get; }
        public double OffsetX { get; }
        public double OffsetY { get; }
    }
}
