/*
 * Passes the project builder through to WpfAppController and, once constructed, rebuilds its
 * managers when a cache-clear event carries both the Site and Room flags.
 */
using GALTENIX;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Services;
using Desktop.Common.Events;
using WpfAppController = GALTENIX.WpfAppController;

namespace Galtenix.Client
{
    /// <summary>
    ///  Adapter class to isolate ClientProjectBuilder implementation and create the constructor expected by WpfAppController.
    /// </summary>
    internal sealed class LegacyAppController : WpfAppController
    {
        public LegacyAppController(IProjectBuilder oProjectBuilder) : base(oProjectBuilder)
        {
            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearCache);
        }

        private void ClearCache(CacheClearEvent e)
        {
            // HasFlag on the combined value is true only when both bits are set; an event flagged
            // Site alone does not call InitManagers.
            if (e.EventType.HasFlag(CacheClearEventType.Site | CacheClearEventType.Room))
            {
                InitManagers(oProject);
            }
        }
    }
}
