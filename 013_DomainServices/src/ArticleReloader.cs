/*
 * Reloads a list of articles with the attributes that the given occurrence attribute ids reach
 * through the occurrence's Article relation.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.CompositeAttributes;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services {
	public class ArticleReloader : IArticleReloader {
		private readonly Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Occurrence> occurrencePropertyMapper;
		private readonly IDbItemBuilder<Article> articleBuilder;
		public ArticleReloader(Infrastructure.ORM.Property.Mapper.IItemPropertyMapper<Occurrence> occurrencePropertyMapper, IDbItemBuilder<Article> articleBuilder) {
			this.occurrencePropertyMapper = occurrencePropertyMapper;
			this.articleBuilder = articleBuilder;
		}

		/// <summary>
		/// Ids that the occurrence mapper cannot resolve through o.Article are dropped. The builder
		/// runs only when at least one attribute remains, so an empty or unmatched id list leaves
		/// the articles untouched.
		/// </summary>
		public void ReloadArticlesWithAttributesRequiredByGivenOccurrenceAttributes(IList<Article> articles, IEnumerable<string> occurrenceAttributeIds) {
			List<AttributeDefinition> extraProperties =
				occurrenceAttributeIds
					.Where(def => occurrencePropertyMapper.CanGetPropertyRecursiveByIdForRelatedRelation<Occurrence, Article>(def, o => o.Article))
					.Select(def => occurrencePropertyMapper.GetPropertyRecursiveByIdForRelatedRelation<Occurrence, Article>(def, o => o.Article)).ToList();
			if (extraProperties.Any()) {
				articleBuilder.Reload(articles, extraProperties, null);
			}
		}
	}
}
