using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Desktop.Articles.Commands;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.FilterConditions;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Common.Products;
using Desktop.Common.PaneTitles;
using Domain;
using Domain.Services.Filter;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.DragAndDrop;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Languages;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Articles.ViewModels
{
    /// <summary>
    /// View model for <see cref="ArticleListView"/>
    /// </summary>
    public class ArticleListViewModel : ExternalListViewModel<Article, ArticleListItemViewModel, IExternalArticle>, IDraggableCollection
    {
        private readonly IArticleListFilterConditionManager filterConditionManager;
        private readonly IItemCache itemCache;
        private readonly ICommandFactory commandFactory;
        private readonly ModuleType perspectiveType;
        private readonly IUserPermission user;
        private readonly ArticleListViewModelContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IAsyncHelper asyncHelper;
        private ClassificationType lastRefreshedByClassificationType;
        private bool shouldUseClientSideSorting;
        private int currentSearchId;

        public ArticleListViewModel(
            IUserPermission user,
            Mediator scope,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ArticleListViewModelContextMenuItemsProvider contextMenuItemsProvider,
            ParametricItemListConfiguration configuration,
            IAsyncHelper asyncHelper,
            IPerspectiveModule module,
            IArticleListFilterConditionManager filterConditionManager,
            IProject project,
            IDialogService dialogService,
            IItemCache itemCache,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IColumnBuilder<Article> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            ICommandFactory commandFactory,
            Frontend.Controls.WPF.Lists.IListExporter listExporter) : base(scope, externalDataSourceRegistry, configuration, project, dialogService, itemMapperBuilderFactory, module, columnBuilder, titleGenerationRules, new ArticleViewModelFactory(user), listExporter)
        {
            this.user = user;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.asyncHelper = asyncHelper;

            this.filterConditionManager = filterConditionManager;
            this.itemCache = itemCache;
            this.commandFactory = commandFactory;
            perspectiveType = module.ModuleType;

            shouldUseClientSideSorting = false;
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_ARTICLES"); }
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get { return contextMenuItemsProvider.GetMenuItems(Scope.For<Article>().Selection.Get()).ToList(); }
        }

        public bool HasSelection
        {
            get { return SelectedItems.Any(); }
        }

        /// <summary>
        /// Dragging is allowed only when every selected child article has its parent selected too,
        /// and every selected group with children has all of those children selected.
        /// </summary>
        public bool CanDrag
        {
            get
            {
                if (!HasSelection)
                {
                    return false;
                }

                var selectedArticles = Selection.SelectedItems.ToList();
                var articleMapper = new ArticleMapper();
                var groupSizeAttributeDefinition = articleMapper.GetChildrenCountAttributeDefinition();

                // Every selected article is checked; an article that is not a group moves on to
                // the next one.
                foreach (var selectedArticle  in selectedArticles)
                {
                    if (selectedArticle.ParentId > 0)
                    {
                        var parentArticle = selectedArticles.FirstOrDefault(x => x.Id == selectedArticle.ParentId);

                        if (parentArticle == null)
                        {
                            return false; // Parent article not in selected articles
                        }
                    }

                    if (!selectedArticle.HasAttribute(groupSizeAttributeDefinition))
                    {
                        // The article is not a grouping article, which means it's ok to drag.
                        // If all other articles also follows the same rules as this
                        // article (wasn's dropped above) then all articles can be
                        // dragged, thus it can be dragged.
                        continue;
                    }

                    // The children count attribute is added to the loaded attributes in
                    // GetAttributeDefinitions, so a group article carries it as an int here.
                    var childCount = (int)selectedArticle.GetValue(groupSizeAttributeDefinition);

                    if (childCount != 0)
                    {
                        // We have to ignore groupds without any children. If the
                        // group contains any child in the selected list of articles
                        // it shows up in the sub group list. If it does not because
                        // the child is only for example shown in the structure tab,
                        // it's still ok to drag as it doesn't contain any "additional"
                        // items.
                        var childArticlesCount = selectedArticles.Where(i => selectedArticle.Id.Equals(i.ParentId)).ToList().Count;

                        // For example, a group with a children count of 3 and only 2 of its
                        // children selected gives 3 != 2, so the selection cannot be dragged.
                        if (childCount != childArticlesCount)
                        {
                            // The number of children the group contains does not correspond
                            // to how many children of the group is selected. This means there
                            // exists articles as part of the group that are not selected.
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        public object DragSource
        {
            get { return Selection.SelectedItems.ToList(); }
        }

        public IList<Article> SelectedItems
        {
            get { return Selection.SelectedItems.ToList(); }
        }

        /// <summary>
        /// Instead of using the configuration object, something
        /// one can use when using sorting methods that are not
        /// included in the attribute configuration object used
        /// to populate this view model class.
        /// 
        /// One reason for this is to sort on calculated data
        /// that can't be set sorted directly in the backend.
        /// </summary>
        public override bool ClientSideSorting
        {
            get { return shouldUseClientSideSorting || base.ClientSideSorting; }
        }

        /// <summary>
        /// Only Article objects are removed; anything else is ignored.
        /// </summary>
        public void Remove(object obj)
        {
            var article = obj as Article;

            if (article == null)
            {
                return;
            }

            OnDeleted(new[] { article });
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The list sorts by article number in ascending order by default.
            SortDescription = new SortDescriptionCollection
            {
                new SortDescription(LegacyItemPropertyMapperFactory.Create<Article>().GetProperty(x => x.Number).StringId, ListSortDirection.Ascending)
            };
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();

            switch (perspectiveType)
            {
                case ModuleType.Articles:
                    // The item perspective starts with the whole project, using a project entity built
                    // from the current project.
                    OnArticleTopLevelSelected(new[] { new ProjectEntity { Id = Project.Id, Name = Project.Name } });
                    break;
                case ModuleType.Systems:
                    // The system perspective starts filtered by the first classification type that gives
                    // item system numbers; if none exists, the array holds null and the list is
                    // cleared.
                    OnClassificationTypeSelected(new[] { itemCache.Items<ClassificationType>().FirstOrDefault(i => i.IsItemSystemNumberGivingClassification) });
                    break;
                default:
                    break;
            }
        }

        protected override void HandleKeyCommand(KeyCommand command)
        {
            base.HandleKeyCommand(command);

            // Delete and Copy each create their command; any other key only runs the base
            // handling.
            DesktopCommand desktopCommand  = null;

            if (command == Frontend.Controls.WPF.Lists.KeyCommand.DELETE)
            {
                desktopCommand = commandFactory.Create<DeleteArticleCommand>();
            }

            if (command == Frontend.Controls.WPF.Lists.KeyCommand.COPY)
            {
                desktopCommand = commandFactory.Create<CopyArticleCommand>();
            }

            // The created command runs on the current article selection, and only when CanExecute
            // allows it.
            if (desktopCommand != null && desktopCommand.CanExecute(null))
            {
                desktopCommand.Execute(null);
            }
        }

        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var attributes = base.GetAttributeDefinitions();
            // The children count must be loaded with every article, because CanDrag reads it to
            // decide whether a group can be dragged.
            attributes.Add(new ArticleMapper().GetChildrenCountAttributeDefinition());
            return attributes;
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelSelected);
            SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntrySelected);
            SelectionEventHandler.Add<Article>(OnArticleSelected);
            SelectionEventHandler.Add<ClassificationType>(OnClassificationTypeSelected);
            SelectionEventHandler.Add<ProjectEntity>(OnArticleTopLevelSelected);
            SelectionEventHandler.Add<IExternalArticleLevel>(OnExternalGroupChanged);
            SelectionEventHandler.Add<TenderGroup>(OnTenderGroupSelected);
            SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;

            SelectionEventHandler.Add<Product>(products =>
            {
                RelatedSelectionChanged(products, article => CompareByArticle(article, products));
            });

            SelectionEventHandler.Add<Occurrence>(occurrences =>
            {
                RelatedSelectionChanged(occurrences, article => CompareByArticle(article, occurrences));
            });

            Scope.Focus.Changed += OnFocusedChange;
            filterConditionManager.ArticleFilterChanged += OnArticleFilterChanged;
            Messenger.GlobalMessenger.SubscribeTo<RefreshArticlesEvent>(RefreshArticles);

            Scope.For<Article>().Selection.Highlight.After += OpenArticle;
            Scope.For<Occurrence>().Edit.After += AfterOccurrencesChange;
            Scope.For<Occurrence>().Add.After += AfterOccurrencesChange;
            Scope.For<Occurrence>().Delete.After += AfterOccurrencesChange;

        }

        private bool CompareByArticle(Article article, IList<Product> products)
        {
            // The null-conditional operators make a null product or article compare by null ids
            // instead of throwing.
            return products.Any(i => i?.ArticleId == article?.Id);
        }

        private bool CompareByArticle(Article article, IEnumerable<Occurrence> occurrences)
        {
            return occurrences.Any(i => i?.ArticleId == article?.Id);
        }

        /// <summary>
        /// Articles in the list that are referred to by the changed occurrences are reported as
        /// edited, so their rows refresh.
        /// </summary>
        private void AfterOccurrencesChange(IEnumerable<Occurrence> occurrences)
        {
            var articleViewModels = Items.Where(x => CompareByArticle(x.Item, occurrences));

            OnEdited(articleViewModels.Select(m => m.Item));
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            // RemoveAllHandlersFor drops every handler of each type, not only the ones this list
            // added.
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
            SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<TenderGroup>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);

            // The scope handlers (Product and Occurrence selection, focus, highlight and
            // occurrence events) are dropped above and by the base class; the filter manager is
            // outside the scope.
            filterConditionManager.ArticleFilterChanged -= OnArticleFilterChanged;
            Messenger.GlobalMessenger.UnsubscribeFrom<RefreshArticlesEvent>(this);
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Article> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Number, 100);
            columnBuilder.SetDefaultColumn(x => x.Name, 200);

            // The price column is offered only to users who may see prices.
            if (user.CanSeePrice)
            {
                columnBuilder.SetDefaultColumn(x => x.Price, 80);
            }

            columnBuilder.SetDefaultColumn(x => x.Responsibility, r => r.Code, 80);

            columnBuilder.SetDefaultColumn(x => x.ToBeModeled, 50);
            columnBuilder.SetDefaultColumn(x => x.Ase, 50);

            // Show icons that mark articles with document, image and note attachments
            columnBuilder.AddIconFor("has_docs", b => b ? "DocumentIcon" : string.Empty);
            columnBuilder.AddIconFor("has_images", b => b ? "ImageIcon" : string.Empty);
            columnBuilder.AddIconFor("has_note", note => note ? "NoteIcon" : string.Empty);
        }

        protected override void OnSearchChanged(IEnumerable<ISearch> searches)
        {
            var searchList = searches.ToList();

            // With two or more searches active at once the list is left as it is.
            if (searchList.Count > 1)
            {
                // We don't support joint hierarchy articles searches
                // so just do nothing
                return;
            }

            if (searchList.Empty())
            {
                SearchFilter = null;

                ReloadAll();
                TitleController.ClearSearchTitle();

                return;
            }

            var search = searchList.First();

            if (!search.IsApplicableTo(typeof(Article)))
            {
                return;
            }

            var searchResultFilter = search.GetFilterFor(typeof(Article));

            if (searchResultFilter == null)
            {
                return;
            }

            // If the search is updated (it's the same search, but the filter(s) have been updated)
            if (SearchFilter != null && currentSearchId > 0 && currentSearchId == search.Id)
            {
                SearchFilter = searchResultFilter;
                ReloadAll();

                TitleController.UpdateSearchTitleFor(search);
            }
            else
            {
                // This must be set prior to set SearchFilter and making the Reload call. (The call will reset this variable to false internally).
                SetClientSideSortingTo(false);

                SearchFilter = searchResultFilter;
                // Search ids above zero mark an active search; ClearSearchFilter resets the id to
                // 0 so the next search always takes the new search branch.
                currentSearchId = search.Id;
                ReloadAll();
                TitleController.UpdateSearchTitleFor(search);
            }
        }

        protected override void ClearSearchFilter()
        {
            base.ClearSearchFilter();

            currentSearchId = 0;
        }

        private void OnArticleFilterChanged(DbFilter filter)
        {
            ConditionFilter = filter;
            ReloadAll();
        }

        private void OnFocusedChange(FocusChangedEventArgs e)
        {
            // When the product or occurrence list takes focus, articles linked to its current
            // selection are highlighted; focus anywhere else clears the highlight.
            if (e.ViewModelType == typeof(ProductListViewModel))
            {
                var sel = Scope.For<Product>().Selection.Get();
                RelatedSelectionChanged(sel, article => sel.Any(i => (i.ArticleId) == article.Id));
            }
            else if (e.ViewModelType == typeof(Desktop.Common.Occurrences.OccurrenceListViewModel))
            {
                var sel = Scope.For<Occurrence>().Selection.Get();
                RelatedSelectionChanged(sel, article => sel.Any(i => (i.ArticleId) == article.Id));
            }
            else
            {
                ClearRelatedSelectionHighlight();
            }
        }

        /// <summary>
        /// This method populates the list of articles, dependent on what the passed in type is
        /// This is used to populate the list of articles when the list of articles is focused,
        /// but no change in selection was made.
        /// </summary>
        /// <param name="type">The type that we need to get the selection from</param>
        private void PopulateListByType(Type type)
        {
            // No need to refilter the article list if we already did that based on the same type
            if (LastRefreshedBy == type)
            {
                return;
            }

            new SimpleTypeSwitch()
                .Case<Article>(() =>
                {
                    OnArticleSelected(Scope.For<Article>().Selection.Get());
                })
                .Case<ProjectEntity>(() =>
                {
                    OnArticleTopLevelSelected(Scope.For<ProjectEntity>().Selection.Get());
                })
                .Case<ClassificationType>(() =>
                {
                    OnClassificationTypeSelected(Scope.For<ClassificationType>().Selection.Get());
                })
                .Case<ClassificationEntry>(() =>
                {
                    OnClassificationEntrySelected(Scope.For<ClassificationEntry>().Selection.Get());
                })
                .Case<ArticleLevel>(() =>
                {
                    OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get());
                })
                .Case<IExternalArticleLevel>(() =>
                {
                    OnExternalGroupChanged(Scope.For<IExternalArticleLevel>().Selection.Get());
                })
                .CaseDefault(() => { })
                .Switch(type, "PopulateListByType");
        }

        private void OpenArticle(IEnumerable<Article> articles)
        {
            // Opening the dialog is published only while this list is the sole subscriber to the
            // article highlight; with any other subscriber the highlight is left to that one.
            if (Scope.For<Article>().Selection.Highlight.After.NumberOfSubscribers != 1) return;

            if (articles.Empty())
            {
                return;
            }

            Messenger.GlobalMessenger.Publish(new RequestArticleDialog(articles.First(), Items.Select(s => s.Item).ToList()));
        }

        private void RefreshArticles(RefreshArticlesEvent @event)
        {
            new SimpleTypeSwitch()
                .Case<ArticleLevel>(() =>
                {
                    OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get().ToList());
                })
                .Case<ClassificationEntry>(() =>
                {
                    OnClassificationEntrySelected(Scope.For<ClassificationEntry>().Selection.Get().ToList());
                })
                .Case<ProjectEntity>(() =>
                {
                    OnArticleTopLevelSelected(Scope.For<ProjectEntity>().Selection.Get().ToList());
                })
                .Case<ClassificationType>(() =>
                {
                    lastRefreshedByClassificationType = null;
                    OnClassificationTypeSelected(Scope.For<ClassificationType>().Selection.Get());
                })
                .CaseDefault(() => { })
                .Switch(LastRefreshedBy, "RefreshArticles");
        }

        /// <summary>
        /// Triggered when a change in the articles from top levels
        /// list is changed. It will generate a refresh of the list
        /// with search results from the newly clicked top level
        /// item.
        /// </summary>
        /// <param name="selectedLevels"></param>
        private void OnArticleLevelSelected(IList<ArticleLevel> selectedLevels)
        {
            TitleController.UpdateSelectionTitleBasedOn(selectedLevels);

            // An empty or null selection clears the context filter but keeps LastRefreshedBy and
            // the loaded items.
            if (selectedLevels.IsNullOrEmpty())
            {
                ClearContextFilter();

                /// Invoke the getter of our property to set changed for it
                /// it to ensure that the UI gets a chance to update
                Notify(() => ContextMenuItems);
            }
            else
            {
                LastRefreshedBy = typeof(ArticleLevel);
                SetClientSideSortingTo(false);
                Load(ArticleFilters.ArticlesForArticleLevelFilter(selectedLevels));

                Notify(() => ContextMenuItems);
            }
        }

        private void OnTenderGroupSelected(IList<TenderGroup> tenderGroups)
        {
            TitleController.UpdateSelectionTitleBasedOn(tenderGroups);

            // Only the first tender group filters the list, even when several are selected.
            var firstGroup = tenderGroups.FirstOrDefault();

            if (firstGroup == null)
            {
                ClearContextFilter();

                /// Invoke the getter of our property to set changed for it
                /// it to ensure that the UI gets a chance to update
                Notify(() => ContextMenuItems);
            }
            else
            {
                LastRefreshedBy = typeof(TenderGroup);
                SetClientSideSortingTo(false);
                Load(firstGroup.ArticlesFilter);

                Notify(() => ContextMenuItems);
            }
        }

        private void OnArticleTopLevelSelected(IList<ProjectEntity> projects)
        {
            TitleController.UpdateSelectionTitleBasedOn(projects);

            if (projects.Empty())
            {
                // Invoke the getter of our property to set changed for it
                // it to ensure that the UI gets a chance to update
                Notify(() => ContextMenuItems);
            }
            else
            {
                // The project level shows every article through Load(null), so selecting the
                // project again while it is already the last filter does nothing.
                if (LastRefreshedBy == typeof(ProjectEntity))
                {
                    return;
                }

                SetClientSideSortingTo(false);
                LastRefreshedBy = typeof(ProjectEntity);
                Load(null);

                // Invoke the getter of our property to set changed for it
                // it to ensure that the UI gets a chance to update
                Notify(() => ContextMenuItems);
            }
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            Notify(() => ContextMenuItems);
        }

        private void OnClassificationEntrySelected(IList<ClassificationEntry> selectedEntries)
        {
            TitleController.UpdateSelectionTitleBasedOn(selectedEntries);

            var selectedEntry = selectedEntries.FirstOrDefault();
            Notify(() => ContextMenuItems);

            if (selectedEntry != null)
            {
                // Only item and status classifications filter the list; any other entry, or no
                // entry, clears both the filter and the list.
                if (selectedEntry.ClassificationType.IsItemClassification || selectedEntry.ClassificationType.IsStatus)
                {
                    LastRefreshedBy = typeof(ClassificationEntry);

                    SetClientSideSortingTo(false);
                    // Only articles placed directly on the selected entry are loaded, not articles
                    // found through child entries.
                    Load(ClassificationEntryFilters.GetArticlesFilter(selectedEntry, ClassificationEntryFilters.IncludeIndirectMatches.None));
                    return;
                }
            }

            ClearContextFilter();
            ClearList();
        }

        private void OnClassificationTypeSelected(IList<ClassificationType> selectedTypes)
        {
            TitleController.UpdateSelectionTitleBasedOn(selectedTypes);

            var selectedType = selectedTypes.FirstOrDefault();
            Notify(() => ContextMenuItems);

            // Reselecting the classification type that last filtered the list, while the list is
            // still filtered by type, returns early before the null check.
            if (LastRefreshedBy == typeof(ClassificationType) && object.Equals(lastRefreshedByClassificationType, selectedType))
            {
                return;
            }

            if (selectedType != null)
            {
                if (selectedType.IsItemClassification || selectedType.IsStatus)
                {
                    LastRefreshedBy = typeof(ClassificationType);
                    // The stored type is set only when the list is loaded by type; clearing the
                    // list leaves the last loaded type stored.
                    lastRefreshedByClassificationType = selectedType;

                    SetClientSideSortingTo(false);

                    Load(selectedType.ArticlesFilter);
                    return;
                }
            }

            ClearContextFilter();
            ClearList();
        }

        private void SetClientSideSortingTo(bool value)
        {
            shouldUseClientSideSorting = value;
            Notify(() => ClientSideSorting);
        }

        private void OnExternalGroupChanged(IList<IExternalArticleLevel> types)
        {
            // External groups fill the list only when an external handler is available; otherwise
            // the current items remain.
            var externalGroups = types.IgnoreNulls().AsList();

            if (externalGroups.Empty() || !Handler.HasValue)
            {
                return;
            }

            // Only the first non-null external group is listed, and its articles are read from the
            // external source rather than loaded through Load.
            var externalArticles = externalGroups.First().Articles.IgnoreNulls().ToList();
            var handler = Handler.Value;
            var key = handler.AttributeConfiguration.KeyAttributeDefinition;

            // Items are first ordered by their external key value on the background work, then
            // sorted again by number below.
            Func<IExternalArticle, object> retrieveArticle = a => a.GetElementValue(key.ExternalAttributeDefinition).Value;

            Items.Clear();

            // External items are built outside the backend query, so sorting switches to the
            // client side.
            SetClientSideSortingTo(true);

            var viewModels = new List<ArticleListItemViewModel>();

            asyncHelper.Async(View, () => externalArticles.OrderBy(retrieveArticle).ForEach(a =>
            {
                viewModels.Add(new ArticleListItemViewModel(a));
            }), () =>
            {
                var roomFunctionNumberDefinition = LegacyItemPropertyMapperFactory.Create<Article>().GetProperty(x => x.Number);

                // The final order is an ordinal comparison of the number values, so "A10" sorts
                // before "A9" and upper case sorts before lower case.
                viewModels.Sort((r1, r2) => string.Compare((string)r1.GetValue(roomFunctionNumberDefinition), (string)r2.GetValue(roomFunctionNumberDefinition), StringComparison.Ordinal));

                Items.AddRangeUnique(viewModels);
                // The list count is set from the built items because these items come from the
                // external source rather than a backend load.
                ListController.ClearAndSpecifyListCount(viewModels.Count);
            });
        }
    }
}
