/*
 * Finds the sub-article categories allowed for an article's level. It walks up the level chain
 * until a level has a sub-categories attribute value. For several articles it keeps only the
 * categories common to all of them. The category list is a snapshot taken at construction and
 * refreshed only by ClearCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain.Services.ViewFilters
{
	public class SubArticleCategoryService : BaseViewFilterService
	{
		private readonly IDbItemMapper<ArticleLevel> articleLevelMapper;
		/// <summary>
		/// Snapshot of cached categories; results are filtered from it, not from the live cache.
		/// </summary>
		private IReadOnlyCollection<SubArticleCategory> subArticleCategories;

		[Obsolete("Used by Vulcan")]
		public SubArticleCategoryService(IItemCache itemCache)
			: this(itemCache, DbItemMapperFactory.Instance.Get<ArticleLevel>())
		{
		}

		/// <summary>
		/// Sub categories are coming from their respective parents, which means that same category can affect different ids in different levels
		/// </summary>
		public SubArticleCategoryService(IItemCache itemCache, IDbItemMapper<ArticleLevel> articleLevelMapper) : base(itemCache)
		{
			this.articleLevelMapper = articleLevelMapper;
			this.subArticleCategories = this.ItemCache.Items<SubArticleCategory>();
		}

		public void ClearCache()
		{
			// Order matters: categories are cleared and preloaded before the snapshot is re-read
			// at the end, and levels are cleared so the next lookup reloads them.
			ItemCache.ClearCache<SubArticleCategory>();
			ItemCache.Preload<SubArticleCategory>();
			ItemCache.ClearCache<ArticleLevel>();
			this.subArticleCategories = this.ItemCache.Items<SubArticleCategory>();
		}

		public IEnumerable<SubArticleCategory> GetSubArticleCategories(Article article)
		{
			if (article == null)
			{
				return Enumerable.Empty<SubArticleCategory>();
			}
			return this.GetSubArticleCategoriesForArticleLevelId(article.ArticleLevelId);
		}

		public IEnumerable<SubArticleCategory> GetSubArticleCategoriesForArticleLevelId(int articleLevelId)
		{
			var articleLevels = this.ItemCache.Items<ArticleLevel>();
			var articleLevel = articleLevels.FirstOrDefault(i => i.Id == articleLevelId);
			// An unknown level id gives an empty result.
			if (articleLevel == null)
			{
				return Enumerable.Empty<SubArticleCategory>();
			}

			var categoryIds = this.FindSubCategoriesForLevel(articleLevel, articleLevels);

			if (categoryIds != null)
			{
				// Lazy filter over the snapshot by the Ids found for the level chain.
				return this.subArticleCategories.Where(category => categoryIds.Contains(category.Id));
			}
			return new List<SubArticleCategory>();
		}

		/// <summary>
		/// Find subarticle category for an IEnumerable of <see cref="Article"/>. 
		/// </summary>
		public IEnumerable<SubArticleCategory> GetSubArticleCategories(IEnumerable<Article> articles)
		{
			var articlesList = articles.AsList();
			if (articles == null || !articlesList.Any())
			{
				return Enumerable.Empty<SubArticleCategory>();
			}

			// The first article seeds the set and each next one intersects it: {1,2,3} then
			// {2,3,4} leaves {2,3}.
			IEnumerable<SubArticleCategory> overlappingCategories = null;
			foreach (var article in articlesList)
			{
				overlappingCategories = overlappingCategories == null ? this.GetSubArticleCategories(article) : overlappingCategories.Intersect(this.GetSubArticleCategories(article));
			}
			return overlappingCategories;
		}

		private IEnumerable<int> FindSubCategoriesForLevel(ArticleLevel articleLevel, IReadOnlyCollection<ArticleLevel> articleLevels)
		{
			if (articleLevel == null)
			{
				return Enumerable.Empty<int>();
			}

			// The injected mapper must be an ArticleLevelMapper, or this cast throws
			// InvalidCastException.
			var articleLevelMapper = (ArticleLevelMapper)this.articleLevelMapper;
			var subCategories = (IEnumerable<int>)articleLevel.GetValue(articleLevelMapper.GetSubCategoriesAttributeDefinition());
			// A non-null value, even an empty one, stops the walk; only a missing value defers to
			// the parent.
			if (subCategories != null)
			{
				return subCategories;
			}

			// At the root the parent is null, and the next call returns an empty set of Ids.
			var parent = this.GetParentArticleLevel(articleLevel, articleLevels);
			return this.FindSubCategoriesForLevel(parent, articleLevels);
		}
	}
}
