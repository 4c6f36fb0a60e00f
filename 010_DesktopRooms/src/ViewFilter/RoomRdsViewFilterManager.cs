/*
 * Single shared holder of the room data-sheet view filters and of the current choice. Filters are
 * loaded from the service on first use and keyed by name. The current filter comes from the
 * last-used name in the user preferences, falling back to the filter marked as default. Selecting
 * an RdsViewFilter saves its name, and a view-filter cache-clear message replaces the loader,
 * forgets the current filter and fires the change event so listeners recompute.
 */
namespace Desktop.Rooms.ViewFilter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Events;
    using Desktop.Common.Filter;
    using Domain;
    using Domain.Services.ViewFilters;
    using Infrastructure.Framework.Execution;
    using Infrastructure.Notification;
    using Frontend.Infrastructure.Notification;
    using global::Infrastructure.Preferences;
    using Frontend.WPF.Multithreading;
    using Frontend.WPF.ViewModel;
    using Languages;

    [Singleton]
    public class RoomRdsViewFilterManager : Domain.IRoomRdsViewFilterManager
    {
        /// <summary>
        /// Preference key under which the last selected filter name is saved and later read back.
        /// </summary>
        private static readonly string LastUsedRfpViewFilter = "LastUsedRfpViewFilter";

        private readonly IUserPreferenceService preferenceService;
        private readonly IUserPermission userPermission;
        private readonly IRdsViewFilterService viewFilterService;

        /// <summary>
        /// Replaced with a new Lazy on cache clear, so the next access reloads from the service.
        /// </summary>
        private Lazy<Dictionary<string, IRdsViewFilter>> viewFilters;
        /// <summary>
        /// Null means not yet resolved; GetCurrentViewFilter resolves it on demand.
        /// </summary>
        private IViewFilter currentViewFilter;

        public RoomRdsViewFilterManager(IUserPreferenceService preferenceService, IUserPermission userPermission, IRdsViewFilterService viewFilterService)
        {
            this.preferenceService = preferenceService;
            this.userPermission = userPermission;
            this.viewFilterService = viewFilterService;
            this.CurrentViewFilterChanged = new WeakEvent();
            this.viewFilters = new Lazy<Dictionary<string, IRdsViewFilter>>(() => this.LoadAllViewFilters());

            Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(this.OnCacheCleared);
        }

        public WeakEvent CurrentViewFilterChanged { get; set; }

        /// <summary>
        /// Yields the loaded filters, then for admins a new AllFilter on every enumeration.
        /// </summary>
        public IEnumerable<IRdsViewFilter> ViewFilters
        {
            get
            {
                foreach (var rdsViewFilter in this.viewFilters.Value.Values)
                {
                    yield return rdsViewFilter;
                }

                if (this.userPermission.IsAdmin)
                {
                    yield return new AllFilter();
                }
            }
        }

        public IViewFilter GetCurrentViewFilter()
        {
            // Reading Value may run LoadAllViewFilters, which also resolves the current filter,
            // before this lookup runs on the loaded values.
            var filter = this.currentViewFilter ?? this.FindCurrentViewFilter(this.viewFilters.Value.Values);

            if (filter == null)
            {
                return null;
            }

            // Callers get the result of CreateCopy rather than the stored filter; for AllFilter
            // that is the same instance.
            return filter.CreateCopy();
        }

        public void SelectViewFilter(IViewFilter viewFilter)
        {
            this.currentViewFilter = viewFilter;

            // Only RdsViewFilter instances are saved; selecting AllFilter changes the current
            // filter but leaves the stored name as it was. A null name is stored as an empty
            // string.
            if (viewFilter is RdsViewFilter dbViewFilter)
            {
                this.preferenceService.SetUserProjectPreferenceValue(
                    RoomRdsViewFilterManager.LastUsedRfpViewFilter,
                    string.IsNullOrEmpty(dbViewFilter.Name) ? string.Empty : dbViewFilter.Name);
            }

            // Fires even when the same filter is selected again.
            this.CurrentViewFilterChanged.Fire();
        }

        private Dictionary<string, IRdsViewFilter> LoadAllViewFilters()
        {
            var filters = this.viewFilterService.GetAvailableViewFilters(this.userPermission.IsAdmin).ToList();

            this.FindCurrentViewFilter(filters);

            // Duplicate filter names make ToDictionary throw ArgumentException, so names must be
            // unique.
            return filters.ToDictionary(x => x.Name);
        }

        private IViewFilter FindCurrentViewFilter(IEnumerable<IRdsViewFilter> filters)
        {
            var lastUsedRdsViewFilterName = this.preferenceService.GetPreferenceValue(RoomRdsViewFilterManager.LastUsedRfpViewFilter);

            // Culture-sensitive, case-sensitive match; a missing preference value matches nothing.
            IRdsViewFilter filter = filters.FirstOrDefault(x => x.Name.Equals(lastUsedRdsViewFilterName, StringComparison.CurrentCulture));

            if (filter == null)
            {
                // Example: saved name "Old" is not among filters A and B, B is marked default, so
                // B becomes current; with no default the result is null.
                filter = filters.FirstOrDefault(x => x.DefaultView);
            }

            this.currentViewFilter = filter;

            return this.currentViewFilter;
        }

        private void OnCacheCleared(CacheClearEvent e)
        {
            // Other cache-clear kinds leave the filters and the current choice untouched.
            if (!e.EventType.HasFlag(CacheClearEventType.ViewFilters))
            {
                return;
            }

            this.viewFilters = new Lazy<Dictionary<string, IRdsViewFilter>>(() => this.LoadAllViewFilters());
            this.currentViewFilter = null;
            this.CurrentViewFilterChanged.Fire();
        }

        /// <summary>
        /// Pseudo-filter offered to admins that includes every element and property. It has no
        /// filter elements, so its element lists throw NotSupportedException and replacing elements
        /// does nothing.
        /// </summary>
        private sealed class AllFilter : IRdsViewFilter
        {
            public bool DefaultView { get { return false; } }
            public bool UserView { get { return false; } }

            public string Name
            {
                get
                {
                    return Language.GetLang("LANG_NO_SELECTED_VIEW_FILTER");
                }
            }

            public IList<IViewFilterElement> FilterElements
            {
                get { throw new NotSupportedException(); }
            }

            public IList<string> FilteredFlagNumbers
            {
                get { throw new NotSupportedException(); }

                set { throw new NotSupportedException(); }
            }

            public IViewFilter CreateCopy()
            {
                // Returns itself rather than a new object.
                return this;
            }

            public bool IsElementIncluded(IViewFilterElement element)
            {
                return true;
            }

            public bool IsElementIncluded(Infrastructure.DynGUI.IDynGuiElement element)
            {
                return true;
            }

            public bool IsPropertyIncluded(Infrastructure.Property.Model.IDisplayablePropertyDefinition property)
            {
                return true;
            }

            public void ReplaceFilterElements(IEnumerable<IViewFilterElement> filterElements)
            {
            }
        }
    }
}
