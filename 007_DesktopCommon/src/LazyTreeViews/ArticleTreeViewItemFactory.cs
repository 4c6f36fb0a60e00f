/*
 * Builds a lazily loaded tree with the current project as its root, article levels as inner nodes
 * and articles as leaves. GetRootNodes creates the single project node. The overrides give the
 * base factory what it needs to load levels and leaves on demand: filters, sort order, labels and
 * count attributes. Leaves are loaded either from the database, limited by level and by the
 * configured leaf filter, or from the in-memory AllLeafItems collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;


namespace Desktop.Common.LazyTreeViews
{
   public class ArticleTreeViewItemFactory : LazyDbItemTreeViewItemWithLeafFactory<ArticleLevel, Article, DbParametricItemTreeViewConfig>, IArticleTreeViewItemFactory
   {
      /// <summary>
      /// Lazy, so the project service is resolved only when GetRootNodes first reads Value.
      /// </summary>
      private readonly Lazy<IProjectService> projectService;
      private readonly ArticleLevelMapper articleLevelMapper;
      private readonly IDbItemBuilder<Article> articleBuilder;

      public ArticleTreeViewItemFactory(Lazy<IProjectService> projectService, ArticleLevelMapper articleLevelMapper, IDbItemBuilder<Article> articleBuilder, IDbItemBuilder<ArticleLevel> itemBuilder ) : base(itemBuilder)
      {
         this.projectService = projectService;
         this.articleLevelMapper = articleLevelMapper;
         this.articleBuilder = articleBuilder;
      }

      public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
      {
         var project = projectService.Value.GetCurrentProjectEntity();
         // The root wraps the project entity and is labelled with its name. Its children come from
         // GetChildrenForRootNode, and the count delegate passed here always returns 0.
         var root = LazyTreeViewItem.CreateTreeViewItem(
            project,
            rootNode => GetChildrenForRootNode(rootNode),
            () => 0,
            null,
            null,
            false,
            project.Name);
         // The project node starts expanded and is returned as the only root.
         root.IsExpanded = true;
         return new List<ILazyTreeViewItem> { root };
      }

      protected override Expression<Func<ArticleLevel, object>> GetChildrenSortExpression()
      {
         return articleLevel => articleLevel.Number;
      }

      /// <summary>
      /// Decided in memory by comparing ParentId with the parent's Id, with no database query.
      /// </summary>
      protected override bool IsChildOf(ArticleLevel child, ArticleLevel parent)
      {
         return child.ParentId == parent.Id;
      }

      protected override DbFilter GetFilterLimitingToChildrenOf(ArticleLevel item)
      {
         return DbFilter.For<ArticleLevel>(f => f.Where(articleLevel => articleLevel.ParentId).IsEqualTo(item.Id));
      }

      protected override string GetLabel(ArticleLevel item)
      {
         return item.NumberAndName;
      }

      protected override DbFilter GetFilterLimitingToChildrenWithNoRootNodeAsParent()
      {
         // Top-level article levels have a null ParentId; they appear directly under the project
         // node.
         return DbFilter.For<ArticleLevel>(f => f.Where(articleLevel => articleLevel.ParentId).IsNull());
      }

      protected override DbAttributeDefinition GetChildrenCountAttribute()
      {
         return articleLevelMapper.GetChildArticleLevelCount();
      }

      protected override DbAttributeDefinition GetFallBackLeafCountAttribute()
      {
         // The fallback leaf count counts only articles the user may read.
         return articleLevelMapper.GetArticleCountWithPermissionAttributeDefinition(PermissionLevel.Read);
      }

      protected override DbFilter GetLeavesForParent(ArticleLevel item)
      {
         // Combines the level match with Config.LeafNodeFilter. When no leaf filter is configured,
         // DbFilter.Empty is used, so And never receives null.
         return DbFilter.For<Article>(f => f.Where(article => article.ArticleLevelId).IsEqualTo(item.Id)).And(Config.LeafNodeFilter ?? DbFilter.Empty);
      }

      protected override ILazyTreeViewItem CreateTreeViewItemFor(Article item, ILazyTreeViewItem parent)
      {
         // With a null item the label is null instead of throwing.
         return LazyTreeViewItem.CreateLeafItem(item, parent, item?.NumberAndName);
      }

      protected override IEnumerable<Article> GetLeavesFromDataBase(ArticleLevel item)
      {
         // Loads the level's articles with their Level and the parent-level-ids attribute.
         // ArticleTreeViewModel casts that attribute to int[] when building an article's id chain.
         // ToList runs the query at once.
         return articleBuilder.Filter(GetLeafFilterFor(item)).Including(article => article.Level).WithAttributes(new List<IAttributeDefinition>
         {
            articleBuilder.Mapper.GetArticleLevelParentIdsAttributeDefinition()
         }).SortBy(article => article.Number).Get().ToList();
      }

      protected override IEnumerable<Article> GetLeavesFromDataBase()
      {
         // Unlike the overload above, this query is not limited to one level; only
         // Config.LeafNodeFilter applies.
         return articleBuilder.Filter(Config.LeafNodeFilter).Including(article => article.Level).WithAttributes(new List<IAttributeDefinition>
         {
            articleBuilder.Mapper.GetArticleLevelParentIdsAttributeDefinition()
         }).SortBy(article => article.Number).Get().ToList();
      }

      protected override IEnumerable<Article> GetLeavesFromCache(ArticleLevel parent)
      {
         // Uses the same level match and Number ordering as the database query, so cached leaves
         // appear in the same order.
         return AllLeafItems.Where(article => article.ArticleLevelId == parent.Id).OrderBy(article => article.Number);
      }
   }
}
