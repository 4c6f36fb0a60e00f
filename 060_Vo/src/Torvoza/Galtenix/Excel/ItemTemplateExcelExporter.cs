/*
 * Exports standard room templates of type 'E' to Excel through the shared dynamic-data exporter,
 * with no window cache and no flat dynamic-data SQL functions. BuildItemExportAttributes gets its
 * column definitions from an ItemTemplateAttributeBuilder that uses alias r. BuildItemTableQuery
 * wraps the column SQL from BuildItemDataQuery in a CREATE TEMP TABLE statement over standard_room
 * r.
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
    public class ItemTemplateExcelExporter : DynamicDataExcelExporter
    {        
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { "room_func_no", "room_name" };

        public ItemTemplateExcelExporter(Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, null)
        {
            cItemPrimaryKey = "id";
            cItemTable = "standard_room r USING (id) ";
            cQueryCreateFlatDynGUI = "";
            cQueryFillDynGuiFunc = "";
            cDynDataGroupName = Language.GetLang("LANG_RFP");
            cItemColumnModuleName = Language.GetLang("LANG_ITEM_TEMPLATE");
            cTitle = Language.GetLang("LANG_STANDARD_ROOM") + " / " + Language.GetLang("LANG_RFP");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.ITEM_TEMPLATE_EXPORTER;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cItemWhereClause = "";
            // Cleared first so that FROM and join text left over from an earlier call is not
            // inserted into this statement.
            cFromAndJoinClause = string.Empty;
            aItemTableQueryParams = new __Array(new __Usual[0]);
            // This local hides the inherited field of the same name, and this method leaves that
            // field unchanged.
            string cCreateItemTableQueryBuildPart = BuildItemDataQuery(oConfig);
            if (!Functions.Empty(cCreateItemTableQueryBuildPart))
            {
                // The comma separates the built columns from r.id, so the select list reads
                // "<columns>, r.id", or just "r.id" when nothing was built.
                cCreateItemTableQueryBuildPart += ",";
            }
            // There is no project filter and no placeholder in this text, so every parameter comes
            // from the where clause.
            cCreateItemTableQueryGetPart = String.Format(
                "CREATE TEMP TABLE {0} AS SELECT {1} r.id FROM standard_room r {2} WHERE template_type = 'E'",
                cTmpItemTableName,
                cCreateItemTableQueryBuildPart,
                cFromAndJoinClause
            );
            cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
            aCreateItemTableParamsGetPart = aItemTableQueryParams;
            // Unlike the other exporters, this checks the returned clause text itself rather than
            // the lItemWhereClause flag.
            if (!Functions.Empty(cItemWhereClause))
            {
                cCreateItemTableQueryGetPart += " AND " + cItemWhereClause;
            }           
        }

        #region implemented abstract members of ADOBuilder

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            ItemTemplateAttributeBuilder oBuilder = new ItemTemplateAttributeBuilder(oProject);
            // The prefix r matches the alias given to standard_room in the temp table query.
            oBuilder.ExportPrefix = "r";
            aItemAttributes = ((AttributeBuilder)oBuilder).ExportAttributes();
        }
        #endregion
    }
}
