/*
 * Shows a window whose list is filled by a background task that drains LogHandling.LogQueue while
 * the window is open. IsLogWindowOpen is true for that time.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Infrastructure;

namespace Desktop.Common.GaltenixLog
{
    /// <summary>
    /// The debug log window: lists the queued log entries (time, level, category, text) as they
    /// arrive, newest last.
    /// </summary>
    public class LogView : Window
    {
        private readonly ObservableCollection<string> lines = new ObservableCollection<string>();
        /// <summary>
        /// Cancelled when the window closes, which ends the background loop.
        /// </summary>
        private readonly CancellationTokenSource closing = new CancellationTokenSource();

        public LogView()
        {
            Title = "Log";
            Width = 900;
            Height = 500;
            Content = new ListBox { ItemsSource = lines };
            Loaded += OnLoaded;
            Closed += OnClosed;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            LogHandling.IsLogWindowOpen = true;
            var token = closing.Token;
            // LongRunning because the loop blocks on the queue for the whole life of the window.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Blocks until an entry arrives or the token is cancelled; cancellation throws
                    // OperationCanceledException, caught below to end the task quietly.
                    foreach (var entry in LogHandling.LogQueue.GetConsumingEnumerable(token))
                    {
                        var line = Format(entry);
                        // The collection is bound to the ListBox, so it is changed on the UI
                        // thread; the line is formatted on the worker thread first.
                        Dispatcher.BeginInvoke(new Action(() => lines.Add(line)));
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }, token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        private void OnClosed(object sender, EventArgs e)
        {
            closing.Cancel();
            LogHandling.IsLogWindowOpen = false;
        }

        private static string Format(LogEntry entry)
        {
            // E.g. a time of 14:03:07.250 is written as "14:03:07.250", followed by the level, the
            // [category] and the text.
            return $"{entry.Time:HH:mm:ss.fff} {entry.Level} [{entry.Category}] {entry.Description}";
        }
    }
}
