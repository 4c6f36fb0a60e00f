using System;
using System.Threading;

namespace Frontend.Controls.WPF
{
    /// <summary>
    /// Runs an action once after a burst of events: each ScheduleEvent restarts the wait, and the
    /// action runs when no new event came for the given number of milliseconds. The action runs on
    /// the synchronization context of the thread that built the trickler (the UI thread for
    /// controls), else on a pool thread.
    /// </summary>
    public sealed class EventTrickler : IDisposable
    {
        private readonly Action action;
        private readonly int delayMilliseconds;
        private readonly SynchronizationContext context;
        private readonly Timer timer;

        public EventTrickler(Action action, int delayMilliseconds)
        {
            this.action = action ?? throw new ArgumentNullException(nameof(action));
            this.delayMilliseconds = delayMilliseconds;
            this.context = SynchronizationContext.Current;
            this.timer = new Timer(OnElapsed, null, Timeout.Infinite, Timeout.Infinite);
        }

        public void ScheduleEvent()
        {
            this.timer.Change(this.delayMilliseconds, Timeout.Infinite);
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }

        private void OnElapsed(object state)
        {
            if (this.context != null)
                this.context.Post(s => this.action(), null);
            else
                this.action();
        }
    }
}
