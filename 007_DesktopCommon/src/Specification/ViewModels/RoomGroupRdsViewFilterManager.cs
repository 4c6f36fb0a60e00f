/*
 * Caches room group view filters by name behind a single lock and loads all of them from the
 * service on the first lookup. A cache-clear message carrying the NamedCache flag empties the
 * cache and marks it unloaded, so the next lookup loads again. A changed filter replaces its
 * cached entry and is passed to the service together with the old one.
 */
using Desktop.Common.Events;
using Domain;
using Domain.Services.ViewFilters;
using Infrastructure.Extensions;
using Frontend.Infrastructure.Notification;
using Infrastructure.Framework.Execution;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Specification.ViewModels
{
    [Singleton]
    public class RoomGroupRdsViewFilterManager : IRoomGroupRdsViewFilterManager
    {
        private readonly IRoomGroupRdsViewFilterService viewFilterService;
        private readonly Dictionary<string, IViewFilter> viewFilters;
        private readonly object lockObject = new object();
        /// <summary>
        /// False until the first load, and false again after a matching cache clear.
        /// </summary>
        private bool viewFiltersLoaded;

        public RoomGroupRdsViewFilterManager(IRoomGroupRdsViewFilterService viewFilterService)
        {
            this.viewFilterService = viewFilterService;
            this.viewFilters = new Dictionary<string, IViewFilter>();
            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(OnCacheCleared);
        }

        public IViewFilter GetViewFilterForGroupType(RoomGroupType roomGroupType)
        {
            lock (this.lockObject)
            {
                if (!this.viewFiltersLoaded)
                    this.LoadAllRoomGroupRdsViewFilters();
                return this.FindViewFilterForGroupType(roomGroupType);
            }
        }

        public void OnViewFilterChanged(IViewFilter viewFilter)
        {
            lock (this.lockObject)
            {
                // Names not in the cache are ignored, which includes every change that arrives
                // before the first lookup has loaded the filters.
                if (!this.viewFilters.ContainsKey(viewFilter.Name))
                    return;
                IViewFilter oldViewFilter = this.viewFilters[viewFilter.Name];
                // The cached entry is replaced before the service call, so it holds the new filter
                // whatever UpdateViewFilter returns.
                this.viewFilters[viewFilter.Name] = viewFilter;
                if (!viewFilterService.UpdateViewFilter(oldViewFilter, viewFilter))
                    return;
                this.viewFilters[viewFilter.Name] = viewFilter;
            }
        }

        private void LoadAllRoomGroupRdsViewFilters()
        {
            // Dictionary.Add throws if two loaded filters share a name.
            viewFilterService.LoadAllRoomGroupTypeViewFilters().ForEach(viewFilter => this.viewFilters.Add(viewFilter.Name, viewFilter));
            this.viewFiltersLoaded = true;
        }

        private IViewFilter FindViewFilterForGroupType(RoomGroupType roomGroupType)
        {
            // Matches names by exact string equality and returns null when no filter has the group
            // type's name.
            return this.viewFilters.Values.FirstOrDefault(filter => filter.Name.Equals(roomGroupType.Name));
        }

        private void OnCacheCleared(CacheClearEvent e)
        {
            if (!e.EventType.HasFlag(CacheClearEventType.NamedCache))
                return;
            lock (this.lockObject)
            {
                this.viewFiltersLoaded = false;
                this.viewFilters.Clear();
            }
        }
    }
}
