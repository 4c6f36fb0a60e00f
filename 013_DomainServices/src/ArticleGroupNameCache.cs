/*
 * Exposes the article group names held in the shared item cache, without filtering or ordering
 * them.
 */
using System.Collections.Generic;

namespace Domain.Services {
	internal sealed class ArticleGroupNameCache : IArticleGroupNameCache {
		private readonly IItemCache itemCache;

		public ArticleGroupNameCache(IItemCache itemCache) {
			this.itemCache = itemCache;
		}

		public IEnumerable<ArticleGroupName> GetCachedItems() {
			return itemCache.Items<ArticleGroupName>();
		}
	}
}
