/*
 * Loads sub-articles into an article's extra related properties. Each configured sub-article
 * category is paired with the Article property mapper's extra definition for it, and the shared
 * settings supply the category list to both methods. GetAttributesToHandle reports which requested
 * attributes those pairs cover. LoadAttributeValues then fetches the matching SubArticle rows for
 * all given articles in one query and passes each sub to the attribute for its category.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
	internal class ArticleSubItemAsPropertyLoader : IDbItemBuilderCustomAttributeHandler<Article>
	{
		private readonly IArticlePropertyMapperSettings articlePropertyMapperSettings;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

		public ArticleSubItemAsPropertyLoader(IArticlePropertyMapperSettings articlePropertyMapperSettings, IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory)
		{
			this.articlePropertyMapperSettings = articlePropertyMapperSettings;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
		}

		public IEnumerable<IAttributeDefinition> GetAttributesToHandle(IEnumerable<IAttributeDefinition> attributesToLoad)
		{
			// A null category list is treated as empty, so no attributes are claimed.
			var subArticleCategoryIds = (this.articlePropertyMapperSettings.SubArticleCategories ?? new List<SubArticleCategory>()).Select(sac => sac.Id);

			return MatchAttributesToSubArticleCategories(subArticleCategoryIds)
				.Where(x => attributesToLoad.Contains(x.Item2))
				.Select(x => x.Item2)
				.ToList();
		}
		
		public void LoadAttributeValues(IEnumerable<Article> itemsToLoadAttributesFor, IEnumerable<IAttributeDefinition> customAttributesToLoad)
		{
			var parentMapper = this.itemMapperBuilderFactory.Get<SubArticle>();

			var loadForArticles = itemsToLoadAttributesFor.Select(o => o.Id);
			var subArticleCategoryIds = this.articlePropertyMapperSettings.SubArticleCategories.Select(sac => sac.Id);

			var subArticleCategoryMap = this.MatchAttributesToSubArticleCategories(subArticleCategoryIds)
				.Where(x => customAttributesToLoad.Contains(x.Item2));

			// One query covers all articles: SubArticle rows whose parent is one of them and whose
			// category is configured. Sub and Category are included so that sub.Category.Id and
			// LoadContainedItem have them.
			var items = parentMapper
				.Filter(w => w
					.Where(s => s.Parent.Id)
					.In(loadForArticles)
					.And(s => s.Category.Id)
					.In(subArticleCategoryIds)
				)
				.Including(s => s.Sub)
				.Including(s => s.Category)
				.Get();

			// Each article gets only its own subs. If a sub's category has no requested attribute,
			// FirstOrDefault yields null and the sub is skipped; if several attributes match, the
			// first one wins.
			foreach (var article in itemsToLoadAttributesFor)
				foreach (var sub in items.Where(sub => sub.Parent.Id == article.Id))
				{
					var attribute = subArticleCategoryMap
						.Where(x => x.Item1 == sub.Category.Id)
						.Select(x => x.Item2)
						.FirstOrDefault();

					attribute?.LoadContainedItem(sub, article);
				}
		}

		/// <summary>
		/// Pairs each category id with the Article mapper's extra related definition and drops ids
		/// that have none. For example, ids {4, 9} where only 9 has a definition give a single pair
		/// (9, definition).
		/// </summary>
		private List<(int, DbRelationAttributeDefinition<Article>)> MatchAttributesToSubArticleCategories(IEnumerable<int> subArticleCategoryIds)
		{
			var propertyMapper = this.itemPropertyMapperFactory.Get<Article>();

			return subArticleCategoryIds
				.Select(i => (i, propertyMapper.GetExtraRelatedPropertyDefinition<Article, Article>(i)))
				.Where(x => x.Item2 != null)
				.ToList();
		}
	}
}
