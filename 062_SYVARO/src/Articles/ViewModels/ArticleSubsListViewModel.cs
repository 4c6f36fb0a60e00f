/*
 * Shows the sub-articles of the first selected article as a flat list whose rows carry a hierarchy
 * depth and a path-like sort string. Article selection changes, article edits, Article focus
 * changes, becoming visible and additions all lead into OnArticleChanged. It clears the list and
 * reloads it through the factory, asking only for the attributes of the currently visible columns.
 * Sorting runs client side through the hierarchical sorter provider, and a double click reuses
 * that same comparer to order the subs handed to the article dialog navigator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.ParametricItemList;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using SYVARO.Articles.Dialogs;
using SYVARO.Articles.ViewModels.Rows;
using SYVARO.Articles.ViewModels.Sorting;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Article = Domain.Article;

namespace SYVARO.Articles.ViewModels
{
    public class ArticleSubsListViewModel : ListViewModel<SubArticle, HierarchicalSubArticleRowViewModel>
    {
        private readonly ArticleSubsListContextMenuItemsProvider contextMenuItemsProvider;

        private readonly HierarcialSubViewModelFactory factory;

        /// <summary>
        /// Created lazily by SortingProvider and reused afterwards;
        /// SortSubsForArticleDialogNavigator reads this field directly, so it needs SortingProvider
        /// to have been read first.
        /// </summary>
        private ICustomSorterProvider customSortProvider;

        public ArticleSubsListViewModel(Mediator scope,
                                        ParametricItemListConfiguration configuration,
                                        ArticleSubsListContextMenuItemsProvider contextMenuItemsProvider)
            : base(scope, configuration, ProjectBase.CurrentInstance, new SqlExecuter())
        {
            this.contextMenuItemsProvider = contextMenuItemsProvider;

            var mapper = Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Create<SubArticle>();

            // These two handlers are detached again in OnUnsubscribeFromEvents.
            SelectionEventHandler.Add<Article>(OnArticleChanged);
            SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
            Scope.For<Article>().Edit.After += OnArticleEdited;

            // The default order is the sub's Number ascending; the StringId comes from the related
            // Article mapper reached through SubArticle.Sub, so it matches that column's
            // identifier.
            var descriptions = new SortDescriptionCollection
                               {
                                   new SortDescription(
                                                       mapper.GetRelatedMapper<Article>(x => x.Sub)
                                                             .GetProperty(y => y.Number)
                                                             .StringId,
                                                       ListSortDirection.Ascending),
                               };

            SortDescription = descriptions;

            factory = new HierarcialSubViewModelFactory();

            Initialize();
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
                // Built on first access and keeps the Items reference taken at that moment for
                // every comparer it later creates.
                return customSortProvider = customSortProvider ?? new SubArticleHierarchicalSorterProvider { Items = Items };
            }
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            // Menu items are built from the selected articles, not from the selected sub-article
            // rows.
            get { return contextMenuItemsProvider.GetMenuItems(Scope.For<Article>().Selection.Get()).ToList(); }
        }

        public override IGridListViewColumnDefinition CurrentSortColumn
        {
            // Returns null when no column with this fixed StringId is in the collection.
            get { return ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == "sub_id_article_func_no"); }
        }

        /// <summary>
        /// OnArticleChanged reloads from the first article only, so when items come from several
        /// parents only the first item's parent is shown.
        /// </summary>
        public override void OnAdded(IList<SubArticle> items)
        {
            // When a new SubArticle is added it will never show up in the list.
            // Do a complete refresh instead of lazy loading the new Sub.
            OnArticleChanged(items.Select(i => i.Parent).ToList());
        }

        public override void OnIsVisibleChanged()
        {
            OnShown();
        }

        protected override void OnShown()
        {
            // Reloads from whatever articles are selected at that moment; OnArticleChanged returns
            // early while the pane is hidden.
            OnArticleChanged(Scope.For<Article>().Selection.Get());
        }

        protected override void OnUnsubscribeFromEvents()
        {
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
        }

        protected override void OnDoubleClick()
        {
            // Rows whose Sub is null cannot be opened, so they are filtered out before the empty
            // check.
            var selection = Scope.For<SubArticle>().Selection.Get().Where(s => s.Sub != null);

            if (selection.Empty())
            {
                return;
            }

            // If double clicked multiple, when multiple allowed, just use first item
            var sortedSubs = SortSubsForArticleDialogNavigator();

            // The navigator receives every sub in the list's current sort order, so it steps
            // through them in the order the user sees, while only the first valid selection is
            // opened.
            var openSubArticle = new ArticleDialog.OpenArticleDialogNavigator(Scope,
                                                                              sortedSubs,
                                                                              ArticleDialog.DialogSelectionBehavior.None);

            openSubArticle.OpenItem(selection.First().Sub);
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<SubArticle> columnBuilder)
        {
            // TryFindResource yields null when the template is absent, and the Number column is
            // then set up with a null template.
            var numberTemplate = (DataTemplate)Application.Current.TryFindResource("SubArticleHierarchicalSubNumberTemplate");

            columnBuilder.SetDefaultColumn(x => x.Category, y => y.Name);
            columnBuilder.SetDefaultColumn(x => x.Sub, y => y.Number, null, numberTemplate);
            columnBuilder.SetDefaultColumn(x => x.Sub, y => y.BimId);
            columnBuilder.SetDefaultColumn(x => x.Sub, y => y.Name);
            columnBuilder.SetDefaultColumn(x => x.Quantity);
            columnBuilder.SetDefaultColumn(x => x.CalculateQuantity);
        }

        protected override Infrastructure.ORM.DbItemBuilderCommon<SubArticle> GetBuilder()
        {
            return factory.Builder;
        }

        protected override IEnumerable<HierarchicalSubArticleRowViewModel> CreateViewModels(IEnumerable<SubArticle> items)
        {
            return factory.CreateFor(items);
        }

        private List<Article> SortSubsForArticleDialogNavigator()
        {
            // Only the primary sort description is used, and First throws if SortDescription is
            // empty; if no column has that property name, currentSortColumn is null and is passed
            // to the comparer as is.
            var currentSortDescription = SortDescription.First();
            var currentSortColumn      = ColumnDefinitions.ColumnCollection.FirstOrDefault(column => column.StringId == currentSortDescription.PropertyName);
            var sortComparer           = customSortProvider.SetupComparer(currentSortColumn, currentSortDescription.Direction);
            // A new ListCollectionView applies the comparer to its own view of Items, and Refresh
            // performs the sort before the rows are read back.
            var view                   = new System.Windows.Data.ListCollectionView(Items);
            view.CustomSort            = sortComparer;
            view.Refresh();

            return new List<Article>(view.Cast<HierarchicalSubArticleRowViewModel>().Where(i => i.Item != null && i.Item.Sub != null).Select(i => i.Item.Sub).ToList());
        }

        private void PopulateListByType(Type type)
        {
            // Only an Article focus change triggers a reload; any other type falls into the empty
            // default case.
            new SimpleTypeSwitch().Case<Article>(() => OnArticleChanged(Scope.For<Article>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type);
        }

        private void OnArticleEdited(IEnumerable<Article> articles)
        {
            // The edited articles passed in are ignored; the list is rebuilt from the current
            // selection instead.
            OnArticleChanged(Scope.For<Article>().Selection.Get().ToList());
        }

        private void OnArticleChanged(IList<Article> articles)
        {
            // The title is updated and the list cleared before the visibility check, so a hidden
            // pane or an empty selection still ends with an empty list and a title that matches.
            TitleController.UpdateTitleBasedOn(articles);

            ClearList();

            var article = articles.FirstOrDefault();

            if (!IsPaneVisible || article == null)
            {
                return;
            }

            // Only attributes behind visible columns are requested, so the query fetches just what
            // the grid displays.
            var currentAttributes = ColumnBuilder.GetAttributesForColumnDefinitions(ColumnDefinitions.GetCurrentVisibleColumns());

            var attributesInList          = currentAttributes.ToList();
            // SupressNotification is set only for the bulk add and cleared straight after it.
            Items.SupressNotification     = true;
            Items.AddRangeUnique(factory.CreateFor(article, attributesInList));
            Items.SupressNotification     = false;
        }
    }
}
