/*
 * Builds the displayable property set for an article level. The set starts with every
 * database-mapped property and then adds the view filter and responsibility relations as
 * detail-only choice lists, whose options come from the injected settings. Each classification
 * type from the settings then becomes its own detail property, read through
 * ArticleLevelClassificationMap.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

using Languages;

using Infrastructure;
using Infrastructure.Extensions;

namespace Domain
{
	public class ArticleLevelPropertyMapper : ItemPropertyMapper<ArticleLevel>
	{
		public ArticleLevelPropertyMapper(IItemPropertyMapperFactory mapperFactory, IArticleLevelPropertyMapperSettings settings)
			: base(mapperFactory)
		{
			Settings = settings;

			var articleLevelDisplayName = Language.Get("LANG_ARTICLE_LEVEL");

			AddAllPropertiesFromDbMapper(articleLevelDisplayName);
			AddRelatedMapper(x => x.ViewFilterType, articleLevelDisplayName).WithVisibility(PropertyMapperInfoVisibility.OnlyInDetails);
			// GetRelatedMapper finds the mapper added on the line above, so the add has to come
			// first. The options are keyed by Name here and by Code for responsibility.
			this.GetRelatedMapper(x => x.ViewFilterType).AsValueOptionsAttribute<ArticleLevel, string>(Language.Get("LANG_VIEW_FILTER"), articleLevelDisplayName, true, settings.ArticleViewFilters.AsList(), x => x.Name);
			AddRelatedMapper(x => x.Responsibility, articleLevelDisplayName).WithVisibility(PropertyMapperInfoVisibility.OnlyInDetails);
			this.GetRelatedMapper(x => x.Responsibility).AsValueOptionsAttribute<ArticleLevel, string>(Language.Get("LANG_RESPONSIBILITY"), articleLevelDisplayName, true, settings.Responsibilities.AsList(), x => x.Code);

			foreach (ClassificationType classificationType in settings.ClassificationTypes)
			{
				// The static ClassificationTypeId keeps each extra property limited to map rows of
				// one type. The rows join to the level through ArticleLevelId.
				var attributeDefinition = NewExtraProperty<ArticleLevelClassificationMap>().ForeignKey(x => x.ArticleLevelId).AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);
				AddRelatedMapper<ClassificationEntry, ArticleLevelClassificationMap>(map => map.ClassificationEntry, attributeDefinition, classificationType.Name.ToFormattableOrEmpty()).WithVisibility(PropertyMapperInfoVisibility.OnlyInDetails);
			}
		}

		public IArticleLevelPropertyMapperSettings Settings { get; set; }
	}
}
