/*
 * Decides whether articles may be moved into an article level by looking up levels whose parent is
 * that level.
 */
using System.Collections.Generic;
using System.Linq;

using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
	public class ArticleLevelServices : IArticleLevelServices
	{
		private readonly IDbItemBuilderFactory builderFactory;

		public ArticleLevelServices(IDbItemBuilderFactory builderFactory)
		{
			this.builderFactory = builderFactory;
		}

		public bool CanMoveItems(IEnumerable<Article> items, ArticleLevel itemGroup)
		{
			DbItemBuilder<ArticleLevel> builder = this.builderFactory.Get<ArticleLevel>();

			DbAttributeDefinition parentAttribute = builder.Mapper.GetProperty(x => x.ParentId);
			// Returns true only when no level has itemGroup.Id as its ParentId, meaning the target
			// has no child levels.
			return !builder.GetItems(new DbFilter(new DbFilterAttribute(parentAttribute, itemGroup.Id))).Any();
		}
	}
}
