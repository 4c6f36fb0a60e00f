/*
 * Builds the tree of article levels for a tree-view widget. One query loads every level with its
 * number and a child-count runtime attribute, and ReloadItems then builds the hierarchy in memory
 * by matching ParentId to Id. Each level with no parent becomes a root, and its descendants are
 * attached under it. The constructor only stores the dependencies and starts the widget with an
 * empty, non-virtualized source, so nothing appears until ReloadItems is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using ArticleLevelMapper = Domain.ArticleLevelMapper;

namespace Desktop.Common.Articles
{
    public class ArticleLevelTreeWidgetViewModel: TreeViewWidgetViewModel
    {
        private readonly IDbItemBuilder<ArticleLevel> builder;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly ArticleLevelMapper mapper;

        public ArticleLevelTreeWidgetViewModel(
            IDbItemBuilder<ArticleLevel> builder,
            IItemPropertyMapperFactory propertyMapperFactory,
            bool hasSearch = true):
            base(new TreeViewWidgetView(),
            new List<ITreeItemViewModel>(),
            Frontend.Controls.WPF.TreeView.UseVirtualization.No,
            hasSearch:hasSearch)
        {
            this.builder = builder;
            this.propertyMapperFactory = propertyMapperFactory;
            mapper = new ArticleLevelMapper();
        }

        public ArticleLevelTreeWidgetViewModel ReloadItems()
        {
            // These label and search delegates are used for every node below a root. The search is
            // a case-sensitive ordinal substring test on NumberAndName. The root node built
            // further down gets a label but no search function.
            Func<ArticleLevel, string> descriptionFunc = x => x.NumberAndName;
            Func<ArticleLevel, string, bool?> searchFunc = (x, term) => x.NumberAndName.Contains(term);
            Func<ArticleLevel, BaseTreeItemViewModel<ArticleLevel>> childrenFactory = ce => new BaseTreeItemViewModel<ArticleLevel>(ce, new BaseTreeViewItemView());

            var items = new List<ITreeItemViewModel>();

            var articleLevelMapper = propertyMapperFactory.Get<ArticleLevel>();
            // The filter "true" selects all levels, so the whole hierarchy comes back in one query
            // sorted by number. The child lookups below then scan this full result once for each
            // node.
            var fetch = builder.WithRuntimeAttribute(mapper.GetChildArticleLevelCount())
                .GetItems(new List<AttributeDefinition>
                    {
                        articleLevelMapper.GetDbProperty(al => al.Number)
                    }, 
                    new DbFilter("true"), sortDescriptions: new OrderByCollection { new OrderByDescription("no", OrderByDirection.Ascending) });
            foreach (var rootLevel in fetch.Where(i => i.ParentId == null))
            {
                var topLevel = new List<ITreeItemViewModel<ArticleLevel>>
                    {
                        new BaseTreeItemViewModel<ArticleLevel>(rootLevel, new BaseTreeViewItemView())
                    }.WithLabel(level => level.NumberAndName);
                // The lambda is the child lookup used for each node. For a parent with Id 5, it
                // takes the items whose ParentId is 5, orders them by Number, and wraps them with
                // the shared label and search functions.
                var elements = topLevel.RecursiveChildren(level => fetch
                    .Where(item => item.ParentId == level.Id).OrderBy(x => x.Number)
                    .ToTreeView(childrenFactory)
                    .WithLabel(descriptionFunc)
                    .SearchBy(searchFunc));
                items.AddRange(elements);
            }

            // Source is replaced as a whole, so repeated reloads do not pile up nodes. Returning
            // this lets a caller chain the reload after construction.
            Source = items;

            return this;
        }
    }
}
