/*
 * Progress event that also reports whether an app update is in progress.
 */
using Frontend.Infrastructure.Events;

namespace Galtenix.Client
{
    internal sealed class AppUpdateQueryUpdateStatusEvent : AppUpdaterProgressMessageEvent
    {
        public bool UpdateInProgress { get; set; }
    }
}
