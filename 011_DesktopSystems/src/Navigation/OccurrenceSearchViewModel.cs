/*
 * Specializes the shared search view model for occurrences, supplying an
 * OccurrenceQuickSearchFilterBuilder created from the user. It listens for article level and
 * classification entry selection changes in the mediator scope. When asked to clear
 * entity-specific selection, it clears those selections plus the classification type selection.
 */
using Desktop.Common.Filter;
using Desktop.Common.Search;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.ORM.Property.Mapper;
using Desktop.Common.Filter.ViewModels;

namespace Desktop.Systems.Navigation
{
    public class OccurrenceSearchViewModel : BaseSearchViewModel<Occurrence>
    {
        private readonly Mediator scope;

        public OccurrenceSearchViewModel(Mediator scope,
            IUser user,
            IItemPropertyMapperFactory propertyMapperFactory,
            ISearchService searchService,
            ISearchColumnDefinitionBuilder definitionBuilder,
            IAsyncHelper asyncHelper,
            ISearchFactory searchFactory,
            IMessenger perspectiveMessenger,
            ValueSelectorFactory valueSelectorFactory)
            : base(scope, user, propertyMapperFactory, searchService, definitionBuilder, perspectiveMessenger, asyncHelper, searchFactory, new OccurrenceQuickSearchFilterBuilder(user), valueSelectorFactory)
        {
            this.scope = scope;
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            // These handlers are added after the base subscriptions. OnUnsubscribeFromEvents must
            // remove the same two, or handlers stay attached to the scope.
            scope.For<ArticleLevel>().Selection.Changed.After += OnEntitySelectionChanged;
            scope.For<ClassificationEntry>().Selection.Changed.After += OnEntitySelectionChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            scope.For<ArticleLevel>().Selection.Changed.After -= OnEntitySelectionChanged;
            scope.For<ClassificationEntry>().Selection.Changed.After -= OnEntitySelectionChanged;
        }

        protected override void ClearEntitySpecificSelection()
        {
            scope.For<ArticleLevel>().Selection.Clear();
            // Classification type selection is cleared here even though no selection-change
            // handler is subscribed for it.
            scope.For<ClassificationType>().Selection.Clear();
            scope.For<ClassificationEntry>().Selection.Clear();
        }
    }
}
