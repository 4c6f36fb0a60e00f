/*
 * Gathers the search, filter-group and navigation-tab view models into one fixed list in that
 * order, and prepares the search pane's view in the constructor. Subscribe and unsubscribe calls
 * reach only the search view model, which is found in the list by its type; the other two get no
 * call here.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Navigation;
using Desktop.Common.Search;

namespace Desktop.Articles.Navigation
{
    /// <summary>
    /// The filters of the item perspective's navigation (the twin of the room perspective's
    /// provider): the item search, the filter groups and the navigation tab.
    /// </summary>
    public class ArticlePerspectiveNavigationFiltersProvider : INavigationFilterProvider
    {
        private readonly IEnumerable<ISupportConditionalFilters> vms;

        public ArticlePerspectiveNavigationFiltersProvider(
            NavigationTabViewModel navigationTab,
            ArticleSearchViewModel search,
            FilterGroupViewModel groups)
        {
            // The view is created and bound to the search view model before Initialize runs on it.
            search.View = new SearchPaneView { DataContext = search };
            search.Initialize();
            vms = new List<ISupportConditionalFilters>
            {
                search,
                groups,
                navigationTab
            };
            NavigationViewModel = navigationTab;
        }

        public NavigationTabViewModel NavigationViewModel { get; }

        public IEnumerable<ISupportConditionalFilters> GetFilterViewModels()
        {
            // The list is built once, and the same instance is returned on every call.
            return vms;
        }

        public void OnSubscribeToEvents()
        {
            vms.OfType<ArticleSearchViewModel>().FirstOrDefault()?.Setup();
        }

        public void OnUnsubscribeFromEvents()
        {
            vms.OfType<ArticleSearchViewModel>().FirstOrDefault()?.TearDown();
        }
    }
}
