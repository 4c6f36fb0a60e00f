/*
 * Loads article occurrences for a StandardRoom and defines their selectable attributes. It follows
 * the same load path as the room builder, but reads from the article_occurence function joined
 * only to article. It also defines a smaller attribute set whose values mostly come straight from
 * that function's columns.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    public class StandardRoomArticleOccurrenceBuilder : OccurrenceBuilder, IStandardRoomArticleOccurrenceBuilder, IDbAttributeManager
    {
        public StandardRoomArticleOccurrenceBuilder(ProjectBase project) : this(project, new SqlExecuter(ErrorHandling.UI))
        {
        }

        public StandardRoomArticleOccurrenceBuilder(ProjectBase project, Infrastructure.Data.ISqlExecuter executer) : base(project, executer)
        { }

        /// <summary>
        /// A blank StandardRoomArticleOccurrence is filled by the shared base overload and then
        /// cast back to the concrete type.
        /// </summary>
        public StandardRoomArticleOccurrence NewRoomArticleOccurrence(StandardRoom inRoom, int articleId, int quantity, int listId)
        {
            return (StandardRoomArticleOccurrence)this.NewRoomArticleOccurrence(CreateNewSubclassItem<StandardRoomArticleOccurrence>(), inRoom, articleId, quantity, listId);
        }

        /// <summary>
        /// The flags set the function mode and WHERE clause as in the room builder. The FROM clause
        /// here inner-joins article on article_id and has no occ_table or room aliases.
        /// </summary>
        public IList<StandardRoomArticleOccurrence> GetRoomArticleOccurrences(StandardRoom room, LoadOccurrencesFilter options, IEnumerable<DbAttributeDefinition> attribsToLoad = null, DbFilter filter = null)
        {
            string type = options.HasFlag(LoadOccurrencesFilter.HideSubArticles) ? "room-no-subarticle" : "room";
            var whereStatement = " WHERE occurrence.article_id IS NOT NULL";
            if (options.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled))
            {
                whereStatement += " AND article.to_be_drawn IS TRUE";
            }

            var loadPlans = new List<StandardRoomArticleOccurrence>();
            var stdRoomOcrnAttbs = GetAllAttributeDefinitions().ToList();
            // Requested definitions are matched by StringId against this builder's full list. A
            // request with no match becomes null and is passed through IgnoreNulls, and null
            // attribsToLoad selects the defaults.
            GetItemsHelper(loadPlans, attribsToLoad == null ? GetDefaultAttributeDefinitions() : attribsToLoad.Select(attb => stdRoomOcrnAttbs.FirstOrDefault(stdRoomOcrnAttb => attb.StringId == stdRoomOcrnAttb.StringId)).IgnoreNulls(),
                " FROM article_occurence(:type, :id) occurrence JOIN article article USING (article_id) ",
                whereStatement,
                filter,
                GetAttributeDefinition("article_id"),
                new Dictionary<string, object>() { { "type", type }, { "id", room.Id }, { "pid", Project.Number } });

            return loadPlans;
        }

        #region Attribute definitions

        /// <summary>
        /// Only identity attributes are added here: there are no sub-article, field or room
        /// definitions.
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            var attributes = base.BuildAttributes();
            string attributeGroup = Language.Language.GetLang("LANG_IDENTITY_DATA");

            // Builds an id from room, article and quantity, with missing parts shown as 0. For
            // example, room 12, no article and quantity 5 give "12_0_5".
            attributes.Add(new DbSelectAttributeDefinition(
                Language.Language.GetLang("LANG_OCCURRENCE_UNIQUE_ID"),
                "occurrence.room_id || '_' || COALESCE(occurrence.article_id, 0) || '_' || COALESCE(occurrence.quantity_id, 0)",
                "unique_quantity_id",
                new AttributeType(AttributeDataType.LongText))
            { AttributeGroup = attributeGroup });

            // Selects "to_tender IS TRUE", so a null to_tender reads as false.
            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_IN_PURCHASE"),
                "in_procurement",
                true,
                false,
                new AttributeType(AttributeDataType.Flag))
            { CustomSelectAttrib = "to_tender IS TRUE", AttributeGroup = attributeGroup });

            // Quantity, priority and comment are selected from columns with the same name as the
            // attribute.
            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_QUANTITY_GROSS"),
                OCCURRENCE_ATTRIBUTE_QUANTITY,
                false,
                false,
                new AttributeType(AttributeDataType.Decimal))
            { CustomSelectAttrib = OCCURRENCE_ATTRIBUTE_QUANTITY, AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_PRIORITY"),
                "priority",
                false,
                true,
                new AttributeType(AttributeDataType.LongText))
            { CustomSelectAttrib = "priority", AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_COMMENT"),
                OCCURRENCE_ATTRIBUTE_COMMENT,
                false,
                true,
                new AttributeType(AttributeDataType.LongText))
            { CustomSelectAttrib = OCCURRENCE_ATTRIBUTE_COMMENT, AttributeGroup = attributeGroup });

            // True when article_existing_equipment has at least one row with the occurrence's
            // quantity_id; it is loaded by default and has no group.
            attributes.Add(new DbSelectAttributeDefinition(
                Language.Language.GetLang("LANG_HAS_EXISTING_EQUIPMENT"),
                "((SELECT count(*) FROM article_existing_equipment ae WHERE ae.quantity_id=occurrence.quantity_id) > 0)",
                "has_existing",
                new AttributeType(AttributeStorageType.Calculated, AttributeDataType.Numeric))
            { IsDefaultIncludedInLoad = true });

            return attributes;
        }

        #endregion Attribute definitions
    }
}
