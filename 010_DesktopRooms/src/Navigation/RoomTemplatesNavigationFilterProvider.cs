/*
 * Supplies the room-template navigation with its filter view models: the search (given a
 * SearchPaneView and initialized in the constructor), the filter groups and the navigation tab, in
 * that order. Subscribing and unsubscribing start and stop the search through Setup and TearDown.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Navigation;
using Desktop.Common.Search;
using Frontend.WPF.View;

namespace Desktop.Rooms.Navigation
{
    public class RoomTemplatesNavigationFilterProvider : INavigationFilterProvider
    {
        private readonly IEnumerable<ISupportConditionalFilters> vms;
        public RoomTemplatesNavigationFilterProvider(
            NavigationTabViewModel navigationTab,
            RoomTemplateSearchViewModel search,
            FilterGroupViewModel groups)
        {
            search.View = new SearchPaneView { DataContext = search };
            search.Initialize();
            vms = new List<ISupportConditionalFilters>
            {
                search,
                groups,
                navigationTab
            };
            this.NavigationViewModel = navigationTab;
        }

        public NavigationTabViewModel NavigationViewModel { get; }

        public IEnumerable<ISupportConditionalFilters> GetFilterViewModels()
        {
            return this.vms;
        }

        public void OnSubscribeToEvents()
        {
            (this.vms.First(vm => vm is RoomTemplateSearchViewModel) as RoomTemplateSearchViewModel)?.Setup();
        }

        public void OnUnsubscribeFromEvents()
        {
            (this.vms.First(vm => vm is RoomTemplateSearchViewModel) as RoomTemplateSearchViewModel)?.TearDown();
        }
    }
}
