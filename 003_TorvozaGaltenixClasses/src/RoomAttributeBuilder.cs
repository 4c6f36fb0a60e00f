/*
 * Builds and caches the list of room attribute descriptors. Each descriptor pairs a localized
 * label and a symbol key with a SQL expression written against the XX placeholder, an import
 * alias, and, where needed, a join expression with ? placeholders plus the values to bind. The
 * first _BuildAttribs call builds the list and later calls reuse it. While building,
 * BuildFunctionLevelAttributes also fills the room-function query pieces that the public getters
 * expose, so those getters hold null arrays and empty strings until a build has read the level
 * names successfully. The dynamic groups come from the project's room preferences, and the
 * permission-gated groups appear only when the matching user rights value is below 4.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Vulcan;
using Torvoza.Galtenix.SQL;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Languages;
namespace Torvoza.Galtenix.Classes
{
	/// <summary>
	/// The RoomAttributeBuilder class.
	/// </summary>
	public class RoomAttributeBuilder : AttributeBuilder
	{
		/// <summary>
		/// Column aliases for the function-structure levels, two per level in level order, for
		/// example sr1no, sr1name, sr2no, sr2name.
		/// </summary>
		private Vulcan.__Array aRoomFunctionQueryColumnNames;
		/// <summary>
		/// One ExportAttribute per level that reads the srNid column produced by the room_levels
		/// subquery.
		/// </summary>
		private Vulcan.__Array aRoomFunctionQueryInternalExportAttributes;
		/// <summary>
		/// The srN.id column of each level in level order, for example sr1.id and sr2.id for two
		/// levels.
		/// </summary>
		private Vulcan.__Array aRoomFunctionIDColumns;
		/// <summary>
		/// The finished attribute list. _BuildAttribs rebuilds it only while it is empty, and
		/// nothing in this class clears it after it has been assigned.
		/// </summary>
		private Vulcan.__Array aCachedAttribs;
		/// <summary>
		/// Returned by ExportPrefix. Other code can replace it through the public setter, but only
		/// internal code can read it.
		/// </summary>
		private string cExportPrefix = "room";
		/// <summary>
		/// A chain of room_function_structure aliases in which each level is left-joined to the
		/// level above it through its parent column.
		/// </summary>
		private string cRoomFunctionQueryJoinPart = "";
		/// <summary>
		/// One r.level condition per level, joined with OR.
		/// </summary>
		private string cRoomFunctionQueryWherePart = "";
		/// <summary>
		/// Builds nothing. The attribute list and the query pieces are filled the first time
		/// _BuildAttribs runs.
		/// </summary>
		public RoomAttributeBuilder(Project oProject) : 
				base(oProject)
		{
			return;
		}
		/// <summary>
		/// Example for three levels: " r.level = sr1.id OR r.level = sr2.id OR r.level = sr3.id",
		/// matching a room whose level is any node on the chain.
		/// </summary>
		public string RoomFunctionQueryWherePart
		{
			get
			{
				return cRoomFunctionQueryWherePart;
			}
		}
		/// <summary>
		/// Matches the r alias that this class writes literally into its join and calc expressions,
		/// such as r.id.
		/// </summary>
		internal override string SearchPrefix
		{
			get
			{
				return "r";
			}
		}
		internal override string ColumnPrefix
		{
			get
			{
				return "r";
			}
		}
		/// <summary>
		/// The getter is internal and the setter is public, so outside code can change the prefix
		/// but cannot read it back.
		/// </summary>
		public override string ExportPrefix
		{
			internal get
			{
				return cExportPrefix;
			}
			set
			{
				cExportPrefix = value;
					return;
			}
		}
		/// <summary>
		/// Example for two levels: " room_function_structure sr1 LEFT JOIN room_function_structure
		/// sr2 ON (sr1.id = sr2.parent)".
		/// </summary>
		public string RoomFunctionQueryJoinPart
		{
			get
			{
				return cRoomFunctionQueryJoinPart;
			}
		}
		/// <summary>
		/// Filled by BuildFunctionLevelAttributes and replaced with a new array each time the level
		/// query succeeds.
		/// </summary>
		public Vulcan.__Array RoomFunctionIDColumns
		{
			get
			{
				return aRoomFunctionIDColumns;
			}
		}
		/// <summary>
		/// Holds the no and name aliases in the same order as the attributes appended for each
		/// level.
		/// </summary>
		public Vulcan.__Array RoomFunctionQueryColumnNames
		{
			get
			{
				return aRoomFunctionQueryColumnNames;
			}
		}
		public Vulcan.__Array RoomFunctionQueryInternalExportAttributes
		{
			get
			{
				return aRoomFunctionQueryInternalExportAttributes;
			}
		}
		/// <summary>
		/// Appends the groups in a fixed order: basic room fields, function levels, descriptions,
		/// areas, measurements, notes, statuses, equipment, zones, change times and id. Search
		/// separators mark group boundaries. Preference arrays are read only during this first
		/// build.
		/// </summary>
		internal override Vulcan.__Array _BuildAttribs()
		{
			if (VulcanRTFuncs.Functions.Empty(aCachedAttribs))
			{
				Vulcan.__Array aResult = null;
				uint i = 0;
				uint n = 0;
				string cAttribName = "";
				string cCalcMethod = "";
				string cImportMethod = "";
				string cJoinExpression = "";
				Vulcan.__Symbol cAttribKey = new Vulcan.__Symbol((string)null);
				Vulcan.__Array aRoomDescriptionAttributeNames = null;
				Vulcan.__Array aSqmAttribs = null;
				Vulcan.__Array aStatuses = null;
				AllAttribInfo oAttrInfo = null;
				uint nlen1 = 0;
				aResult = new Vulcan.__Array(new Vulcan.__Usual[]{});
				cAttribName = "";
				cCalcMethod = "";
				cImportMethod = "";
				// A separator opens the list before the first room field.
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOM_FUNC_NO") , 1, new Vulcan.__Symbol("ROOMFUNCTIONNUMBER") , 12, "CP", "XX.room_func_no", "room_func_no", 3);
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oAttrInfo));
				// The flag is set after the descriptor has been added. It still takes effect
				// because the array holds the same object.
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ACTUAL_ROOMNUMBER") + ":" , 3, new Vulcan.__Symbol("ARCITECTNUMBER") , 10, "C", "XX.arcitect_no", "", 3)));
				// Appends the description only when it is non-empty. For example, name "Office"
				// with description "North" gives "Office, North". An empty or NULL description
				// gives just "Office", because a NULL length does not satisfy > 0.
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NAME") + ":" , 3, new Vulcan.__Symbol("FULLNAME") , 18, "C", "XX.name || case when length(XX.description) > 0 then ', ' || XX.description else '' end", "full_room_name", 3);
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oAttrInfo));
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOMNAME") , 4, new Vulcan.__Symbol("NAME") , 14, "C", "XX.name", "room_name", 3)));
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOM_DESCRIPTION") , 4, new Vulcan.__Symbol("DESCRIPTION") , 10, "C", "XX.description", "", 3)));
				// Must run here so the level number and name columns follow the description, and
				// so the room-function query fields are filled as a side effect.
				this.BuildFunctionLevelAttributes(aResult);
				// Each row is read as name, active flag and numeric id, in columns 0, 1 and 2.
				aRoomDescriptionAttributeNames = oProject.RoomPreferencesManager.RoomDescriptionAttributeNames;
				nlen1 = VulcanRTFuncs.Functions.ALen(aRoomDescriptionAttributeNames);
				i = 1u;
				while ((i <= nlen1))
				{
					cAttribName = ((string)(((Vulcan.__Array)aRoomDescriptionAttributeNames)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]));
					bool bActive = (bool)(Vulcan.__Usual.op_Implicit(((Vulcan.__Array)aRoomDescriptionAttributeNames)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]));
					int iOrgID = ((int)(((Vulcan.__Array)aRoomDescriptionAttributeNames)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 2]));
					cAttribKey = VulcanRTFuncs.Functions.String2Symbol("RoomDesc" + cAttribName);
					// The join alias is built from the row id. For id 7 the calc is
					// "COALESCE(YYrd7.value, '')" and the join is "room_description YYrd7 ON
					// (YYrd7.room = r.id AND YYrd7.name=?)". The ? is bound to the description
					// name from the one-element array passed below.
					cCalcMethod = "COALESCE(YYrd" + VulcanRTFuncs.Functions.AsString(iOrgID) + ".value, '')";
					cImportMethod = "YYrd" + VulcanRTFuncs.Functions.AsString(iOrgID);
					cJoinExpression = "room_description YYrd" + VulcanRTFuncs.Functions.AsString(iOrgID) + " ON (YYrd" + VulcanRTFuncs.Functions.AsString(iOrgID) + ".room = r.id AND YYrd" + VulcanRTFuncs.Functions.AsString(iOrgID) + ".name=?)";
					oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 10, "C", cCalcMethod, cImportMethod, cJoinExpression, true, new Vulcan.__Array(new Vulcan.__Usual[]{cAttribName}), null, 2);
					oAttrInfo.CustomImportAttribute = new RoomDescriptionImportAttribute(cAttribName,cAttribName,oProject);
					// Import is allowed only for rows whose active flag is false.
					oAttrInfo.CanImportAttribute = !bActive;
					VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oAttrInfo));
					i += 1;
				}
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_USERROOMNO") , 4, new Vulcan.__Symbol("USERROOMNUMBER") , 12, "C", "XX.user_room_no", "", 3)));
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_DRAWING_NO") , 4, new Vulcan.__Symbol("DRAWINGNUMBER") , 12, "C", "XX.drawing_no", "", 3)));
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_DRAWING_NAME") , 4, new Vulcan.__Symbol("DRAWINGNAME") , 12, "C", "XX.drawing_name", "", 3)));
				cAttribName = Languages.Language.GetLang("LANG_PROG_GROSS_AREA");
				cAttribKey = new Vulcan.__Symbol("PROGRAMMEDGROSSSQM");
				// Scales programmed area by the gross/net factor of the room's level and treats a
				// NULL or zero factor as 1. For example, 20 with factor 1.25 gives 25, and 20 with
				// factor 0 gives 20.
				cCalcMethod = "(XX.programmed_sqm * CASE WHEN COALESCE(YYf_gross.gross_net_factor, 0) = 0 THEN 1 ELSE YYf_gross.gross_net_factor END)";
				cImportMethod = "programmed_gross_sqm";
				oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 0, new Vulcan.__Symbol((string)null) , __Usual._NIL, 10, "N", cCalcMethod, cImportMethod, "room_function_structure as YYf_gross ON YYf_gross.id = XX.level ", true, null, null, 2);
				oAttrInfo.CanImportAttribute = false;
				oAttrInfo.ExportAsExtraAttribute = true;
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				aSqmAttribs = oProject.RoomPreferencesManager.RoomSqmAttributeNames;
				nlen1 = VulcanRTFuncs.Functions.ALen(aSqmAttribs);
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_PROG_SQM") , 3, new Vulcan.__Symbol("PROGRAMMEDSQM") , 8, "N", "XX.programmed_sqm", "", 3);
				// When custom area names exist, the plain programmed area is read-only. Otherwise
				// it is imported through RoomAreaImportAttribute.
				if ((nlen1 != 0))
				{
					oAttrInfo.CanImportAttribute = false;
				}
				else
				{
					oAttrInfo.CustomImportAttribute = new RoomAreaImportAttribute(Languages.Language.GetLang("LANG_PROG_SQM") ,new Vulcan.__Symbol("PROGRAMMEDSQM") , oProject);
				}
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				i = 1u;
				while ((i <= nlen1))
				{
					// Each row is read as id in column 0 and name in column 1. For row [5, "Net"],
					// the key is PROG_SQM_Net, the calc is "YYsqm5.sqm", the import alias is
					// "YYp_sqm5", and the join binds ? to "Net".
					cAttribName = Languages.Language.GetLang("LANG_PROG_SQM") + " " + ((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1];
					cAttribKey = VulcanRTFuncs.Functions.String2Symbol("PROG_SQM_" + ((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]);
					cCalcMethod = "YYsqm" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]) + ".sqm";
					cImportMethod = "YYp_sqm" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]);
					cJoinExpression = "room_sqm YYsqm" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]) + " ON (YYsqm" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]) + ".room = r.id AND YYsqm" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]) + ".name=?)";
					oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 8, "N", cCalcMethod, cImportMethod, cJoinExpression, true, new Vulcan.__Array(new Vulcan.__Usual[]{((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]}), null, 2);
					oAttrInfo.CustomImportAttribute = new RoomCustomAreaImportAttribute(cAttribName,(string)((Vulcan.__Array)aSqmAttribs)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1],oProject);
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
					i += 1;
				}
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ACTUAL_SQM") , 3, new Vulcan.__Symbol("ACTUALSQM") , 8, "N", "XX.actual_sqm", "", 3);
				oAttrInfo.CustomImportAttribute = new RoomAreaImportAttribute(Languages.Language.GetLang("LANG_ACTUAL_SQM") ,new Vulcan.__Symbol("ACTUALSQM") , oProject);
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				cAttribName = Languages.Language.GetLang("LANG_DIFF_PROG_ACTUAL");
				cAttribKey = VulcanRTFuncs.Functions.String2Symbol("DIFF_PROG_ACTUAL");
				// Derived from the room's own columns, so there is no join, and it is never
				// importable.
				cCalcMethod = "(actual_sqm - programmed_sqm)";
				cImportMethod = "diff_prog_actual";
				oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 8, "N", cCalcMethod, cImportMethod, "", false, null, null, 2);
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				cAttribName = Languages.Language.GetLang("LANG_DIFF_PROG_ACTUAL") + " %";
				cAttribKey = VulcanRTFuncs.Functions.String2Symbol("DIFF_PROG_ACTUAL_PST");
				// Either area being zero yields 0, which avoids dividing by zero. For example,
				// programmed 20 and actual 25 give (25/20 - 1) * 100 = 25.
				cCalcMethod = "(CASE WHEN programmed_sqm = 0 OR actual_sqm = 0 THEN 0 ELSE ((actual_sqm / programmed_sqm) -1) * 100 END)";
				cImportMethod = "diff_prog_actual_pst";
				oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 8, "N", cCalcMethod, cImportMethod, "", false, null, null, 2);
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_TREATMENT_HEIGHT") , 4, new Vulcan.__Symbol("TREATMENTHEIGHT") , 8, "N", "XX.treatment_height", "", 3);
				oAttrInfo.CustomImportAttribute = new RoomAreaImportAttribute(Languages.Language.GetLang("LANG_TREATMENT_HEIGHT") , new Vulcan.__Symbol("TREATMENTHEIGHT"),oProject);
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_CIRCUMFERENCE") , 4, new Vulcan.__Symbol("TREATMENTCIRCUMFERENCE") , 8, "N", "XX.treatment_circumference", "", 3);
				oAttrInfo.CustomImportAttribute = new RoomAreaImportAttribute(Languages.Language.GetLang("LANG_CIRCUMFERENCE") , new Vulcan.__Symbol("TREATMENTCIRCUMFERENCE"),oProject);
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				uint nlen2 = 0;
				Vulcan.__Array aMeasurementTypes = null;
				// Each row is read as name, type value and active flag, in columns 0, 1 and 2.
				aMeasurementTypes = oProject.RoomPreferencesManager.RoomMeasurementTypes;
				nlen2 = VulcanRTFuncs.Functions.ALen(aMeasurementTypes);
				i = 1u;
				while ((i <= nlen2))
				{
					cAttribName = ((string)(((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0]));
					cAttribKey = VulcanRTFuncs.Functions.String2Symbol("MEASHUREMENT_" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]));
					bool bIsActive = (bool)(Vulcan.__Usual.op_Implicit(((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 2]));
					// The join alias uses the loop position, while the key, the import alias and
					// the bound ? use the type value. For a second row with type 9: the calc is
					// "COALESCE(YYmeasurement2.value, 0)", the join alias is YYmeasurement2 bound
					// to 9, the import alias is YYmeasurement9, and the key is MEASHUREMENT_9.
					cCalcMethod = "COALESCE(YYmeasurement" + VulcanRTFuncs.Functions.AsString(i) + ".value, 0)";
					cImportMethod = "YYmeasurement" + VulcanRTFuncs.Functions.AsString(((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]);
					cJoinExpression = "room_measurement YYmeasurement" + VulcanRTFuncs.Functions.AsString(i) + " ON (YYmeasurement" + VulcanRTFuncs.Functions.AsString(i) + ".room_id = r.id AND YYmeasurement" + VulcanRTFuncs.Functions.AsString(i) + ".type=?)";
					oAttrInfo = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 8, "N", cCalcMethod, cImportMethod, cJoinExpression, true, new Vulcan.__Array(new Vulcan.__Usual[]{((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1]}), null, 2);
					oAttrInfo.CustomImportAttribute = new RoomMeasurementImportAttribute(((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 0],((Vulcan.__Array)aMeasurementTypes)[Vulcan.__Usual.op_Implicit(((int)(i - 1))), 1],oProject);
					// As with descriptions, only inactive measurement types are importable.
					oAttrInfo.CanImportAttribute = !bIsActive;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
					i += 1;
				}
				// The note closes the room-field group before the separator that precedes the
				// status attributes.
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NOTE") , 4, new Vulcan.__Symbol("NOTE") , 15, "C", "XX.room_note", "", 3)));
				VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(new AllAttribInfoSearchSeparator()));
				// Label and code pairs for codes "0" to "4". They are shared as the option list
				// for every status and equipment attribute below.
				aStatuses = new Vulcan.__Array(new Vulcan.__Usual[]{new Vulcan.__Array(new Vulcan.__Usual[]{Languages.Language.GetLang("LANG_STATUS_NOT_CREATED"),"0"}),new Vulcan.__Array(new Vulcan.__Usual[]{Languages.Language.GetLang("LANG_STATUS_UNIQUE"),"1"}),new Vulcan.__Array(new Vulcan.__Usual[]{Languages.Language.GetLang("LANG_STANDARD"),"2"}),new Vulcan.__Array(new Vulcan.__Usual[]{Languages.Language.GetLang("LANG_DERIVED"),"3"}),new Vulcan.__Array(new Vulcan.__Usual[]{Languages.Language.GetLang("LANG_COPIED"),"4"})});
				if (((int)(oProject.User.RoomRights)) < 4)
				{
					// The displayed value comes from the room_rfp_type function, and the raw
					// rfp_type column is kept alongside it as the special select.
					oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_RFP_STATUS") , 2, 3, new Vulcan.__Symbol("RFPTYPETEXT") , 0, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "SO", "room_rfp_type(XX.id)", "", "",false, null,aStatuses,3);
					oAttrInfo.cSpesialSelectForSearchSelect = "XX.rfp_type";
					oAttrInfo.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
					// Codes 1 and 4 share the unique label, code 2 uses LANG_STATUS_FROM_STANDARD
					// rather than the LANG_STANDARD text in aStatuses, and any other code yields
					// NULL. Labels pass through QuoteSqlText so an apostrophe cannot end the SQL
					// literal.
					oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_RFP_STATUS_SHORT") , 2, 4, new Vulcan.__Symbol("RFPTYPETEXTSHORT") , 0, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "SO", "CASE WHEN XX.rfp_type = '0' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_NOT_CREATED")) + "' WHEN XX.rfp_type = '1' OR XX.rfp_type = '4' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_UNIQUE")) + "' WHEN XX.rfp_type = '2' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_FROM_STANDARD")) + "' WHEN XX.rfp_type='3' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_DERIVED")) + "' END", "rfp_type_short", "",false, null,aStatuses,3);
					oAttrInfo.cSpesialSelectForSearchSelect = "XX.rfp_type";
					oAttrInfo.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				}
				if (((int)(oProject.User.EquipmentRights)) < 4)
				{
					global::Domain.EquipmentListType envEquipmentListType;
					// The enumerator is walked by hand and disposed in the finally block below,
					// whether or not a step throws.
					IEnumerator<global::Domain.EquipmentListType> envEnumEquipmentListType = oProject.RoomPreferencesManager.EquipmentListTypes.GetEnumerator();
					try{
						while (envEnumEquipmentListType.MoveNext())
						{
							envEquipmentListType = envEnumEquipmentListType.Current;
							string cAdd = "";
							// The first list type is found by reference comparison with element 0.
							// Only its status key has no suffix, so it is EQUIPMENTTYPETEXT.
							// Another type with Id 3 gets EQUIPMENTTYPETEXT3. The created and
							// changed keys below always carry the Id.
							if ((object)envEquipmentListType == (object)oProject.RoomPreferencesManager.EquipmentListTypes[0])
							{
								cAdd = "";
							}
							else
							{
								cAdd = VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							}
							cAttribName = envEquipmentListType.Name + ": " + Languages.Language.GetLang("LANG_STATUS");
							cAttribKey = VulcanRTFuncs.Functions.String2Symbol("EQUIPMENTTYPETEXT" + cAdd);
							cCalcMethod = "room_equipment_type(r.id," + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + ")";
							cImportMethod = "YYequipment_type_" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							oAttrInfo = new AllAttribInfo(cAttribName , 3, 3, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "SO", cCalcMethod, cImportMethod, "",true, null,aStatuses,3);
							// Returns 0 as text when the room has no row for this list type, which
							// matches code "0" in aStatuses.
							oAttrInfo.cSpesialSelectForSearchSelect = "COALESCE((SELECT type FROM room_equipment_type WHERE room_id = r.id AND equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + "), 0)::text";
							oAttrInfo.CanImportAttribute = false;
							VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
							cAttribName = envEquipmentListType.Name + ": " + Languages.Language.GetLang("LANG_CREATED");
							cAttribKey = VulcanRTFuncs.Functions.String2Symbol("EQUIPMENT_LIST_TYPE_CREATED" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id));
							cCalcMethod = "(SELECT created FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " LIMIT 1)";
							cImportMethod = "YYequipment_type_created_" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							oAttrInfo = new AllAttribInfo(cAttribName , 3, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "DT", cCalcMethod, cImportMethod, "",true, null,aStatuses,3);
							oAttrInfo.CanImportAttribute = false;
							VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
							cAttribName = envEquipmentListType.Name + ": " + Languages.Language.GetLang("LANG_CREATED_BY");
							cAttribKey = VulcanRTFuncs.Functions.String2Symbol("EQUIPMENT_LIST_TYPE_CREATED_BY" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id));
							cCalcMethod = "(SELECT created_by FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " LIMIT 1)";
							cImportMethod = "YYequipment_type_created_by_" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							oAttrInfo = new AllAttribInfo(cAttribName , 3, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "C", cCalcMethod, cImportMethod, "",true, null,aStatuses,3);
							oAttrInfo.CanImportAttribute = false;
							VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
							// Uses the newest version_start from article_room_quantity_version for
							// this room and list type, and falls back to the created time when no
							// version exists.
							cAttribName = envEquipmentListType.Name + ": " + Languages.Language.GetLang("LANG_CHANGED");
							cAttribKey = VulcanRTFuncs.Functions.String2Symbol("EQUIPMENT_LIST_TYPE_MODIFIED" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id));
							cCalcMethod = "(SELECT COALESCE(modified, created) FROM (SELECT created, (select version_start FROM article_room_quantity_version where room_id=r.id AND equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " ORDER BY version_start DESC LIMIT 1) as modified FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " LIMIT 1) as foo1)";
							cImportMethod = "YYequipment_type_modified_" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							oAttrInfo = new AllAttribInfo(cAttribName , 3, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "DT", cCalcMethod, cImportMethod, "",true, null,aStatuses,3);
							oAttrInfo.CanImportAttribute = false;
							VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
							// Uses the same fallback as the changed time, taking the newest
							// version's username and otherwise created_by.
							cAttribName = envEquipmentListType.Name + ": " + Languages.Language.GetLang("LANG_CHANGED_BY");
							cAttribKey = VulcanRTFuncs.Functions.String2Symbol("EQUIPMENT_LIST_TYPE_MODIFIED_BY" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id));
							cCalcMethod = "(SELECT COALESCE(modified_by, created_by) FROM (SELECT created_by, (select username FROM article_room_quantity_version where room_id=r.id AND equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " ORDER BY version_start DESC LIMIT 1) as modified_by FROM room_equipment_type where room_id=r.id and equipment_list_type_id=" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id) + " LIMIT 1) as foo2)";
							cImportMethod = "YYequipment_type_modified_by_" + VulcanRTFuncs.Functions.AsString(envEquipmentListType.Id);
							oAttrInfo = new AllAttribInfo(cAttribName , 3, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "C", cCalcMethod, cImportMethod, "",true, null,aStatuses,3);
							oAttrInfo.CanImportAttribute = false;
							VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
						}
					}
					finally { if (envEnumEquipmentListType != null) envEnumEquipmentListType.Dispose(); }
				}
				if (((int)(oProject.User.RoomSurfaceTreatmentRights)) < 4)
				{
					// Follows the same pattern as the RFP status pair, using the surface-treatment
					// function and column.
					oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_STATUS") , 5, 3, new Vulcan.__Symbol("ROOMSURFACETREATMENTTYPETEXT") , 0, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "SO", "room_surface_treatment_type(XX.id)", "", "",false, null,aStatuses,3);
					oAttrInfo.cSpesialSelectForSearchSelect = "XX.room_surface_treatment_type";
					oAttrInfo.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
					oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_STATUS_SHORT") , 2, 4, new Vulcan.__Symbol("ROOMSURFACETREATMENTTYPETEXTSHORT") , 0, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "SO", "CASE WHEN XX.room_surface_treatment_type = '0' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_NOT_CREATED")) + "' WHEN XX.room_surface_treatment_type = '1' OR XX.room_surface_treatment_type = '4' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_UNIQUE")) + "' WHEN XX.room_surface_treatment_type = '2' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_STATUS_FROM_STANDARD")) + "' WHEN XX.room_surface_treatment_type='3' THEN '" + QuoteSqlText(Languages.Language.GetLang("LANG_DERIVED")) + "' END", "rst_type_short", "",false, null,aStatuses,3);
					oAttrInfo.cSpesialSelectForSearchSelect = "XX.room_surface_treatment_type";
					oAttrInfo.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				}
				if (((int)(oProject.User.RoomRights)) < 4)
				{
					// Each child of the zone top item becomes one zone attribute. A separator is
					// added only when there is at least one child.
					LevelItem envTopLevel = oProject.RoomPreferencesManager.GetZoneTopItem(true);
					n = VulcanRTFuncs.Functions.ALen(envTopLevel.Children);
					if ((n != 0))
					{
						VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(new AllAttribInfoSearchSeparator())));
					}
					i = 1u;
					while ((i <= n))
					{
						LevelItem envLevelItem;
						envLevelItem = ((LevelItem)(Vulcan.__Usual.ToObject(envTopLevel.Children[Vulcan.__Usual.op_Implicit(((int)(i - 1)))])));
						cAttribName = envLevelItem.Name;
						cAttribKey = VulcanRTFuncs.Functions.String2Symbol("Zone" + cAttribName);
						// Prefers the room's own zone mapping over the mapping of its standard
						// room, and gives '' when neither exists. For level id 12:
						// "COALESCE(YYzoneR12.zone, YYzoneS12.zone,'')".
						cCalcMethod = 					
						"COALESCE(YYzoneR" + VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID) + ".zone, YYzoneS" + VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID) + ".zone,'')";
						cImportMethod = "YYzone"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID);
						// The expression contains two ? placeholders, the standard-room map first
						// and the room map second. The parameter array on the descriptor below
						// repeats the level name twice so each placeholder gets a value in order.
						cJoinExpression = 			
						"zone_std_room_map YYzoneS"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+"  ON (YYzoneS"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+".room=XX.rfp_standard_room and YYzoneS"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+".zone_type=?) ";
						cJoinExpression += 			
						"LEFT JOIN zone_room_map YYzoneR"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+" ON (YYzoneR"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+".room = XX.id and YYzoneR"+VulcanRTFuncs.Functions.AsString(((DBRecord)envLevelItem).ID)+".zone_type=?)";
						uint j = 0;
						uint m = 0;
						Vulcan.__Array aSubLevels = null;
						aSubLevels = new Vulcan.__Array(new Vulcan.__Usual[]{});
						m = VulcanRTFuncs.Functions.ALen(envLevelItem.Children);
						j = 1u;
						while ((j <= m))
						{
							// Each sublevel NAME, read by member name at run time, becomes one
							// option and is also handed to RoomZoneImportAttribute.
							VulcanRTFuncs.Functions.AAdd(aSubLevels, VulcanRTFuncs.Functions.IVarGet(((LevelItem)(Vulcan.__Usual.ToObject(envLevelItem.Children[Vulcan.__Usual.op_Implicit(((int)(j - 1)))]))), "NAME"));
							j += 1;
						}
						AllAttribInfo envAttribute = new AllAttribInfo(cAttribName , 2, 4, cAttribKey , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 10, "S", cCalcMethod, cImportMethod, cJoinExpression,true, new Vulcan.__Array(new Vulcan.__Usual[]{envLevelItem.Name,envLevelItem.Name}),aSubLevels,2);
						envAttribute.CustomImportAttribute = new RoomZoneImportAttribute(cAttribName,oProject,aSubLevels);
						envAttribute.CanImportAttribute = true;
						VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(envAttribute)));
						i += 1;
					}
				}
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(new AllAttribInfoSearchSeparator())));
				// The latest time in log_room for the room. This entry appears regardless of
				// rights.
				cCalcMethod = "(SELECT MAX(time) FROM log_room WHERE room=XX.id)";
				oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_LAST_CHANGED") + " " + Languages.Language.GetLang("LANG_ROOMCORE") , 2, 4, new Vulcan.__Symbol("ROOMCORELASTCHANGED") , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "DT", cCalcMethod, "room_core_last_changed", "", false, null, null, 2);
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				if (((int)(oProject.User.RoomRights)) < 4)
				{
					// Added only with the same RoomRights check that gates the RFP status entries.
					cCalcMethod = "(SELECT MAX(time) FROM get_rfp_room_log(XX.id))";
					oAttrInfo = new AllAttribInfo(Languages.Language.GetLang("LANG_LAST_CHANGED") + " " + Languages.Language.GetLang("LANG_RFP") , 2, 4, new Vulcan.__Symbol("RFPLASTCHANGED") , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "DT", cCalcMethod, "rfp_last_changed", "", false, null, null, 2);
					oAttrInfo.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				}
				// The id comes last and is read-only.
				oAttrInfo = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOM_ID") , 4, new Vulcan.__Symbol("ID") , 6, "I", "XX.id", "id", 3);
				oAttrInfo.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aResult, (__Usual.op_Implicit(oAttrInfo)));
				// Stored only after every group has been appended. The next call skips the whole
				// block.
				aCachedAttribs = aResult;
			}
			return aCachedAttribs;
		}
		/// <summary>
		/// Reads the level names of the project's room function structure in no order. Each level N
		/// gets a number attribute and a name attribute with aliases srNno and srNname, and
		/// contributes to the join, where and select pieces. If the query fails, it logs, closes
		/// the query and returns without appending anything or resetting the query fields.
		/// </summary>
		private void BuildFunctionLevelAttributes(Vulcan.__Array aAttributesToAppendTo)
		{
			Torvoza.Galtenix.Library.CSQLQuery oQuery = null;
			string cLevelPrefix = "";
			string cNamePrefix = "";
			string cNoPrefix = "";
			int iLevelCount = 0;
			AllAttribInfo oNewAttrib = null;
			Vulcan.__Array aLevels = null;
			aLevels = new Vulcan.__Array(new Vulcan.__Usual[]{});
			cLevelPrefix = "";
			cNamePrefix = "";
			cNoPrefix = "";
			iLevelCount = 1;
			// The single ? is bound to the project number.
			oQuery = new Vo.Library.SQLQuery(oProject.Connection,"SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no",new Vulcan.__Array(new Vulcan.__Usual[]{oProject.Number}));
			if (!( oQuery.Success ))
			{
				global::Library.Functions.DebugOutput("RoomExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
				oQuery.Close();
			}
			else
			{
				// Resets all query fields before the loop so a repeated run does not append to
				// earlier values.
				aRoomFunctionIDColumns = new Vulcan.__Array(new Vulcan.__Usual[]{});
				aRoomFunctionQueryColumnNames = new Vulcan.__Array(new Vulcan.__Usual[]{});
				aRoomFunctionQueryInternalExportAttributes = new Vulcan.__Array(new Vulcan.__Usual[]{});
				cRoomFunctionQueryJoinPart = "";
				cRoomFunctionQueryWherePart = "";
				string cLevelSelect = "";
				string cLevelWhere = "";
				while (!( oQuery.EOF ))
				{
					cLevelPrefix = "sr" + VulcanRTFuncs.Functions.AsString(iLevelCount);
					cNamePrefix = cLevelPrefix + "name";
					cNoPrefix = cLevelPrefix + "no";
					// Level 1 is the base table. Each later level is left-joined to the previous
					// one through its parent column.
					if ((iLevelCount == 1))
					{
						cRoomFunctionQueryJoinPart = string.Format(" room_function_structure {0}", cLevelPrefix);
						cRoomFunctionQueryWherePart = "";
					}
					else
					{
						cRoomFunctionQueryJoinPart += string.Format(" LEFT JOIN room_function_structure {0} ON (sr{1}.id = {0}.parent)", cLevelPrefix, iLevelCount - 1);
						cRoomFunctionQueryWherePart += " OR";
					}
					// Example for two levels: " sr1.no as sr1no, sr1.name as sr1name, sr1.id AS
					// sr1id, sr2.no as sr2no, sr2.name as sr2name, sr2.id AS sr2id". The comma is
					// prefixed only from level 2 onward.
					cLevelSelect += string.Format("{3} {0}.no as {1}, {0}.name as {2}, {0}.id AS {0}id", cLevelPrefix, cNoPrefix, cNamePrefix, iLevelCount>1?",":"");
					// Example for two levels: " r.level = room_levels.sr1id OR r.level =
					// room_levels.sr2id".
					cLevelWhere += string.Format("{1} r.level = room_levels.{0}id", cLevelPrefix, iLevelCount>1?" OR":"");
					cRoomFunctionQueryWherePart +=  string.Format(" r.level = {0}.id", cLevelPrefix);
					VulcanRTFuncs.Functions.AAdd(aRoomFunctionIDColumns, (cLevelPrefix + ".id"));
					// The calc and import alias are just the column alias, resolved through the
					// room_levels subquery join set later.
					oNewAttrib = new AllAttribInfo(oQuery.FieldGetStringByName("name") + " (" + Languages.Language.GetLang("LANG_NO") + ")" , 2, 4, VulcanRTFuncs.Functions.String2Symbol(cNoPrefix) , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "C", cNoPrefix, cNoPrefix, "",true, null,null,1);
					oNewAttrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aLevels, (__Usual.op_Implicit(oNewAttrib)));
					oNewAttrib = new AllAttribInfo(oQuery.FieldGetStringByName("name") + " (" + Languages.Language.GetLang("LANG_NAME") + ")" , 2, 4, VulcanRTFuncs.Functions.String2Symbol(cNamePrefix) , 3, new Vulcan.__Symbol((string)null) , __Usual._NIL, 12, "C", cNamePrefix, cNamePrefix, "",true, null,null,1);
					oNewAttrib.CanImportAttribute = false;
					VulcanRTFuncs.Functions.AAdd(aLevels, (__Usual.op_Implicit(oNewAttrib)));
					VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryColumnNames, (cNoPrefix));
					VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryColumnNames, (cNamePrefix));
					VulcanRTFuncs.Functions.AAdd(aRoomFunctionQueryInternalExportAttributes,__Usual.op_Implicit(new ExportAttribute(cLevelPrefix + ".id", cLevelPrefix + "id", cLevelPrefix + "id", 2, 1, "C")));
					// Advancing the query and the counter together keeps each level name aligned
					// with its srN aliases.
					oQuery.Skip(1);
					iLevelCount += 1;
				}
				oQuery.Close();
				// Starts from top-level rows (sr1 with no parent) and expands each chain downward.
				// The room then joins the row whose id at any level equals its level. For example,
				// with one level: "(SELECT  sr1.no as sr1no, sr1.name as sr1name, sr1.id AS sr1id
				// FROM  room_function_structure sr1 WHERE sr1.parent IS NULL) room_levels ON (
				// r.level = room_levels.sr1id)".
				string cJoinExpression = string.Format("(SELECT {0} FROM {1} WHERE sr1.parent IS NULL) room_levels ON ({2})", cLevelSelect, cRoomFunctionQueryJoinPart, cLevelWhere);
				uint i = 1;
				uint len = VulcanRTFuncs.Functions.ALen(aLevels);
				while ((i <= len))
				{
					oNewAttrib = ((AllAttribInfo)(Vulcan.__Usual.ToObject(aLevels[Vulcan.__Usual.op_Implicit(((int)(i - 1)))])));
							// Set only after the loop, because the full join is known only once
							// every level has been read. The empty array means no parameters, as
							// the join has no ? placeholders. With zero levels aLevels is empty
							// and nothing is appended.
							oNewAttrib.SetJoinExpression(cJoinExpression,new Vulcan.__Array(new Vulcan.__Usual[]{}));
					VulcanRTFuncs.Functions.AAdd(aAttributesToAppendTo, (__Usual.op_Implicit(oNewAttrib)));
					i += 1;
				}
			}
			return;
		}
		/// <summary>
		/// Doubles single quotes for use inside a SQL string literal and turns null into "". For
		/// example, "it's" becomes "it''s".
		/// </summary>
		private static string QuoteSqlText(string cText)
		{
			return cText == null ? "" : cText.Replace("'", "''");
		}
	}
}
