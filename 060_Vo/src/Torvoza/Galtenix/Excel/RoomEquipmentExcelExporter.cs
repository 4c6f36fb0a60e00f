/*
 * Exports an equipment-in-room list to Excel by building one PostgreSQL temp table that joins
 * purchase occurrences to the room and article temp tables prepared by two sub-exporters.
 * BuildItemExportAttributes decides which occurrence columns exist, partly from the user's
 * consignation and tender rights. CreateCombinedTempTable then joins the tables those columns
 * need, under the same rights tests. CreateOccurrenceDynDataTable builds a separate flat table of
 * occurrence dynamic data that the combined query joins as "od". Each temp table is added to
 * aTmpTables only after its creating query succeeds.
 */
using System;
using System.Windows.Forms;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using System.Runtime.InteropServices;


namespace Torvoza.Galtenix.Excel
{
	/// <summary>
	/// Room-centred variant of EquipmentExcelExporter: every exported row is one occurrence of an
	/// article in a room, so both the room exporter and the article exporter restrict the result.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class RoomEquipmentExcelExporter : EquipmentExcelExporter
	{
		/// <summary>
		/// The room sub-exporter gets the project's RFPWindowCache, while oDynDataCache goes to the
		/// base constructor.
		/// </summary>
		public RoomEquipmentExcelExporter(Torvoza.Galtenix.Classes.Project oProject, Vo.Library.IExcelWrapper oExcel,WindowCache oDynDataCache) :
			base(oProject,oExcel,oDynDataCache,new RoomExcelExporter(oProject, oExcel, oProject.RFPWindowCache )) {

			this.cTitle = Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM");
			// Default sort is room number, article number, quantity id, then occurrence id;
			// BuildItemExportAttributes replaces it when tender rights are below Read.
			this.aOrderKeys = new Vulcan.__Array(new Vulcan.__Usual[] { "r.room_func_no", "article.article_func_no", "po.quantity_id", "occ.occurrence_id" });
			this.oExporterType = ExporterType.EquipmentList;
			this.DEFAULT_INCLUDED_COLUMNS = new string[] { "po.id", "room_func_no", "r.arcitect_no", "room_name", "article_func_no", "article.name", "article.price",
                                "po.gross_quantity", "po.net_quantity", "equipment_list_name"};


		}

		/// <summary>
		/// Rebuilds aItemAttributes from an empty array on every call, so repeated calls do not
		/// duplicate columns. Each ExportAttribute takes an SQL expression, an optional alias, a
		/// localized header, two numeric settings and a type code.
		/// </summary>
		protected override sealed void BuildItemExportAttributes() {
			string cSql = "";
			this.aItemAttributes = new Vulcan.__Array(new Vulcan.__Usual[0]);

			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.id", "occurrence_id", Languages.Language.GetLang("LANG_OCCURRENCE_ID"), 3, 3, "N")));

			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.gross_quantity", "", Languages.Language.GetLang("LANG_QUANTITY_GROSS"), 3, 3, "N")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.net_quantity", "", Languages.Language.GetLang("LANG_QUANTITY_NET"), 3, 3, "N")));

			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.planned_priority", "", Languages.Language.GetLang("LANG_PRIORITY"), 3, 3, "C")));

			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("elt.name", "equipment_list_name", Languages.Language.GetLang("LANG_EQUIPMENT_LIST"), 4, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("elc.name", "equipment_list_category_name", Languages.Language.GetLang("LANG_EQUIPMENT_CATEGORY"), 4, 3, "C")));
			// Maps the occurrence's source table to a localized label that is embedded as an SQL
			// string literal. Both 'std_derived' and 'article_room_quantity' give the "derived"
			// label, and any other value, including NULL, gives an empty string.
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("CASE WHEN po.table_name = 'article_std_room_quantity' THEN '" + Languages.Language.GetLang("LANG_STANDARD") + "' " +
			                                                                "WHEN po.table_name = 'article_sub_article' THEN '" + Languages.Language.GetLang("LANG_SUB_ARTICLE") + "' " +
			                                                                "WHEN po.table_name = 'std_derived' THEN '" + Languages.Language.GetLang("LANG_DERIVED") + "' " +
			                                                                "WHEN po.table_name = 'article_room_quantity' THEN '" + Languages.Language.GetLang("LANG_DERIVED") + "' " +
			                                                                "ELSE '' END", "status", Languages.Language.GetLang("LANG_STATUS"), 4, 3, "C")));

			// The tender, agreement, order and consignation quantity columns are added only when
			// either right is below Read. The same test guards the tender_order join in
			// CreateCombinedTempTable.
			if (((int)this.oProject.User.ConsignationRights < (int)global::Domain.PermissionLevel.Read || (int)this.oProject.User.TenderRights < (int)global::Domain.PermissionLevel.Read)) {
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.tender_quantity", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_TENDER"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.tender_quantity_option", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_TENDER") + " - " + Languages.Language.GetLang("LANG_OPTION"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.agreement_quantity", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_AGREEMENT"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.agreement_quantity_option", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_AGREEMENT") + " - " + Languages.Language.GetLang("LANG_OPTION"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.ordered_quantity", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_ORDER"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.addition_order_quantity", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_ADDTION_ORDER"), 4, 3, "N")));
				VulcanRTFuncs.Functions.AAdd(	this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.received_quantity", "", Languages.Language.GetLang("LANG_QUANTITY") + " - " + Languages.Language.GetLang("LANG_CONSIGNATION"), 4, 3, "N")));
			}

			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.owner", "", Languages.Language.GetLang("LANG_OWNER"), 3, 3, "C")));
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("po.planned_comment", "", Languages.Language.GetLang("LANG_COMMENT"), 3, 3, "C")));

			// In PostgreSQL, E'\'' is a one-character string holding an apostrophe, so the parent
			// article number is exported with a leading apostrophe. For example, 100 becomes '100.
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("E'\\''||sub_parent.article_func_no", "main_article_no", Languages.Language.GetLang("LANG_SUB_ARTICLE_FOR"), 4, 3, "C")));
			// ea_spec is LEFT JOINed, so an occurrence with no matching row has a NULL count. NULL
			// > 0 is not true, so such rows fall to the ELSE branch and show "no".
			cSql = "CASE WHEN ea_spec.no_ea_spec_changes > 0 THEN '" + Languages.Language.GetLang("LANG_YES") + "'" +
				" ELSE '" + Languages.Language.GetLang("LANG_ANSWER_NO") + "' END";
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute(cSql, "ea_spec_changes", Languages.Language.GetLang("LANG_EXISTING_ARTICLE_WITH_DIFFERENT_SPEC"), 4, 3, "C")));

			// Takes the later of the newest start among open versions (version_end = 'infinity')
			// and the newest log entry for the occurrence. PostgreSQL greatest skips NULLs, so an
			// occurrence with only one of the two still gets a value.
			cSql = "(SELECT greatest((SELECT max(version_start) " +
				"FROM occurrence_version ov WHERE ov.occurrence_id = po.id AND ov.version_end = 'infinity'), (SELECT max(time) FROM log_occurrence_data ov WHERE ov.occurrence_id = po.id)))";
			VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute(cSql, "last_changed", Languages.Language.GetLang("LANG_LAST_CHANGED"), 4, 3, "DT")));

			// The aa.* columns work whenever they are added because aa is always joined.
			// tender_order, however, is joined only under this same rights condition.
			if ((int)this.oProject.User.ConsignationRights < (int)global::Domain.PermissionLevel.Read || (int)this.oProject.User.TenderRights < (int)global::Domain.PermissionLevel.Read) {
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.article_no", "supplier_article_no", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_SUPPLIER_ARTICLE_NO_LONG"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.article_name", "", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_SUPPLIERS_MODEL_NAME"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.article_model", "", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_MODEL"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.fabricate", "", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_MANUFACTURE"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.manufacturer_name", "", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_MANUFACTURER"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.comment", "", Languages.Language.GetLang("LANG_OFFERED_ARTICLE") + " - " + Languages.Language.GetLang("LANG_COMMENT"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.alternative_no", "", Languages.Language.GetLang("LANG_ALTERNATIVE_TO_NO"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.oa_status", "", Languages.Language.GetLang("LANG_ARTICLE_SPEC_STATUS"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.agreement_no", "", Languages.Language.GetLang("LANG_AGREEMENT_NO"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.agreement_name", "", Languages.Language.GetLang("LANG_AGREEMENT_NAME"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("aa.supplier_name", "", Languages.Language.GetLang("LANG_SUPPLIER"), 4, 3, "C")));

				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("tender_order.no", "order_no", Languages.Language.GetLang("LANG_ORDER_NO"), 4, 3, "C")));
				VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("tender_order.name", "order_name", Languages.Language.GetLang("LANG_ORDER_NAME"), 4, 3, "C")));

				// These columns read oa_full, which CreateCombinedTempTable joins only under this
				// same TenderRights test. The two conditions must stay in step, or the query will
				// reference a missing alias.
				if ((int)this.oProject.User.TenderRights < (int)global::Domain.PermissionLevel.Read) {
					// In PostgreSQL, || with a NULL gives NULL, so each COALESCE branch is used
					// only when all of its parts exist. Example: part_of article 100, alternative
					// 2 and supplier number X9 give "100.2/X9". With no part_of row, article 200
					// with alternative 1 gives "200.1", and with no alternative it gives "200".
					// When nothing is found, the result is "-".
					string cArticleFuncNo = "COALESCE(part_of_a.article_func_no||COALESCE('.'||part_of_oa.alternative_no,'')||'/'||COALESCE(oa_full.article_no,'-'),article.article_func_no||'.'||oa_full.alternative_no,article.article_func_no,'-')";
					VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute(cArticleFuncNo, "article_func_no", Languages.Language.GetLang("LANG_ARTICLE_NO"), 1, 3, "C")));

					// Sorting uses the same composite expression as the exported article number,
					// so the row order matches the numbers shown.
					this.aOrderKeys = new Vulcan.__Array(new Vulcan.__Usual[] { "r.room_func_no", cArticleFuncNo, "po.quantity_id", "occ.occurrence_id" });
					// The header is "agreed" plus the price word in lower case.
					VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute("oa_full.price", "agreed_price", Languages.Language.GetLang("LANG_AGREED") + " " + VulcanRTFuncs.Functions.Lower(Languages.Language.GetLang("LANG_PRICE")), 4, 3, "Price")));
					// A scalar subquery; concat is the schema's aggregate, so the statuses of several
					// consignation rows of the occurrence come back as one value.
					cSql = "(SELECT concat(status) FROM consignation_equipment ce WHERE ce.occurrence_id = po.occurrence_id)";
					VulcanRTFuncs.Functions.AAdd(this.aItemAttributes, Vulcan.__Usual.op_Implicit(new ExportAttribute(cSql, "delivery_status", Languages.Language.GetLang("LANG_CONSIGNATION_STATUS"), 4, 3, "C")));
				}
			}
		}

		/// <summary>
		/// Builds and runs a single CREATE TEMP TABLE ... AS SELECT over all joined sources. It
		/// returns false on failure and true once the table exists and is registered in aTmpTables.
		/// </summary>
		protected override sealed bool CreateCombinedTempTable(Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig, string cRoomTmpTable, string cRoomDynFlatTable, string cArticleTmpTable, string cArticleDynFlatTable, string cOccurrenceDynFlatTable, string cTmpDataToExcelTable) {
			string cSql = "";
			string cSelect = "";
			string cWhere = "";
			Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// The sub-exporters' parameter arrays belong to their SpecificationWhereClause text,
			// which is spliced into the WHERE clause below.
			Vulcan.__Array aRoomParams = this.oRoomExporter.SpecificationParams;
			Vulcan.__Array aArticleParams = this.oArticleExporter.SpecificationParams;

			// The order-key expressions are selected as extra columns next to the configured ones.
			cSelect += "SELECT " + oConfig.BuildSelectClause() + BuildOrderKeysSelectClause();
			// The single ? here is bound to the project number, which is why it is the first
			// element of aAllParams.
			cSql += " FROM purchase_occurrence('all-only-room', 0, ?) po";
			cSql += " LEFT JOIN agreement_article aa USING (offered_article_id, agreement_id)";
			cSql += " LEFT JOIN article sub_parent ON (po.sub_article_parent_id = sub_parent.article_id)";
			cSql += " LEFT JOIN offered_article_limited part_of_oa ON (aa.part_of=part_of_oa.offered_article_id)";
			cSql += " LEFT JOIN article part_of_a ON (part_of_oa.article_id= part_of_a.article_id)";
			cSql += " LEFT JOIN equipment_list_type elt ON (elt.id = po.equipment_list_type_id)";
			cSql += " LEFT JOIN occurrence occ ON (po.id = occ.occurrence_id)";
			cSql += " LEFT JOIN equipment_list_category elc ON (elc.id = occ.category_id)";

			if ((int)this.oProject.User.ConsignationRights < (int)global::Domain.PermissionLevel.Read || (int)this.oProject.User.TenderRights < (int)global::Domain.PermissionLevel.Read) {
				cSql += " LEFT JOIN tender_order tender_order USING (order_id)";
				if ((int)this.oProject.User.TenderRights < (int)global::Domain.PermissionLevel.Read) {
					cSql += " LEFT JOIN offered_article oa_full ON (aa.offered_article_id=oa_full.offered_article_id) ";
				}
			}

			// Counts existing-equipment data rows for each quantity, room and article, using only
			// rows tied to a room. The count feeds the ea_spec_changes column.
			cSql += " LEFT JOIN (SELECT quantity_id, room_id, article_id, count(*) AS no_ea_spec_changes  FROM article_existing_equipment ea JOIN existing_article_data ead ON ead.existing_article_id = ea.id " +
				"WHERE ea.room_id IS NOT NULL  GROUP BY quantity_id, room_id, article_id) AS ea_spec " +
				"ON (ea_spec.quantity_id = po.quantity_id AND ea_spec.room_id = po.room_id AND ea_spec.article_id = po.article_id) ";

			// Without an article item filter, the LEFT JOINs keep occurrences whose article is
			// absent from the article temp table. With a filter, the inner JOINs drop them.
			if (!this.oArticleExporter.ItemWhereClause) {
				cSql += " LEFT JOIN " + cArticleTmpTable + " a ON (po.article_id=a.article_id)";
				cSql += " LEFT JOIN article ON (a.article_id=article.article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
			} else {
				cSql += " JOIN " + cArticleTmpTable + " a ON (po.article_id=a.article_id)";
				cSql += " JOIN article ON (a.article_id=article.article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
			}

			if (this.oArticleExporter.DynDataRestriction || this.oArticleExporter.IncludeDynData) {
				// A row matches on the offered article. For an occurrence with no offered article,
				// it instead matches the plain article row, which has no id2.
				cSql += " LEFT JOIN " + cArticleDynFlatTable + " d2 ON ((d2.id2=po.offered_article_id) OR (d2.id=article.article_id AND po.offered_article_id IS NULL AND d2.id2 IS NULL))";
			}

			if (this.lIncludeDynData) {
				cSql += " LEFT JOIN " + cOccurrenceDynFlatTable + " od ON (po.id = od.id)";
			}

			// The room temp table is cross-joined here, and the link to the occurrence is made in
			// WHERE by (po.room_id = r.id). Without that predicate, every occurrence would pair
			// with every listed room.
			cSql += ", " + cRoomTmpTable + " rs NATURAL JOIN room r ";
			// This is an inner join, so rooms missing from the room dynamic-data table are dropped
			// from the export.
			if (this.oRoomExporter.DynDataRestriction || this.oRoomExporter.IncludeDynData) {
				cSql += " JOIN " + cRoomDynFlatTable + " d1 ON d1.id=r.id";
			}

			// Room conditions come before article conditions, which matches the order aRoomParams
			// and aArticleParams are merged below.
			if (!VulcanRTFuncs.Functions.Empty(this.oRoomExporter.SpecificationWhereClause) && !VulcanRTFuncs.Functions.Empty(this.oArticleExporter.SpecificationWhereClause)) {
				cWhere += " WHERE " + this.oRoomExporter.SpecificationWhereClause + " AND " + this.oArticleExporter.SpecificationWhereClause;
			} else if (!VulcanRTFuncs.Functions.Empty(this.oRoomExporter.SpecificationWhereClause)) {
				cWhere += " WHERE " + this.oRoomExporter.SpecificationWhereClause;
			} else if (!VulcanRTFuncs.Functions.Empty(this.oArticleExporter.SpecificationWhereClause)) {
				cWhere += " WHERE " + this.oArticleExporter.SpecificationWhereClause;
			}

			// The room link is always appended, so the statement always has a WHERE. Example: with
			// no specification clauses, cWhere becomes " WHERE (po.room_id = r.id)".
			if ( VulcanRTFuncs.Functions.Empty( cWhere ) ) {
				cWhere = " WHERE ";
			} else {
				cWhere += " AND ";
			}
			cWhere += "(po.room_id = r.id)";

			foreach (Torvoza.Galtenix.Classes.Excel.ExportOption oOption in oConfig.ExportOptions) {
				if (oOption.Label == "NoSubArticles") {
					// The filter applies only when the option value is a logical true. The IS NULL
					// branch keeps rows without a table_name, because != against NULL is never
					// true.
					if (VulcanRTFuncs.Functions.IsLogic(Vulcan.__Usual.op_Implicit(oOption.Value)) && System.Convert.ToBoolean(oOption.Value)) {
						cWhere += " AND (po.table_name != 'article_sub_article' OR po.table_name IS NULL)";
					}
				} else if (oOption.Label == "EquipmentList") {
					// The option value is a comma-separated list of equipment list ids. aParams is
					// passed to the condition builder and merged last, after the room and article
					// parameters.
					Vulcan.__Array aEquip = global::Library.Functions.SplitString((string)oOption.Value, ",");
					cWhere += " AND " + global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(aEquip, "elt.id", aParams);
				}
			}

			// The order clause is stored on the instance rather than added to this statement, so
			// sorting happens when the temp table is read.
			this.cResultOrderClause = BuildResultOrderClause(oConfig);

			// Parameter order must follow placeholder order in the final SQL: the project number,
			// then room, article and option parameters.
			Vulcan.__Array aAllParams = new Vulcan.__Array(new Vulcan.__Usual[] { this.oProject.Number });
			aAllParams = global::Library.Functions.ArrayMerge(aAllParams, aRoomParams);
			aAllParams = global::Library.Functions.ArrayMerge(aAllParams, aArticleParams);
			aAllParams = global::Library.Functions.ArrayMerge(aAllParams, aParams);

			cSql = "CREATE TEMP TABLE " + cTmpDataToExcelTable + " AS " + cSelect + cSql + cWhere;

			SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, aAllParams, false);
			// On failure the table name is not added to aTmpTables.
			if ((!oQuery.Success)) {
				global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateCombinedTempTable() Unable to create combined tmp table");
				oQuery.Close();

				return false;
			}
			VulcanRTFuncs.Functions.AAdd(this.aTmpTables, cTmpDataToExcelTable);

			oQuery.Close();
			return true;
		}

		/// <summary>
		/// Runs two steps in order: create an empty flat table of occurrence dynamic fields, then
		/// fill it for each relevant occurrence. The table is registered after creation, so it
		/// stays in aTmpTables even if filling fails.
		/// </summary>
		protected override sealed bool CreateOccurrenceDynDataTable(string cTmpOccurrenceDynDataTableName) {
			string cSql = "";
			SQLQuery oQuery;

			// The field set is article_field joined to group elements of type 'I'. The doubled
			// quotes ''I'' are an escaped quote inside the outer SQL string literal.
			cSql = "SELECT create_flat_temp_table(?, 'article_field', '" + cTablePrefix + "', 1, " +
				"'JOIN article_group_element e ON (field.flag_no = e.flag_no AND field.group_no = e.group_no AND " +
				"field.group_element_no = e.group_element_no AND e.element_type = ''I'')')";

			oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { cTmpOccurrenceDynDataTableName }));
			if ((!oQuery.Success)) {
				global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateOccurrenceDynDataTable() Unable to create tmp occurrence dyn data table - aborting");

				oQuery.Close();
				return false;
			}

			oQuery.Close();
			VulcanRTFuncs.Functions.AAdd(this.aTmpTables, cTmpOccurrenceDynDataTableName);

			// Fills the table once per distinct occurrence that has occurrence_data and whose room
			// and article are in the temp room and article tables. Those tables must therefore
			// already exist.
			cSql = string.Format("SELECT fill_flat_occurrence_temp_table(occurrence_id, ?, false) " +
				"FROM (SELECT DISTINCT o.occurrence_id " +
				"FROM occurrence_data od " +
				"JOIN occurrence o USING (occurrence_id) " +
				"JOIN {0} r ON (o.room_id = r.id) " +
				"JOIN {1} a ON (o.article_id = a.id) " +
				"ORDER BY o.occurrence_id) AS foo", TEMP_ROOM_TABLE, TEMP_ARTICLE_TABLE);

			// The table name is passed as the ? argument of each fill_flat_occurrence_temp_table
			// call.
			oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { cTmpOccurrenceDynDataTableName }));
			if ((!oQuery.Success)) {
				global::Library.Functions.DebugOutput("RoomEquipmentExcelExporter:CreateOccurrenceDynDataTable() Unable to fill dyn data tmp table");

				oQuery.Close();
				return false;
			}

			oQuery.Close();
			return true;
		}
	}
}
