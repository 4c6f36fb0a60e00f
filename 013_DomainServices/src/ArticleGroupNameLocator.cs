/*
 * Picks a cached article group name by Position, matching a level's depth or the depth one below
 * it.
 */
using System.Linq;

namespace Domain.Services {
	public class ArticleGroupNameLocator {
		private readonly IArticleGroupNameCache articleGroupNameCache;

		public ArticleGroupNameLocator(IArticleGroupNameCache articleGroupNameCache) {
			this.articleGroupNameCache = articleGroupNameCache;
		}

		public ArticleGroupName FindArticleGroupNameForChildLevel(ArticleLevel level) {
			var enumerable = articleGroupNameCache.GetCachedItems();
			// A null level counts as the root, so position 1 is returned. A level of depth 2 gives
			// position 3 here and position 2 in the method below.
			return level == null ? enumerable.FirstOrDefault(g => g.Position == 1) : enumerable.FirstOrDefault(g => g.Position == level.Depth + 1);

		}
		public ArticleGroupName FindArticleGroupNameForLevel(ArticleLevel level) {
			var enumerable = articleGroupNameCache.GetCachedItems();
			return level == null ? enumerable.FirstOrDefault(g => g.Position == 1) : enumerable.FirstOrDefault(g => g.Position == level.Depth);
		}
	}
}
