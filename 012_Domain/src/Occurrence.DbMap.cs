/*
 * Loads custom Occurrence attributes whose values come from child occurrences. Each configured
 * sub-article category that has an extra related Article property definition becomes one such
 * attribute. GetAttributesToHandle reports which of the requested attributes this handler serves.
 * LoadAttributeValues then fetches, in one query, the children of all given occurrences in those
 * categories, and hands each child to the attribute of its category through LoadContainedItem.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
	public class OccurrenceSubItemAsPropertyLoader : IDbItemBuilderCustomAttributeHandler<Occurrence>
	{
		private readonly IOccurrencePropertyMapperSettings occurrencePropertyMapperSettings;
		private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

		public OccurrenceSubItemAsPropertyLoader(IOccurrencePropertyMapperSettings occurrencePropertyMapperSettings,
			IItemPropertyMapperFactory itemPropertyMapperFactory, IDbItemBuilderFactory itemMapperBuilderFactory)
		{
			this.occurrencePropertyMapperSettings = occurrencePropertyMapperSettings;
			this.itemPropertyMapperFactory = itemPropertyMapperFactory;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
		}

		public IEnumerable<IAttributeDefinition> GetAttributesToHandle(IEnumerable<IAttributeDefinition> attributesToLoad)
		{
			// A null category list from the settings is treated as empty, so no attributes are
			// claimed.
			IEnumerable<int> subArticleCategoryIds = (occurrencePropertyMapperSettings.SubArticleCategories ?? new List<SubArticleCategory>()).Select(sac => sac.Id);

			// Keeps only the pairs whose attribute was requested and returns just the attribute
			// definitions.
			return MatchAttributesToSubArticleCategories(subArticleCategoryIds).Where(x => attributesToLoad.Contains(x.Item2)).Select(x => x.Item2).ToList();
		}

		public void LoadAttributeValues(IEnumerable<Occurrence> itemsToLoadAttributesFor, IEnumerable<IAttributeDefinition> customAttributesToLoad)
		{
			var occurrenceIds = itemsToLoadAttributesFor.Select(o => o.Id);

			var subArticleCategoryIds = occurrencePropertyMapperSettings.SubArticleCategories.Select(sac => sac.Id);

			var attributeToSubArticleCategory = MatchAttributesToSubArticleCategories(subArticleCategoryIds).Where(x => customAttributesToLoad.Contains(x.Item2));



			// A single query covers every parent. It selects occurrences whose ParentOccurrenceId
			// is among the given ids and whose sub-article category is configured, eager-loading
			// Article and SubArticleCategory so that SubArticleCategory.Id can be read below.
			var subOccurrences = itemMapperBuilderFactory.Get<Occurrence>().Filter(w => w
					.Where(o => (int)o.ParentOccurrenceId).In(occurrenceIds)
					.And(o => o.SubArticleCategory.Id).In(subArticleCategoryIds))
					.Including(o => o.Article)
					.Including(o => o.SubArticleCategory)
					.Get();

			foreach (var occurrence in itemsToLoadAttributesFor)
			{
				// Children are matched to parents in memory by ParentOccurrenceId.
				foreach (var sub in subOccurrences.Where(sub => sub.ParentOccurrenceId == occurrence.Id))
				{
					// Takes the first attribute mapped to the child's category. The result is null
					// when that category's attribute was not requested, and the null-conditional
					// call below then skips the child.
					var attribute = attributeToSubArticleCategory.Where(x => x.Item1 == sub.SubArticleCategory.Id).Select(x => x.Item2).FirstOrDefault();

					attribute?.LoadContainedItem(sub, occurrence);
				}
			}

		}

		/// <summary>
		/// Pairs each category id with the extra related property definition from the Occurrence
		/// property mapper. Ids that have no definition are dropped.
		/// </summary>
		private List<Tuple<int, DbRelationAttributeDefinition<Article>>> MatchAttributesToSubArticleCategories(IEnumerable<int> subArticleCategoryIds)
		{
			var propertyMapper = itemPropertyMapperFactory.Get<Occurrence>();

			return subArticleCategoryIds.Select(i => new Tuple<int, DbRelationAttributeDefinition<Article>>(i,
				propertyMapper.GetExtraRelatedPropertyDefinition<Occurrence, Article>(i)))
				.Where(x => x.Item2 != null).ToList();
		}
	}
}
