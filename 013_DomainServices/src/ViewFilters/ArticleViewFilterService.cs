/*
 * Resolves the view filter that applies to one or more articles. Articles are loaded by id and
 * matched to their levels from the item cache. Each level's filter name is found by walking up its
 * parent chain. The named filters are built from their stored elements. Several names are combined
 * into a ViewFilterCollection. Built filters are cached by name until ClearCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Caching;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Read;

namespace Domain.Services.ViewFilters
{
	public class ArticleViewFilterService : BaseViewFilterService, IArticleViewFilterService
	{
		private readonly IDbItemBuilder<Article> articleBuilder;
		private readonly IDbItemBuilder<ArticleViewFilterElement> elementBuilder;
		/// <summary>
		/// Cache of built filters keyed by filter name, compared with current-culture rules; it is
		/// filled only by GetViewFilterByName.
		/// </summary>
		private readonly NamedCache<string, IViewFilter> viewFilterCache = NamedCache.GetOrCreate<string, IViewFilter>("ArticleViewFilterServiceCache", StringComparer.CurrentCulture);

		public ArticleViewFilterService(IDbItemBuilder<Article> articleBuilder, IDbItemBuilder<ArticleViewFilterElement> elementBuilder, IItemCache itemCache) : base(itemCache)
		{
			this.articleBuilder = articleBuilder;
			this.elementBuilder = elementBuilder;
		}

		public IEnumerable<ArticleLevel> AllArticleLevels => this.ItemCache.Items<ArticleLevel>();

		/// <summary>
		/// Clears both the built filters and the cached levels, so the next lookup rereads levels
		/// and elements.
		/// </summary>
		public void ClearCache()
		{
			this.viewFilterCache.Clear();
			this.ItemCache.ClearCache<ArticleLevel>();
		}

		/// <summary>
		/// Get the view filter for the specified articleId
		/// </summary>
		/// <param name="articleId"></param>
		/// <returns></returns>
		public IViewFilter GetViewFilter(int articleId)
		{
			// Ids of zero or below return null without a query.
			return articleId > 0 ? this.GetViewFilter(new List<int>() { articleId }) : null;
		}

		/// <summary>
		/// Get a <see cref="IViewFilter"/> where the articles has support for all the <see cref="IViewFilter"/>s returned
		/// </summary>
		/// <param name="articleIds"></param>
		/// <returns></returns>
		public IViewFilter GetViewFilter(IEnumerable<int> articleIds)
		{
			var ids = articleIds.AsList();
			if (!ids.Any())
			{
				return null;
			}

			// Ids that match no article are simply absent, and if none match the result is null.
			var articles = this.GetArticles(ids).AsList();

			if (!articles.IsNullOrEmpty())
			{
				return this.GetViewFilter(articles);
			}
			return null;
		}

		public IViewFilter GetViewFilter(Article article)
		{
			if (article == null)
			{
				return null;
			}
			return GetViewFilter(new List<Article>() { article });
		}

		public IViewFilter GetViewFilter(IEnumerable<Article> articles)
		{
			// Levels come from the item cache, not from the Level loaded with each article.
			var allLevels = this.ItemCache.Items<ArticleLevel>();
			var articlesList = articles.AsList();
			if (articlesList.IsNullOrEmpty())
			{
				return null;
			}

			// Iterates allLevels, so duplicates collapse: three articles all on level 4 give level
			// 4 once.
			var levels = this.GetArticleLevels(articlesList, allLevels).AsList();
			if (levels.IsNullOrEmpty())
			{
				return null;
			}

			// Nulls are dropped, but repeats stay: two levels inheriting the same parent filter
			// yield that name twice.
			var filterNames = this.FindViewFiltersForLevels(levels, allLevels).AsList();
			if (!filterNames.IsNullOrEmpty())
			{
				return this.GetViewFiltersByNames(filterNames);
			}
			return null;
		}

		private IEnumerable<Article> GetArticles(IEnumerable<int> articleIds)
		{
			return this.articleBuilder.Filter(f => f.Where(article => article.Id).In(articleIds)).Including(article => article.Level).Get().ToList();
		}

		private IEnumerable<ArticleLevel> GetArticleLevels(IEnumerable<Article> articles, IReadOnlyCollection<ArticleLevel> allLevels)
		{
			var selectedArticleLevelIds = articles.Select(i => i.ArticleLevelId);

			// selectedArticleLevelIds is lazy and is re-enumerated for every level tested.
			return allLevels.Where(i => selectedArticleLevelIds.Any(p => i.Id == p));
		}

		/// <summary>
		/// Check chain for ViewFilter
		/// If multiple levels returned, check current level for view. If exists, add to list, else get parent and check parent
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		private string FindViewFilterForLevel(ArticleLevel level, IReadOnlyCollection<ArticleLevel> allLevels)
		{
			// start at provided level, and run through chain to find ViewFilter
			if (level.ViewFilterType != null)
			{
				return level.ViewFilterType.Name;
			}

			// A level with no filter and no parent ends the chain with null, and
			// FindViewFiltersForLevels then drops it.
			if (!level.ParentId.HasValue)
			{
				return null;
			}

			// Walks upward: level 12 has no filter, its parent 3 has filter F, so level 12
			// resolves to F.
			var parent = this.GetParentArticleLevel(level, allLevels);
			return this.FindViewFilterForLevel(parent, allLevels);
		}

		private IEnumerable<string> FindViewFiltersForLevels(IEnumerable<ArticleLevel> levels, IReadOnlyCollection<ArticleLevel> allLevels)
		{
			return levels.Select(l => this.FindViewFilterForLevel(l, allLevels)).Where(level => level != null).ToList();
		}

		private IViewFilter GetViewFiltersByNames(IEnumerable<string> filterNames)
		{
			var names = filterNames.AsList();
			if (names.IsNullOrEmpty())
			{
				return null;
			}
			// A single name returns that filter directly rather than a one-item collection.
			if (names.Count == 1)
			{
				return this.GetViewFilterByName(names.First());
			}

			var vfCollection = new ViewFilterCollection();
			// Adds one filter per name in list order, repeats included.
			names.ForEach(fn => vfCollection.AddViewFilter(this.GetViewFilterByName(fn)));

			return vfCollection;
		}

		private IViewFilter GetViewFilterByName(string filterName)
		{
			// The element query runs only the first time a name is requested; later calls reuse
			// the cached ViewFilter.
			return this.viewFilterCache.GetOrAdd(filterName, fn =>
			{
				var elements = this.elementBuilder.Filter(f => f.Where(e => e.FilterName).IsEqualTo(fn)).Get().ToList();
				return new ViewFilter(fn, elements);
			});
		}
	}

	#region Obsolete

	/// <summary>
	/// Builds its own article and element builders from the shared mapper factory and the given
	/// executer, instead of taking them injected.
	/// </summary>
	[Obsolete("Used by Vulcan")]
	public class ArticleViewFilterServiceVo : ArticleViewFilterService
	{
		public ArticleViewFilterServiceVo(
			IItemCache itemCache,
			ISqlExecuter executer)
			: base(DbItemBuilder<Article>.CreateInternal(DbItemMapperFactory.Instance.Get<Article>(), executer),
				DbItemBuilder<ArticleViewFilterElement>.CreateInternal(DbItemMapperFactory.Instance.Get<ArticleViewFilterElement>(), executer),
				itemCache)
		{
		}
	}

	#endregion
}
