/*
 * Loads all article levels in one query and arranges them into a tree view, with one root per
 * level that has no parent and children nested by ParentId. ReloadItems replaces the view model's
 * Source and returns the instance, so it can be chained after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;

namespace SYVARO.ViewModels.ArticleLevel
{
    public class ArticleLevelTreeWidgetViewModel : TreeViewWidgetViewModel
    {
        private readonly Torvoza.Galtenix.ORM.DbItemMapperBuilder<Domain.ArticleLevel> builder;
        private readonly ArticleLevelMapper mapper;

        /// <summary>
        /// Starts with an empty item list and no virtualization, so nothing is shown until
        /// ReloadItems runs.
        /// </summary>
        public ArticleLevelTreeWidgetViewModel(bool hasSearch = true) : base(
            new TreeViewWidgetView(),
            new List<ITreeItemViewModel>(),
            Frontend.Controls.WPF.TreeView.UseVirtualization.No,
            hasSearch: hasSearch)
        {
            builder = Torvoza.Galtenix.ORM.DbItemMapperBuilder.Create<Domain.ArticleLevel>();
            mapper = new ArticleLevelMapper();
        }

        public ArticleLevelTreeWidgetViewModel ReloadItems()
        {
            #region caches
            /* Transfomation Expressions */
            Func<Domain.ArticleLevel, string> descriptionFunc = x => x.NumberAndName;

            Func<Domain.ArticleLevel, string, bool?> searchFunc = (x, term) =>
                              x.NumberAndName.Contains(term);

            Func<Domain.ArticleLevel, BaseTreeItemViewModel<Domain.ArticleLevel>> childrenFactory = ce =>
                new BaseTreeItemViewModel<Domain.ArticleLevel>(ce, new BaseTreeViewItemView());
            #endregion

            var trees = new List<ITreeItemViewModel>();

            // This local mapper shadows the field. The field supplies the child-count runtime
            // attribute, while the local one resolves the Number database property.
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.ArticleLevel>();

            // The DbFilter with the condition "true" selects every article level, so all later
            // tree building happens in memory on this list.
            IList<Domain.ArticleLevel> items = builder.WithRuntimeAttribute(this.mapper.GetChildArticleLevelCount()).GetItems(new List<Infrastructure.ORM.Attribute.AttributeDefinition>() {
                    mapper.GetDbProperty(al => al.Number)
                }, new Infrastructure.ORM.DbFilter("true"));  

            var rootItems = items.Where(i => i.ParentId == null);

            foreach (var rootItem in rootItems)
            {
                var rootTrees = new List<ITreeItemViewModel<Domain.ArticleLevel>>();

                rootTrees.Add(new BaseTreeItemViewModel<Domain.ArticleLevel>(rootItem, new BaseTreeViewItemView())
                );

                // For each level, children are found by scanning the full list for items whose
                // ParentId equals its Id, then sorted by Number and labelled and searched by
                // NumberAndName. A level whose parent is not in the list never appears.
                var tree = rootTrees.WithLabel(level => level.NumberAndName).RecursiveChildren(
                                        level => items.Where(item => item.ParentId == level.Id).OrderBy(x => x.Number).ToTreeView(childrenFactory)
                                                                                               .WithLabel(descriptionFunc).SearchBy(searchFunc)
                                     );

                trees.AddRange(tree);
            }

            Source = trees;

            return this;

        }
    }
}
