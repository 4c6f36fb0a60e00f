/*
 * Exports a project's rooms together with their RFP dynamic data. BuildItemExportAttributes asks a
 * RoomAttributeBuilder for the room-function hierarchy columns, joins and attributes. It stores
 * the FROM part in cStaticFromAndJoinClause and puts the function columns in front of the
 * defaults. BuildItemTableQuery then builds the CREATE TEMP TABLE statement from that FROM part,
 * so it depends on the attribute step having run first.
 */
using System;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
    public class RoomExcelExporter : DynamicDataExcelExporter
    {


		private String[] DEFAULT_INCLUDED_COLUMNS = new String[]{
			"room_func_no", 
			"room_name", 
			"r.description",
			"r.arcitect_no", 
			"r.programmed_sqm", 
			"r.actual_sqm", 
			"room_rfp_type(r.id)", 
			"room_equipment_type(r.id)", 
			"room_surface_treatment_type(r.id)" 
			
			}; 


        public RoomExcelExporter(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IExcelWrapper oExcel, Domain.DynGui.WindowCache oDynDataCache)
            : base(oProject, oExcel, oDynDataCache)
        {
            cItemPrimaryKey = "id";
            cItemTable = "room r USING (id) ";
            cQueryCreateFlatDynGUI = "SELECT create_flat_temp_table(?, 'rfp_field', 'f', 1)";
            cQueryFillDynGuiFunc = "fill_flat_rfp_temp_table(id, ?, ?) ";
            // Only rooms whose rfp_type is above '0', compared as text, get dynamic RFP data.
            cDynRestriction = " AND id IN (SELECT id FROM room WHERE rfp_type > '0')";
            aDynDataIndexColumnNames = new __Array(new __Usual[] { "id" });
            cDynDataGroupName = Languages.Language.GetLang("LANG_RFP");
            cItemColumnModuleName = Languages.Language.GetLang("LANG_ROOM");
            cTitle = Languages.Language.GetLang("LANG_ROOM") + " / " + Languages.Language.GetLang("LANG_RFP");
            aOrderKeys = new __Array(new __Usual[] { "room_func_no" });
            oExporterType = ExporterType.Room;
        }

		public sealed override void BuildItemTableQuery(string cTmpItemTableName, Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
        {
			string cWhereClause = "";
			string cLevelDataQuery = "";
			aItemTableQueryParams = new __Array(new __Usual[0]);

			cFromAndJoinClause = cStaticFromAndJoinClause;

			cLevelDataQuery = BuildItemDataQuery(oConfig);
		
			// The statement keeps only rows whose first hierarchy level sr1 has no parent.
			cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cLevelDataQuery +
				cFromAndJoinClause + " WHERE sr1.parent IS NULL AND sr1.project_id = ?";

			// The project number must go into aItemTableQueryParams before BuildItemWhereClause
			// appends its own values, because the project_id placeholder comes first in the text.
			VulcanRTFuncs.Functions.AAdd(aItemTableQueryParams, oProject.Number);
			cWhereClause = BuildItemWhereClause(oConfig, aItemTableQueryParams);


			if (lItemWhereClause)
			{
				cItemTableQuery += " AND " + cWhereClause;
			}

			// Deleted rooms are left out unless the configuration asks for them.
			if (!oConfig.IncludeDeletedRooms)
			{
				cItemTableQuery += " AND r.deleted IS FALSE ";
			}

			cCreateItemTableQueryGetPart = cItemTableQuery;
			aCreateItemTableParamsGetPart = aItemTableQueryParams;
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
			RoomAttributeBuilder oAttrBuilder = new RoomAttributeBuilder(oProject);
			oAttrBuilder.ExportPrefix = "r";

			__Array aExportAttributes = oAttrBuilder.ExportAttributes();
			aItemAttributes = new __Array(new __Usual[0]);

			__Array aFuncNoCols = oAttrBuilder.RoomFunctionQueryColumnNames;
			int nFuncNoColCount = (int)VulcanRTFuncs.Functions.ALen(aFuncNoCols);
			// Example: two function columns from the builder plus the nine defaults give an
			// 11-element array, with the builder columns first.
			string[] aNewDefaultColumns = new string[nFuncNoColCount + DEFAULT_INCLUDED_COLUMNS.Length];

			for (int nLen = 1; nLen <= nFuncNoColCount; nLen++)
			{
				aNewDefaultColumns[nLen - 1] = (string)aFuncNoCols.__GetElement(nLen - 1);
			}

			Array.Copy(DEFAULT_INCLUDED_COLUMNS, 0, aNewDefaultColumns, nFuncNoColCount, DEFAULT_INCLUDED_COLUMNS.Length);
			DEFAULT_INCLUDED_COLUMNS = aNewDefaultColumns;

			__Array aInternAttributes = oAttrBuilder.RoomFunctionQueryInternalExportAttributes;

			// The internal function-query attributes are added first, and the builder's export
			// attributes are appended after them.
			for (int nLen = 1; nLen <= (int)VulcanRTFuncs.Functions.ALen(aInternAttributes); nLen++)
			{
				VulcanRTFuncs.Functions.AAdd(aItemAttributes, aInternAttributes.__GetElement(nLen - 1));
			}

			// Without function columns there is no FROM part to build, so the exporter is marked
			// as unable to run.
			if (nFuncNoColCount > 0)
			{
				cStaticFromAndJoinClause = ", r.id FROM " + oAttrBuilder.RoomFunctionQueryJoinPart +
					" JOIN room r ON " + oAttrBuilder.RoomFunctionQueryWherePart;
			}
			else
			{
				lExporterCanNotRun = true;
			}

			global::Library.Functions.AAppend(aItemAttributes, aExportAttributes);
			// aLevels is replaced with the builder's function ID columns.
			aLevels = oAttrBuilder.RoomFunctionIDColumns;
		}
		
    }
}
