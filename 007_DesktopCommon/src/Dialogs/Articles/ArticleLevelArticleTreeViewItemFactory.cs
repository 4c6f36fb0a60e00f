/*
 * Builds a lazily loaded tree with one project root node, article levels as nested branches and
 * articles as leaves. The base factory calls these overrides for its work: filters pick child
 * levels by parent id (top levels have a null parent) and articles by level id, counts come from
 * mapper attributes, and children sort by number. Articles are loaded either for one level or all
 * at once. Each load includes the article's level and attaches the parent-ids attribute that the
 * tree view model reads to build ancestor paths. The cached path filters leaves that are already
 * loaded instead of querying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.LazyTreeView;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Language = Languages.Language;

namespace Desktop.Common.Dialogs.Articles
{
	public class ArticleLevelArticleTreeViewItemFactory : LazyDbItemTreeViewItemWithLeafFactory<ArticleLevel, Article, DbParametricItemTreeViewConfig>,
		IArticleLevelArticleTreeViewItemFactory
	{
		private readonly Lazy<IProjectService> projectService;
		private readonly ArticleLevelMapper articleLevelMapper;
		private readonly IDbItemBuilder<Article> articleBuilder;

		public ArticleLevelArticleTreeViewItemFactory(Lazy<IProjectService> projectService, ArticleLevelMapper articleLevelMapper, IDbItemBuilder<Article> articleBuilder, IDbItemBuilder<ArticleLevel> articleLevelBuilder)
			: base(articleLevelBuilder)
		{
			this.projectService = projectService;
			this.articleLevelMapper = articleLevelMapper;
			this.articleBuilder = articleBuilder;
		}

		public override IEnumerable<ILazyTreeViewItem> GetRootNodes()
		{
			// The root wraps the current project entity, and both its count callbacks return 0.
			// Its children come from the base class's root-node logic, which uses the null-parent
			// filter below.
			var projectNode = LazyTreeViewItem.CreateTreeViewItem(projectService.Value.GetCurrentProjectEntity(), rootNode => GetChildrenForRootNode(rootNode), () => 0, () => 0, null, false,
				Language.GetLang("LANG_ARTICLE_LEVEL"));
			// Starts expanded, so top-level article levels show without a click.
			projectNode.IsExpanded = true;
			return new List<ILazyTreeViewItem> { projectNode };
		}

		protected override bool IsChildOf(ArticleLevel child, ArticleLevel parent)
		{
			// Compares only the direct parent, so a level two steps down is not treated as a child
			// here.
			return child.ParentId == parent.Id;
		}

		protected override DbFilter GetFilterLimitingToChildrenOf(ArticleLevel item)
		{
			return new DbFilterBuilder<ArticleLevel>().Where(rl => rl.ParentId).IsEqualTo(item.Id).GetFilter();
		}

		protected override DbFilter GetFilterLimitingToChildrenWithNoRootNodeAsParent()
		{
			// Matches levels whose ParentId is null, which are the levels without a parent level.
			return new DbFilterBuilder<ArticleLevel>().Where(rl => rl.ParentId).IsNull().GetFilter();
		}

		protected override DbFilter GetLeavesForParent(ArticleLevel item)
		{
			return new DbFilterBuilder<Article>().Where(r => r.ArticleLevelId).IsEqualTo(item.Id).GetFilter();
		}

		protected override DbAttributeDefinition GetChildrenCountAttribute()
		{
			// Child level count for a level comes from a mapper attribute, not from counting
			// loaded nodes.
			return articleLevelMapper.GetChildArticleLevelCount();
		}

		protected override System.Linq.Expressions.Expression<Func<ArticleLevel, object>> GetChildrenSortExpression()
		{
			return level => level.Number;
		}

		protected override DbAttributeDefinition GetFallBackLeafCountAttribute()
		{
			// Count of articles used when no leaf count is otherwise available.
			return articleLevelMapper.GetArticleCountAttributeDefinition();
		}

		protected override void ConfigureChildViewModel(ILazyTreeViewItem childTreeViewItem)
		{
			// Level nodes are bold and show their count in the title; leaves made below get
			// neither setting.
			childTreeViewItem.FontWeight = FontWeights.Bold;
			childTreeViewItem.ShowCountInTitle = true;
		}

		protected override string GetLabel(ArticleLevel item)
		{
			return item.NumberAndName;
		}

		protected override ILazyTreeViewItem CreateTreeViewItemFor(Article item, ILazyTreeViewItem parent)
		{
			// A null NumberAndName becomes an empty label.
			return LazyTreeViewItem.CreateLeafItem(item, parent, item.NumberAndName ?? "");
		}

		protected override IEnumerable<Article> GetLeavesFromDataBase(ArticleLevel item)
		{
			// The cast needs articleBuilder.Mapper to be an ArticleMapper, otherwise it throws
			// InvalidCastException. Without the parent-ids attribute, the view model returns an
			// empty path for the article.
			return articleBuilder.Filter(GetLeafFilterFor(item))
				.Including(r => r.Level)
				.SortBy(a => a.Number)
				.WithAttributes(new List<IAttributeDefinition> { ((ArticleMapper)articleBuilder.Mapper).GetArticleLevelParentIdsAttributeDefinition() })
				.Get().ToList();
		}

		protected override IEnumerable<Article> GetLeavesFromDataBase()
		{
			// Same query without a filter, so every article is loaded in one call.
			return articleBuilder.Including(r => r.Level)
				.SortBy(a => a.Number)
				.WithAttributes(new List<IAttributeDefinition> { ((ArticleMapper)articleBuilder.Mapper).GetArticleLevelParentIdsAttributeDefinition() })
				.Get().ToList();
		}

		protected override IEnumerable<Article> GetLeavesFromCache(ArticleLevel parent)
		{
			// Filters the leaves already in memory by level id and repeats the Number ordering of
			// the database path.
			return AllLeafItems.Where(r => r.ArticleLevelId == parent.Id).OrderBy(a => a.Number);
		}
	}
}
