/*
 * Defines a dynamic article attribute whose values live in rows of article_room_quantity_data,
 * picked out by four numbers: flag, group, group element and field. The constructor passes the
 * base class an id built from those numbers, plus the table name, and sets a join clause that
 * binds the data row to the current occurrence's room, article and quantity.
 * GetKeyAttributeDefinitions describes the same seven columns the join filters on, so the two must
 * stay in step when either is changed.
 */
using System.Collections.Generic;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// An attribute definition whose SQL source is a single article_room_quantity_data row per
    /// occurrence.
    /// </summary>
    public class OccurrenceInstanceDataAttributeDefinition : DbDynamicAttributeDefinition
    {
        /// <summary>
        /// The four numbers are concatenated without separators into the id; for example flagNo
        /// "1", groupNo "2", groupElementNo "3" and fieldNo "4" give "dyn_article_1234".
        /// </summary>
        public OccurrenceInstanceDataAttributeDefinition(string name,
            string fieldValueType,
            string flagNo,
            string groupNo,
            string groupElementNo,
            string fieldNo,
            object dataEnum,
            object guiNum,
            UnitTypes unitType)
            : base(name,
                fieldValueType,
                flagNo,
                groupNo,
                groupElementNo,
                fieldNo,
                string.Format("dyn_article_{0}{1}{2}{3}", flagNo, groupNo, groupElementNo, fieldNo), dataEnum, guiNum, "article_room_quantity_data", false, unitType)
        {
            // StringId serves as both the table alias and the bind-parameter prefix, so several
            // such attributes in one query get separate aliases and parameters such as
            // :dyn_article_1234_flag_no. The last three conditions need the query to contain a
            // source aliased "occurrence" with room_id, article_id and quantity_id columns.
            FromPart = string.Format("article_room_quantity_data {0} ON ({0}.flag_no=:{0}_flag_no AND {0}.group_no=:{0}_group_no AND {0}.group_element_no=:{0}_group_element_no AND {0}.field_no=:{0}_field_no AND {0}.room_id=occurrence.room_id AND {0}.article_id=occurrence.article_id AND {0}.quantity_id=occurrence.quantity_id)", StringId);
        }

        /// <summary>
        /// A new list is built on each call. The three key definitions map the row's own id
        /// columns; the four static-value definitions carry this attribute's FlagNo, GroupNo,
        /// GroupElementNo and FieldNo as fixed values under the same column names the join binds.
        /// </summary>
        public override List<DbAttributeDefinition> GetKeyAttributeDefinitions()
        {
            return new List<DbAttributeDefinition>
            {
                new DbAttributeKeyDefinition(
                    "quantity_id",
                    true,
                    false,
                    "quantity_id",
                    new AttributeType(
                        AttributeDataType.Integer)),
                new DbAttributeKeyDefinition(
                    "article_id",
                    true,
                    false,
                    "article_id",
                    new AttributeType(
                        AttributeDataType.Integer)),
                new DbAttributeKeyDefinition(
                    "room_id",
                    true,
                    false,
                    "room_id",
                    new AttributeType(
                        AttributeDataType.Integer)),
                new DbAttributeStaticValueDefinition(
                    "flag_no",
                    true,
                    false,
                    FlagNo,
                    new AttributeType(
                        default(AttributeStorageType),
                        AttributeDataType.Integer)),
                new DbAttributeStaticValueDefinition(
                    "group_no",
                    true,
                    false,
                    GroupNo,
                    new AttributeType(
                        default(AttributeStorageType),
                        AttributeDataType.Integer)),
                new DbAttributeStaticValueDefinition(
                    "group_element_no",
                    true,
                    false,
                    GroupElementNo,
                    new AttributeType(
                        default(AttributeStorageType),
                        AttributeDataType.Integer)),
                new DbAttributeStaticValueDefinition(
                    "field_no",
                    true,
                    false,
                    FieldNo,
                    new AttributeType(
                        default(AttributeStorageType),
                        AttributeDataType.Integer)),
            };
        }
    }
}
