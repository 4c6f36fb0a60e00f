/*
 * Defines the property mapper for classification entries and builds per-type select attributes
 * showing where an article, room or occurrence sits in a classification tree. The helper asks
 * IClassificationDepthHelper for the type's maximum depth. It then builds a recursive SQL query
 * that walks down from the type's root entries, recording each entry's path of ids, and joins that
 * query to the entity's classification link table. The result is one array attribute holding the
 * path, plus a code and a name attribute for each level when the depth exceeds one.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Domain
{
    /// <summary>
    /// Exposes every column from the database mapper under the classification label, plus the
    /// related ClassificationType at expert visibility.
    /// </summary>
    public class ClassificationEntryPropertyMapper : ItemPropertyMapper<ClassificationEntry>
    {
        public ClassificationEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_CLASSIFICATION"));

            AddRelatedMapper(x => x.ClassificationType, Language.Get("LANG_CLASSIFICATION_TYPE")).WithVisibility(PropertyMapperInfoVisibility.Expert);
        }
    }

    internal class ClassificationSelectAttributesPropertyMapperHelper
    {
        /// <summary>
        /// Supplies the maximum tree depth for a type id, which sets how many per-level joins and
        /// attributes are generated.
        /// </summary>
        readonly IClassificationDepthHelper helper;

        public ClassificationSelectAttributesPropertyMapperHelper(IClassificationDepthHelper helper)
        {
            this.helper = helper;
        }

        /// <summary>
        /// Articles link through article_classification, which uses article_id on both sides of the
        /// join.
        /// </summary>
        public IEnumerable<Infrastructure.ORM.Attribute.AttributeDefinition> CreateForArticle(ClassificationType forType)
        {
            var query = "article_classification";
            var classificationEntityForeignKey = "article_id";
            var entityId = "article_id";
            var baseRelationAlias = "article";

            int customNoOfLevels = helper.GetMaxDepth(forType.Id);

            return DoCreateClassificationSelectAttributes<Article>(forType, query, classificationEntityForeignKey, entityId, baseRelationAlias, customNoOfLevels);
        }

        /// <summary>
        /// Rooms use a link table chosen by the caller, and its room_id is matched against the
        /// room's id column.
        /// </summary>
        public IEnumerable<Infrastructure.ORM.Attribute.AttributeDefinition> CreateForRoom<TRoom>(ClassificationType forType, string classificationRel) where TRoom : GenericRoom, new()
        {
            var classificationEntityForeignKey = "room_id";
            var entityId = "id";
            var baseRelationAlias = "room";

            int customNoOfLevels = helper.GetMaxDepth(forType.Id);

            return DoCreateClassificationSelectAttributes<TRoom>(forType, classificationRel, classificationEntityForeignKey, entityId, baseRelationAlias, customNoOfLevels);
        }

        public IEnumerable<Infrastructure.ORM.Attribute.AttributeDefinition> CreateForOccurrence(ClassificationType forType)
        {
            var query = "occurrence_classification";
            var classificationEntityForeignKey = "occurrence_id";
            var entityId = "occurrence_id";
            var baseRelationAlias = "occurrence";

            int customNoOfLevels = helper.GetMaxDepth(forType.Id);
            return DoCreateClassificationSelectAttributes<Occurrence>(forType, query, classificationEntityForeignKey, entityId, baseRelationAlias, customNoOfLevels);
        }

        /// <summary>
        /// Placeholders {0} and {5} take the type id, {1} the link table's entity key, {2} the
        /// select list, {3} the link table and {4} one left join per level. The recursive CTE
        /// starts at the type's root entries and appends each child's id to its parent's path, so
        /// path_info[d] is the ancestor at depth d, with 1 being the root. Example: depth 2 selects
        /// ce.id, ce.path_info, ce1_code, ce1_name, ce2_code and ce2_name.
        /// </summary>
        private static IEnumerable<Infrastructure.ORM.Attribute.AttributeDefinition> DoCreateClassificationSelectAttributes<TDbItem>(ClassificationType forType, string query, string classificationEntityForeignKey, string entityId, string baseRelationAlias, int customNoOfLevels)
        {
            string baseQuery = string.Format(@"
with recursive classification_entry_with_path as (
       select ce.id, array[ce.id] as path_info
       from classification_entry ce 
       where ce.parent_id is null and ce.type_id = {0}
       union all
       select ce.id, p.path_info||ce.id
       from classification_entry ce
         join classification_entry_with_path p on ce.parent_id = p.id
    )
    select entity.{1}, {2}
    FROM {3} entity
    join classification_entry_with_path ce ON (entity.classification_entry_id = ce.id)
    {4}
    WHERE entity.classification_type_id = {5}
", forType.Id,
                classificationEntityForeignKey,
                string.Join(", ", Enumerable.Union(new string[] { $"ce.id", $"ce.path_info" }, Enumerable.Range(1, customNoOfLevels).Select(d => $"ce{d}.code as ce{d}_code, ce{d}.name as ce{d}_name"))),
                query,
                string.Join(Environment.NewLine, Enumerable.Range(1, customNoOfLevels).Select(d => $"left join classification_entry ce{d} ON (ce{d}.id = ce.path_info[{d}])")),
                forType.Id);

            // Gives each outer alias and type its own derived-table alias, for example
            // article_classification_info_7, so that several types can be joined together without
            // clashing.
            string classificationInfoRel(string aliasIn) => $"{aliasIn}_classification_info_{forType.Id}";
            // FROM fragment that joins the derived query on its entity key against the outer row's
            // id column.
            string createPathExternalFilter(string aliasIn) => $"({baseQuery}) {classificationInfoRel(aliasIn)} ON ({classificationInfoRel(aliasIn)}.{classificationEntityForeignKey} = {aliasIn}.{entityId})";

            var attributes = new List<Infrastructure.ORM.Attribute.AttributeDefinition>();

            // The path attribute, an integer array labelled with the type name, is added whatever
            // the depth.
            var item = new Infrastructure.ORM.Attribute.DbContextExternalSelectAttributeDefinitionBuilder<TDbItem>(
                $"ce{forType.Id}_id_or_parents",
                a => $"{classificationInfoRel(a)}.path_info",
                baseRelationAlias)
                .WithFromPartFunc(createPathExternalFilter)
                .WithLabel($"{forType.Name}")
                .WithDescription(Language.Empty)
                .WithAttributeType(new Infrastructure.AttributeType(AttributeStorageType.Array, AttributeDataType.IntNumber))
                .WithVisibility(AttributeTypeVisibility.Normal)
                .Build();

            attributes.Add(item);

            // At depth 1 or less, only the path attribute is returned, even though the query still
            // joins each level.
            if (customNoOfLevels <= 1)
            {
                return attributes;
            }

            // Levels run from 1 to the depth, matching the ce{d} column aliases in the query. Each
            // level adds code and name attributes at expert visibility, grouped under the type
            // name.
            for (var i = 1; i <= customNoOfLevels; i++)
            {
                var codeRel = i.ToString();

                var codeItem = new Infrastructure.ORM.Attribute.DbContextExternalSelectAttributeDefinitionBuilder<TDbItem>(
                    $"ce{forType.Id}_d{codeRel}_code",
                    a => $"{classificationInfoRel(a)}.ce{codeRel}_code",
                    baseRelationAlias)
                    .WithFromPartFunc(createPathExternalFilter)
                    .WithLabel($"{Language.Get("LANG_CODE")} [{codeRel}]")
                    .WithDescription(Language.Empty)
                    .WithAttributeType(new Infrastructure.AttributeType(AttributeDataType.Text))
                    .WithVisibility(AttributeTypeVisibility.Expert)
                    .WithGroupLabel($"{forType.Name}")
                    .Build();

                attributes.Add(codeItem);

                // For example, an attribute named ce7_d2_name reads column ce2_name from that
                // type's derived table.
                var nameItem = new Infrastructure.ORM.Attribute.DbContextExternalSelectAttributeDefinitionBuilder<TDbItem>(
                    $"ce{forType.Id}_d{codeRel}_name",
                    a => $"{classificationInfoRel(a)}.ce{codeRel}_name",
                    baseRelationAlias)
                    .WithFromPartFunc(createPathExternalFilter)
                    .WithLabel($"{Language.Get("LANG_NAME")} [{codeRel}]")
                    .WithAttributeType(new Infrastructure.AttributeType(AttributeDataType.Text))
                    .WithVisibility(AttributeTypeVisibility.Expert)
                    .WithGroupLabel($"{forType.Name}")
                    .Build();

                attributes.Add(nameItem);
            }
            return attributes;
        }
    }
}
