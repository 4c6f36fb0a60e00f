/*
 * Keeps one lazily loaded item list per type in a named cache and ties each cached type to the
 * mediators. Loading a type subscribes it to change notifications on all mediators; clearing it
 * removes those handlers and fires ItemCacheCleared. Mediators created or removed later are
 * subscribed or unsubscribed for every cached type through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure;
using Infrastructure.Caching;
using Infrastructure.ORM;
using Desktop.Common.Perspective;

namespace Desktop.Common
{
    public class ItemsCache : ItemCacheBase, INotThreadSafeItemCache
    {
        public const string ItemsCacheName = "ItemsCache";
        private readonly NamedCache<Type, SafeLazy<IEnumerable>> cache = NamedCache.GetOrCreate<Type, SafeLazy<IEnumerable>>(ItemsCacheName);

        public ItemsCache(IDbItemMapperFactory mapperFactory, IDbItemBuilderFactory mapperBuilderFactory)
            : base(mapperFactory, mapperBuilderFactory)
        {
            MediatorList.Instance.MediatorCreated += m => MediatorChanged(m, "SubscribeToChanges");
            MediatorList.Instance.MediatorRemoved += m => MediatorChanged(m, "UnsubscribeFromChanges");

            // The named cache and the mediator singleton are shared objects, so both are emptied
            // here to give a fresh start.
            cache.Clear();
            MediatorList.Instance.ClearMediators();
        }

        public override bool ClearCache<T>()
        {
            var type = typeof(T);
            // Handlers are removed and the event fired only when the type was actually cached.
            if (cache.TryRemove(type))
            {
                MediatorList.Instance.RemoveHandlersFromAllMediatorsFor<T>(this);
                ItemCacheCleared.Fire(typeof(T));
                return true;
            }

            return false;
        }

        bool INotThreadSafeItemCache.ClearItem<T>(T item)
        {
            // Loads the list if needed, then removes the item; the loaded list must implement
            // ICollection<T>.
            return ((ICollection<T>)GetOrAddLazy<T>().Value).Remove(item);
        }

        public override void Clear()
        {
            // Keys are taken before clearing so each removed type can still be announced.
            var keys = cache.Keys();
            cache.Clear();

            foreach (var key in keys)
            {
                ItemCacheCleared.Fire(key);
            }
        }

        protected override bool CanCacheType(Type cacheItem)
        {
            return true;
        }

        protected override IEnumerable<T> DoGetItems<T>()
        {
            var items = base.DoGetItems<T>();
            MediatorList.Instance.AddSubscriptionsToAllMediatorsFor<T>(this);
            return items;
        }

        protected override SafeLazy<IEnumerable> GetOrAddLazy<T>()
        {
            // A new SafeLazy is built on each call, but only the stored one ever runs, so loading
            // and subscribing happen once per type.
            return cache.GetOrAdd(typeof(T), new SafeLazy<IEnumerable>(() => DoGetItems<T>()));
        }

        private void MediatorChanged(Mediator mediator, string callbackMethod)
        {
            foreach (var entry in cache.ToArray())
            {
                // Closes the named MediatorList method over each cached type, e.g.
                // SubscribeToChanges<Room>, and passes this cache and the mediator.
                var method = typeof(MediatorList).GetMethod(callbackMethod).MakeGenericMethod(entry.Key);
                method.Invoke(this, new object[] { this, mediator });
            }
        }
    }
}
