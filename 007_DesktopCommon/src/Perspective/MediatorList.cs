using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Frontend.Infrastructure.Notification;
using Domain;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// Contains mediators for different perspectives and dialogs.
    /// Also handles the creation and removal of weak message subscriptions.
    /// </summary>
    public sealed class MediatorList
    {
        /// <summary>
        /// Constants used as keys for mediator in mediatorList for modal dialogs
        /// </summary>
        public const string RoomDialogMediatorName = "RoomDialog";
        public const string ArticleDialogMediatorName = "ArticleDialog";
        public const string RdsTemplateMediatorName = "RDSTemplate";
        public const string EquipmentTemplateMediatorName = "EquimpentTemplate";

        /// <summary>
        /// Keys are either ModuleType values or dialog-name strings, so one map holds perspective
        /// and dialog mediators.
        /// </summary>
        private readonly ConcurrentDictionary<object, Mediator> map = new ConcurrentDictionary<object, Mediator>();
        /// <summary>
        /// Holds one handler per item type; a later subscription overwrites the stored entry for
        /// that type.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> CacheClearLambdas = new ConcurrentDictionary<Type, object>();

        private MediatorList()
        {
            MediatorCreated = new WeakEvent<Mediator>();
            MediatorRemoved = new WeakEvent<Mediator>();
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static MediatorList Instance { get; } = new MediatorList();

        /// <summary>
        /// Fires when created.
        /// </summary>
        public WeakEvent<Mediator> MediatorCreated { get; set; }

        /// <summary>
        /// Fires when removed.
        /// </summary>
        public WeakEvent<Mediator> MediatorRemoved { get; set; }

        /// <summary>
        /// Subscribe to changes in the cache.
        /// </summary>
        public static void SubscribeToChanges<T>(IItemCache cache, Mediator mediator) where T : DbParametricItem, new()
        {
            // The list argument is ignored; any add, delete or edit of T re-evaluates caching
            // rules for the whole cache.
            var command = new Action<IList<T>>(t => CachingRules.EvaluateCachingRulesForType<T>(cache));
            CacheClearLambdas[typeof (T)] = command;
            mediator.For<T>().Add.After += command;
            mediator.For<T>().Delete.After += command;
            mediator.For<T>().Edit.After += command;
        }

        /// <summary>
        /// Unsubscribe from the changes in the cache
        /// </summary>
        public static void UnsubscribeFromChanges<T>(IItemCache cache, Mediator mediator) where T : DbParametricItem, new()
        {
            // Relies on RemoveHandlersFor matching handlers tied to the cache; the lambda above
            // captures it rather than being a method on it.
            mediator.For<T>().Add.RemoveHandlersFor(cache);
            mediator.For<T>().Delete.RemoveHandlersFor(cache);
            mediator.For<T>().Edit.RemoveHandlersFor(cache);
        }

        /// <summary>
        /// Gets all mediators.
        /// </summary>
        public IEnumerable<Mediator> GetMediators()
        {
            // Copies the values so callers can enumerate while mediators are added or removed
            // concurrently.
            return map.Values.ToList();
        }

        /// <summary>
        /// Gets mediator by Module type.
        /// </summary>
        public Mediator GetOrAdd(ModuleType type)
        {
            return GetOrAdd((object)type);
        }

        /// <summary>
        /// Gets mediator by togglekey.
        /// </summary>
        public Mediator GetOrAdd(object key)
        {
            // ConcurrentDictionary may call the factory more than once under a race, so
            // MediatorCreated can fire for a mediator that is then discarded.
            return map.GetOrAdd(key, types => CreateMediatorForKey(key));
        }

        /// <summary>
        /// Removes all cacheclear-handlers that has been added from all mediators.
        /// This is done so that receivers can be GCed.
        /// If new modules should be loaded the AddSubscriptionsToAllMediatorsFor should be called. 
        /// </summary>
        public void RemoveHandlersFromAllMediatorsFor<T>(IItemCache cache) where T : DbParametricItem, new()
        {
            // Dropping the stored lambda first lets receivers be collected once all mediators
            // release their handlers.
            object removedItem;
            CacheClearLambdas.TryRemove(typeof(T), out removedItem);

            foreach (var mediator in map.Values) {
                mediator.For<T>().RemoveHandlersFor(cache);
            }
        }

        /// <summary>
        /// Resubscribes to cachclear for all mediators
        /// </summary>
        public void AddSubscriptionsToAllMediatorsFor<T>(IItemCache cache) where T : DbParametricItem, new()
        {
            // Only mediators existing now are subscribed; ones created later need their own
            // SubscribeToChanges call.
            foreach (var mediator in map.Values) {
                SubscribeToChanges<T>(cache, mediator);
            }
        }

        /// <summary>
        /// Removed the mediator for a given key
        /// </summary>
        public void Remove(string key)
        {
            Mediator removedMediator;
            // Unknown keys are ignored and no event fires.
            if (map.TryRemove(key, out removedMediator)) {
                // If removed from dictionary, we try to fire the MediatorRemoved event. 
                // This will cleanup event subscriptions and timers and will allow the mediator to be GC'ed.
                MediatorRemoved.Fire(removedMediator);
            }
        }

        /// <summary>
        /// Clears each mediator but keeps them all in the map.
        /// </summary>
        public void ClearMediators()
        {
            GetMediators().ForEach(mediator =>
            {
                mediator.Clear();
            });
        }

        private Mediator CreateMediatorForKey(object key)
        {
            // The key's text goes into the name to tell mediators apart.
            Mediator newMediator = new Mediator($"Mediator for {key}");
            MediatorCreated.Fire(newMediator);
            return newMediator;
        }
    }
}
