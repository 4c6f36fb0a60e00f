/*
 * Runs long operations on a BackgroundWorker through a ProgressDialogContext, the way the dialog's
 * worker does, and collects every progress report in order. The tests check that steps move the
 * bar by their share of the range, and that a report made after a cancel ends the work as
 * cancelled. A third test checks that EventTrickler merges a burst of scheduled events into one
 * run after a quiet time.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.Progress;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // Long operations report to their progress dialog through ProgressDialog.Current
    // (ProgressDialogContext), the way ProgressDialog's worker sets it up.
    public class ProgressTests
    {
        private sealed class InOrderContext : SynchronizationContext
        {
            /// <summary>
            /// Each posted callback runs at once on the posting thread, so ProgressChanged and
            /// RunWorkerCompleted fire in the order the worker raised them.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => d(state);
        }

        /// <summary>
        /// Wraps the operation in a context built from the worker and its DoWork arguments. It
        /// swallows the cancellation exception that ends the work, waits for completion and returns
        /// the queued reports with the completion arguments.
        /// </summary>
        private static (ConcurrentQueue<Tuple<int, string>> reports, RunWorkerCompletedEventArgs done) Run(Action<BackgroundWorker, ProgressDialogContext> operation)
        {
            var reports = new ConcurrentQueue<Tuple<int, string>>();
            RunWorkerCompletedEventArgs done = null;
            var finished = new ManualResetEventSlim();
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.DoWork += (s, e) =>
            {
                var context = new ProgressDialogContext((BackgroundWorker)s, e);
                try
                {
                    operation((BackgroundWorker)s, context);
                    // Called after the operation returns, so a cancel requested after its last
                    // report is still checked.
                    context.CheckCancellationPending();
                }
                catch (ProgressDialogCancellationException)
                {
                }
            };
            worker.ProgressChanged += (s, e) => reports.Enqueue(Tuple.Create(e.ProgressPercentage, (string)e.UserState));
            worker.RunWorkerCompleted += (s, e) => { done = e; finished.Set(); };
            // Progress is delivered in order, as the dialog's UI thread receives it.
            var previous = SynchronizationContext.Current;
            // BackgroundWorker captures the current context when RunWorkerAsync is called, so it
            // must be set first. It is restored in finally so later code on this thread keeps its
            // own context.
            SynchronizationContext.SetSynchronizationContext(new InOrderContext());
            try
            {
                worker.RunWorkerAsync();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            // If the worker does not finish within ten seconds, the test fails instead of hanging.
            Assert.True(finished.Wait(TimeSpan.FromSeconds(10)));
            return (reports, done);
        }

        [Fact]
        public void Steps_move_the_bar_by_their_share_and_carry_the_message()
        {
            var (reports, done) = Run((worker, context) =>
            {
                // With a range of 4, the start reports 0 with an empty message, and each Step adds
                // 1/4: 25 with "first", then 50 with "second". Report keeps 50 and only changes
                // the message.
                context.StartProgress(4);
                context.Step("first");
                context.Step("second");
                context.Report("note");
            });

            Assert.False(done.Cancelled);
            Assert.Null(done.Error);
            Assert.Equal(new[] { Tuple.Create(0, ""), Tuple.Create(25, "first"), Tuple.Create(50, "second"), Tuple.Create(50, "note") }, reports.ToArray());
        }

        [Fact]
        public void After_a_cancel_the_next_report_ends_the_operation_as_cancelled()
        {
            var reachedAfterCancel = false;
            var (reports, done) = Run((worker, context) =>
            {
                context.StartProgress(2);
                worker.CancelAsync();
                // Once cancel is pending, Step throws before it reports, so the next line never
                // runs and the run ends cancelled.
                context.Step("never shown");
                reachedAfterCancel = true;
            });

            Assert.False(reachedAfterCancel);
            Assert.True(done.Cancelled);
            Assert.DoesNotContain(reports, r => r.Item2 == "never shown");
        }

        [Fact]
        public void A_burst_of_scheduled_events_runs_the_action_once_after_the_quiet_time()
        {
            var runs = 0;
            // Built on a thread-pool thread with a quiet time of 1000 ms, and the action counts
            // its runs.
            var trickler = Task.Run(() => new EventTrickler(() => Interlocked.Increment(ref runs), 1000)).Result;

            trickler.ScheduleEvent();
            trickler.ScheduleEvent();
            Thread.Sleep(50);
            // The third schedule comes about 50 ms after the first two, within the quiet time, so
            // none of them has run yet.
            trickler.ScheduleEvent();
            Assert.Equal(0, runs);

            Thread.Sleep(2500);
            // About 2.5 s later the action has run once for all three schedules. The last schedule
            // was at about 50 ms, so the run comes near 1050 ms.
            Assert.Equal(1, runs);
        }
    }
}
