/*
 * Exports a project's existing equipment records to Excel, building on the shared dynamic-data
 * exporter. The constructor sets the base fields: the table and join text, the flat-table SQL
 * functions, the titles and the sort keys. BuildItemExportAttributes lists the exported columns
 * and also stores the FROM and join text. BuildItemTableQuery then joins the column SQL from
 * BuildItemDataQuery with that stored FROM text into one CREATE TEMP TABLE statement and its
 * parameter list. In this class only BuildItemExportAttributes assigns the FROM text, so it has to
 * run before BuildItemTableQuery.
 */
using System;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Languages;

namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
    public class ExistingArticleExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// Columns selected by default. An entry is the attribute's SQL expression when the
        /// attribute has no alias, and its alias otherwise (article_func_no, planned_article_name,
        /// different_spec_data). The attributes a.id and room_number are defined in
        /// BuildItemExportAttributes but are not listed here.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { 
            "a.article_name",
            "a.registration_no",
            "a.article_model",
            "a.manufacture",
            "a.article_code",
            "article_func_no",
            "planned_article_name",
            "planned_article_price",
            "a.current_building",
            "a.current_level_1",
            "a.current_level_2",
            "a.current_room",
            "room_func_no",
            "room_name",
            "a.status",
            "a.different_spec_comment",
            "a.comment",
            "a.price",
            "a.transfer_cost",
            "a.upgrade_cost",
            "a.value",
            "a.purcase_date",
            "a.supplier",
            "different_spec_data"
        };

        public ExistingArticleExcelExporter(Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.ArticleTypeWindowCache)
        {
            cItemPrimaryKey = "id";
            // The text starts in the middle of a join with USING (id), so it is only valid SQL
            // after a preceding table reference that has an id column. It joins room and article
            // the same way as the FROM text in BuildItemExportAttributes.
            cItemTable = "article_existing_equipment a USING (id) LEFT JOIN room r ON a.room_id=r.id LEFT JOIN article article USING (article_id) ";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'article_field', 'a')";
            cQueryFillDynGuiFunc = "fill_flat_existing_article_temp_table(id, ?, ?) ";
            cTablePrefix = "a";
            cDynDataGroupName = Language.GetLang("LANG_ARTICLE_SPECIFICATION");
            cItemColumnModuleName = Language.GetLang("LANG_ARTICLE");
            cTitle = Language.GetLang("LANG_EXISTING_EQUIPMENT");
            aOrderKeys = new __Array(new __Usual[] { "article_name", "registration_no" });
            oExporterType = ExporterType.EXISTING_ARTICLE_EXPORTER;
        }

        /// <summary>
        /// Builds the statement that copies the current project's matching articles into the
        /// temporary table cTmpItemTableName, together with its positional parameters.
        /// </summary>
        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cItemWhereClause = "";
            string cItemDataQuery = "";
            __Array aParams = new __Array(new __Usual[0]);
            cItemDataQuery = BuildItemDataQuery(oConfig);
            cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cItemDataQuery + cCreateItemTableQueryBuildPart + " WHERE a.project_id = ?";
            // The project number must be the first parameter, because its ? comes before any
            // placeholder of the optional filter. For example, with one filter the text ends in
            // "WHERE a.project_id = ? AND <filter>" and the parameters are [project number, filter
            // value].
            Functions.AAdd(aParams, ((ProjectBase)oProject).Number);
            // BuildItemWhereClause receives aParams, so any values it adds come after the project
            // number. The same array is stored in aCreateItemTableParamsGetPart, so those
            // additions are kept.
            cItemWhereClause = BuildItemWhereClause(oConfig, aParams);
            aCreateItemTableParamsGetPart = aParams;
            // The clause is appended only when the base flag lItemWhereClause is set. Otherwise
            // the returned text is dropped and only the project filter applies.
            if (lItemWhereClause) cCreateItemTableQueryGetPart += " AND " + cItemWhereClause;
        }

        #region implemented abstract members of ADOBuilder

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            aItemAttributes = new __Array(new __Usual[0]);
            // This is the FROM text that BuildItemTableQuery appends after the selected columns.
            // The article table gets the alias article, which is how the article.* expressions
            // below resolve.
            cCreateItemTableQueryBuildPart = " FROM article_existing_equipment a LEFT JOIN room r ON a.room_id=r.id LEFT JOIN article article USING (article_id) ";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.id", "", "ID", 2, 1, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.article_name", "", Language.GetLang("LANG_EQUIPMENT_NAME"), 1, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.registration_no", "", Language.GetLang("LANG_REG_NO"), 1, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.article_model", "", Language.GetLang("LANG_MODEL"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.manufacture", "", Language.GetLang("LANG_MANUFACTURE"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.article_code", "", Language.GetLang("LANG_CODE"), 3, 3, "C")));
            // In the C# string, E'\\'' is the PostgreSQL escape literal E'\'', which holds one
            // apostrophe. The function number is prefixed with it, so 12.01 exports as '12.01.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||article.article_func_no", "article_func_no", Language.GetLang("LANG_ARTICLE_NO"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("article.name", "planned_article_name", Language.GetLang("LANG_ARTICLE_NAME"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("article.price", "planned_article_price", Language.GetLang("LANG_BUDGET_PRICE"), 3, 3, "Price")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.current_building", "", Language.GetLang("LANG_BUILDING"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.current_level_1", "", Language.GetLang("LANG_CURRENT_LEVEL1"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.current_level_2", "", Language.GetLang("LANG_CURRENT_LEVEL2"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.current_room", "", Language.GetLang("LANG_CURRENT_ROOMNAME"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||r.room_func_no", "room_func_no", Language.GetLang("LANG_TO_ROOM_FUNC_NO"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("r.name", "room_name", Language.GetLang("LANG_TO_ROOM_NAME"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("r.arcitect_no", "room_number", Language.GetLang("LANG_ACTUAL_ROOMNUMBER"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.status", "", Language.GetLang("LANG_STATUS"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.different_spec_comment", "", Language.GetLang("LANG_DIFFERENT_SPEC"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.comment", "", Language.GetLang("LANG_COMMENT"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.price", "", Language.GetLang("LANG_PRICE"), 3, 3, "Price")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.transfer_cost", "", Language.GetLang("LANG_TRANSFER_COST"), 3, 3, "Price")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.upgrade_cost", "", Language.GetLang("LANG_UPGRADE_COST"), 3, 3, "Price")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.value", "", Language.GetLang("LANG_VALUE"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.purcase_date", "", Language.GetLang("LANG_PURCHASE_DATE"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("a.supplier", "", Language.GetLang("LANG_SUPPLIER"), 3, 3, "C")));
            // Yields the localized yes text when at least one existing_article_data row refers to
            // the article, and the no text otherwise. The translations sit inside single-quoted
            // SQL literals, so they pass through EscapeSqlLiteral first. For example, a
            // translation l'oui becomes 'l''oui' and does not end the literal early.
            string cQueryResult = "CASE WHEN (SELECT count(*) FROM existing_article_data d WHERE d.existing_article_id = a.id) > 0 THEN '" + EscapeSqlLiteral(Language.GetLang("LANG_YES")) + "' ELSE '" + EscapeSqlLiteral(Language.GetLang("LANG_ANSWER_NO")) + "' END";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cQueryResult, "different_spec_data", Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), 3, 3, "C")));
        }

        #endregion

        /// <summary>
        /// Doubles every single quote for use inside a SQL string literal. Null is returned as is,
        /// and concatenating null in C# adds nothing, so the CASE branch then becomes the empty
        /// literal ''.
        /// </summary>
        private static string EscapeSqlLiteral(string cValue)
        {
            return cValue == null ? cValue : cValue.Replace("'", "''");
        }
    }
}
