/*
 * Tracks the active filter conditions and, after each add or remove, rebuilds one combined
 * DbFilter from all of them. It then raises the updated event that matches the changed condition's
 * type: article, room or occurrence. Each condition becomes a filter part through the single
 * handler that accepts it, and the parts are ANDed onto DbFilter.Empty. The fired filter holds the
 * conditions of every type, not only those of the changed condition's type.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Services.FilterConditions;
using Domain.Services.FilterConditions.Providers;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.TypeDiscovery;

namespace Desktop.Common.FilterConditions
{
    public class PerspectiveFilterConditionManager : IPerspectiveFilterConditionManager
    {
        private readonly IInstancesOf<ICanCreateConditionDbFilter> handlers;
        /// <summary>
        /// Kept in insertion order; Contains uses the condition's equality, so reselecting an
        /// active condition does not add it twice.
        /// </summary>
        private readonly IList<IFilterCondition> activeFilterConditions;

        public PerspectiveFilterConditionManager(IInstancesOf<ICanCreateConditionDbFilter> handlers)
        {
            this.handlers = handlers;
            ArticleFilterUpdated = new WeakEvent<DbFilter>();
            RoomFilterUpdated = new WeakEvent<DbFilter>();
            OccurrenceFilterUpdated = new WeakEvent<DbFilter>();
            activeFilterConditions = new List<IFilterCondition>();
        }

        public WeakEvent<DbFilter> ArticleFilterUpdated { get; set; }

        public WeakEvent<DbFilter> RoomFilterUpdated { get; set; }

        public WeakEvent<DbFilter> OccurrenceFilterUpdated { get; set; }

        public void FilterConditionSelectionChanged(IFilterCondition filterCondition)
        {
            // An already active condition stays listed once, but the filter is still rebuilt and
            // fired, so changes inside an active condition reach listeners.
            if (!activeFilterConditions.Contains(filterCondition))
            {
                activeFilterConditions.Add(filterCondition);
            }

            var dbFilter = CreateFilterForAllActiveFilterConditions();
            FireUpdateForFilter(filterCondition, dbFilter);
        }

        public void RemoveFilterCondition(IFilterCondition filterCondition)
        {
            // Removing a condition that is not active does nothing and fires no event.
            if (!activeFilterConditions.Contains(filterCondition))
            {
                return;
            }

            activeFilterConditions.Remove(filterCondition);
            var dbFilter = CreateFilterForAllActiveFilterConditions();
            FireUpdateForFilter(filterCondition, dbFilter);
        }

        /// <summary>
        /// A condition whose Type is none of the three raises no event, yet its part still appears
        /// in later combined filters.
        /// </summary>
        private void FireUpdateForFilter(IFilterCondition filterCondition, DbFilter dbFilter)
        {
            if (filterCondition.Type == typeof(Domain.Article))
            {
                ArticleFilterUpdated.Fire(dbFilter);
            }
            else if (filterCondition.Type == typeof(Domain.Room))
            {
                RoomFilterUpdated.Fire(dbFilter);
            }
            else if (filterCondition.Type == typeof(Domain.Occurrence))
            {
                OccurrenceFilterUpdated.Fire(dbFilter);
            }
        }

        private DbFilter CreateFilterForAllActiveFilterConditions()
        {
            // With no active conditions the result stays DbFilter.Empty; removing the last
            // condition therefore fires Empty.
            var dbFilter = DbFilter.Empty;
            foreach (var activeFilterCondition in activeFilterConditions)
            {
                // Single throws unless exactly one handler accepts the condition, so each
                // condition needs one and only one matching handler.
                var filterPart = handlers
                    .Where(handler => handler.CanHandle(activeFilterCondition))
                    .Single()
                    .Create(activeFilterCondition);

                dbFilter = dbFilter.And(filterPart);
            }

            return dbFilter;
        }
    }
}
