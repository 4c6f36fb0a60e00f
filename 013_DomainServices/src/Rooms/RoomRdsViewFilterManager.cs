/*
 * Keeps the list of room view filters and the currently selected one. Filter types come from the
 * item cache and their elements from the element builder. Both are combined lazily on first use
 * and rebuilt after the cache reports that RdsViewFilterType items were cleared. The current
 * filter is either chosen through SelectViewFilter, which saves its name as a preference and fires
 * CurrentViewFilterChanged, or looked up from that saved name, with the first default view as
 * fallback. Administrators see every filter type plus an extra entry that includes everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.Preferences;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Language;

namespace Domain.Services.Rooms
{
    [Singleton]
    public class RoomRdsViewFilterManager : IRoomRdsViewFilterManager
    {
        /// <summary>
        /// Preference key holding the name of the last selected view filter.
        /// </summary>
        private static readonly string Lastusedrfpviewfilter = "LastUsedRfpViewFilter";
        private readonly IItemCache itemCache;
        private readonly IUserPreferenceService preferenceService;
        private readonly IUserPermission userPermission;
        private readonly DbItemMapperBuilderBase<RdsViewFilterElement> elementBuilder;

        /// <summary>
        /// Replaced rather than reset when the cache is cleared, so the next read of Value loads
        /// the filters again.
        /// </summary>
        private Lazy<Dictionary<string, RdsViewFilter>> viewFilters;
        /// <summary>
        /// Null until a filter is selected or found; loading the dictionary also sets it.
        /// </summary>
        private IViewFilter currentViewFilter;

        public RoomRdsViewFilterManager(IItemCache itemCache, IUserPreferenceService preferenceService, IUserPermission userPermission, DbItemMapperBuilderBase<RdsViewFilterElement> elementBuilder)
        {
            this.itemCache = itemCache;
            this.preferenceService = preferenceService;
            this.userPermission = userPermission;
            this.elementBuilder = elementBuilder;
            this.itemCache.ItemCacheCleared += type => this.OnItemCacheCleared(type);

            this.CurrentViewFilterChanged = new WeakEvent();

            this.viewFilters = new Lazy<Dictionary<string, RdsViewFilter>>(() => this.LoadAllViewFilters());
        }

        public WeakEvent CurrentViewFilterChanged { get; set; }

        public IEnumerable<IRdsViewFilter> ViewFilters
        {
            get 
            {
                // Enumeration is deferred, so each pass reads the current dictionary and the
                // current admin flag.
                foreach (var viewFilter in this.viewFilters.Value.Values)
                {
                    yield return viewFilter;
                }

                if (this.userPermission.IsAdmin)
                {
                    // A new AllFilter is yielded on every enumeration, after the loaded filters.
                    yield return new AllFilter();
                }
            }
        }

        public IViewFilter GetCurrentViewFilter()
        {
            // With nothing selected, the saved name is looked up again and the match is stored as
            // current; the result is null when no name matches and no filter is a default view.
            var filter = this.currentViewFilter ?? this.FindCurrentViewFilter(this.viewFilters.Value.Values);
            // Callers get CreateCopy's result; for AllFilter that is the same instance.
            return filter?.CreateCopy();
        }

        public void SelectViewFilter(IViewFilter viewFilter)
        {
            this.currentViewFilter = viewFilter;
            // Only RdsViewFilter names are saved. Selecting AllFilter or null leaves the
            // preference unchanged but still fires the event.
            if (viewFilter is RdsViewFilter viewFilterInstance)
            {
                // A null or empty name is saved as an empty string.
                this.preferenceService.SetUserProjectPreferenceValue(Lastusedrfpviewfilter, string.IsNullOrEmpty(viewFilterInstance.Name) ? string.Empty : viewFilterInstance.Name);
            }

            this.CurrentViewFilterChanged.Fire();
        }

        private Dictionary<string, RdsViewFilter> LoadAllViewFilters()
        {
            var viewFilterDictionary = new Dictionary<string, RdsViewFilter>();

            var filterTypes = this.itemCache.Items<RdsViewFilterType>();
            // Non-administrators get only types flagged as default or user view.
            var allFilterTypes = this.userPermission.IsAdmin
                                 ? filterTypes
                                 : filterTypes.Where(f => f.DefaultView || f.UserView);

            // All elements are fetched in one query and grouped by filter name in memory below.
            var elements = this.elementBuilder.Get().Cast<IViewFilterElement>().ToList();

            foreach (var filterType in allFilterTypes)
            {
                var elementsOfCurrentFilter = elements.Where(e => e.FilterName == filterType.Name).ToList();
                var filter = new RdsViewFilter(filterType.Name, elementsOfCurrentFilter, filterType.DefaultView, filterType.UserView);

                // Dictionary.Add throws ArgumentException if two filter types share a name.
                viewFilterDictionary.Add(filter.Name, filter);
            }

            // Called for its side effect of resetting currentViewFilter to the saved or default
            // filter, so a reload after a cache clear replaces any earlier selection.
            FindCurrentViewFilter(viewFilterDictionary.Values);
            return viewFilterDictionary;
        }

        private IViewFilter FindCurrentViewFilter(IEnumerable<RdsViewFilter> filters)
        {
            var lastUsedRdsViewFilterName = this.preferenceService.GetPreferenceValue(Lastusedrfpviewfilter);
            // Names are compared using the current culture. When none matches, the first filter
            // with DefaultView set is used, or null if there is none.
            this.currentViewFilter = filters.FirstOrDefault(filter => filter.Name.Equals(lastUsedRdsViewFilterName, StringComparison.CurrentCulture))
                                     ?? filters.FirstOrDefault(x => x.DefaultView);
            return this.currentViewFilter;
        }

        private void OnItemCacheCleared(Type typeOfCacheCleared)
        {
            // Clears of other cached types keep the loaded filters.
            if (typeOfCacheCleared != typeof(RdsViewFilterType))
            {
                return;
            }

            this.viewFilters = new Lazy<Dictionary<string, RdsViewFilter>>(() => this.LoadAllViewFilters());
        }

        /// <summary>
        /// Entry that includes every element and property. It has no elements of its own, so
        /// reading or setting them throws NotSupportedException and replacing them does nothing.
        /// </summary>
        private sealed class AllFilter : IRdsViewFilter
        {
            public bool DefaultView => false;

            public bool UserView => false;

            public string Name => Language.GetLang("LANG_NO_SELECTED_VIEW_FILTER");

            public IList<IViewFilterElement> FilterElements => throw new NotSupportedException();

            public IList<string> FilteredFlagNumbers 
            {
                get => throw new NotSupportedException(); 
                set => throw new NotSupportedException(); 
            }

            public IViewFilter CreateCopy()
            {
                // Holds no state, so the same instance serves as its own copy.
                return this;
            }

            public bool IsElementIncluded(IViewFilterElement element)
            {
                return true;
            }

            public bool IsElementIncluded(IDynGuiElement element)
            {
                return true;
            }

            public bool IsPropertyIncluded(IDisplayablePropertyDefinition property)
            {
                return true;
            }

            public void ReplaceFilterElements(IEnumerable<IViewFilterElement> filterElements)
            {
                return;
            }
      }
    }
}
