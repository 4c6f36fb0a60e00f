/*
 * Loads article occurrences for a Room from the database and defines the attributes that can be
 * selected for them. GetRoomArticleOccurrences builds a FROM clause over the purchase_occurrence
 * set-returning function. It adds a WHERE clause from the filter flags, chooses attribute
 * definitions, and hands all of it to the inherited GetItemsHelper. BuildAttributes extends the
 * base list with identity columns, per sub-article category aggregates, field definitions read
 * from the article_field tables, and room columns. Many of those SQL expressions name the aliases
 * occurrence, occ_table, article and room, so they only work inside that FROM clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes
{
    public class RoomArticleOccurrenceBuilder : OccurrenceBuilder
    {
        /// <summary>
        /// The default SqlExecuter reports errors through ErrorHandling.UI; the second constructor
        /// lets a caller supply its own ISqlExecuter, for example in tests.
        /// </summary>
        public RoomArticleOccurrenceBuilder(ProjectBase project) : this(project, new SqlExecuter(ErrorHandling.UI))
        {
        }

        public RoomArticleOccurrenceBuilder(ProjectBase project, Infrastructure.Data.ISqlExecuter sqlExecuter) : base(project, sqlExecuter)
        {
        }

        /// <summary>
        /// Starts from a blank UniqueRoomArticleOccurrence so that the shared base overload fills
        /// it for the given room, article, quantity and list, then casts the result back to the
        /// concrete type.
        /// </summary>
        public UniqueRoomArticleOccurrence NewRoomArticleOccurrence(Item.Room inRoom, int articleId, int quantity, int listId)
        {
            return (UniqueRoomArticleOccurrence)this.NewRoomArticleOccurrence(CreateNewSubclassItem<UniqueRoomArticleOccurrence>(), inRoom, articleId, quantity, listId);
        }

        /// <summary>
        /// The options flags choose both the function mode and the WHERE clause. The FROM clause
        /// joins occurrence as occ_table and LEFT JOINs article and room, which the attribute SQL
        /// built in BuildAttributes relies on.
        /// </summary>
        public IList<UniqueRoomArticleOccurrence> GetRoomArticleOccurrences(Item.Room room, LoadOccurrencesFilter options, IEnumerable<DbAttributeDefinition> attribsToLoad = null, DbFilter filter = null)
        {
            // With HideSubArticles set, the function is called with "room-no-subarticle";
            // otherwise it is called with "room". The other flag does not affect this value.
            string type = options.HasFlag(LoadOccurrencesFilter.HideSubArticles) ? "room-no-subarticle" : "room";
            // Rows without an article are always excluded. With both flags set, the clause becomes
            // " WHERE occurrence.article_id IS NOT NULL AND article.to_be_drawn IS TRUE".
            var whereStatement = " WHERE occurrence.article_id IS NOT NULL";
            if (options.HasFlag(LoadOccurrencesFilter.HideNotToBeModeled))
            {
                whereStatement += " AND article.to_be_drawn IS TRUE";
            }

            var loadPlans = new List<UniqueRoomArticleOccurrence>();
            // The full list is materialised once so each requested definition is looked up by
            // StringId against it, not rebuilt per lookup.
            var roomOcrnAttbs = GetAllAttributeDefinitions().ToList();
            // Null attribsToLoad means the default set. Otherwise each requested definition is
            // swapped for this builder's definition with the same StringId: FirstOrDefault takes
            // the first match, and a request with no match becomes null and goes through
            // IgnoreNulls. Room.Id and Project.Number are bound to :id and :pid.
            GetItemsHelper(loadPlans, attribsToLoad == null ? GetDefaultAttributeDefinitions() : attribsToLoad.Select(attb => roomOcrnAttbs.FirstOrDefault(roomOcrnAttb => attb.StringId == roomOcrnAttb.StringId)).IgnoreNulls(),
                " FROM purchase_occurrence(:type, :id, :pid) occurrence JOIN occurrence occ_table ON (occurrence.id=occ_table.occurrence_id) LEFT JOIN article article ON (occurrence.article_id=article.article_id) LEFT JOIN room room ON (occurrence.room_id=room.id) ",
                whereStatement,
                filter,
                GetAttributeDefinition("article_id"),
                new Dictionary<string, object>() { { "type", type }, { "id", room.Id }, { "pid", Project.Number } });

            // The list is only filled by GetItemsHelper, so it is returned empty if nothing was
            // loaded.
            return loadPlans;
        }

        #region Attribute definitions

        /// <summary>
        /// Appends to the base definitions. The attributeGroup variable is reassigned between
        /// sections, so each definition takes the group current when it is created.
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            var attributes = base.BuildAttributes();
            string attributeGroup = Language.Language.GetLang("LANG_IDENTITY_DATA");

            // Exposes occurrence.id under the column name unique_quantity_id, and it is loaded by
            // default.
            attributes.Add(new DbSelectAttributeDefinition(
                Language.Language.GetLang("LANG_OCCURRENCE_ID"),
                "occurrence.id",
                "unique_quantity_id",
                new AttributeType(AttributeDataType.LongText))
            { IsDefaultIncludedInLoad = true, AttributeGroup = attributeGroup });

            // Correlated subquery that reads the classification number from the occurrence table
            // row whose occurrence_id equals the function row's id.
            attributes.Add(new DbSelectAttributeDefinition(
                Language.Language.GetLang("LANG_NO"),
                "(SELECT occ.classification_number FROM occurrence occ WHERE occ.occurrence_id = occurrence.id)",
                "classification_number",
                new AttributeType(AttributeDataType.LongText))
            { IsDefaultIncludedInLoad = true, AttributeGroup = attributeGroup });

            // The value is read from the in_procurement column of the purchase_occurrence row
            // instead of a column named after the attribute.
            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_IN_PURCHASE"),
                "in_procurement",
                true,
                false,
                new AttributeType(AttributeDataType.Flag))
            { CustomSelectAttrib = "occurrence.in_procurement", AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_QUANTITY_GROSS"),
                OCCURRENCE_ATTRIBUTE_QUANTITY,
                false,
                false,
                new AttributeType(AttributeDataType.Decimal))
            { CustomSelectAttrib = "occurrence.gross_quantity", AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_PRIORITY"),
                "priority",
                false,
                true,
                new AttributeType(AttributeDataType.LongText))
            { CustomSelectAttrib = "occurrence.planned_priority", AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_EXSITING_QUANTITY_LONG"),
                "existing_quantity",
                false,
                false,
                new AttributeType(AttributeDataType.Decimal))
            { CustomSelectAttrib = "occurrence.existing_quantity", IsDefaultIncludedInLoad = true, AttributeGroup = attributeGroup });

            // MultiSelect storage with Numeric data, selected from
            // occurrence.real_existing_quantity and loaded by default.
            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_REAL_EXISTING_QUANTITY"),
                "real_existing_quantity",
                true,
                false,
                new AttributeType(AttributeStorageType.MultiSelect, AttributeDataType.Numeric))
                {
                    CustomSelectAttrib = "occurrence.real_existing_quantity",
                    IsDefaultIncludedInLoad = true,
                    AttributeGroup = attributeGroup
                });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_NUMBER_OF_SUBARTICLES"),
                "planned_no_subarticle",
                true,
                false,
                new AttributeType(AttributeStorageType.MultiSelect, AttributeDataType.Numeric))
                {
                    CustomSelectAttrib = "occurrence.planned_no_subarticle",
                    IsDefaultIncludedInLoad = true,
                    AttributeGroup = attributeGroup
                });

            attributes.Add(new DbValueAttributeDefinition(
                Language.Language.GetLang("LANG_COMMENT"),
                OCCURRENCE_ATTRIBUTE_COMMENT,
                false,
                true,
                new AttributeType(AttributeDataType.LongText))
            { CustomSelectAttrib = "occurrence.planned_comment", AttributeGroup = attributeGroup });

            // True when at least one article_existing_equipment row shares the occurrence's
            // quantity_id. For example, three rows give true and none give false. No
            // AttributeGroup is set here, unlike the identity definitions above.
            attributes.Add(new DbSelectAttributeDefinition(
                Language.Language.GetLang("LANG_HAS_EXISTING_EQUIPMENT"),
                "((SELECT count(*) FROM article_existing_equipment ae WHERE ae.quantity_id=occurrence.quantity_id) > 0)",
                "has_existing",
                new AttributeType(AttributeStorageType.Calculated, AttributeDataType.Numeric))
            { IsDefaultIncludedInLoad = true });

            attributeGroup = Language.Language.GetLang("LANG_SUB_PROPERTIES_OCCURRENCE");
            // Categories come from ProjectBase.CurrentInstance's cache, not from this builder's
            // Project, and each one adds four definitions.
            foreach (var category in ProjectBase.CurrentInstance.Cache.Items<Domain.SubArticleCategory>())
            {
                // The filter correlates on occ_table.occurrence_id, so these subqueries need the
                // occ_table alias from GetRoomArticleOccurrences. Sub-occurrences are linked
                // through occurrence_subs.parent and limited to the current category.
                var fromStatement = $"FROM occurrence sub_occ JOIN occurrence_subs subs ON (subs.id=sub_occ.occurrence_id) JOIN article sub_a ON (sub_occ.article_id=sub_a.article_id) WHERE subs.parent=occ_table.occurrence_id AND sub_occ.article_sub_category_id={category.Id}";

                // string_agg joins the values of all matching sub-articles with ", ". For a
                // category with Id 7, the column name is
                // article_sub_article_7_sub_id_article_func_no, which keeps columns distinct
                // across categories.
                var definition = new DbSelectAttributeDefinition(
                              $"{category.Name} - {Language.Language.GetLang("LANG_ARTICLE")}: {Language.Language.GetLang("LANG_ARTICLE_NO")}",
                              $"(SELECT string_agg(sub_a.article_func_no,', ') {fromStatement})",
                              $"article_sub_article_{category.Id}_sub_id_article_func_no",
                              new AttributeType(AttributeDataType.LongText))
                { AttributeGroup = attributeGroup };
                attributes.Add(definition);

                definition = new DbSelectAttributeDefinition(
                              $"{category.Name} - {Language.Language.GetLang("LANG_ARTICLE")}: {Language.Language.GetLang("LANG_NAME")}",
                              $"(SELECT string_agg(sub_a.name,', ') {fromStatement})",
                              $"article_sub_article_{category.Id}_sub_id_name",
                              new AttributeType(AttributeDataType.LongText))
                { AttributeGroup = attributeGroup };
                attributes.Add(definition);

                definition = new DbSelectAttributeDefinition(
                              $"{category.Name} - {Language.Language.GetLang("LANG_ARTICLE")}: {Language.Language.GetLang("LANG_BIM_ID")}",
                              $"(SELECT string_agg(sub_a.bim_id,', ') {fromStatement})",
                              $"article_sub_article_{category.Id}_sub_id_bim_id",
                              new AttributeType(AttributeDataType.LongText))
                { AttributeGroup = attributeGroup };
                attributes.Add(definition);

                // Aggregates the sub-occurrences' own classification numbers rather than a value
                // from the sub-article.
                definition = new DbSelectAttributeDefinition(
                              $"{category.Name} - {Language.Language.GetLang("LANG_NUMBER")}",
                              $"(SELECT string_agg(sub_occ.classification_number,', ') {fromStatement})",
                              $"article_sub_article_{category.Id}_sub_occ_classification_number",
                              new AttributeType(AttributeDataType.LongText))
                { AttributeGroup = attributeGroup };
                attributes.Add(definition);
            }

            // Reads non-GUI fields that are not of type 'B' and have element_type 'I'. These
            // become per-occurrence instance data attributes, grouped under their flag name.
            var textAttributesSelectQuery = @"SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'I' ORDER BY flag_no, field_name";
            // If the query fails, this section adds no attributes and the method carries on.
            var textAttributesSelectResult = CSQLQuery.ExecuteQuery(textAttributesSelectQuery, null, ExecuteMethod.ToTable, ErrorHandling.UI);
            if (textAttributesSelectResult.Success)
            {
                foreach (DataRow row in textAttributesSelectResult)
                {
                    var dataUnit = Infrastructure.Units.UnitTypes.NONE;
                    int dataType = Infrastructure.Data.DBUtil.ToInt(row["data_type"]);
                    // data_type becomes a unit only when it matches a defined UnitTypes value; any
                    // other number leaves NONE.
                    if (Enum.IsDefined(typeof(Infrastructure.Units.UnitTypes), dataType))
                    {
                        dataUnit = (Infrastructure.Units.UnitTypes)dataType;
                    }

                    var flagName = Infrastructure.Data.DBUtil.ToString(row["flag_name"]);
                    // The direct string casts need type, flag_no, group_no, group_element_no and
                    // field_no to hold strings in every row.
                    var occurrenceAttribute = new OccurrenceInstanceDataAttributeDefinition(row["field_name"].ToString(), (string)row["type"],
                        (string)row["flag_no"], (string)row["group_no"], (string)row["group_element_no"], (string)row["field_no"], row["data_enum"], row["gui_num"], dataUnit)
                    {
                        GuiChar = row["gui_char"].ToString(),
                        AttributeGroup = flagName,
                    };

                    attributes.Add(occurrenceAttribute);
                }
            }

            // Same selection but for element_type 'T', run through Project.Connection. These rows
            // become article specification attributes rather than occurrence instance data.
            textAttributesSelectQuery = @"SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'T' ORDER BY flag_no, field_name";
            textAttributesSelectResult = CSQLQuery.ExecuteQuery(Project.Connection, textAttributesSelectQuery);
            if (textAttributesSelectResult.Success)
            {
                foreach (DataRow row in textAttributesSelectResult)
                {
                    var dataUnit = Infrastructure.Units.UnitTypes.NONE;
                    var dataType = Infrastructure.Data.DBUtil.ToInt(row["data_type"]);
                    if (Enum.IsDefined(typeof(Infrastructure.Units.UnitTypes), dataType))
                    {
                        dataUnit = (Infrastructure.Units.UnitTypes)dataType;
                    }

                    var flagName = Infrastructure.Data.DBUtil.ToString(row["flag_name"]);
                    // Unlike the instance data definitions, this constructor also receives true
                    // before the unit.
                    ArticleSpecificationAttributeDefinition articleSpecificationAttribute = new ArticleSpecificationAttributeDefinition(row["field_name"].ToString(), (string)row["type"],
                        (string)row["flag_no"], (string)row["group_no"], (string)row["group_element_no"], (string)row["field_no"], row["data_enum"], row["gui_num"], true, dataUnit)
                    {
                        GuiChar = row["gui_char"].ToString(),
                        AttributeGroup = flagName
                    };

                    attributes.Add(articleSpecificationAttribute);
                }
            }

            // The remaining definitions read the room table, which is LEFT JOINed on
            // occurrence.room_id in GetRoomArticleOccurrences.
            attributeGroup = Language.Language.GetLang("LANG_ROOM");
            // This overload takes an explicit string id first, prefixed room_id_, followed by the
            // label, the table and the column.
            attributes.Add(new DbValueAttributeDefinition(
                "room_id_room_func_no",
                Language.Language.GetLang("LANG_ROOM_FUNC_NO"),
                "room",
                "room_func_no",
                true,
                false,
                new AttributeType(AttributeDataType.LongText))
            { AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                "room_id_arcitect_no",
                Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"),
                "room",
                "arcitect_no",
                true,
                true,
                new AttributeType(AttributeDataType.LongText))
            { AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                "room_id_name",
                Language.Language.GetLang("LANG_ROOMNAME"),
                "room",
                "name",
                true,
                true,
                new AttributeType(AttributeDataType.LongText))
            { AttributeGroup = attributeGroup });

            attributes.Add(new DbValueAttributeDefinition(
                "room_id_user_room_no",
                Language.Language.GetLang("LANG_USERROOMNO"),
                "room",
                "user_room_no",
                true,
                true,
                new AttributeType(AttributeDataType.LongText))
            { AttributeGroup = attributeGroup });

            // The returned list keeps insertion order: base definitions first, then identity,
            // sub-article, field and room definitions.
            return attributes;
        }

        #endregion Attribute definitions
    }
}
