/*
 * Process-wide singleton that keeps one object per module type. When a global cache-clear event
 * carrying the All flag arrives, it drops them all, so later lookups get fresh objects.
 */
using System.Collections.Concurrent;
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Used for storing data for a given perspective.
    /// </summary>
    internal sealed class PerspectiveMap
    {
        private PerspectiveMap()
        {
            // The subscription happens once, in the private constructor run by the static Instance
            // initializer.
            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearCache);
        }

        internal static PerspectiveMap Instance { get; } = new PerspectiveMap();

        internal object GetObject(ModuleType type)
        {
            // The new object is allocated on every call but stored only on the first for each
            // type; later calls return that stored object.
            return perspectiveObjects.GetOrAdd(type, new object());
        }

        private readonly ConcurrentDictionary<ModuleType, object> perspectiveObjects = new ConcurrentDictionary<ModuleType, object>();

        private void ClearCache(CacheClearEvent e)
        {
            // HasFlag is true only when every bit of All is set in EventType, so narrower clear
            // events leave the map intact.
            if (e.EventType.HasFlag(CacheClearEventType.All)) {
                perspectiveObjects.Clear();
            }
        }
    }
}
