/*
 * A filter provider exposes its navigation tab's view model, its conditional filter view models
 * and subscribe and unsubscribe hooks; a search pane is a conditional filter with a settable view.
 */
using System;
using System.Collections.Generic;

namespace Desktop.Common.Navigation
{
    public interface INavigationFilterProvider
    {
        NavigationTabViewModel NavigationViewModel { get; }

        IEnumerable<ISupportConditionalFilters> GetFilterViewModels();

        void OnSubscribeToEvents();
        void OnUnsubscribeFromEvents();
    }

    public interface ISearchPaneViewModel : ISupportConditionalFilters
    {
        Frontend.WPF.View.IView View { get; set; }

    }
}
