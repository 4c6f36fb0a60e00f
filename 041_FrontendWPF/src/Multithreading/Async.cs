/*
 * Runs work on a thread-pool task and, when a follow-up is given, runs that follow-up on the
 * synchronization context current at the call. Callers passing a follow-up must therefore be on a
 * thread that has one, such as the UI thread. Faults in either step go to
 * ReportTaskException.ReportException.
 */
using System;
using System.Threading.Tasks;
using Frontend.Infrastructure.Multithreading;
using Frontend.WPF.View;

namespace Frontend.WPF.Multithreading
{
    public static class Async
    {
        public static void DispatchAsync(Action longStandingAction)
        {
            DispatchAsync(longStandingAction, null, null);
        }

        public static void DispatchAsync(Action longStandingAction, Action uiRefreshAction)
        {
            DispatchAsync(longStandingAction, uiRefreshAction, null);
        }

        public static void DispatchAsync(Action longStandingAction, Action uiRefreshAction, IView view)
        {
            var longRunningTask = Task.Run(() => { longStandingAction(); });

            longRunningTask.ContinueWith(t => { ReportTaskException.ReportException(t); }, TaskContinuationOptions.OnlyOnFaulted);

            if (uiRefreshAction != null)
            {
                // No continuation option limits this step, so it runs even when the work faulted.
                longRunningTask.ContinueWith(t => { uiRefreshAction(); },
                    TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t => { ReportTaskException.ReportException(t); }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        public static void DispatchAsync<T>(Func<T> longStandingAction, Action<T> uiRefreshAction)
        {
            var longRunningTask = Task.Factory.StartNew(() =>longStandingAction());

            longRunningTask.ContinueWith(t => { ReportTaskException.ReportException(t); }, TaskContinuationOptions.OnlyOnFaulted);

            // If the work faulted, t.Result throws here, so this step faults too and is reported
            // again.
            if (uiRefreshAction != null)
                longRunningTask.ContinueWith(t => { uiRefreshAction(t.Result); }, TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t => { ReportTaskException.ReportException(t); }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
