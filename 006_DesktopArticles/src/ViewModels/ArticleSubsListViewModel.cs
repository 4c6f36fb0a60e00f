/*
 * Shows the sub-articles of the selected article as a client-sorted hierarchical list pane.
 * Article selection changes, article edits, focus changes to the Article type and added
 * sub-articles all lead into OnArticleChanged. That method clears the list and reloads it through
 * the first article's SubsFilter. It then restores any previous sub-article selection that
 * belonged to those articles. Rows and the data builder come from a
 * HierarchicalSubViewModelFactory. A lazily created sorter provider orders the rows, and it also
 * orders the article list handed to the article dialog on double-click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Desktop.Articles.ViewModels.Rows;
using Desktop.Articles.ViewModels.Sorting;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Articles.ViewModels
{
    /// <summary>
    /// Rows are HierarchicalSubArticleRowViewModel, and CreateViewModels and GetBuilder below route
    /// row creation through the hierarchical factory.
    /// </summary>
    public class ArticleSubsListViewModel : ListViewModel<SubArticle, HierarchicalSubArticleRowViewModel>
    {
        private readonly ArticleSubsListContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IItemPropertyMapper<SubArticle> propertyMapper;
        private readonly HierarchicalSubViewModelFactory factory;
        /// <summary>
        /// Created lazily by SortingProvider and then reused, including by
        /// SortSubsForArticleDialogNavigator.
        /// </summary>
        private ICustomSorterProvider customSortProvider;

        public ArticleSubsListViewModel(
            Mediator scope,
            ParametricItemListConfiguration configuration,
            ArticleSubsListContextMenuItemsProvider contextMenuItemsProvider,
            Common.MainViews.IPerspectiveModule module,
            IProject project,
            ISqlExecuter sqlExecuter,
            IDbItemMapper<SubArticle> dbItemMapper,
            IItemPropertyMapper<SubArticle> propertyMapper,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            ITitleGenerationRules titleGenerationRules,
            IColumnBuilder<SubArticle> columnBuilder,
            IListExporter listExporter)
            : base(scope, configuration, project, module, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, new ParametricItemViewModelFactory<SubArticle, HierarchicalSubArticleRowViewModel>(), listExporter)
        {
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.propertyMapper = propertyMapper;
            factory = new HierarchicalSubViewModelFactory(dbItemMapper, sqlExecuter);
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_SUB_ARTICLES"); }
        }

        public override bool ClientSideSorting
        {
            get { return true; }
        }

        public override ICustomSorterProvider SortingProvider
        {
            get
            {
                // The provider is created on first read and bound to the Items collection.
                return customSortProvider ?? (customSortProvider = new SubArticleHierarchicalSorterProvider
                {
                    Items = Items
                });
            }
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // The menu is built from the Article selection in the scope, not from the selected
                // sub-article rows.
                return contextMenuItemsProvider.GetMenuItems(Scope.For<Article>().Selection.Get()).ToList();
            }
        }

        public override IGridListViewColumnDefinition CurrentSortColumn
        {
            get
            {
                // Returns null when no column with that id is present in the current column
                // definitions.
                return ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == "sub_id_article_func_no");
            }
        }

        /// <summary>
        /// Reloads the parents of the added sub-articles, one entry per added item, so a parent can
        /// appear more than once.
        /// </summary>
        public override void OnAdded(IList<SubArticle> addedItems)
        {
            OnArticleChanged(addedItems.Select(i => i.Parent).ToList());
        }

        /// <summary>
        /// When no article is selected it returns without clearing, so the existing rows stay.
        /// </summary>
        protected override void ReloadAll()
        {
            var selectedArticles = Scope.For<Article>().Selection.Get().ToList();
            if (selectedArticles.IsNullOrEmpty())
                return;
            OnArticleChanged(selectedArticles);
        }

        /// <summary>
        /// Sets a single ascending sort on the number of the referenced Sub article, found through
        /// the related mapper for the Sub property.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            var sortDescription = new SortDescriptionCollection();
            var mapper = propertyMapper.GetRelatedMapper<SubArticle, Article>(x => x.Sub);
            sortDescription.Add(new SortDescription(mapper.GetProperty(y => y.Number).StringId, ListSortDirection.Ascending));
            SortDescription = sortDescription;
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();
            OnArticleChanged(Scope.For<Article>().Selection.Get());
        }

        /// <summary>
        /// Edit.After is subscribed here, while the unsubscribe step below removes only the
        /// selection and focus handlers.
        /// </summary>
        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            SelectionEventHandler.Add<Article>(OnArticleChanged);
            SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
            Scope.For<Article>().Edit.After += OnArticleEdited;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();

            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
        }

        /// <summary>
        /// Only selected sub-articles that reference an article are passed on, and the dialog opens
        /// on the first of them.
        /// </summary>
        protected override void OnDoubleClick()
        {
            var subsToPass = Scope.For<SubArticle>()
                                  .Selection.Get()
                                  .Where(s => s.Sub != null)
                                  .AsList();

            if (subsToPass.Empty())
                return;

            // Navigation order follows the list's current sort, not the selection order.
            var sortedSubsForArticleDialog = SortSubsForArticleDialogNavigator();

            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new RequestArticleDialog(subsToPass.First().Sub, sortedSubsForArticleDialog, DialogSelectionBehavior.None));
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<SubArticle> columnBuilder)
        {
            // The as-cast yields null when the resource is missing or is not a DataTemplate, and
            // the number column is then built with a null custom template.
            var subNumberTemplate = Frontend.Infrastructure.GaltenixClient.Current.TryFindResource("SubArticleHierarchicalSubNumberTemplate") as DataTemplate;
            columnBuilder.SetDefaultColumn<SubArticleCategory, string>(x => x.Category, x => x.Name);
            columnBuilder.SetDefaultColumn<Article, string>(x => x.Sub, x => x.Number, customTemplate: subNumberTemplate);
            columnBuilder.SetDefaultColumn<Article, string>(x => x.Sub, x => x.BimId);
            columnBuilder.SetDefaultColumn<Article, string>(x => x.Sub, x => x.Name);
            columnBuilder.SetDefaultColumn<int>(x => x.Quantity);
            columnBuilder.SetDefaultColumn<bool>(x => x.CalculateQuantity);
        }

        protected override DbItemBuilder<SubArticle> GetBuilder()
        {
            return factory.Builder;
        }

        protected override IEnumerable<HierarchicalSubArticleRowViewModel> CreateViewModels(IEnumerable<SubArticle> items)
        {
            return factory.CreateFor(items);
        }

        /// <summary>
        /// Sorts the rows the way the grid does, using the first SortDescription, its matching
        /// column and the cached sorter provider's comparer. The result is the list of referenced
        /// articles in that order.
        /// </summary>
        private List<Article> SortSubsForArticleDialogNavigator()
        {
            var currentSortDescription = SortDescription.First();
            var sortColumn = ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == currentSortDescription.PropertyName);
            var customComparer = customSortProvider.SetupComparer(sortColumn, currentSortDescription.Direction);

            // A separate ListCollectionView over Items applies CustomSort, and Refresh makes it
            // sort before enumeration.
            var listView = new ListCollectionView(Items) { CustomSort = customComparer };
            listView.Refresh();

            // Rows without an item or without a Sub article are skipped, so the list can be
            // shorter than Items.
            return new List<Article>(listView.Cast<HierarchicalSubArticleRowViewModel>().Where(i => i.Item != null && i.Item.Sub != null).Select(i => i.Item.Sub));
        }

        /// <summary>
        /// Only focus moving to the Article type reloads the list; any other type falls into the
        /// empty default case.
        /// </summary>
        private void PopulateListByType(Type type)
        {
            new SimpleTypeSwitch()
                .Case<Article>(() => OnArticleChanged(Scope.For<Article>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type, "PopulateListByType");
        }

        /// <summary>
        /// The edited articles passed in are ignored, and the list reloads from the current Article
        /// selection instead.
        /// </summary>
        private void OnArticleEdited(IEnumerable<Article> articles)
        {
            OnArticleChanged(new List<Article>(Scope.For<Article>().Selection.Get()));
        }

        /// <summary>
        /// Only the first article's SubsFilter is loaded, even when several articles are selected,
        /// but the title is built from all of them.
        /// </summary>
        private void OnArticleChanged(IList<Article> articles)
        {
            TitleController.UpdateSelectionTitleBasedOn(articles);

            // The sub-article selection under these articles is captured before ClearList so it
            // can be re-applied to the new rows.
            var previousSubSelection = Scope.For<SubArticle>().Selection.Get().Where(sa => articles.Contains(sa.Parent)).ToList();

            ClearList();

            var firstArticle = articles.FirstOrDefault();
            // Parsed as (IsInitialized && !IsPaneVisible) || firstArticle == null. A hidden pane
            // still loads before initialization, and the list stays cleared in either case.
            if (IsInitialized && !IsPaneVisible || firstArticle == null)
                return;

            var attributes = ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection).ToList();
            NavigationFilter = firstArticle.SubsFilter;
            // Notifications are off during the bulk add and turned back on afterwards.
            Items.SuppressNotification = true;
            Items.AddRangeUnique(factory.CreateFor(NavigationFilter, attributes));
            Items.SuppressNotification = false;

            // Re-selects only the previously selected sub-articles that appear again in the
            // reloaded rows.
            if (previousSubSelection.Any())
            {
                var itemsToSelect = Items.Where(i => previousSubSelection.Contains(i.Item)).ToList();
                if (itemsToSelect.Any())
                    Selection.OnSelectionChanged(itemsToSelect);
            }
        }
    }
}
