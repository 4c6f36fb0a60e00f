/*
 * Gathers the filter view models for system navigation: the occurrence search, the filter groups
 * and the navigation tab. The constructor gives the search its pane view and initializes it.
 * Subscribe and unsubscribe calls go to the search's Setup and TearDown.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Navigation;
using Desktop.Common.Search;

namespace Desktop.Systems.Navigation
{
    public class SystemNavigationFilterProvider : INavigationFilterProvider
    {
        private readonly IEnumerable<ISupportConditionalFilters> vms;

        public SystemNavigationFilterProvider(NavigationTabViewModel navigationTab, OccurrenceSearchViewModel search, FilterGroupViewModel groups)
        {
            search.View = new SearchPaneView { DataContext = search };
            search.Initialize();
            vms = new List<ISupportConditionalFilters> { search, groups, navigationTab };
            NavigationViewModel = navigationTab;
        }

        public NavigationTabViewModel NavigationViewModel { get; }

        public IEnumerable<ISupportConditionalFilters> GetFilterViewModels()
        {
            return vms;
        }

        /// <summary>
        /// The constructor always puts the search in vms, so First finds it and the cast never
        /// yields null.
        /// </summary>
        public void OnSubscribeToEvents()
        {
            (vms.First(vm => vm is OccurrenceSearchViewModel) as OccurrenceSearchViewModel)?.Setup();
        }

        public void OnUnsubscribeFromEvents()
        {
            (vms.First(vm => vm is OccurrenceSearchViewModel) as OccurrenceSearchViewModel)?.TearDown();
        }
    }
}
