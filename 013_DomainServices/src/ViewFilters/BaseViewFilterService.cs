/*
 * Holds the item cache and the parent-level lookup that the article view filter and sub-category
 * services share when walking article level chains.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Services.ViewFilters;

namespace Domain.Services.ViewFilters
{
	public class BaseViewFilterService
	{
		protected IItemCache ItemCache { get; }

		public BaseViewFilterService(IItemCache itemCache)
		{
			this.ItemCache = itemCache;
		}

		protected ArticleLevel GetParentArticleLevel(ArticleLevel articleLevel, IReadOnlyCollection<ArticleLevel> allLevels)
		{
			// Returns null when no level has the parent's Id, and also when ParentId is null,
			// since the lifted comparison is then false for every level.
			return allLevels.FirstOrDefault(i => i.Id == articleLevel.ParentId);
		}
	}
}
