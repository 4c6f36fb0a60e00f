/*
 * Maps ClassificationEntry to the classification_entry table. Columns are bound to properties with
 * label constants and visibility, parent_id drives both the parent link and the child collection,
 * and a computed column counts direct children. Two further methods build context select
 * attributes as correlated subqueries, inserting the outer row's alias into the SQL.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;
using System.Linq.Expressions;

namespace Domain
{
    public class ClassificationEntryMapper : DbItemMapper<ClassificationEntry>
    {
        public ClassificationEntryMapper() : base("classification_entry")
        {
            SerialId("id").BindTo(x => x.Id);

            Value("code").BindTo(x => x.Code).WithLabelConstant("LANG_CODE");

            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");

            Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION").WithVisibility(AttributeTypeVisibility.Expert);

            Value("due_date").BindTo(x => x.DueDate).WithLabelConstant("LANG_CLASSIFICATION_DUE_DATE").WithVisibility(AttributeTypeVisibility.Expert);

            // parent_id is mapped three ways: as the child collection, as the Parent object, and
            // as ParentId, a plain value.
            HasMany(x => x.Subclassifications, "parent_id");

            BelongsTo<ClassificationEntry>("parent_id").BindTo(x => x.Parent);

            BelongsTo<ClassificationType>("type_id").BindTo(x => x.ClassificationType);

            Value("parent_id").BindTo(x => x.ParentId);

            // Counts direct children only, not the whole subtree.
            SelectAttribute(
                "no_subclassifications", alias => $"(select count(*) from classification_entry s2 where s2.parent_id = {alias}.id)"
                ).BindTo(x => x.SubclassificationCount);
        }

        /// <summary>
        /// Counts occurrences whose article is classified under the entry or a descendant. Only
        /// classification types flagged as type and system classifications, and not as status,
        /// count. The result is an integer named systems_count.
        /// </summary>
        public Infrastructure.ORM.Attribute.DbContextSelectAttributeDefinition GetSystemCount()
        {
            return new Infrastructure.ORM.Attribute.DbContextSelectAttributeDefinition(
            Language.Empty,
                 RelationName,
                  alias => $@"(
                    SELECT count(*)
                    FROM occurrence o JOIN article_table a USING (article_id) JOIN article_classification USING (article_id) JOIN classification_type ON (article_classification.classification_type_id=classification_type.id)
                    WHERE ({alias}.id=article_classification.classification_entry_id OR article_classification.classification_entry_id IN (SELECT child_id FROM classification_entry_tree_helper WHERE parent_id IN ({alias}.id)))
                    AND is_type_classification IS TRUE AND is_system_classification IS TRUE AND is_status IS FALSE --  and its a type system classification
                    )",
                 "systems_count",
                 new AttributeType(AttributeDataType.IntNumber)
                );
        }

        /// <summary>
        /// Same direct-child count as SubclassificationCount, exposed instead as the context
        /// attribute children_level_count.
        /// </summary>
        public Infrastructure.ORM.Attribute.DbContextSelectAttributeDefinition GetChildClassificationEntryCount()
        {
            return new Infrastructure.ORM.Attribute.DbContextSelectAttributeDefinition(
                Language.Empty,
                RelationName,
                alias => $"(select count(*) from classification_entry ce where ce.parent_id = {alias}.id)",
                "children_level_count",
                new AttributeType(AttributeDataType.IntNumber));
        }
    }
}
