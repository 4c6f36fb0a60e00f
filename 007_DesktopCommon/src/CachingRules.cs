/*
 * Clears the cached items of one parametric item type; for RoomGroupType it first publishes a
 * property-mapper cache clear event, then clears the item cache.
 */
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Infrastructure.ORM;
using Desktop.Common.Events;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Common
{
    public static class CachingRules
    {
        public static void EvaluateCachingRulesForType<T>(IItemCache cache) where T : DbParametricItem, new()
        {
            if (typeof(T) == typeof(RoomGroupType))
            {
                GlobalMessenger.Publish(CacheClearEvent.GetEvent(CacheClearEventType.PropertyMapper));
            }

            cache.ClearCache<T>();
        }
    }
}
