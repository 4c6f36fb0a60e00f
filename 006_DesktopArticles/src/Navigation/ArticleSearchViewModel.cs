/*
 * Provides article searching on top of the generic search view model. The constructor forwards its
 * dependencies to the base and adds a CompositeQuickSearchFilterBuilder created from the user. It
 * keeps the mediator scope and module for its overrides. Those overrides clear the article level
 * and classification selections, publish a converted quick search as the scope's ISearch
 * selection, and subscribe to article level and classification entry selection changes, detaching
 * the same handlers again on unsubscribe.
 */
using System.Windows.Controls;
using Desktop.Articles.ViewModels;
using Desktop.Common;
using Desktop.Common.Filter;
using Desktop.Common.MainViews;
using Desktop.Common.Search;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM.Property.Mapper;
using ValueSelectorFactory = Desktop.Common.Filter.ViewModels.ValueSelectorFactory;
using CompositeQuickSearchFilterBuilder = Desktop.Common.Filter.ViewModels.CompositeQuickSearchFilterBuilder;

namespace Desktop.Articles.Navigation
{
    /// <summary>
    /// Article-specific search view model: quick searches use the user's CompositeQuickSearchFilterBuilder, and
    /// converted searches are published to the open article list.
    /// </summary>
    public class ArticleSearchViewModel : BaseSearchViewModel<Article>
    {
        /// <summary>
        /// Mediator scope, the same instance handed to the base, through which each entity type's
        /// selection is read, cleared and watched.
        /// </summary>
        private readonly Mediator scope;
        /// <summary>
        /// Module whose views are checked for an open article list when a converted quick search is
        /// published.
        /// </summary>
        private readonly IPerspectiveModule currentModule;

        public ArticleSearchViewModel(
              Mediator scope
            , IUser user
            , IItemPropertyMapperFactory propertyMapperFactory
            , Domain.Services.Filter.ISearchService searchService
            , ISearchColumnDefinitionBuilder definitionBuilder
            , IAsyncHelper asyncHelper
            , IPerspectiveModule currentModule
            , ISearchFactory searchFactory
            , IMessenger perspectiveMessenger
            , ValueSelectorFactory valueSelectorFactory
          )
            : base(
                scope
                , user
                , propertyMapperFactory
                , searchService
                , definitionBuilder
                , perspectiveMessenger
                , asyncHelper
                , searchFactory
                , new CompositeQuickSearchFilterBuilder(user)
                , valueSelectorFactory
            )
        {
            this.scope = scope;
            this.currentModule = currentModule;
        }

        protected override void ClearEntitySpecificSelection()
        {
            // Clears each of the three entity selections in this scope, so a new search starts
            // without an old article level or classification filter.
            scope.For<ArticleLevel>().Selection.Clear();
            scope.For<ClassificationType>().Selection.Clear();
            scope.For<ClassificationEntry>().Selection.Clear();
        }

        protected override void PublishConvertedQuickSearch(ISearch advancedSearch)
        {
            // GetIfShown with ?. passes null as the second argument when no ArticleListViewModel
            // is shown, instead of throwing.
            scope.For<ISearch>().Selection
                .Set(advancedSearch
                         , currentModule.Views.GetIfShown(typeof(ArticleListViewModel))?.ViewModel);
        }

        protected override void OnSubscribeToEvents()
        {
            // Base subscriptions are made first; the article level and classification entry
            // handlers are added after them.
            base.OnSubscribeToEvents();

            scope.For<ArticleLevel>().Selection.Changed.After += OnEntitySelectionChanged<ArticleLevel>;

            scope.For<ClassificationEntry>().Selection.Changed.After += OnEntitySelectionChanged<ClassificationEntry>;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            // Removal works because a delegate made from the same generic method on this instance
            // compares equal to the one added in OnSubscribeToEvents.
            scope.For<ArticleLevel>().Selection.Changed.After -= OnEntitySelectionChanged<ArticleLevel>;
            scope.For<ClassificationEntry>().Selection.Changed.After -= OnEntitySelectionChanged<ClassificationEntry>;
        }
    }
}
