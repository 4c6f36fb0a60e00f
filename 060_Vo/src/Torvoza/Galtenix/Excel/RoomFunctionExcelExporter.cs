/*
 * Exports a project's room function structure to Excel, joined with each function's square metre
 * sums from level_sqm_sum, using the function program window cache. BuildItemTableQuery only
 * collects the ids of matching functions into a temporary table. BuildItemExportAttributes defines
 * the columns, several of them computed in SQL: designed and planner gross areas, gross/net
 * factors rounded to three decimals, and the name of each function's structure level.
 */
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Languages;

namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
    public class RoomFunctionExcelExporter : DynamicDataExcelExporter
    {
        /// <summary>
        /// An entry is the attribute's alias where it has one (function_structure_name, full_no)
        /// and its raw expression otherwise. The trailing comma is allowed in C# array
        /// initializers.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { 
            "function_structure_name",
            "full_no",
            "f.no",
            "f.name",
            "f.color",
            "sqm_sum.sum_programmed",
            "sqm_sum.sum_aqtual",
        };

        public RoomFunctionExcelExporter(Project oProject, IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.FunctionProgramWindowCache)
        {
            cItemTable = " room_function_structure f USING (id) JOIN level_sqm_sum sqm_sum USING (id) ";
            cItemColumnModuleName = Language.GetLang("LANG_FUNCTIONS");
            cTitle = Language.GetLang("LANG_FUNCTIONS");
            // Sorting uses the SQL expression itself, so rows follow the computed full function
            // number.
            aOrderKeys = new __Array(new __Usual[] { "full_room_level_no(f.id)" });
            cItemPrimaryKey = "id";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'function_program_field', 'f')";
            cQueryFillDynGuiFunc = "fill_flat_function_program_function_structure_temp_table(id, ?, ?) ";
            cTablePrefix = "f";
            // The dynamic-data index columns are set to id, the key that the USING joins in
            // cItemTable match on.
            aDynDataIndexColumnNames = new __Array(new __Usual[] { "id" });
            cDynDataGroupName = Language.GetLang("LANG_FUNCTION_PROGRAM");
            oExporterType = ExporterType.ROOM_FUNCTION_EXPORTER;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig)
        {
            string cItemWhereClause = "";
            aItemTableQueryParams = new __Array(new __Usual[0]);
            // The temp table holds only f.id. The project number goes in first because its ?
            // precedes any placeholder added by the where clause.
            cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT f.id FROM room_function_structure f WHERE f.project_id = ?";
            Functions.AAdd(aItemTableQueryParams, ((ProjectBase)oProject).Number);
            cItemWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
            if (lItemWhereClause) cItemTableQuery += " AND " + cItemWhereClause;
            // Copied after the optional AND clause has been appended, so the stored statement
            // includes the filter.
            cCreateItemTableQueryGetPart = cItemTableQuery;
            aCreateItemTableParamsGetPart = aItemTableQueryParams;
        }

        #region implemented abstract members of ADOBuilder

        public sealed override string[] DefaultIncludedColumns
        {
            get { return DEFAULT_INCLUDED_COLUMNS; }
        }

        protected sealed override void BuildItemExportAttributes()
        {
            string cQueryResult;

            aItemAttributes = new __Array(new __Usual[0]);

            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("full_room_level_no(f.id)", "full_no", Language.GetLang("LANG_FULL_FUNCTION_NUMBER"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("f.no", "", Language.GetLang("LANG_NUMBER"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("f.name", "", Language.GetLang("LANG_NAME"), 3, 3, "C")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("f.color", "", Language.GetLang("LANG_COLOR"), 3, 3, "Color")));

            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.sum_programmed", "", Language.GetLang("LANG_SUM_PROG_SQM"), 4, 3, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.sum_aqtual", "", Language.GetLang("LANG_SUM_ACTUAL_SQM"), 4, 3, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.no_rooms", "", Language.GetLang("LANG_NO_ROOMS"), 4, 3, "I")));
            // The programmed gross, net and factor values are taken from level_sqm_sum as stored,
            // without rounding.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.gross_area", "programmed_gross_area", Language.GetLang("LANG_PROGRAMMED_GROSS"), 4, 3, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.net_area", "programmed_net_area", Language.GetLang("LANG_PROGRAMMED_NET"), 4, 3, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.gross_net_factor", "programmed_gross_net_factor", Language.GetLang("LANG_PROGRAMMED_GROSS_NET_FACTOR"), 4, 3, "N")));

            // Uses sum_designed_gross_area when it is positive and falls back to
            // designed_gross_area otherwise, rounded to three decimals. For example, a sum of 0
            // and a designed area of 120.4567 give 120.457.
            cQueryResult = "round(CASE WHEN sqm_sum.sum_designed_gross_area > 0 THEN sqm_sum.sum_designed_gross_area ELSE sqm_sum.designed_gross_area END, 3)";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cQueryResult, "designed_gross_area", Language.GetLang("LANG_DESIGNED_GROSS"), 4, 3, "N")));
            // Reuses sum_aqtual under a second alias, so the actual sum appears both as sum_aqtual
            // and as designed_net_area.
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("sqm_sum.sum_aqtual", "designed_net_area", Language.GetLang("LANG_DESIGNED_NET"), 4, 3, "N")));
            // Divides the same gross value as designed_gross_area by sum_aqtual, returning 0 when
            // sum_aqtual is 0 so there is no division by zero. For example, 150 / 120 gives 1.25.
            // A negative sum_aqtual is still divided.
            cQueryResult = "round(CASE WHEN sqm_sum.sum_aqtual <> 0 THEN ((CASE WHEN sqm_sum.sum_designed_gross_area > 0 THEN sqm_sum.sum_designed_gross_area ELSE sqm_sum.designed_gross_area END) / sqm_sum.sum_aqtual) ELSE 0 END, 3)";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cQueryResult, "designed_gross_net_factor", Language.GetLang("LANG_DESIGNED_GROSS_NET_FACTOR"), 4, 3, "N")));

            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("round(f.gross_area, 3)", "func_plan_gross_area", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS"), 4, 3, "N")));
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("round(f.net_area, 3)", "func_plan_net_area", Language.GetLang("LANG_FUNCTION_PLANNER_NET"), 4, 3, "N")));
            // Only a positive net area is divided, so a zero or negative net area yields 0. For
            // example, gross 130 and net 100 give 1.3.
            cQueryResult = "CASE WHEN f.net_area > 0 THEN round(f.gross_area / f.net_area, 3) ELSE 0 END";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cQueryResult, "func_plan_gross_net_factor", Language.GetLang("LANG_FUNCTION_PLANNER_GROSS_NET_FACTOR"), 4, 3, "N")));

            // Looks up the structure level name whose no equals the function's depth in the same
            // project. No match yields NULL, and more than one match makes PostgreSQL reject the
            // scalar subquery.
            cQueryResult = "(SELECT name FROM room_function_structure_name WHERE no = room_level_depth(f.id) AND project_id = f.project_id)";
            Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cQueryResult, "function_structure_name", Language.GetLang("LANG_FUNCTION_LEVEL"), 4, 3, "C")));
        }

        #endregion
    }
}
