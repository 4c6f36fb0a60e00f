/*
 * Builds the selectable properties of a template occurrence: every mapped column under a localized
 * occurrence group, a computed has-comment flag, related properties of equipment list, category,
 * owner, priority, article and room template, and four history columns. Owner and priority become
 * value-option attributes whose options are read from the settings object during construction. The
 * history columns are correlated SQL subqueries over version rows matched to the outer row by
 * quantity, room and article ids.
 */
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain
{
    public class TemplateOccurrencePropertyMapper : ItemPropertyMapper<TemplateOccurrence>
    {
        /// <summary>
        /// {0} is replaced by the outer row alias; the query keeps the current version rows
        /// (next_version IS NULL), orders them newest first and returns at most one row with its
        /// start time and username.
        /// </summary>
        private const string LastUpdatedQuery = @"(SELECT * FROM ((SELECT ov.version_start as time, username FROM article_std_room_quantity_version ov WHERE ov.quantity_id = {0}.quantity_id AND ov.room_id = {0}.room_id AND ov.article_id = {0}.article_id AND ov.next_version IS NULL)) as foo ORDER BY time DESC LIMIT 1)";
        public TemplateOccurrencePropertyMapper(IItemPropertyMapperFactory mapperFactory, ITemplateOccurrencePropertyMapperSettings settings) : base(mapperFactory)
        {
            var occurrenceGroup = Language.Get("LANG_ROOM_TEMPLATE_OCCURRENCE");
            AddAllPropertiesFromDbMapper(occurrenceGroup);
            // COALESCE makes a null comment count the same as an empty one, so both give false.
            AddProperty(NewSelectAttribute("has_comment", alias => $"(COALESCE({alias}.comment, '') <> '')", AttributeDataType.BOOL, Language.Get("LANG_HAS_COMMENT")), occurrenceGroup);
            AddRelatedMapper(x => x.EquipmentListType, Language.Get("LANG_EQUIPMENT_LIST"));
            AddRelatedMapper(x => x.EquipmentListCategory, Language.Get("LANG_EQUIPMENT_CATEGORY"));
            AddRelatedMapper(x => x.Owner, Language.Get("LANG_OWNER"))
                .WithAttributeGroup(occurrenceGroup)
                .AsValueOptionsAttribute(Language.Get("LANG_OWNER"), occurrenceGroup, true, settings.OccurrenceOwners.AsList(),x=>x.Name);
            AddRelatedMapper(x => x.Priority, Language.Get("LANG_PRIORITY"))
                .WithAttributeGroup(occurrenceGroup)
                .AsValueOptionsAttribute(Language.Get("LANG_PRIORITY"), occurrenceGroup, false, settings.OccurrencePriorities.AsList(), x => x.PriorityDescription);
            AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE")).WithNeverIncludeGroupPrefix(true);
            AddRelatedMapper(x => x.RoomTemplate, Language.Get("LANG_STANDARD_ROOM")).WithNeverIncludeGroupPrefix(true);

            // Each history getter builds a new definition on every access; the constructor reads
            // each once.
            AddProperty(CreatedProperty, Language.Get("LANG_HISTORY"));
            AddProperty(CreatedByProperty, Language.Get("LANG_HISTORY"));
            AddProperty(UpdatedProperty, Language.Get("LANG_HISTORY"));
            AddProperty(UpdatedByProperty, Language.Get("LANG_HISTORY"));
        }

        /// <summary>
        /// Creator is the username of the first version row (prev_version IS NULL), looked up in
        /// the users table and shown as first name, a space and last name; table and column names
        /// come from project resources.
        /// </summary>
        public DbContextSelectAttributeDefinition CreatedByProperty => NewSelectAttribute("template_occurrence_created_by", occAlias => $@"(SELECT u.first_name || ' ' ||u.last_name FROM {Properties.Resources.Users} u WHERE u.username = (SELECT ov.username FROM {Properties.Resources.ArticleStdRoomObjectVersionTable} ov WHERE ov.quantity_id = {occAlias}.{Properties.Resources.QuantityId} AND ov.room_id = {occAlias}.{Properties.Resources.TemplateRoomId} AND ov.article_id = {occAlias}.{Properties.Resources.OccurrenceArticleTable} AND ov.prev_version IS NULL ORDER BY version_start DESC LIMIT 1))",
            AttributeDataType.STRING, Language.Get("LANG_CREATED_BY"));

        /// <summary>
        /// Uses the same first-version match as CreatedByProperty but returns its start time.
        /// </summary>
        public DbContextSelectAttributeDefinition CreatedProperty => NewSelectAttribute("template_occurrence_created", occAlias => $"(SELECT ov.version_start FROM {Properties.Resources.ArticleStdRoomObjectVersionTable} ov WHERE ov.quantity_id = {occAlias}.{Properties.Resources.QuantityId} AND ov.room_id = {occAlias}.{Properties.Resources.TemplateRoomId} AND ov.article_id = {occAlias}.{Properties.Resources.OccurrenceArticleTable} AND ov.prev_version IS NULL ORDER BY version_start DESC LIMIT 1)",
            AttributeDataType.DATE_TIME, Language.Get("LANG_CREATED"));

        /// <summary>
        /// Wraps LastUpdatedQuery for the alias and keeps only its time column.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedProperty => NewSelectAttribute("template_occurrence_updated", occAlias => $"(SELECT time FROM ({string.Format(LastUpdatedQuery, occAlias)}) as foo)",
            AttributeDataType.DATE_TIME, Language.Get("LANG_UPDATED"));

        /// <summary>
        /// Joins the latest version's username to users by name; with no matching version row the
        /// subquery gives null.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedByProperty => NewSelectAttribute("template_occurrence_updated_by", occAlias => $@"(SELECT u.first_name || ' ' ||u.last_name FROM ({string.Format(LastUpdatedQuery, occAlias)}) as foo JOIN users u USING (username))",
            AttributeDataType.STRING, Language.Get("LANG_UPDATED_BY"));
    }
}
