/*
 * A tree widget that lists article levels for the level picker, built synchronously from a
 * caller-supplied mapper builder. ReloadItems fetches the levels along with their child-level
 * counts, makes one tree node for each level without a parent, and attaches child nodes
 * recursively by ParentId. It then replaces the widget's source.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Articles.ViewModels
{
    public class ArticleLevelTreeWidgetViewModel : TreeViewWidgetViewModel
    {
        private readonly DbItemMapperBuilderBase<ArticleLevel> builder;
        private readonly ArticleLevelMapper mapper;

        /// <summary>
        /// Virtualization is off and no context menu provider is passed. hasSearch controls whether
        /// the search box is enabled.
        /// </summary>
        public ArticleLevelTreeWidgetViewModel(DbItemMapperBuilderBase<ArticleLevel> builder, bool hasSearch = true)
            : base(
                new TreeViewWidgetView(),
                new List<ITreeItemViewModel>(),
                Frontend.Controls.WPF.TreeView.UseVirtualization.No,
                hasSearch,
                null)
        {
            this.builder = builder;
            this.mapper = new ArticleLevelMapper();
        }

        public ArticleLevelTreeWidgetViewModel ReloadItems()
        {
            var descriptionFunc = new System.Func<ArticleLevel, string>(x => x.NumberAndName);
            // Unlike the navigation tab's search, this match is a case-sensitive substring test on
            // NumberAndName only.
            var searchFunc = new System.Func<ArticleLevel, string, bool?>((x, term) => x.NumberAndName.Contains(term));
            var childrenFactory = new System.Func<ArticleLevel, BaseTreeItemViewModel<ArticleLevel>>(ce => new BaseTreeItemViewModel<ArticleLevel>(ce, new BaseTreeViewItemView(), false));

            var viewModels = new List<ITreeItemViewModel>();
            IItemPropertyMapper<ArticleLevel> mapping = ItemPropertyMapperFactory.Create<ArticleLevel>();
            // The query selects the Number column plus the runtime child-count attribute, with a
            // filter of "true" so that no row is excluded.
            var items = builder
                .WithRuntimeAttribute(this.mapper.GetChildArticleLevelCount())
                .GetItems(new List<AttributeDefinition>
                {
                    mapping.GetDbProperty(al => al.Number)
                }, new DbFilter("true"));
            // Roots keep the order the query returns them in. Only children are sorted by Number.
            var rootViewModels = items.Where(i => !i.ParentId.HasValue);
            foreach (var rootViewModel in rootViewModels)
            {
                var root = new List<ITreeItemViewModel<ArticleLevel>>
                {
                    new BaseTreeItemViewModel<ArticleLevel>(rootViewModel, new BaseTreeViewItemView(), false)
                }.WithLabel(level => level.NumberAndName);
                var children = root
                    .RecursiveChildren(level => items.Where(item => item.ParentId == level.Id)
                        .OrderBy(x => x.Number)
                        .ToTreeView(childrenFactory)
                        .WithLabel(descriptionFunc)
                        .SearchBy(searchFunc));
                viewModels.AddRange(children);
            }

            this.Source = viewModels;
            // Returns the widget itself, so a caller can reload and use it in one expression.
            return this;
        }
    }
}
