/*
 * Keeps one loaded list per item type in memory and drops it when items of that type change.
 * Items<T> loads all rows of a type on first request under a lock, stores the list and hooks the
 * mediator's after-add, after-edit and after-delete events to ClearCache<T>. ClearCache<T> removes
 * the entry, detaches this cache's handlers and raises ItemsCacheCleared.
 */
using Desktop.Common.Notification;

using Domain.Services;

using Infrastructure.Notification;
using Infrastructure.ORM;

using Torvoza.Galtenix.ORM;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    using Domain;

    using Infrastructure.Data;

    public class ItemsCache : IItemCache
    {
        /// <summary>
        /// Maps an item type to its loaded list, stored as object; the dictionary is also the lock
        /// for every access.
        /// </summary>
        private readonly Dictionary<Type, object> cache = new Dictionary<Type, object>();

        public ItemsCache()
        {
            ItemsCacheCleared = new WeakEvent<Type>();
        }

        public WeakEvent<Type> ItemsCacheCleared { get; set; }

        public IList<T> Items<T>() where T : DbParametricItem, new()
        {
            // Fast path for a cached type; the check is repeated inside the loading lock so that two
            // threads cannot both load and add the same type.
            lock (cache)
            {
                if (cache.ContainsKey(typeof(T)))
                {
                    // The stored list itself is returned, so all callers asking for the same type
                    // share one list instance.
                    return (IList<T>)cache[typeof(T)];
                }
            }

            IList<T> items;
            lock (cache)
            {
                if (cache.ContainsKey(typeof(T)))
                {
                    return (IList<T>)cache[typeof(T)];
                }
                // ClassificationEntry rows are loaded together with their ClassificationType. The
                // as-cast cannot give null here, because T is exactly ClassificationEntry.
                if (typeof(T) == typeof(ClassificationEntry))
                {
                    items = DbItemMapperBuilder.Create<ClassificationEntry>().Including(x => x.ClassificationType).GetAll().ToList() as IList<T>;
                    cache.Add(typeof(T), items);
                }
                else
                {
                    items = DbItemMapperBuilder.Create<T>().GetAllItems();
                    cache.Add(typeof(T), items);
                }
            }

            // Subscriptions are made after the lock is released, and only on the path that loaded
            // the list.
            Mediator mediator = Mediator.Instance;
            mediator.For<T>().Add.After += x => ClearCache<T>();
            mediator.For<T>().Edit.After += x => ClearCache<T>();
            mediator.For<T>().Delete.After += x => ClearCache<T>();

            return items;
        }

        public void ClearCache<T>() where T : DbParametricItem, new()
        {
            Type t = typeof(T);

            bool removed;
            lock (cache)
            {
                removed = cache.Remove(t);
            }

            if (removed)
            {
                Mediator.Instance.For<T>().RemoveHandlersFor(this);
                ItemsCacheCleared.Fire(typeof(T));
            }
        }

        /// <summary>
        /// Empties the cache without raising ItemsCacheCleared or detaching mediator handlers.
        /// </summary>
        public void Clear()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }
    }
}
