using System;
using System.Collections.Generic;

namespace Desktop.Common.Lists.Decorators
{
    /// <summary>
    /// TItem must be a DbParametricItem with a public parameterless constructor, and TVmItem a list
    /// item view model for that same TItem, so the decorator works with the item and list types of
    /// the list it decorates.
    /// </summary>
    public interface IListItemAddedDecorator<TItem, TVmItem>
        where TItem : Infrastructure.ORM.DbParametricItem, new()
        where TVmItem : Frontend.Controls.WPF.ParametricItemList.ParametricItemListItemViewModelBase<TItem>
    {
        /// <summary>
        /// Receives both the list view model and the item that was added, so a decorator can act on
        /// the item within the list it came from.
        /// </summary>
        void ItemAdded(Lists.ListViewModelBase<TItem, TVmItem> listVm, TItem item);
    }
}

namespace Desktop.Common.Navigation
{
    public interface IExternalNavigationPane
    {
        bool IsVisible { get; }
        IVisibilityRules VisibilityRules { get; }

    }

    public interface IHideableNavigationTabProvider
    {
        IEnumerable<IHideableNavigationTabViewModel> HideableNavigationTabs { get; }

    }

    public interface IHideableNavigationTabViewModel : INavigationTab, Frontend.Controls.WPF.NavigationPane.ISupportPreservedSelection
    {
        bool IsVisible { get; }
        Infrastructure.Notification.WeakEvent<Frontend.WPF.Visibility.ObjectVisibility, INavigationTab> TabVisibilityChanged { get; set; }

    }

    /// <summary>
    /// Subscribe and unsubscribe are separate calls that come as a pair.
    /// </summary>
    public interface INavigationFilterProvider
    {
        NavigationTabViewModel NavigationViewModel { get; }

        IEnumerable<ISupportConditionalFilters> GetFilterViewModels();

        void OnSubscribeToEvents();
        void OnUnsubscribeFromEvents();
    }

    public interface INavigationPaneViewModelProvider
    {
        System.Collections.ObjectModel.ReadOnlyObservableCollection<INavigationTab> VisiblePaneViewModels { get; }

    }

    /// <summary>
    /// Has both Setup and Unload, and IsLoaded reports whether the tab is loaded.
    /// </summary>
    public interface INavigationTab : Frontend.Controls.WPF.NavigationPane.ISupportPreservedSelection
    {
        bool IsDefault { get; }
        Type EntityType { get; }
        bool IsLoaded { get; }
        bool IsSelected { get; set; }
        Type RootNodeType { get; }
        Frontend.WPF.View.IView View { get; }
        void Focus();
        void ReloadData();
        void Unload();
        void Setup();
    }

    public interface ISearchPaneViewModel : ISupportConditionalFilters
    {
        Frontend.WPF.View.IView View { get; set; }

    }

    public enum IsDefault
    {
        /// <summary>
        /// Yes is 0, so default(IsDefault) and an unset field of this type both read as Yes, not
        /// No.
        /// </summary>
        Yes = 0,
        No,
    }
}

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
{
    public interface IOccurrenceMatchResultRowViewModelFactory
    {
        Rows.RowImplementations.OccurrenceMatchResultRowViewModel CreateForPerspective(Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes.IOccurrenceMatchResult ocurrenceMatchResult, Perspective.ModuleType perspectiveType);
        Rows.RowImplementations.ExternalOccurrencesOnlyRowViewModel CreateForPerspective(Integration.Concepts.ExternalDataSources.IInstanceGroupedForType instanceGroup, Perspective.ModuleType perspectiveType);

        Rows.RowImplementations.GaltenixOccurrencesOnlyRowViewModel CreateForPerspective(Domain.Occurrence occurrence, Perspective.ModuleType perspectiveType);
    }

    public interface IOccurrenceMatchResultRowViewModelProvider
    {
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForLinkedItems(IEnumerable<Integration.Concepts.ILinkedItem<Integration.Concepts.ExternalDataSources.Articles.IExternalArticle, Domain.Article>> selectedLinkedItems, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributes);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForUnlinkedItems(IEnumerable<Integration.Concepts.ExternalDataSources.Articles.IExternalArticle> externalArticles);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForArticles(IEnumerable<Domain.Article> articles, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);

        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForLinkedRooms(IEnumerable<Integration.Concepts.ILinkedItem<Integration.Concepts.ExternalDataSources.Rooms.IExternalRoom, Domain.Room>> selectedLinkedRooms, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForUnlinkedRooms(IEnumerable<Integration.Concepts.ExternalDataSources.Rooms.IExternalRoom> externalRooms);
        IEnumerable<Rows.RowImplementations.BaseRowViewModel> GetRowViewModelsForRooms(IEnumerable<Domain.Room> rooms, IEnumerable<Infrastructure.ORM.IAttributeDefinition> attributeDefinitions);
    }
}

namespace Desktop.Common.Sync
{
    public interface ISyncFilterResultViewModelFactory
    {
        /// <summary>
        /// The extra type parameters let a single factory serve any pair of external element and
        /// database item. isOneToManyAllowed defaults to false. TDbItem needs a public
        /// parameterless constructor.
        /// </summary>
        SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel<TExternalElement, TDbItem>(Integration.Concepts.IMatcher<TExternalElement, TDbItem> matcher, Infrastructure.ORM.IDbItemBuilder<TDbItem> dbItemBuilder, Integration.Concepts.IAttributeConfiguration attributeConfiguration, IEnumerable<TExternalElement> externalElements, IList<string> defaultDbItemAttributeIds, IList<string> defaultExternalAttributeIds, string saveLayoutKey, Infrastructure.ORM.DbFilter itemFilter, string externalApplicationName, Frontend.Infrastructure.IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<TDbItem>> dbItemColumnBuilderFactory, Integration.Concepts.IExternalAttributeManager externalAttributeManager, bool isOneToManyAllowed = false) where TExternalElement : class, Integration.Concepts.Model.IExternalItem where TDbItem : Infrastructure.ORM.DbParametricItem, new();
    }
    /// <summary>
    /// A variant of the factory with the element and item types fixed by its type parameters, so
    /// CreateViewModel takes no matcher builder or column builder factory.
    /// </summary>
    public interface ISyncFilterResultViewModelFactoryT<TExternalElement, TDbItem> where TExternalElement : class, Integration.Concepts.Model.IExternalItem where TDbItem : Infrastructure.ORM.DbParametricItem, new()
    {
        SyncFilterResultViewModelBase<TExternalElement, TDbItem> CreateViewModel(Integration.Concepts.IAttributeConfiguration attributeConfiguration, IEnumerable<TExternalElement> externalElements, IList<string> defaultDbItemAttributeIds, IList<string> defaultExternalAttributeIds, string saveLayoutKey, Infrastructure.ORM.DbFilter itemFilter, string externalApplicationName, Integration.Concepts.IMatcher<TExternalElement, TDbItem> matcher, Integration.Concepts.IExternalAttributeManager externalAttributeManager, bool isOneToManyAllowed = false);
    }
}

