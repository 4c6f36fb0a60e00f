/*
 * Provides the article level tree's view model. It supplies the id path from an item up to the
 * project root and a case-insensitive text match used for searching nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Domain;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Desktop.Common.LazyTreeViews
{
    public class LazyArticleLevelTreeViewModel : LazyDbParametricItemTreeViewModel<ProjectEntity, ArticleLevel, DbParametricItemTreeViewConfig>
    {
        private readonly IDbItemBuilder<ArticleLevel> builder;
        private readonly IProject project;

        public LazyArticleLevelTreeViewModel(IDbItemBuilder<ArticleLevel> builder, IProject project, ILazyArticleLevelTreeViewItemFactory factory, IArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider) : base(factory, contextMenuItemsProvider)
        {
            this.builder = builder;
            this.project = project;
        }

        protected override IList<string> GetParentIdsRecursive(ArticleLevel item)
        {
            var result = new List<string>();

            // Walks up from the item through builder.GetItem, adding each level's id with the
            // item's own id first; the walk stops when a level has no ParentId or the builder
            // returns null.
            for (var i = item; i != null; i = builder.GetItem(i.ParentId))
            {
                result.Add(i.Id.ToString());

                // Breaking here keeps GetItem from being called with an empty ParentId.
                if (!i.ParentId.HasValue)
                {
                    break;
                }
            }

            // The project id always ends the list because the project entity is the tree root; for
            // example, level 7 with parent 3 and no grandparent gives ["7", "3", project id].
            result.Add(project.Id);
            return result;
        }

        protected override bool MatchItem(ILazyTreeViewItem item, string searchTerm)
        {
            // The term and each label are upper-cased with the current UI culture, so "abc"
            // matches a label containing "ABC".
            var uppercasedTerm = searchTerm.ToUpper(CultureInfo.CurrentUICulture);

            switch (item.Item)
            {
                case ArticleLevel articleLevel:
                    return articleLevel.NumberAndName.ToUpper(CultureInfo.CurrentUICulture).Contains(uppercasedTerm, StringComparison.CurrentCulture);
                case ProjectEntity projectEntity:
                    return projectEntity.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(uppercasedTerm, StringComparison.CurrentCulture);
            }

            // Items that are neither article levels nor the project never match a search.
            return false;
        }
    }
}
