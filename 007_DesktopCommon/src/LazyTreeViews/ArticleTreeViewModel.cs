/*
 * View model for the article tree. It matches search terms against items and builds the chain of
 * ids from an item up to the project. For a level, the chain is built by following ParentId, with
 * one builder lookup per ancestor. For an article, it is read from the parent-level-ids attribute
 * that ArticleTreeViewItemFactory loads with each leaf. Both chains start with the item's own id
 * and end with the project id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;
using Infrastructure.Extensions;


namespace Desktop.Common.LazyTreeViews
{
   public class ArticleTreeViewModel : LazyDbParametricItemTreeViewModel<ProjectEntity, ArticleLevel, Article, DbParametricItemTreeViewConfig>
   {
      private readonly ArticleMapper articleMapper;
      private readonly IProject project;
      private readonly IDbItemBuilder<ArticleLevel> articleLevelBuilder;

      public ArticleTreeViewModel(
         IArticleTreeViewItemFactory factory,
         IContextMenuItemsProvider contextMenuItemsProvider,
         ArticleMapper articleMapper,
         IProject project,
         IDbItemBuilder<ArticleLevel> articleLevelBuilder) : base(factory, contextMenuItemsProvider)
      {
         this.articleMapper = articleMapper;
         this.project = project;
         this.articleLevelBuilder = articleLevelBuilder;
      }

      protected override IList<string> GetParentIdsRecursive(ArticleLevel item)
      {
         var ids = new List<string>();

         ArticleLevel articleLevelItem = item;
         // Example: level 7 with parent 3, where 3 has no parent, gives ["7", "3", project id].
         // The loop also ends if GetItem returns null.
         while (articleLevelItem != null)
         {
            ids.Add(articleLevelItem.Id.ToString());
            if (articleLevelItem.ParentId == null)
            {
               break;
            }

            articleLevelItem = articleLevelBuilder.GetItem(articleLevelItem.ParentId);
         }

         ids.Add(project.Id);
         return ids;
      }

      protected override IList<string> GetParentIdsRecursive(Article article)
      {
         var ids = new List<string> { article.Id.ToString() };
         // The article must have been loaded with this attribute; a value that is not an int[]
         // makes the cast throw.
         var parentIds = ((int[])article.GetValue(articleMapper.GetArticleLevelParentIdsAttributeDefinition())).Select(parentId => parentId.ToString()).ToList();
         ids.AddRange(parentIds);
         ids.Add(project.Id);

         return ids;
      }

      protected override bool MatchItem(ILazyTreeViewItem item, string searchTerm)
      {
         // Matching ignores case because both sides are upper-cased before the substring test.
         var uSearch = searchTerm.ToUpper(CultureInfo.CurrentUICulture);
         switch (item.Item)
         {
            case ArticleLevel articleLevel:
               return articleLevel.NumberAndName.ToUpper(CultureInfo.CurrentUICulture).Contains(uSearch, StringComparison.CurrentCulture);
            case ProjectEntity projectEntity:
               return projectEntity.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(uSearch, StringComparison.CurrentCulture);
            case Article article:
               return article.NumberAndName.ToUpper(CultureInfo.CurrentCulture).Contains(uSearch, StringComparison.CurrentCulture);
            default:
               // Items of any other type never match.
               return false;
         }
      }
   }
}
