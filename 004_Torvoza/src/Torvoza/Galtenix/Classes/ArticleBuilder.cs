/*
 * Defines how articles are described to the database layer. The constructor limits the function
 * structure join to its root entries. BuildAttributes builds the attribute list from fixed article
 * columns and from data read while it runs: responsibility and budget group option lists, the
 * named function structure levels, item classifications and sub-article categories from the
 * project cache, and specification fields. While it walks the structure levels it also composes
 * FromPart, the join that ties every level table to article. AfterNewCreated puts default values
 * on a freshly created article.
 */
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.Units;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Builder for Article items whose attribute set depends on the project's database content, so
    /// two projects can yield different columns from the same code.
    /// </summary>
    public class ArticleBuilder : DbItemBuilder<Article>
    {
        /// <summary>
        /// Attribute ids that other code can use to reach article values; each one equals the
        /// column or alias given to the same attribute in BuildAttributes.
        /// </summary>
        public const string AttributeId = "article_id";
        public const string AttributeName = "name";
        public const string AttributeArticleFunctionNumber = "article_func_no";
        public const string RevitFamilyFile = "revitfamilyfile";
        public const string Responsibility = "responsibility";
        public const string ParentAndChildrenIds = "parent_children_ids";
        public const string Permission = "article_permission";
        public const string BimId = "bim_id";
        public ArticleBuilder(ProjectBase project)
          : base(project)
        {
            // article_level_0 is the alias of the first structure level in FromPart, so only
            // articles reached from a top-level structure entry, one with no parent, are returned.
            this.WherePart = " WHERE article_level_0.parent IS NULL";
        }
        /// <summary>
        /// Returns the attributes in a fixed order. A failed lookup query returns the list built so
        /// far and skips every later step, including the assignment of FromPart.
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            string lang1 = Language.Language.GetLang("LANG_IDENTITY");
            List<DbAttributeDefinition> attributeDefinitionList = new List<DbAttributeDefinition>();
            // The serial id is flagged as returning, so the database reports the value it
            // generated.
            DbAttributeDefinition attributeDefinition1 = new DbSerialAttributeDefinition("article_id",  "article",  "article_id");
            attributeDefinition1.IsReturningAttribute = true;
            ((AttributeDefinition)attributeDefinition1).AttributeGroup = lang1;
            attributeDefinitionList.Add(attributeDefinition1);
            DbAttributeDefinition attributeDefinition2 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NAME"), "article", "name", false, false, new AttributeType(AttributeDataType.String));
            ((AttributeDefinition)attributeDefinition2).AttributeGroup = lang1;
            attributeDefinitionList.Add(attributeDefinition2);
            DbValueAttributeDefinition attributeDefinition3 = new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NO"), "article", "article_func_no", true, false, new AttributeType(AttributeDataType.String));
            attributeDefinition3.IsReturningAttribute = true;
            ((AttributeDefinition)attributeDefinition3).AttributeGroup = lang1;
            // The function number's string id becomes the ordering attribute, so article lists
            // sort by number.
            string stringId = ((AttributeDefinition)attributeDefinition3).StringId;
            this.OrderByAttributeId = stringId;
            attributeDefinitionList.Add(attributeDefinition3);
            string lang2 = "Identity data";
            attributeDefinitionList.Add(new DbValueAttributeDefinition("ASE", "article", "bip", true, false, new AttributeType(AttributeDataType.Boolean), (object)lang2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition("BIM ID", "article", "bim_id", false, true, new AttributeType(AttributeDataType.String), (object)lang2)
            {
                IsDefaultIncludedInLoad = true
            });
            attributeDefinitionList.Add(new DbValueAttributeDefinition("Budget price", "article", "price", false, false, new AttributeType(AttributeDataType.Double), (object)lang2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition("Budget price date", "article", "price_date", true, false, new AttributeType(AttributeDataType.String), (object)lang2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition("Reference", "article", "price_reference", false, false, new AttributeType(AttributeDataType.String), (object)lang2));
            // Computed column, not stored: number and name joined by one space, e.g. number "A12"
            // and name "Door" give "A12 Door".
            attributeDefinitionList.Add(new DbSelectAttributeDefinition("Number and Name", "article.article_func_no ||' '||article.name", "number_name", new AttributeType(AttributeDataType.String))
            {
                IsDefaultIncludedInLoad = true,
                AttributeGroup = lang2
            });
            CSQLQuery csqlQuery1 = CSQLQuery.ExecuteQuery("SELECT responsibility FROM article_responsibility ORDER BY responsibility", (Dictionary<string, object>)null, ExecuteMethod.ToTable, ErrorHandling.UI);
            if (!csqlQuery1.Success)
                return attributeDefinitionList;
            // A null first entry gives the option list a blank choice, so an article can have no
            // responsibility; the same holds for budget groups below.
            List<string> stringList1 = new List<string>()
      {
        null
      };
            while (!csqlQuery1.EOF)
            {
                stringList1.Add(csqlQuery1.FieldGetStringByName("responsibility"));
                csqlQuery1.Skip(1);
            }
            attributeDefinitionList.Add(new DbOptionsValueAttributeDefinition(Language.Language.GetLang("LANG_RESPONSIBILITY"), "article", "responsibility", false, true, new AttributeType(AttributeDataType.String), (object)lang2, (IEnumerable<string>)stringList1));
            CSQLQuery csqlQuery2 = CSQLQuery.ExecuteQuery("SELECT no FROM budget_group ORDER BY no", (Dictionary<string, object>)null, ExecuteMethod.ToTable, ErrorHandling.UI);
            if (!csqlQuery2.Success)
                return attributeDefinitionList;
            List<string> stringList2 = new List<string>()
      {
        null
      };
            while (!csqlQuery2.EOF)
            {
                stringList2.Add(csqlQuery2.FieldGetStringByName("no"));
                csqlQuery2.Skip(1);
            }
            attributeDefinitionList.Add(new DbOptionsValueAttributeDefinition(Language.Language.GetLang("LANG_BUDGETGROUP"), "article", "budget_group", false, true, new AttributeType(AttributeDataType.String), (object)lang2, (IEnumerable<string>)stringList2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_NOTE"), "article", "spesification_note", false, false, new AttributeType(AttributeDataType.String), (object)lang2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_TO_BE_MODELLED"), "article", "to_be_drawn", false, false, new AttributeType(AttributeDataType.Boolean), (object)lang2));
            attributeDefinitionList.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_PERMISSION"), "article", "article_permission", true, false, new AttributeType(AttributeDataType.Int), (object)lang2)
            {
                IsReturningAttribute = true,
                IsDefaultIncludedInLoad = true
            });
            attributeDefinitionList.Add(new DbValueAttributeDefinition(Language.Language.GetLang("LANG_LEVELID"), "article", "level_id", true, false, new AttributeType(AttributeDataType.Int)));
            string lang3 = Language.Language.GetLang("LANG_SwitchGroupView");
            // Each row is one named structure level, read in "no" order, and the row's position in
            // that order becomes its level index.
            CSQLQuery csqlQuery3 = CSQLQuery.ExecuteQuery("SELECT name FROM article_func_structure_name ORDER BY no", (Dictionary<string, object>)null, ExecuteMethod.ToTable, ErrorHandling.UI);
            if (!csqlQuery3.Success)
                return attributeDefinitionList;
            string str1 = string.Empty;
            string str2 = string.Empty;
            int num = 0;
            // num counts levels and picks the alias; after the loop it holds the number of levels
            // found.
            foreach (DataRow row in csqlQuery3)
            {
                string str3 = "article_level_{0}".FormatWith((object)num);
                // Display text per level is the level's number and name, e.g. "2 - Walls" for no 2
                // and name Walls.
                string str4 = "{0}.no||' - '||{0}.name".FormatWith((object)str3);
                DbSelectAttributeDefinition attributeDefinition4 = new DbSelectAttributeDefinition(DBUtil.ToString(row["name"]), str4, str3, new AttributeType(AttributeDataType.String))
                {
                    IsDefaultIncludedInLoad = true
                };
                if (num == 0)
                {
                    // The first level opens the FROM chain under the alias article_level_0, the
                    // alias that the constructor's WHERE clause filters on.
                    str2 = "article_func_structure {0}".FormatWith((object)str3);
                    str1 = "article.level_id={0}.level_id".FormatWith((object)str3);
                }
                else
                {
                    string str5 = "article_level_{0}".FormatWith((object)(num - 1));
                    // Each further level is left joined as a child of the level before it. With
                    // two levels the chain reads "article_func_structure article_level_0 LEFT JOIN
                    // article_func_structure article_level_1 ON
                    // (article_level_0.level_id=article_level_1.parent)", and the article
                    // condition becomes "article.level_id=article_level_0.level_id OR
                    // article.level_id=article_level_1.level_id".
                    str2 = str2 + " LEFT JOIN article_func_structure {0} ON ({1}.level_id={0}.parent) ".FormatWith((object)str3, (object)str5);
                    str1 = str1 + " OR article.level_id={0}.level_id".FormatWith((object)str3);
                }
                ((AttributeDefinition)attributeDefinition4).AttributeGroup = lang3;
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
                ++num;
            }
            string lang4 = Language.Language.GetLang("LANG_CLASSIFICATIONS");
            // Only classification types marked as item classifications get columns; the list comes
            // from the project cache, not from a query.
            List<ClassificationType> list = ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where<ClassificationType>((Func<ClassificationType, bool>)(x => x.IsItemClassification)).ToList<ClassificationType>();
            foreach (ClassificationType classificationType in list)
            {
                ClassificationType ct = classificationType;
                // Two correlated subselects per type return the code and the name of the entry the
                // article has for that type id.
                DbSelectAttributeDefinition attributeDefinition4 = new DbSelectAttributeDefinition(string.Format("{0} - {1}", (object)ct.Name, (object)Language.Language.GetLang("LANG_CODE")), "(SELECT code FROM article_classification ac JOIN classification_entry ce ON (ce.type_id=ac.classification_type_id AND ce.id=ac.classification_entry_id) WHERE ac.classification_type_id={0} AND article_id=article.article_id)".FormatWith((object)ct.Id), "article_classification_{0}_classification_entry_id_code".FormatWith((object)ct.Id), new AttributeType(AttributeDataType.String))
                {
                    AttributeGroup = lang4
                };
                DbSelectAttributeDefinition attributeDefinition5 = new DbSelectAttributeDefinition(string.Format("{0} - {1}", (object)ct.Name, (object)Language.Language.GetLang("LANG_NAME")), "(SELECT name FROM article_classification ac JOIN classification_entry ce ON (ce.type_id=ac.classification_type_id AND ce.id=ac.classification_entry_id) WHERE ac.classification_type_id={0} AND article_id=article.article_id)".FormatWith((object)ct.Id), "article_classification_{0}_classification_entry_id_name".FormatWith((object)ct.Id), new AttributeType(AttributeDataType.String))
                {
                    AttributeGroup = lang4
                };
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition5);
                // Number-giving types that are not system classifications also expose
                // article.classification_number as a stored, editable value.
                if (ct.IsNumberGiving && !ct.IsSystemClassification)
                {
                    DbValueAttributeDefinition attributeDefinition6 = new DbValueAttributeDefinition(string.Format("{0} - {1}", (object)ct.Name, (object)Language.Language.GetLang("LANG_NUMBER")), "article", "classification_number", true, false, new AttributeType(AttributeDataType.String));
                    ((AttributeDefinition)attributeDefinition6).AttributeGroup = lang4;
                    attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition6);
                }
            }
            string lang5 = Language.Language.GetLang("LANG_SUB_PROPERTIES");
            foreach (SubArticleCategory subArticleCategory in ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>())
            {
                // Shared FROM and WHERE text for the three sub-article columns of one category;
                // the type id is written into the SQL text.
                string subQuery = "FROM article_subs subs JOIN article sub_a ON (subs.sub_id=sub_a.article_id) WHERE subs.parent_id=article.article_id AND subs.category_id={0}".FormatWith((object)subArticleCategory.Id);
                // string_agg joins the matching sub-articles' numbers with ", ", e.g. "A1, A2".
                DbSelectAttributeDefinition attributeDefinition4 = new DbSelectAttributeDefinition(string.Format("{0} - {1}", (object)subArticleCategory.Name, (object)Language.Language.GetLang("LANG_ARTICLE_NO")), string.Format("(SELECT string_agg(sub_a.article_func_no,', ') {0})", (object)subQuery), "article_sub_article_{0}_sub_id_article_func_no".FormatWith((object)subArticleCategory.Id), new AttributeType(AttributeDataType.String))
                {
                    AttributeGroup = lang5
                };
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
                attributeDefinition4 = new DbSelectAttributeDefinition(string.Format("{0} - {1}", (object)subArticleCategory.Name, (object)Language.Language.GetLang("LANG_NAME")), string.Format("(SELECT string_agg(sub_a.name,', ') {0})", (object)subQuery), "article_sub_article_{0}_sub_id_name".FormatWith((object)subArticleCategory.Id), new AttributeType(AttributeDataType.String))
                {
                    AttributeGroup = lang5
                };
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
                attributeDefinition4 = new DbSelectAttributeDefinition(string.Format("{0} - {1}", (object)subArticleCategory.Name, (object)Language.Language.GetLang("LANG_BIM_ID")), string.Format("(SELECT string_agg(sub_a.bim_id,', ') {0})", (object)subQuery), "article_sub_article_{0}_sub_id_bim_id".FormatWith((object)subArticleCategory.Id), new AttributeType(AttributeDataType.String))
                {
                    AttributeGroup = lang5
                };
                attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
            }
            // Id of one attached file whose document type is rfa or rvt, or null if there is none.
            DbSelectAttributeDefinition attributeDefinition7 = new DbSelectAttributeDefinition(ArticleBuilder.RevitFamilyFile, "(SELECT fileid FROM article_file JOIN article_file_map USING (fileid) WHERE article_id=article.article_id AND document_type IN('rfa', 'rvt') LIMIT 1)", ArticleBuilder.RevitFamilyFile, new AttributeType(AttributeDataType.Int));
            attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition7);
            // Integer array that holds the ids of the article's parents, followed by the ids of
            // its children.
            attributeDefinitionList.Add((DbAttributeDefinition)new DbSelectAttributeDefinition(ArticleBuilder.ParentAndChildrenIds, "array(SELECT parent_id FROM article_children WHERE child_id=article.article_id UNION ALL SELECT child_id FROM article_children WHERE parent_id=article.article_id)", ArticleBuilder.ParentAndChildrenIds, new AttributeType(AttributeStorageType.Array, AttributeDataType.Int)));
            // With no structure level there is no join to reach article, so building stops with an
            // exception.
            if (num > 0)
                this.FromPart = " FROM {0} JOIN article ON ({1})".FormatWith((object)str2, (object)str1);
            else
                throw new GaltenixException("Item list is not set up. Please define at least one Item Group");
            // Unlike the earlier lookups, this one is read through a data reader, which the using
            // block disposes.
            CSQLQuery csqlQuery4 = CSQLQuery.ExecuteQuery("SELECT *, article_flag.name as flag_name, article_flag.name || ' - ' || get_article_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS field_name FROM article_field JOIN article_flag USING (flag_no) LEFT JOIN article_group_element USING (flag_no, group_no, group_element_no) WHERE is_gui IS FALSE AND type != 'B' AND element_type = 'T' ORDER BY flag_no, field_name", ExecuteMethod.ToReader);
            if (!csqlQuery4.Success)
                return attributeDefinitionList;
            using (var reader = csqlQuery4.Reader)
            {
                while (reader.Read())
                {
                    // Group name per specification flag, e.g. "Specification - Doors"; this reuses
                    // the variable that held the sub-properties group text.
                    lang5 = "Specification - {0}".FormatWith(reader["flag_name"]);
                    UnitTypes unitType = UnitTypes.None;
                    // data_type becomes a unit only if it matches a defined UnitTypes value; any
                    // other number, e.g. one outside the enum, leaves None.
                    int num1 = DBUtil.ToInt(reader["data_type"]);
                    if (Enum.IsDefined(typeof(UnitTypes), (object)num1))
                        unitType = (UnitTypes)num1;
                    // The direct string casts expect type, flag_no, group_no, group_element_no and
                    // field_no to come back as non-null text; a database null would throw here.
                    ArticleSpecificationAttributeDefinition attributeDefinition4 = new ArticleSpecificationAttributeDefinition(reader["field_name"].ToString(), (string)reader["type"], (string)reader["flag_no"], (string)reader["group_no"], (string)reader["group_element_no"], (string)reader["field_no"], reader["data_enum"], reader["gui_num"], false, unitType);
                    attributeDefinition4.GuiChar = reader["gui_char"].ToString();
                    ((AttributeDefinition)attributeDefinition4).AttributeGroup = lang5;
                    attributeDefinitionList.Add((DbAttributeDefinition)attributeDefinition4);
                }
            }
            return attributeDefinitionList;
        }
        /// <summary>
        /// Defaults for a new article: to_be_drawn is set to true and article_permission is loaded
        /// as 1.
        /// </summary>
        protected override void AfterNewCreated(Article onItem)
        {
            onItem.SetValue("to_be_drawn", (object)true);
            onItem.LoadValue("article_permission", (object)1);
        }
    }
}
