/*
 * Static SQL filters for articles. One keeps articles whose permission value is at most 2; the
 * other keeps articles on given levels or on any level below them.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
	public static class ArticleFilters
	{
		public static DbFilter ArticleCanAddToRoomFilter => new("article_permission <= 2");

		public static DbFilter ArticlesForArticleLevelFilter(IEnumerable<ArticleLevel> levels)
		{
			return ArticlesForArticleLevelFilter(levels.Select(l => l.Id));
		}

		public static DbFilter ArticlesForArticleLevelFilter(IEnumerable<int> groups)
		{
			var groupIds = groups.AsList();
			// Empty input returns DbFilter.Empty and never builds an empty IN ().
			if (!groupIds.HasAny())
				return DbFilter.Empty;

			// The ids are integers, so {3, 5} becomes "3, 5" and is used both for the subtree
			// lookup in the tree helper table and for the direct level match.
			var ids = string.Join(", ", groupIds);
			var query = $"article.level_id IN (SELECT child_id FROM article_func_structure_tree_helper WHERE parent_id IN ({ids})) OR article.level_id IN ({ids})";
			return new DbFilter(query);
		}
	}
}
