/*
 * Builds the property list for existing equipment. Plain columns and the status go under general
 * marks, the room and article under connections, and the per-field specification data under its
 * own group. Status choices come from the settings' status list and are shown by name; dynamic
 * fields come from the settings' article specification cache. Both are read once, while the
 * constructor runs. The differing-specification flag, last change time and last changer are SQL
 * subqueries on the equipment row's alias.
 */
using System.Linq.Expressions;
using Domain.DynGui;
using Domain.ExistingEquipments;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
	public class ExistingEquipmentPropertyMapper : ItemPropertyMapper<ExistingEquipment>
	{

		public ExistingEquipmentPropertyMapper(
			IItemPropertyMapperFactory mapperFactory,
			IExistingEquipmentPropertyMapperSettings mapperSettings) : base(mapperFactory)
		{
			Settings = mapperSettings;
			AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
			AddRelatedMapper(x => x.Status, Language.Get("LANG_STATUS"))
				.WithAttributeGroupConstant("LANG_GENERAL_MARKS");

			this.GetRelatedMapper(x => x.Status)
				.AsValueOptionsAttribute(
					Language.Get("LANG_STATUS"),
					Language.Get("LANG_EXISTING_EQUIPMENT"),
					true,
					mapperSettings.ExistingEquipmentStatuses.AsList(),
					x => x.Name);

			AddRelatedMapper(x => x.Room, Language.Get("LANG_ROOM"))
				.WithNeverIncludeGroupPrefix()
				.WithAttributeGroupConstant("LANG_CONNECTIONS");
			
			AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE"))
				.WithNeverIncludeGroupPrefix()
				.WithAttributeGroupConstant("LANG_CONNECTIONS");

			// True when the equipment has any data row: a save keeps only the values that differ
			// from the linked article's (the left join keeps fields the article lacks).
			SpecificationStatusProperty = new DbContextSelectAttributeDefinition(
				Language.Get("LANG_SPESIFICATION"),
				DbMapper.RelationName,
				alias =>
				$@"EXISTS(SELECT existing_article_id FROM existing_article_data ed NATURAL JOIN article_field f LEFT JOIN article_data ad ON (f.flag_no = ad.flag_no AND f.group_no = ad.group_no AND f.group_element_no = ad.group_element_no AND f.field_no = ad.field_no AND ad.article_id = {alias}.article_id) WHERE existing_article_id = {alias}.id)",
				"hasdifferentspec",
				new Infrastructure.AttributeType(Infrastructure.AttributeDataType.Logic));

			AddProperty(SpecificationStatusProperty, Language.Get("LANG_GENERAL_MARKS"));

			// Takes the latest log time for this equipment, which is null when it has no log rows.
			LastChangedProperty = NewSelectAttribute(
				"last_changed_existing_equipment",
				o => $@"(SELECT MAX(time) FROM log_existing_article WHERE existing_article={o}.id)",
				Infrastructure.AttributeDataType.DateTime,
				Language.Get("LANG_LAST_CHANGED"));

			// Takes the newest log row. If the users row is missing or a name part is null, the
			// SQL concatenation is null, so COALESCE falls back to the logged username.
			LastChangedByProperty = NewSelectAttribute(
				"last_changed_by_existing_equipment",
				alias =>
					$@"(SELECT COALESCE(u.first_name || ' ' ||u.last_name, l.username) FROM log_existing_article l LEFT JOIN users u USING (username) WHERE existing_article={alias}.id ORDER BY time DESC LIMIT 1)",
				Infrastructure.AttributeDataType.String,
				Language.Get("LANG_UPDATED_BY"));

			AddRelatedMapper(x => x.CreatedBy, Language.Get("LANG_CREATED_BY"));

			// Rows are keyed by existing_article_id. Each field id concatenates the flag, group,
			// element and field numbers, so flag 1, group 2, element 3 and field 4 give
			// dyn_existing_article_1234.
			var dynamicProperties = ItemPropertyMapperDynamicGuiExtensions.BuildDynamicDataAttributes<ExistingEquipment, ExistingEquipmentData>(
				mapperSettings.ArticleSpecificationCache,
				(flag, group) => flag.Name.ToFormattableOrEmpty(),
				"existing_article_id",
				@field => $"dyn_existing_article_{@field.FlagNo}{@field.GroupNo}{@field.GroupElementNo}{@field.FieldNo}");

			AddPropertiesToGroup(dynamicProperties, Language.Get("LANG_EXISTING_EQUIPMENT_DATA"));
		}

		public DbAttributeDefinition SpecificationStatusProperty { get; }
		public IExistingEquipmentPropertyMapperSettings Settings { get; set; }

		public DbAttributeDefinition LastChangedByProperty { get; }

		public DbAttributeDefinition LastChangedProperty { get; }
	}
}
