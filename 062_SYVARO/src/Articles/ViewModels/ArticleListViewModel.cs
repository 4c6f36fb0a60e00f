/*
 * Fills the article list pane from whatever is selected elsewhere in the shared scope: article
 * levels, classification entries or types, the project top level, or an external article group.
 * Each loading handler updates the title, records its selection type in LastRefreshedBy, turns
 * client-side sorting off and loads through the selection's article filter. RefreshArticlesEvent
 * and focus changes replay the handler for the recorded or focused type, so the list follows the
 * active context. Search changes add a search filter on top and reload. External groups skip the
 * query path and build item view models asynchronously with client-side sorting on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using SYVARO.Articles.Commands;
using SYVARO.Articles.Dialogs.ArticleDialog;
using SYVARO.ExternalSystems.ViewModels;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Filter;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Multithreading;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.ArticleLevels;
using Integration.Concepts.ExternalDataSources.Articles;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using IProject = Domain.IProject;
using ArticleLevel = Domain.ArticleLevel;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Articles.ViewModels
{
    /// <summary>
    /// Also acts as drag source and collection, with CanDrag deciding whether the current selection
    /// may be dragged as a unit.
    /// </summary>
    public class ArticleListViewModel : ExternalListViewModel<Domain.Article, ArticleListItemViewModel, IExternalArticle>, IDraggableCollection, IDraggable
    {
        private readonly ArticleListViewModelContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IAsyncHelper asyncHelper;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        /// <summary>
        /// True only while the list shows external group articles; every database-backed load
        /// resets it to false through SetClientSideSortingTo.
        /// </summary>
        private bool shouldUseClientSideSorting;

        /// <summary>
        /// Id of the search whose filter is active, or 0 when none is, so OnSearchChanged can tell
        /// a refinement of the same search from a new one.
        /// </summary>
        private int currentSearchId;

        /// <summary>
        /// Handlers, subscriptions and the default sort are all set up before Initialize is called
        /// at the end.
        /// </summary>
        public ArticleListViewModel(Mediator scope, IExternalDataSourceRegistry externalDataSourceRegistry, ArticleListViewModelContextMenuItemsProvider contextMenuItemsProvider, ParametricItemListConfiguration configuration, IAsyncHelper asyncHelper, ISqlExecuter sqlExecuter,IProject project)
            : base(scope, externalDataSourceRegistry, configuration)
        {
            this.project = project;
            this.sqlExecuter = sqlExecuter;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.asyncHelper = asyncHelper;
            this.shouldUseClientSideSorting = false;

            SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelSelected);
            SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntrySelected);
            SelectionEventHandler.Add<Domain.Article>(OnArticleSelected);
            SelectionEventHandler.Add<ClassificationType>(OnClassificationTypeSelected);
            SelectionEventHandler.Add<ProjectBase>(OnArticleTopLevelSelected);
            SelectionEventHandler.Add<IExternalArticleLevel>(OnExternalGroupChanged);

            // When focus moves to another pane without changing its selection, the list is rebuilt
            // for the focused type through PopulateListByType.
            SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;

            Messenger.Instance.SubscribeTo<RefreshArticlesEvent>(RefreshArticles);
            Scope.For<Domain.Article>().Selection.Highlight.After += OpenArticle;
            Scope.For<Occurrence>().Edit.After += AfterOccurrencesEdited;

            var sortDescriptions = new SortDescriptionCollection();
            // The default sort is ascending by article number, addressed by the property's string
            // id from the property mapper.
            sortDescriptions.Add(new SortDescription(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.Article>().GetProperty<Domain.Article, string>(x => x.Number).StringId, ListSortDirection.Ascending));
            SortDescription = sortDescriptions;

            CanClosePane = false;
            Initialize();
        }

        public override string PaneName { get { return Language.GetLang("LANG_ARTICLES"); } }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            // Rebuilt on every read from the current article selection; the selection handlers
            // raise a change notification for this property so the menu is refreshed.
            get { return contextMenuItemsProvider.GetMenuItems(Scope.For<Domain.Article>().Selection.Get()).ToList(); }
        }

        /// <summary>
        /// Either this view model's flag, set for external groups, or the base class can turn
        /// client-side sorting on.
        /// </summary>
        public override bool ClientSideSorting { get { return shouldUseClientSideSorting || base.ClientSideSorting; } }
        /// <summary>
        /// Type of the selection that last loaded the list; it is not changed when a handler clears
        /// the list or when an external group is shown.
        /// </summary>
        private Type LastRefreshedBy { get; set; }
        public bool HasSelection { get { return SelectedItems.Any(); } }
        /// <summary>
        /// Dragging is allowed only for a closed selection: each selected child must have its
        /// parent selected too, and each selected group with a nonzero children count must have
        /// exactly that many children selected. Example: group 5 has children count 3 but only two
        /// selected items have ParentId 5, so 2 != 3 and dragging is refused.
        /// </summary>
        public bool CanDrag
        {
            get
            {
                if (!HasSelection)
                    return false;

                var selectedItems = Selection.SelectedItems.ToList();
                var mapper = new ArticleMapper();
                var childrenAttributeDefintion = mapper.GetChildrenCountAttributeDefintion();
                foreach (var selectedItem in selectedItems)
                {
                    // A ParentId above 0 marks a child; if its parent is not in the selection, the
                    // child cannot be dragged alone.
                    if (selectedItem.ParentId > 0 && selectedItems.FirstOrDefault(x => x.Id == selectedItem.ParentId) == null)
                        return false;
                    // An item that lacks the children count attribute is not a group, so the
                    // check moves on to the next item.
                    if (!selectedItem.HasAttribute(childrenAttributeDefintion))
                        continue;

                    // The count comes from the attribute that GetAttributeDefinitions adds to
                    // every load.
                    var numberOfChildren = (int)selectedItem.GetValue(childrenAttributeDefintion);
                    if(numberOfChildren != 0)
                    {
                        var children = selectedItems.Where(i => selectedItem.Id.Equals(i.ParentId)).ToList();
                        if (numberOfChildren != children.Count())
                            return false;
                    }
                }

                return true;
            }
        }

        public object DragSource { get { return Selection.SelectedItems.ToList(); } }

        public IList<Domain.Article> SelectedItems { get { return Selection.SelectedItems.ToList(); } }

        /// <summary>
        /// Objects that are not articles are ignored; an article is passed to OnDeleted as a
        /// one-element array.
        /// </summary>
        public void Remove(object obj)
        {
            var article = obj as Domain.Article;
            if (article == null)
                return;

            OnDeleted(new[] { article });
        }

        /// <summary>
        /// Only Delete and Copy map to commands; a command runs only if CanExecute with a null
        /// parameter allows it.
        /// </summary>
        protected override void HandleKeyCommand(KeyCommand command)
        {
            MidafenCommand midafenCommand = null;
            if (command == KeyCommand.Delete)
                midafenCommand = new DeleteArticleCommand(Scope, sqlExecuter, project);
            if (command == KeyCommand.Copy)
                midafenCommand = new CopyArticleCommand(Scope);

            if (midafenCommand == null)
                return;

            if (midafenCommand.CanExecute(null))
                midafenCommand.Execute(null);
        }

        /// <summary>
        /// Adds the children count attribute so each loaded article carries the value that CanDrag
        /// reads.
        /// </summary>
        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var defs = base.GetAttributeDefinitions();
            defs.Add(new ArticleMapper().GetChildrenCountAttributeDefintion());

            return defs;
        }

        /// <summary>
        /// Removes the selection handlers and the focus handler that the constructor registered.
        /// </summary>
        protected override void OnUnsubscribeFromEvents()
        {
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.RemoveAllHandlersFor<Domain.Article>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
            SelectionEventHandler.RemoveAllHandlersFor<ProjectBase>();
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticleLevel>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Reloads from the current article level selection when the pane is shown; an empty
            // selection only clears the context filter.
            OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get());
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Domain.Article> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Number, 100);
            columnBuilder.SetDefaultColumn(x => x.Name, 200);
            columnBuilder.SetDefaultColumn(x => x.Price, 80);
            columnBuilder.SetDefaultColumn(x => x.Responsibility, r => r.Code, 80);
            columnBuilder.SetDefaultColumn(x => x.ToBeModeled, 50);
            columnBuilder.SetDefaultColumn(x => x.Ase, 50);

            // The icon columns show an image path only when the flag is true or the note is
            // non-empty, and an empty string otherwise.
            columnBuilder.AddIconFor<bool>("has_docs", (b) => b ? "/CsLibrary;component/Resources/Clip_24.png" : string.Empty, false);
            columnBuilder.AddIconFor<bool>("has_images", (b) => b ? "/CsLibrary;component/Resources/Camera_24.png" : string.Empty, false);
            columnBuilder.AddIconFor<string>("spesification_note", (note) => !string.IsNullOrEmpty(note) ? "/CsLibrary;component/Resources/Pencil_24.png" : string.Empty, false);
        }

        /// <summary>
        /// More than one search at once is ignored. An empty list drops the search filter and
        /// reloads everything. A single search applies only if it targets articles and yields a
        /// filter.
        /// </summary>
        protected override void OnSearchChanged(IEnumerable<ISearch> searches)
        {
            var searchList = searches.ToList();
            if (searchList.Count > 1)
                return;

            if (searchList.Empty())
            {
                SearchFilter = null;
                ReloadAll();
                TitleController.ClearSearchTitle();
                return;
            }

            var search = searchList.First();
            if (!search.IsApplicableTo(typeof(Domain.Article)))
                return;

            var filter = search.GetFilterFor(typeof(Domain.Article));
            if (filter == null)
                return;

            // Same search again: id 7 active with a filter and id 7 arriving only swaps the filter
            // and title without reloading. Id 8 arriving takes the else branch and reloads. The >
            // 0 check keeps id 0 from ever counting as active.
            if (SearchFilter != null && currentSearchId > 0 && currentSearchId == search.Id)
            {
                SearchFilter = filter;
                TitleController.UpdateSearchTitleFor(search);
            }
            else
            {
                SetClientSideSortingTo(false);
                SearchFilter = filter;
                currentSearchId = search.Id;
                ReloadAll();
                TitleController.UpdateSearchTitleFor(search);
            }
        }

        protected override void ClearSearchFilter()
        {
            base.ClearSearchFilter();
            // Resetting the id makes the next search, even with the same id, take the full reload
            // path.
            currentSearchId = 0;
        }

        /// <summary>
        /// For each edited occurrence, finds the list items showing its article and passes them to
        /// OnEdited, one call per occurrence.
        /// </summary>
        private void AfterOccurrencesEdited(IEnumerable<Occurrence> occurrences)
        {
            foreach (var occurrence in occurrences)
            {
                var articleViewModels = Items.Where(x => x.Item.Id == occurrence.Article.Id);
                OnEdited(articleViewModels.Select(m => m.Item));
            }
        }

        private void PopulateListByType(Type type)
        {
            // Nothing is done when the focused type already produced the current list; other types
            // dispatch to their handler with the current scope selection, and unlisted types fall
            // to the empty default.
            if (LastRefreshedBy == type)
                return;

            new SimpleTypeSwitch()
                .Case<Domain.Article>(() => OnArticleSelected(Scope.For<Domain.Article>().Selection.Get()))
                .Case<ProjectBase>(() => OnArticleTopLevelSelected(Scope.For<ProjectBase>().Selection.Get()))
                .Case<ClassificationType>(() => OnClassificationTypeSelected(Scope.For<ClassificationType>().Selection.Get()))
                .Case<ClassificationEntry>(() => OnClassificationEntrySelected(Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<ArticleLevel>(() => OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<IExternalArticleLevel>(() => OnExternalGroupChanged(Scope.For<IExternalArticleLevel>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type);

        }

        private void OpenArticle(IList<Domain.Article> articles)
        {
            // Only opens the dialog when this handler is the only subscriber to the highlight
            // event.
            if (Scope.For<Domain.Article>().Selection.Highlight.After.NumberOfSubsribers != 1)
                return;

            if (articles.Empty())
                return;

            // The navigator gets every item now in the list, so the dialog can step through them
            // starting at the first highlighted article.
            var navigator = new OpenArticleDialogNavigator(Scope, Items.Select(s => s.Item).ToList(), DialogSelectionBehavior.SetGlobalSelection);
            navigator.OpenItem(articles.First());
        }

        private void RefreshArticles(RefreshArticlesEvent @event)
        {
            // Replays the loader for the type recorded in LastRefreshedBy with its current scope
            // selection; article and external group selections are not listed and fall to the
            // empty default.
            new SimpleTypeSwitch()
                .Case<ArticleLevel>(
                    () =>
                    OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get().ToList()))
                .Case<ClassificationEntry>(
                    () =>
                    OnClassificationEntrySelected(Scope.For<ClassificationEntry>().Selection.Get().ToList()))
                .Case<ProjectBase>(() => OnArticleTopLevelSelected(Scope.For<ProjectBase>().Selection.Get().ToList()))
                .Case<ClassificationType>(() => OnClassificationTypeSelected(Scope.For<ClassificationType>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(LastRefreshedBy);
        }

        private void OnArticleLevelSelected(IList<ArticleLevel> selectedLevels)
        {
            TitleController.UpdateTitleBasedOn(selectedLevels);

            // Only the first selected level drives the load; with none, the context filter is
            // cleared and the menu refreshed, but LastRefreshedBy is left as it was.
            var selectedLevel = selectedLevels.FirstOrDefault();
            if (selectedLevel == null)
            {
                ClearContextFilter();
                Notify(() => ContextMenuItems);
                return;
            }
            LastRefreshedBy = typeof(ArticleLevel);
            SetClientSideSortingTo(false);
            Load(selectedLevel.ArticlesFilter);
            Notify(() => ContextMenuItems);
        }

        private void OnArticleTopLevelSelected(IList<ProjectBase> projects)
        {
            TitleController.UpdateTitleBasedOn(projects);
            // With no project selected only the menu is refreshed and the list stays as it is;
            // otherwise Load runs without a filter.
            if (projects.Empty())
            {
                Notify(() => ContextMenuItems);
                return;
            }
            SetClientSideSortingTo(false);
            LastRefreshedBy = typeof(ProjectBase);
            Load();
            Notify(() => ContextMenuItems);
        }

        private void OnArticleSelected(IList<Domain.Article> selectedArticles)
        {
            // Selecting articles inside the list does not reload it; it only refreshes the context
            // menu.
            Notify(() => ContextMenuItems);
        }

        private void OnClassificationEntrySelected(IList<ClassificationEntry> selectedEntries)
        {
            TitleController.UpdateTitleBasedOn(selectedEntries);
            var selectedEntry = selectedEntries.FirstOrDefault();
            Notify(() => ContextMenuItems);

            // The entry's classification type must be an item classification; otherwise the
            // context filter is cleared and the list emptied.
            if (selectedEntry == null || !selectedEntry.ClassificationType.IsItemClassification)
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            LastRefreshedBy = typeof(ClassificationEntry);
            SetClientSideSortingTo(false);
            Load(selectedEntry.ArticlesFilter);
        }

        private void OnClassificationTypeSelected(IList<ClassificationType> selectedTypes)
        {
            TitleController.UpdateTitleBasedOn(selectedTypes);
            var selectedType = selectedTypes.FirstOrDefault();
            Notify(() => ContextMenuItems);

            // Same rule as for entries: a type that is not an item classification clears the
            // filter and empties the list.
            if (selectedType == null || !selectedType.IsItemClassification)
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            LastRefreshedBy = typeof(ClassificationType);
            SetClientSideSortingTo(false);
            Load(selectedType.ArticlesFilter);
        }

        private void SetClientSideSortingTo(bool value)
        {
            shouldUseClientSideSorting = value;
            // Raises the change notification so the view rereads ClientSideSorting, which also
            // includes the base class's value.
            Notify(() => ClientSideSorting);
        }

        private void OnExternalGroupChanged(IList<IExternalArticleLevel> types)
        {
            // Needs at least one group and a handler with a value; only the first group's articles
            // are shown.
            if(types.Empty() || !Handler.HasValue)
                return;

            var externalArticles = types.First().Articles.ToList();
            var key = Handler.Value.AttributeConfiguration.KeyAttributeDefinition;
            Items.Clear();
            // These items are not loaded through the filtered query, so sorting is switched to the
            // client side.
            SetClientSideSortingTo(true);
            var viewModels = new List<ArticleListItemViewModel>();
            // The first callback builds the item view models and assigns the captured list; the
            // second adds them to Items without duplicates, so it must run after the first has
            // finished.
            asyncHelper.Async(View, () => viewModels = externalArticles.Select(t => new ArticleListItemViewModel(t)).ToList(), () => Items.AddRangeUnique(viewModels));
        }
    }
}
