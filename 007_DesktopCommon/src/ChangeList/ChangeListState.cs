/*
 * Holds one process-wide change-list logging flag behind the singleton Instance.
 */
using Domain.Services.ChangeLists;
using Infrastructure.Notification;

namespace Desktop.Common.ChangeList
{
    public class ChangeListState : IChangeListServiceState
    {
        private ChangeListState()
        { }

        public static ChangeListState Instance { get; } = new ChangeListState();

        public WeakEvent IsLoggingStartedChanged { get; set; } = new WeakEvent();

        private bool loggingStarted;

        public bool IsLoggingStarted
        {
            get { return loggingStarted; }
            set
            {
                // Assigning the current value again returns early, so IsLoggingStartedChanged
                // fires only on a real change.
                if (loggingStarted == value)
                    return;

                loggingStarted = value;
                IsLoggingStartedChanged?.Fire();
            }
        }
    }
}
