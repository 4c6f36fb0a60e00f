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

namespace Desktop.Common.MainViews
{
    public interface ICustomButtonGroup
    {
        string Title { get; }
        bool IsVisible { get; }
        IEnumerable<Toolbar.Controls.IToolbarButtonViewModel> Buttons { get; }

    }

    public interface ICustomModule : IModule
    {
        Type ViewType { get; }

    }

    public interface ICustomTabContent
    {
        void Load();
        void Unload();
    }

    public interface IModule
    {
        string Title { get; }
        string IconResourceName { get; }
        bool IsSelected { get; set; }
        bool HasMainButton { get; }
        int MainButtonDesiredOrder { get; }
        SidebarState SidebarState { get; }
        SidebarOverlapBehavior OverlapBehavior { get; }
        Type ViewConfigurationType { get; }
        System.Windows.Input.Key KeybindingKey { get; }
        System.Windows.Input.ModifierKeys KeybindingModifiers { get; }
        Perspective.ModuleType ModuleType { get; }

    }

    public interface IModuleManager
    {
        /// <summary>
        /// Change notifications go through WeakEvent instead of a plain event.
        /// </summary>
        Infrastructure.Notification.WeakEvent<ModuleChangedEventArgs> ModuleChanged { get; set; }
        Infrastructure.Notification.WeakEvent<ModuleChangingEventArgs> ModuleChanging { get; set; }
        IModule CurrentModule { get; }
        IEnumerable<IModule> Modules { get; }
        /// <summary>
        /// Returns a bool, so a switch of module can be reported as not taken.
        /// </summary>
        bool SetCurrentModule(IModule newModule);
        void AddModule(IModule module);
        /// <summary>
        /// Looks up a perspective module by its ModuleType, not by instance.
        /// </summary>
        IPerspectiveModule GetPerspectiveModule(Desktop.Common.Perspective.ModuleType perspectiveType);
    }

    /// <summary>
    /// Ties startup, activation and deactivation callbacks to a single ModuleType. Activation and
    /// deactivation get the Mediator for that perspective's scope.
    /// </summary>
    public interface IPerspectiveHook
    {
        Perspective.ModuleType Type { get; }
        void OnStartup(IPerspectiveModule module);
        void OnActivate(Frontend.Infrastructure.Notification.Mediator perspectiveScope);
        void OnDeactivate(Frontend.Infrastructure.Notification.Mediator perspectiveScope);
    }

    public interface IPerspectiveModule : MainViews.IModule
    {
        List<Perspective.Infrastructure.Layout> LayoutChoices { get; set; }
        Toolbar.IToolbarConfiguration ToolbarConfiguration { get; }
        Focus.IFocusRules FocusRules { get; }
        Perspective.Infrastructure.Layout CurrentLayout { get; set; }
        Notification.IViewsHandler Views { get; }

    }

    /// <summary>
    /// A module that is also an IUnloadableMainView, so it carries a window builder and a dispose
    /// action.
    /// </summary>
    public interface IVulcanModule : IModule, IUnloadableMainView
    {
        Dialogs.Legacy.BuildWindow BuildWindowFunc { get; }
        Action DisposeAction { get; }

    }

#pragma warning disable RCS1154 // Sort enum members.
#pragma warning disable RCS1235 // Optimize method call.

    /// <summary>
    /// Overlap is 0 and so the default; Push follows as 1.
    /// </summary>
    public enum SidebarOverlapBehavior
    {
        Overlap = 0,
        Push,
    }

    /// <summary>
    /// Wide is 0 and so the default sidebar state.
    /// </summary>
    public enum SidebarState
    {
        Wide = 0,
        Narrow
    }

#pragma warning restore RCS1235 // Optimize method call.
#pragma warning restore RCS1154 // Sort enum members.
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

namespace Desktop.Common.Perspective.Infrastructure
{
    public interface IAssemblyProvider
    {
        System.Reflection.Assembly GetEntryAssembly();
    }

    /// <summary>
    /// Load takes a default layout alongside the key.
    /// </summary>
    public interface IPerspectivePersisterService
    {
        void Save(Layout newLayout);
        Layout Load(Key key, Layout defaultLayout);
    }

    public enum UserHasPermission
    {
        /// <summary>
        /// Yes is 0, so default(UserHasPermission) grants permission. Values are explicit so a
        /// stored or cast integer keeps its meaning if members are reordered.
        /// </summary>
        Yes = 0,
        No = 1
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

