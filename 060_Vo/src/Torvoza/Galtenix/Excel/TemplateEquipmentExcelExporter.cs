/*
 * Builds the equipment export for standard rooms by filling in the hooks of
 * EquipmentExcelExporter. BuildItemExportAttributes defines the per-occurrence columns as SQL
 * expressions over the aliases ao, elt, elc, sub_parent and ea_spec. CreateCombinedTempTable
 * supplies those aliases in a single CREATE TEMP TABLE statement. That statement joins article
 * occurrences with the room and article temp tables that PerformExport created earlier. The new
 * table's name is recorded in aTmpTables for cleanup, and the sort order is left in
 * cResultOrderClause for the later GetData call.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;


using Torvoza.Galtenix.Classes;
using Vo.Library;
using Torvoza.Galtenix.Classes.Excel;
using System.Windows;

namespace Torvoza.Galtenix.Excel
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class TemplateEquipmentExcelExporter : EquipmentExcelExporter
	{
		public TemplateEquipmentExcelExporter( Torvoza.Galtenix.Classes.Project oProject, IExcelWrapper oExcel, Domain.DynGui.WindowCache oDynDataCache, DynamicDataExcelExporter oRoomExporter ) : base(oProject, oExcel, oDynDataCache, oRoomExporter) 
		{}

		/// <summary>
		/// Fills aItemAttributes in a fixed order. Each entry is an SQL expression, an optional
		/// alias, a localized caption, two numbers and a type code. The expressions only work
		/// inside the FROM clause built by CreateCombinedTempTable, which defines every alias they
		/// use.
		/// </summary>
		protected sealed override void BuildItemExportAttributes()
		{   
			var cOrderToAffected = "";

			// Starting from a fresh empty array means a repeated call replaces the columns instead
			// of appending them a second time.
			aItemAttributes = new __Array(new __Usual[0]);
	
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.quantity_id", "", Languages.Language.GetLang("LANG_OCCURRENCE_ID"), 3, 3, "N" )) );
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.gross", "", Languages.Language.GetLang("LANG_QUANTITY_GROSS"), 3, 3, "N" )) );
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.net", "", Languages.Language.GetLang("LANG_QUANTITY_NET"), 3, 3, "N" )) );
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.priority", "", Languages.Language.GetLang("LANG_PRIORITY"), 3, 3, "C")) );
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("elt.name", "equipment_list_name", Languages.Language.GetLang("LANG_EQUIPMENT_LIST"), 4, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("elc.name", "equipment_list_category_name", Languages.Language.GetLang("LANG_EQUIPMENT_CATEGORY"), 4, 3, "C")) );
			// The status is computed in SQL. Occurrences from article_std_room_quantity get the
			// localized standard text, sub-article occurrences get the sub-article text, and all
			// others get an empty string. Single quotes in translations are doubled so the text
			// stays a valid SQL literal; for example O'Neil becomes 'O''Neil'.
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("CASE WHEN ao.table_name = 'article_std_room_quantity' THEN '" + Languages.Language.GetLang("LANG_STANDARD").Replace("'", "''") + "' WHEN ao.table_name = 'article_sub_article' THEN '" + Languages.Language.GetLang("LANG_SUB_ARTICLE").Replace("'", "''") + "' ELSE '' END", "status", Languages.Language.GetLang("LANG_STATUS"), 4, 3, "C")) );
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.owner", "", Languages.Language.GetLang("LANG_OWNER"), 3, 3, "C" )) );			
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("ao.comment", "", Languages.Language.GetLang("LANG_COMMENT"), 3, 3, "C" )) );			
			// The escape string E'\'' is a single apostrophe, so the value is the parent article
			// number with an apostrophe in front. Because sub_parent comes from a LEFT JOIN,
			// occurrences without a parent concatenate with NULL and yield NULL.
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute("E'\\''||sub_parent.article_func_no", "main_article_no", Languages.Language.GetLang("LANG_SUB_ARTICLE_FOR"), 4, 3, "C" )) );			
			// cOrderToAffected is reused as a scratch string for the SQL expressions. The ea_spec
			// subquery is LEFT JOINed, so an occurrence with no match has a NULL count. NULL > 0
			// is not true, so that occurrence falls to the localized "no".
			cOrderToAffected = "CASE WHEN ea_spec.no_ea_spec_changes > 0 THEN '" + Languages.Language.GetLang("LANG_YES").Replace("'", "''") + "' ELSE '" + Languages.Language.GetLang("LANG_ANSWER_NO").Replace("'", "''") + "' END";
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cOrderToAffected, "ea_spec_changes", Languages.Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), 4, 3, "C")) );

			// Picks the newest version_start among the still-open versions (version_end =
			// 'infinity') of the same room, article and quantity. If no open version exists, the
			// result is NULL.
			cOrderToAffected = "(SELECT max(version_start) FROM article_std_room_quantity_version v WHERE v.room_id = ao.room_id AND v.article_id = ao.article_id AND v.quantity_id = ao.quantity_id AND v.version_end = 'infinity')";
			VulcanRTFuncs.Functions.AAdd(aItemAttributes, __Usual.op_Implicit(new ExportAttribute(cOrderToAffected, "last_changed", Languages.Language.GetLang("LANG_LAST_CHANGED"), 4, 3, "DT" )) );
		}

		/// <summary>
		/// Assembles the SELECT, FROM and WHERE parts as strings and runs them as CREATE TEMP TABLE
		/// ... AS. It returns false when the query fails and true otherwise. The temp tables passed
		/// in must already exist; the dyn-flat ones are joined only under the same conditions
		/// PerformExport used to create them.
		/// </summary>
		protected sealed override bool CreateCombinedTempTable(ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable)
		{
			var lSuccess = false;
			string cQuery = "", cQueryFromClause = "", cQuerySelectClause = "", cWhereClause = "";
			__Array aSQLInputParameters;
			var aSQLRoomParamToUse= oRoomExporter.SpecificationParams;
			var aSQLArticleParamToUse= oArticleExporter.SpecificationParams;

			var lNoSubArticles = false;
			__Array aEquipmentListIDs = new __Array(new __Usual[0]);

			//select
			cQuerySelectClause += "SELECT " + oConfig.BuildSelectClause() + BuildOrderKeysSelectClause();
			
			// Each row of the article_occurence function result is one occurrence, with the alias
			// ao. It is the driving set, and every other source is joined to it.
			cQueryFromClause = " FROM article_occurence('all-only-stdroom', 0) ao";

			cQueryFromClause += " LEFT JOIN article sub_parent ON (ao.sub_article_parent_id = sub_parent.article_id)";
			cQueryFromClause += " LEFT JOIN equipment_list_type elt ON (elt.id = ao.equipment_list_type_id)";
			cQueryFromClause += " LEFT JOIN article_std_room_quantity asrq ON (asrq.article_id = ao.article_id and asrq.room_id = ao.room_id and asrq.quantity_id = ao.quantity_id)";
			cQueryFromClause += " LEFT JOIN equipment_list_category elc ON (elc.id = asrq.category_id)";
			// ea_spec counts existing-equipment spec records for each quantity, room and article,
			// considering only records that have a room. It feeds the ea_spec_changes column.
			cQueryFromClause += " LEFT JOIN (SELECT quantity_id, room_id, article_id, count(*) AS no_ea_spec_changes  " +
								"FROM article_existing_equipment JOIN existing_article_data ON existing_article_id = id WHERE room_id IS NOT NULL  " +
								"GROUP BY quantity_id, room_id, article_id) AS ea_spec " +
								"ON (ea_spec.quantity_id = ao.quantity_id AND ea_spec.room_id = ao.room_id AND ea_spec.article_id = ao.article_id) ";
			//join article
			if (oArticleExporter.ItemWhereClause)
			{
				// When the article exporter has an item filter, these inner joins keep only
				// occurrences whose article is in the article temp table. Otherwise the left joins
				// below keep every occurrence.
				cQueryFromClause += " JOIN " + cArticleTmpTable + " a ON (ao.article_id = a.article_id)";
				cQueryFromClause += " JOIN article ON (a.article_id = article.article_id)";
			}
			else
			{
				cQueryFromClause += " LEFT JOIN " + cArticleTmpTable + " a ON (ao.article_id = a.article_id)";
				cQueryFromClause += " LEFT JOIN article ON (a.article_id = article.article_id)";
			}

			if (oArticleExporter.DynDataRestriction || oArticleExporter.IncludeDynData)
			{
				// This join is added under the same condition PerformExport uses to create and
				// fill the article dyn-flat table, so the table exists whenever it is referenced.
				cQueryFromClause += " LEFT JOIN " + cArticleDynFlatTable + " d2 ON (d2.id = article.article_id)";
			}

			//join room
			cQueryFromClause += ", " + cRoomTmpTable + " rs NATURAL JOIN standard_room r ";

			// The room temp table is added with a comma, so it stays a cross join until the WHERE
			// clause adds ao.room_id = r.id. The room dyn-flat join here is an inner join, which
			// drops rooms that have no flat row.
			if (oRoomExporter.DynDataRestriction || oRoomExporter.IncludeDynData)
			{
				cQueryFromClause += " JOIN " + cRoomDynFlatTable + " d1 ON d1.id = r.id";
			}
	
			//criteria
			if (!VulcanRTFuncs.Functions.Empty(oRoomExporter.SpecificationWhereClause) && !VulcanRTFuncs.Functions.Empty(oArticleExporter.SpecificationWhereClause))
			{
				// Both specification filters apply when both are non-empty. Otherwise whichever
				// one is set is used alone, and with neither the clause stays empty.
				cWhereClause = " WHERE " + oRoomExporter.SpecificationWhereClause + " AND " + oArticleExporter.SpecificationWhereClause;
			}
			else if (!VulcanRTFuncs.Functions.Empty(oRoomExporter.SpecificationWhereClause)) 
			{
				cWhereClause = " WHERE " + oRoomExporter.SpecificationWhereClause;
			}
			else if (!VulcanRTFuncs.Functions.Empty(oArticleExporter.SpecificationWhereClause)) 
			{
				cWhereClause = " WHERE " + oArticleExporter.SpecificationWhereClause;
			}

			// Picks the right connector so the room join condition is always appended. Without
			// that condition every occurrence would pair with every room.
			if (VulcanRTFuncs.Functions.Empty(cWhereClause))
			{
				cWhereClause=" WHERE ";
			}
			else
			{
				cWhereClause+=" AND ";
			}

			cWhereClause+="(ao.room_id = r.id)";

			foreach (var oExportOption in oConfig.ExportOptions)
			{
				// The option only takes effect when its value is a bool; any other value leaves
				// sub-articles included. The IS NULL branch keeps rows without a table_name, which
				// != alone would drop.
				if (oExportOption.Label == "NoSubArticles" )
				{
					lNoSubArticles = false;
					if (oExportOption.Value is bool)
					{
						lNoSubArticles = Convert.ToBoolean(oExportOption.Value);
					}

					if (lNoSubArticles)
					{
						cWhereClause+=" AND (ao.table_name != 'article_sub_article' OR ao.table_name IS NULL)";
					}
				}
				else if (oExportOption.Label == "EquipmentList")
				{
					// The option value is a comma-separated string of ids that is turned into a
					// condition on elt.id. aEquipmentListIDs is handed to the builder and later
					// merged as the last query parameters.
					cWhereClause+=" AND " + global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(global::Library.Functions.SplitString((string) oExportOption.Value, ","),"elt.id", aEquipmentListIDs);
				}
			}

			// The order clause is stored in a field, and PerformExport passes it to GetData after
			// this method returns.
			cResultOrderClause = BuildResultOrderClause(oConfig);

			aSQLInputParameters= new __Array(new __Usual[0]);

			// The merge order is room, article, then equipment-list ids. It has to follow the
			// order of the placeholders in the WHERE clause: room spec, article spec, then the
			// EquipmentList conditions.
			aSQLInputParameters = global::Library.Functions.ArrayMerge(aSQLInputParameters, aSQLRoomParamToUse);
			aSQLInputParameters = global::Library.Functions.ArrayMerge(aSQLInputParameters, aSQLArticleParamToUse);
			aSQLInputParameters = global::Library.Functions.ArrayMerge(aSQLInputParameters, aEquipmentListIDs);

			cQuery = "CREATE TEMP TABLE " + cTmpDataToExcelTable + " AS " + cQuerySelectClause + cQueryFromClause + cWhereClause;

			var oQuery = new SQLQuery(oProject.Connection, cQuery, aSQLInputParameters, false);
			
			if (!oQuery.Success)
			{
				global::Library.Functions.DebugOutput( "TemplateEquipmentExcelExporter:CreateCombinedTempTable() Unable to create combined tmp table" );
				oQuery.Close();
				lSuccess=false;
			}
			else
			{
				// Only a successfully created table is registered for cleanup. The query is closed
				// on both paths.
				VulcanRTFuncs.Functions.AAdd(aTmpTables, cTmpDataToExcelTable);
				oQuery.Close();
				lSuccess=true;
			}
			
			return lSuccess;
		}

		/// <summary>
		/// Always logs and returns false. PerformExport calls it only when an occurrence dyn-data
		/// attribute is included, and in that case the export stops.
		/// </summary>
		protected sealed override bool CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName)
		{
			global::Library.Functions.DebugOutput( "TemplateEquipmentExcelExporter:CreateOccurrenceDynDataTable() This should never be called" );
			var lSuccess=false;

			return lSuccess;
		}
	}
}
