/*
 * Lazy tree view model over project, article levels and articles that builds ancestor id paths and
 * matches search text. For a level, it walks parent ids upward, loading each parent through the
 * builder, and appends the project id last. For an article, it reads the parent-ids attribute that
 * the item factory attaches, so no extra queries are needed. Search compares uppercased labels of
 * levels, articles and the project entity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Domain;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Dialogs.Articles
{
	public class LazyArticleLevelArticleTreeViewModel : LazyDbParametricItemViewModel<ProjectEntity, ArticleLevel, Article, DbParametricItemTreeViewConfig>
	{
		private readonly IProject project;
		private readonly IDbItemBuilder<ArticleLevel> articleLevelBuilder;
		private readonly ArticleMapper articleMapper;

		public LazyArticleLevelArticleTreeViewModel(IArticleLevelArticleTreeViewItemFactory factory, IProject project, IDbItemBuilder<ArticleLevel> articleLevelBuilder, ArticleMapper articleMapper, IContextMenuItemsProvider contextMenuItemsProvider) : base(factory, contextMenuItemsProvider)
		{
			this.project = project;
			this.articleLevelBuilder = articleLevelBuilder;
			this.articleMapper = articleMapper;
		}

		protected override IList<string> GetParentIdsRecursive(ArticleLevel articleLevel)
		{
			var parentIds = new List<string>();
			// Example: level 7 with parent 3, where 3 has no parent, gives "7", "3", then the
			// project id. The loop also ends if a parent lookup returns null.
			for (var al = articleLevel; al != null;)
			{
				parentIds.Add(al.Id.ToString());
				if (!al.ParentId.HasValue)
					break;
				al = articleLevelBuilder.GetItem(al.ParentId);
			}
			parentIds.Add(project.Id);
			return parentIds;
		}

		protected override IList<string> GetLeafItemAndItemIdAndParentIdsRecursive(Article article)
		{
			var parentIds = new List<string> { article.Id.ToString() };
			var articleLevelParentIdsAttributeDefinition = articleMapper.GetArticleLevelParentIdsAttributeDefinition();
			// An article loaded without the attribute yields an empty list, not even its own id.
			if (!article.HasAttribute(articleLevelParentIdsAttributeDefinition)) return new List<string>();
			// The attribute must hold an int[]. Example: article 42 with parent ids [5, 2] gives
			// "42", "5", "2", then the project id, keeping the array's order.
			var idStrings = new List<int>((int[]) article.GetValue(articleLevelParentIdsAttributeDefinition)) .ConvertAll(parentId => parentId.ToString());
			parentIds.AddRange(idStrings);
			parentIds.Add(project.Id);
			return parentIds;	
		}

		protected override bool MatchItem(ILazyTreeViewItem item, string searchTerm)
		{
			// Both sides are uppercased with the current UI culture before a culture-aware
			// Contains; any other item type does not match.
			var searchUpper = searchTerm.ToUpper(CultureInfo.CurrentUICulture);
			switch (item.Item)
			{
				case ArticleLevel articleLevel:
					return articleLevel.NumberAndName.ToUpper(CultureInfo.CurrentUICulture).Contains(searchUpper, StringComparison.CurrentCulture);
				case ProjectEntity projectEntity:
					return projectEntity.Name.ToUpper(CultureInfo.CurrentUICulture).Contains(searchUpper, StringComparison.CurrentCulture);
				case Article article:
					return article.NumberAndName.ToUpper(CultureInfo.CurrentUICulture).Contains(searchUpper, StringComparison.CurrentCulture);
			}
			return false;
		}
	}
}
