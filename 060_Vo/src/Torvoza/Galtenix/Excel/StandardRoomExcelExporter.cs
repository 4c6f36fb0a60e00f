/*
 * Exports standard rooms with their RFP dynamic data, taken from the project's RFP window cache.
 * BuildItemExportAttributes takes every column from a StandardRoomAttributeBuilder using prefix r.
 * BuildItemTableQuery turns the selected columns into a CREATE TEMP TABLE statement over
 * standard_room.
 */
using System;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
    public class StandardRoomExcelExporter : DynamicDataExcelExporter
    {


        private String[] DEFAULT_INCLUDED_COLUMNS = new String[]{
			"room_func_no", 
			"room_name", 
			"r.description",
			"r.programmed_sqm", 
			};

        public StandardRoomExcelExporter(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IExcelWrapper oExcel)
            : base(oProject, oExcel, oProject.RFPWindowCache)
        {
            cItemPrimaryKey = "id";
            cItemTable = "standard_room r USING (id) ";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'rfp_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_rfp_temp_table(id, ?, ?) ";
            cDynDataGroupName = Languages.Language.GetLang("LANG_RFP");
            cItemColumnModuleName = Languages.Language.GetLang("LANG_STANDARD_ROOM");
            cTitle = Languages.Language.GetLang("LANG_STANDARD_ROOM") + " / " + Languages.Language.GetLang("LANG_RFP");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.StandardRoom;
        }

        public sealed override void BuildItemTableQuery(string cTmpItemTableName, Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
        {
			string cWhereClause = "";
			string cLevelDataQuery = "";
			// No joins are added here, so the statement reads from standard_room alone.
			cFromAndJoinClause = "";
			aItemTableQueryParams = new __Array(new __Usual[0]);

			cLevelDataQuery = BuildItemDataQuery(oConfig);
		
			// The comma is added only when there are selected columns, so with none the list is
			// just r.id, with no leading comma.
			if (!VulcanRTFuncs.Functions.Empty(cLevelDataQuery))
			{
				cLevelDataQuery += ",";
			}
			
			// Only standard rooms with no template type, or with type 'R', are taken.
			cCreateItemTableQueryGetPart = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cLevelDataQuery + " r.id FROM standard_room r " + cFromAndJoinClause + "  WHERE (template_type IS NULL OR template_type = 'R') ";

			cWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);
			aCreateItemTableParamsGetPart = aItemTableQueryParams;

			// Unlike the room exporter, this one appends the filter whenever its text is
			// non-empty, not according to lItemWhereClause.
			if (!VulcanRTFuncs.Functions.Empty(cWhereClause))
			{
				cCreateItemTableQueryGetPart += " AND " + cWhereClause;
			}
		}
		
		public sealed override String[] DefaultIncludedColumns
		{
			get
			{
				return DEFAULT_INCLUDED_COLUMNS;
			}
		}

		protected sealed override void BuildItemExportAttributes()
		{
			StandardRoomAttributeBuilder oAttrBuilder = new StandardRoomAttributeBuilder(oProject);
			oAttrBuilder.ExportPrefix = "r";
			
			aItemAttributes = oAttrBuilder.ExportAttributes();
		}

    }
}
