/*
 * Loads, caches and searches one project's technical-database data: systems, components, standard
 * components, contracts, locations, status and maintenance option lists, classifications and IFC
 * model data. Lookup lists load lazily behind flags and are reset by Clear: MakeValid fills the
 * contract, location and status lists, and LoadMaintenanceOptions fills the maintenance lists.
 * Systems pass through an id-keyed cache filled by CreateSystem, so repeated queries hand back the
 * same TdbSystem instance, and the combined searches rely on that cache to attach found components
 * to their systems. Searches build SQL from search-window fragments or DbFilter conditions, bind
 * the project number and other parameters in placeholder order, and wrap each row in a loaded
 * domain object. The attribute list from _BuildAttribs carries the column aliases and placeholder
 * tokens that the advanced searches later rewrite into real SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Vulcan;
using Vulcan.VO;
using soltaDex.edmiCOM;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

using Torvoza.Galtenix.Library;



namespace Torvoza.Galtenix.Classes
{
    using SQLQuery = Vo.Library.SQLQuery;
    /// <summary>
    /// Manager for the project's technical database, layered on OldManager and holding per-project
    /// caches of lookup lists, systems, folders, classifications and component-to-GUID mappings.
    /// The caches live as long as the manager instance, so anything that changes the database
    /// behind them has to call Clear, ClearSystemCache, ClearIfcCache or
    /// AddMaintenanceInternalActionType before the cached values are trusted again.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class TdbManager: OldManager
	{
		/// <summary>
		/// Sets the inherited report-saved type tag to "Tdb"; every other cache starts empty and
		/// fills on first use.
		/// </summary>
		public TdbManager(Project oProject) : base(oProject)
		{
			cReportSavedType = "Tdb";
		}

		/// <summary>
		/// Location choices as {display text, location no} pairs, built by MakeValid from
		/// tdb_location and reset to null by Clear.
		/// </summary>
		protected Vulcan.__Array aLocations;
		
		/// <summary>
		/// Element status strings from tdb_element_status, filled by MakeValid and used as the
		/// choice list of the status attribute.
		/// </summary>
		protected Vulcan.__Array aElementStatusOptions;
		
		/// <summary>
		/// Contracts visible to the current user as {display text, contract no} pairs; when the
		/// user is not limited to specific contracts a blank {"", ""} pair is placed first.
		/// </summary>
		protected Vulcan.__Array aContracts;
		
		/// <summary>
		/// Every contract of the project as {display text, contract no} pairs, with no blank entry
		/// and no per-user filtering.
		/// </summary>
		protected Vulcan.__Array aAllContracts;
		
		/// <summary>
		/// Set only at the very end of a complete MakeValid run; while false, each property backed
		/// by MakeValid re-runs all of its queries.
		/// </summary>
		protected bool lValid;
		
		/// <summary>
		/// Set before the maintenance queries run, so LoadMaintenanceOptions reads the tables at
		/// most once per manager, even when a query fails.
		/// </summary>
		protected bool lMaintenanceOptionsRead;
		
		/// <summary>
		/// While true, MaintenanceInternalActionTypes returns its cached list;
		/// AddMaintenanceInternalActionType clears it to force a reload.
		/// </summary>
		protected bool lMaintenanceInternalActionTypesValid;
		
		/// <summary>
		/// True when the current user is mapped to specific contracts in tdb_contract_user_map; it
		/// then limits which contract numbers GetContractNo will accept.
		/// </summary>
		protected bool lUserLimitedContracts;
		
		/// <summary>
		/// Contract number new systems receive through GetContractNo; empty means no default.
		/// </summary>
		protected string cDefaultContractNo;
		
		/// <summary>
		/// Identity cache of TdbSystem objects keyed by system ID, created lazily by CreateSystem
		/// and read by GetSystem, GetOrCreateSystem and the combined searches.
		/// </summary>
		protected HashMap oSystemsHashMap;
		
		/// <summary>
		/// Folder cache keyed by folder ID; AddFolder keeps the first folder stored under an ID.
		/// </summary>
		protected HashMap oFolderHashMap;
		
		/// <summary>
		/// Component classification records keyed by classification code, built once by
		/// GetComponentClassificationRecordsHashTable.
		/// </summary>
		protected System.Collections.Hashtable oComponentClassificationHashTable;
		
		/// <summary>
		/// System classifications keyed by classification number, built once by
		/// GetSystemClassificationsHashTable.
		/// </summary>
		protected System.Collections.Hashtable oSystemClassificationHashTable;
		
		/// <summary>
		/// Maintenance staff values as strings, ordered by value.
		/// </summary>
		protected Vulcan.__Array aMaintenanceStaffs;
		
		/// <summary>
		/// Maintenance interval options as {label, value as string} pairs, ordered by value.
		/// </summary>
		protected Vulcan.__Array aMaintenanceIntervalOptions;
		
		/// <summary>
		/// Internal control option values as strings, ordered by value.
		/// </summary>
		protected Vulcan.__Array aMaintenanceInternalControlOptions;
		
		/// <summary>
		/// Distinct maintenance interval actions found in tdb_maintenance, rebuilt whenever
		/// lMaintenanceInternalActionTypesValid is false.
		/// </summary>
		protected Vulcan.__Array aMaintenanceInternalActionTypes;
		
		/// <summary>
		/// Value of the internal control option row flagged is_default; when several rows carry the
		/// flag, the last one read wins.
		/// </summary>
		protected string cDefaultMaintenanceInternalControlOption;
		
		/// <summary>
		/// Plain flag behind RunningAsMidafenExe; nothing in this class reads it.
		/// </summary>
		protected bool lRunningAsMidafenExe;
		
		/// <summary>
		/// Window reference stored through MidafenAppWindow; this class only stores and returns it.
		/// </summary>
		protected Vulcan.VO.AppWindow oMidafenAppWindow;
		
		/// <summary>
		/// Builds the attribute descriptors that describe the columns shown, searched, exported and
		/// imported for systems and components. Each descriptor carries a localized caption, a
		/// symbol, an SQL expression and flags, and they are appended in display order. Some
		/// expressions use the prefixes COMMON. and ONLY_COMP. or tokens such as spes_tfm_no;
		/// SearchAdvanced, SearchComponentsAdvanced and SearchSystemsAdvanced rewrite these into
		/// concrete table aliases. Optional groups depend on the project preferences read through
		/// DisableResponsibility and EnableDV and on oProject.IsShowNS3420ForMIDAFEN, so the number
		/// of entries and their positions change from project to project.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
		public override Vulcan.__Array _BuildAttribs(params Vulcan.__Usual[] args)
		{
			// The same level value goes to every AllAttribInfo and AllAttribInfoExcelOnly
			// descriptor built below.
			int nLevel = 6;
			Vulcan.__Array aAttribs = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// The expression is the placeholder token spes_tfm_no and not a real column: the
			// advanced searches replace it with c.component_number for components or
			// t.system_number for systems, so one attribute covers both numbering columns.
			Torvoza.Galtenix.Classes.AllAttribInfo oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_CLASSIFICATION_NUMBER"), 1, new Vulcan.__Symbol("NUMBER"), 17, "C", "spes_tfm_no", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// Rows without a location show 'XX' because of the coalesce in the expression. The
			// choice list comes from Locations, which calls MakeValid, so building the attributes
			// also loads contracts, locations and statuses if they are not yet cached.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOCATION_CODE"), nLevel, 4, new Vulcan.__Symbol("LOCATION"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 10, "S", "coalesce(location, 'XX')::text", "", "", false, null, Locations, 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// Excel-only descriptors such as this one name plain spreadsheet columns (sys_class,
			// sys_runno, comp_runno, standard_comp_name) and carry no choice list.
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoExcelOnly(Torvoza.Galtenix.Language.Language.GetLang("LANG_SYSTEM_CLASSIFICATION"), nLevel, 1, new Vulcan.__Symbol((string)null), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 0, "C", "sys_class", "", "", false, null, null, 1)));
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoExcelOnly(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_SYSTEM_RUN_NO"), nLevel, 4, new Vulcan.__Symbol((string)null), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 0, "C", "sys_runno", "", "", false, null, null, 1)));
			// The ONLY_COMP. prefix marks a field that exists only on components. SearchAdvanced
			// looks for this prefix in the WHERE text to send the search to components alone.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TFM_TYPE"), 4, new Vulcan.__Symbol("CLASSIFICATIONCODE"), 10, "C", "ONLY_COMP.classification", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoExcelOnly(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_COMPONENT_RUN_NO"), nLevel, 4, new Vulcan.__Symbol((string)null), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 0, "C", "comp_runno", "", "", false, null, null, 1)));
			if (!DisableResponsibility)
			{
				// The expression negates ONLY_COMP.is_unique, so the displayed logical value is
				// true when the component is not unique.
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_TYPE_UNIQUE"), 4, new Vulcan.__Symbol("ISTYPEUNIQUETEXT"), 8, "L", "(NOT ONLY_COMP.is_unique)", "", 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			}
			// COMMON. fields exist on both systems and components; the advanced searches rewrite
			// COMMON. to c. or t. depending on which table they query.
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), 3, new Vulcan.__Symbol("NAME"), 15, "C", "COMMON.name", "", 1)));
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_LOCATION"), 3, new Vulcan.__Symbol("LOCATIONDESCRIPTION"), 12, "C", "COMMON.location_description", "", 1)));
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"), 3, new Vulcan.__Symbol("DESCRIPTION"), 25, "C", "COMMON.description", "", 1)));
			// Product, manufacturer and supplier columns appear only when the project preference
			// midafen-enable-tiandv is set.
			if (EnableDV)
			{
				// COALESCE prefers the linked standard component's product name (alias std) and
				// falls back to the component's own value when there is no standard component or
				// its value is null.
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_NAME"), 3, new Vulcan.__Symbol("PRODUCTNAME"), 10, "C", "COALESCE(std.product_name, ONLY_COMP.product_name)", "", 1)));
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 4, new Vulcan.__Symbol("ALTERNATIVENO"), 10, "C", "COALESCE(std.alternative_no, ONLY_COMP.alternative_no)", "", 1)));
				// Search uses the token spes_manufacturer_name, which becomes
				// COALESCE(std_man.name, m.name) in component searches and m.name in system
				// searches; manufacturer_name is the result column of the load queries. Import
				// goes through a firm-specific import attribute instead of the plain column.
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), 3, new Vulcan.__Symbol("MANUFACTURERNAME"), 10, "C", "spes_manufacturer_name", "manufacturer_name", 1);
				oAttrib.CustomImportAttribute = new Torvoza.Galtenix.Classes.TdbComponentImportFirmAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), oProject, Torvoza.Galtenix.Classes.TdbComponentImportFirmAttributeType.MANUFACTURER);
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				// Organization number columns can be shown and imported but CanSearchAttribute is
				// turned off, so they are not offered as search criteria.
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER") + "/" + Torvoza.Galtenix.Language.Language.GetLang("LANG_ORGANIZATIONNO"), 4, new Vulcan.__Symbol("MANUFACTURERORGNO"), 10, "C", "spes_manufacturer_org_no", "manufacturer_org_no", 1);
				oAttrib.CanSearchAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				// Same pattern as the manufacturer: the spes_supplier_name token is rewritten by
				// the advanced searches, and import uses the supplier variant of the firm import
				// attribute.
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"), 3, new Vulcan.__Symbol("SUPPLIERNAME"), 10, "C", "spes_supplier_name", "supplier_name", 1);
				oAttrib.CustomImportAttribute = new Torvoza.Galtenix.Classes.TdbComponentImportFirmAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"), oProject, Torvoza.Galtenix.Classes.TdbComponentImportFirmAttributeType.SUPPLIER);
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER") + "/" + Torvoza.Galtenix.Language.Language.GetLang("LANG_ORGANIZATIONNO"), 4, new Vulcan.__Symbol("SUPPLIERORGNO"), 10, "C", "spes_supplier_org_no", "supplier_org_no", 1);
				oAttrib.CanSearchAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			}
			// From here on most descriptors set CanImportAttribute to false, leaving them display
			// and search only.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_QUANTITY"), 4, new Vulcan.__Symbol("QUANTITYSTRVAL"), 8, "I", "ONLY_COMP.quantity", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNIT"), 4, new Vulcan.__Symbol("QUANTITYUNIT"), 10, "C", "ONLY_COMP.quantity_unit", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// The r. alias is the room table that every component and system query in this class
			// LEFT JOINs, so these expressions resolve in all of them.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM_FUNC_NO"), 4, new Vulcan.__Symbol("ROOMFUNCNO"), 10, "C", "r.room_func_no", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOMNAME"), 4, new Vulcan.__Symbol("ROOMNAME"), 15, "C", "r.name", "room_name", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// The column name arcitect_no is used exactly as the room table defines it.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), 4, new Vulcan.__Symbol("ROOMARCHITECTNUMBER"), 10, "C", "r.arcitect_no", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_USERROOMNO"), 4, new Vulcan.__Symbol("ROOMUSERROOMNO"), 10, "C", "r.user_room_no", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			if (!DisableResponsibility)
			{
				// Choices come from the project's ArticleResponsibility list; this whole
				// descriptor is left out when responsibility is disabled.
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_RESPONSIBILITY"), nLevel, 4, new Vulcan.__Symbol("RESPONSIBILITY"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 10, "S", "COMMON.responsibility", "", "", false, null, oProject.ArticleResponsibility, 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			}
			// The contract number choices come from Contracts, which for an unrestricted user
			// begins with a blank entry that allows clearing the contract.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT") + " - " + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_NO")), nLevel, 4, new Vulcan.__Symbol("CONTRACTNO"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 10, "S", "COMMON.contract_no", "", "", false, null, Contracts, 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// contr. is the tdb_contract alias joined on both contract number and project ID in
			// the search queries.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT") + " - " + VulcanRTFuncs.Functions.Lower(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME")), 4, new Vulcan.__Symbol("CONTRACTTEXT"), 12, "C", "contr.name", "", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// The four NS3420 descriptors are added only when the project enables them, which
			// shifts the positions of everything after them.
			if (oProject.IsShowNS3420ForMIDAFEN)
			{
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_CODE"), 4, new Vulcan.__Symbol("NS3420CODE"), 8, "C", "COMMON.ns3420_code", "", 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_RUNNO"), 4, new Vulcan.__Symbol("NS3420POSTNO"), 8, "I", "COMMON.ns3420_runno", "", 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_TEXT"), 4, new Vulcan.__Symbol("NS3420TEXT"), 12, "C", "COMMON.ns3420_text", "", 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
				oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Torvoza.Galtenix.Language.Language.GetLang("LANG_NS_SUB_TEXT"), 4, new Vulcan.__Symbol("NS3420SUBTEXT"), 12, "C", "COMMON.ns3420_sub_text", "", 1);
				oAttrib.CanImportAttribute = false;
				VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			}
			// Status choices come from ElementStatusOptions, loaded by MakeValid.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfo(Torvoza.Galtenix.Language.Language.GetLang("LANG_STATUS"), nLevel, 4, new Vulcan.__Symbol("STATUS"), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 10, "S", "COMMON.status", "", "", false, null, ElementStatusOptions, 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.AllAttribInfoExcelOnly(Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_COMPONENT"), nLevel, 3, new Vulcan.__Symbol((string)null), 0, new Vulcan.__Symbol((string)null), Vulcan.__Usual._NIL, 0, "C", "standard_comp_name", "", "", false, null, null, 1)));
			// file_count.file_count is the per-item document count subquery joined into the search
			// queries; for components it adds the files of the linked standard component.
			oAttrib = new Torvoza.Galtenix.Classes.AllAttribInfoBasic(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER_OF_DOCUMENTS"), 4, new Vulcan.__Symbol("DOCUMENTCOUNT"), 10, "I", "file_count.file_count", "document_count", 1);
			oAttrib.CanImportAttribute = false;
			VulcanRTFuncs.Functions.AAdd(aAttribs, __Usual.op_Implicit(oAttrib));
			// Position in the array is the order of the AAdd calls above, including the
			// conditional groups.
			return aAttribs;
		}
		
		/// <summary>
		/// Runs an advanced search from the search window and routes it by the prefixes in the
		/// WHERE text. If the text names ONLY_SYS. and ONLY_COMP. fields together, an error box is
		/// shown and an empty array returned. A query with only component fields searches
		/// components, one with only system fields searches systems, and one with neither searches
		/// both, nests each found component under its cached system and returns components and
		/// systems in one name-sorted array. A null or empty result object gives an empty array.
		/// </summary>
		public virtual Vulcan.__Array SearchAdvanced(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRes)))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			// At2 returns the 1-based position of the text or 0 when it is absent, so each flag
			// simply records whether that prefix occurs anywhere in the WHERE part.
			bool lSystemFields = VulcanRTFuncs.Functions.At2("ONLY_SYS.", oRes.WherePart) != 0u;
			bool lComponentFields = VulcanRTFuncs.Functions.At2("ONLY_COMP.", oRes.WherePart) != 0u;
			if (lSystemFields && lComponentFields)
			{
				new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_CAN_NOT_SEARCH_BOTH_FIELDS_ONLY_FOR_SYSTEM_AND_COMPONENT")}).Show(new Vulcan.__Usual[0]);
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			if (lComponentFields)
			{
				return SearchComponentsAdvanced(oRes);
			}
			if (lSystemFields)
			{
				return SearchSystemsAdvanced(oRes);
			}
			// Systems are searched first because SearchSystemsAdvanced fills the system cache
			// through CreateSystem, and GetSystem below reads that cache.
			Vulcan.__Array aSystems = SearchSystemsAdvanced(oRes);
			Vulcan.__Array aComponents = SearchComponentsAdvanced(oRes);
			// Each found system has its component list emptied, so after the loop it holds only
			// components that matched this search and not ones attached earlier.
			VulcanRTFuncs.Functions.ASend(aSystems, "CLEARCOMPONENTS", new Vulcan.__Usual[0]);
			uint nCount = VulcanRTFuncs.Functions.ALen(aComponents);
			for (uint nPos = 1u; nPos <= nCount; nPos++)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = (Torvoza.Galtenix.Classes.TdbComponent)Vulcan.__Usual.ToObject(aComponents.__GetElement(checked((int)nPos - 1)));
				// GetSystem only reads the cache. A component whose system is not cached stays in
				// the flat result but is attached to no system.
				Torvoza.Galtenix.Classes.TdbSystem oSys = GetSystem(oComp.SystemID);
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSys)))
				{
					oSys.AddComponent(oComp);
				}
			}
			// The systems go onto the end of the component array, which then serves as the
			// combined result.
			global::Library.Functions.AAppend(aComponents, aSystems);
			// NameSortBlock orders case-insensitively by each item's GetTextForName, so systems
			// and components interleave by name instead of staying grouped by type.
			VulcanRTFuncs.Functions.ASort(new Vulcan.__Usual[]{(Vulcan.__Usual)aComponents, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock)new NameSortBlock()});
			return aComponents;
		}
		
		/// <summary>
		/// Returns true as soon as one query string has non-zero length. If all are empty, it shows
		/// an info box asking for a search condition and returns false. Callers trim their inputs
		/// first, so a string of spaces counts as empty there.
		/// </summary>
		public virtual bool _ValidateSearchOptions(Vulcan.__Array aQueryStrings)
		{
			int nCount = checked((int)VulcanRTFuncs.Functions.ALen(aQueryStrings));
			for (int nPos = 1; nPos <= nCount; nPos++)
			{
				if (((string)aQueryStrings.__GetElement(nPos - 1)).Length != 0)
				{
					return true;
				}
			}
			new Vulcan.VO.InfoBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_MUST_HAVE_SEARCH_CONDITION")}).Show(new Vulcan.__Usual[0]);
			return false;
		}
		
		/// <summary>
		/// Triggers the one-time maintenance option load before returning the staff list.
		/// </summary>
		public virtual Vulcan.__Array MaintenanceStaffs
		{
			get
			{
				LoadMaintenanceOptions();
				return aMaintenanceStaffs;
			}
		}
		
		/// <summary>
		/// Casts the folder ID to uint as the map key; a second folder with the same ID is ignored
		/// and the first one stays cached.
		/// </summary>
		public virtual void AddFolder(Torvoza.Galtenix.Classes.TdbFileFolder oFolder)
		{
			if (!oFolderHashMap.ContainsKey(checked((uint)oFolder.ID)))
			{
				oFolderHashMap.Put(checked((uint)oFolder.ID), __Usual.op_Implicit(oFolder));
			}
		}
		
		/// <summary>
		/// Runs the search-window query against components only. COMMON. and ONLY_COMP. in the
		/// WHERE text become the component alias c., COMMON. in the FROM text does the same, and
		/// the dynamic-data function name is swapped for its component version. The placeholder
		/// tokens become real component columns. The pieces go into the standard component query,
		/// and parameters are bound in the order their placeholders occur. Rows are wrapped as
		/// TdbComponent objects; the first row that fails to load shows an error box and ends the
		/// loop, returning only the components loaded before it.
		/// </summary>
		public virtual Vulcan.__Array SearchComponentsAdvanced(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRes)))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			string cWhere = oRes.WherePart;
			// Example: "COMMON.status = ?" becomes "c.status = ?", which matches the alias of
			// tdb_component in the query below.
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"COMMON.", (Vulcan.__Usual)"c."});
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"ONLY_COMP.", (Vulcan.__Usual)"c."});
			string cFrom = oRes.FromPart;
			cFrom = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cFrom, (Vulcan.__Usual)"COMMON.", (Vulcan.__Usual)"c."});
			// TdbSearchDynDataAttribute( is a function-call token from the search window; for
			// components it becomes get_all_tdb_comp_data_in_project(, and SearchSystemsAdvanced
			// swaps in the system function instead.
			cFrom = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cFrom, (Vulcan.__Usual)"TdbSearchDynDataAttribute(", (Vulcan.__Usual)"get_all_tdb_comp_data_in_project("});
			// The replacements of the spes_ tokens must come after the prefix rewrites above,
			// because their targets also start with c. and would otherwise be rewritten again.
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_tfm_no", (Vulcan.__Usual)"c.component_number"});
			// Manufacturer and supplier searches check the standard component's firm first
			// (std_man, std_sup) and the component's own firm second.
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_manufacturer_name", (Vulcan.__Usual)"COALESCE(std_man.name, m.name)"});
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_supplier_name", (Vulcan.__Usual)"COALESCE(std_sup.name, sup.name)"});
			// Component query shared in shape with SearchComponents, GetComponentsForSupplier and
			// GetSystemAndComponentsForRoom. It joins the owning system for its location, room,
			// suppliers, contract, the standard component with its firms, and a file count that
			// adds the component's own files to those of its standard component, with COALESCE
			// turning a missing side into 0 (for example 2 own files plus 3 standard files gives
			// 5). The classification table is comma-joined and tied in through the WHERE
			// condition. The search window's FROM fragment goes right after the system join and
			// its left-join fragment after the classification table.
			string cQuery = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) "
				+ cFrom
				+ " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl "
				+ oRes.LeftFromPart
				+ " WHERE (cl.classification=c.classification) "
				+ " AND c.project_id=? AND "
				+ cWhere
				+ " ORDER BY c.component_number";
			// Parameter order has to follow placeholder order in the final SQL: FROM-part
			// parameters, left-join parameters, then the project number for c.project_id=?, then
			// the WHERE parameters.
			Vulcan.__Array aParams = oRes.FromParams;
			global::Library.Functions.AAppend(aParams, oRes.LeftFromParams);
			VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)oProject.Number);
			global::Library.Functions.AAppend(aParams, oRes.WhereParams);
			// Passing false as the last argument is shared by every query in this class.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = new Torvoza.Galtenix.Classes.TdbComponent((int)oSQL.FieldGetByName("id"), oProject);
				// Load reads the current row into the component, including the aliased columns of
				// the query above.
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Makes sure contracts, locations and statuses are loaded, then returns every contract of
		/// the project regardless of user mapping.
		/// </summary>
		public virtual Vulcan.__Array AllContracts
		{
			get
			{
				MakeValid();
				return aAllContracts;
			}
		}
		
		/// <summary>
		/// Returns the user-filtered contract list that MakeValid builds, which drives contract
		/// choices and default contract checks.
		/// </summary>
		public virtual Vulcan.__Array Contracts
		{
			get
			{
				MakeValid();
				return aContracts;
			}
		}
		
		/// <summary>
		/// Loads interval, staff and internal control option lists from their tables, each ordered
		/// by value. The read flag is set before the first query, so each call after the first
		/// returns at once. A failed query makes the method return immediately, leaving that list
		/// empty and the lists after it not rebuilt, and the flag prevents a retry.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
		public virtual void LoadMaintenanceOptions(params Vulcan.__Usual[] args)
		{
			if (lMaintenanceOptionsRead)
			{
				return;
			}
			// Setting the flag first also stops the load from running again while it is already in
			// progress.
			lMaintenanceOptionsRead = true;
			
			// Fetch the maintenance interval options
			aMaintenanceIntervalOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// The empty array means the query has no bound parameters.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_maintenance_interval_option ORDER BY value", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return;
			}
			while (!oSQL.EOF)
			{
				// The value is stored as a string next to its label, so the pair holds display
				// text and a string key even when the database column is not text.
				VulcanRTFuncs.Functions.AAdd(aMaintenanceIntervalOptions, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{oSQL.FieldGetByName("label"), (Vulcan.__Usual)VulcanRTFuncs.Functions.AsString(oSQL.FieldGetByName("value"))}));
				oSQL.Skip(1);
			}
			oSQL.Close();
			
			// Fetch the maintenance staff options
			aMaintenanceStaffs = new Vulcan.__Array(new Vulcan.__Usual[0]);
			oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_maintenance_staff ORDER BY value", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return;
			}
			while (!oSQL.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aMaintenanceStaffs, (Vulcan.__Usual)VulcanRTFuncs.Functions.AsString(oSQL.FieldGetByName("value")));
				oSQL.Skip(1);
			}
			oSQL.Close();
			
			// Fetch the maintenance internal control options
			aMaintenanceInternalControlOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
			oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_maintenance_control_option ORDER BY value", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return;
			}
			while (!oSQL.EOF)
			{
				// FromDBToString converts the database value to a string before it is added.
				VulcanRTFuncs.Functions.AAdd(aMaintenanceInternalControlOptions, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oSQL.FieldGetByName("value")));
				// Every row flagged as default overwrites the earlier one, so the last flagged row
				// in value order becomes the default.
				if (global::Library.Functions.FromDBToLogic(oSQL.FieldGetByName("is_default")))
				{
					cDefaultMaintenanceInternalControlOption = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("value"));
				}
				oSQL.Skip(1);
			}
			oSQL.Close();
		}
		
		/// <summary>
		/// Does not add cType to the list; when it is not already cached, it only marks the cache
		/// stale so the next MaintenanceInternalActionTypes read reloads the distinct values from
		/// tdb_maintenance, which then include the new type once it is saved. A type already in the
		/// list changes nothing.
		/// </summary>
		public virtual void AddMaintenanceInternalActionType(string cType)
		{
			if (VulcanRTFuncs.Functions.AScan(new Vulcan.__Usual[]{(Vulcan.__Usual)aMaintenanceInternalActionTypes, (Vulcan.__Usual)cType}) == 0u)
			{
				lMaintenanceInternalActionTypesValid = false;
			}
		}
		
		/// <summary>
		/// Creates and saves a new system named cName. With no parent the system gets
		/// nClassificationId, which puts it directly under a classification; otherwise it gets
		/// oParent and the classification ID is not set here. It takes the default contract through
		/// GetContractNo, is marked editable, and is stored in the system cache under the ID it has
		/// after Save. It returns null when Save fails and then nothing is cached.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbSystem CreateNewSystem(string cName, Torvoza.Galtenix.Classes.LevelItem oParent, int nClassificationId)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: Empty hash"});
			}
			Torvoza.Galtenix.Classes.TdbSystem oSys = new Torvoza.Galtenix.Classes.TdbSystem(new Vulcan.__Usual[]{(Vulcan.__Usual)0, (Vulcan.__Usual)cName, __Usual.op_Implicit(oProject)});
			// A parent and a classification are exclusive here: the parent branch never sets
			// ClassificationId.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oParent)))
			{
				oSys.ClassificationId = nClassificationId;
			}
			else
			{
				oSys.Parent = oParent;
			}
			// An empty suggestion makes GetContractNo return cDefaultContractNo, which can itself
			// be empty.
			oSys.ContractNo = GetContractNo("");
			oSys.Editable = true;
			if (!oSys.Save())
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: unable to save new system"});
				return null;
			}
			// Caching after Save lets GetSystem find the new system by its ID.
			oSystemsHashMap.Put(checked((uint)oSys.ID), __Usual.op_Implicit(oSys));
			return oSys;
		}
		
		/// <summary>
		/// Reading runs MakeValid first, which may set the value from the user's preference or from
		/// a single limited contract.
		/// </summary>
		public virtual string DefaultContractNo
		{
			get
			{
				MakeValid();
				return cDefaultContractNo;
			}
			// Only the in-memory value changes; no user preference row is written. A later
			// MakeValid run, after Clear, works the default out again.
			set
			{
				cDefaultContractNo = value;
			}
		}
		
		/// <summary>
		/// Simple component search from separate fields. Inputs are trimmed and at least one must
		/// be non-empty, so the WHERE clause always gets at least one condition. Name and number
		/// match as substrings through * wildcards, the room text is matched against three room
		/// number columns, and the contract number is passed without wildcards. lOrContitionSearch
		/// joins the conditions with OR instead of AND, and nMaxHits of 0 means no LIMIT. Result
		/// handling matches SearchComponentsAdvanced.
		/// </summary>
		public virtual Vulcan.__Array SearchComponents(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, bool lSearchOnlyEditable, bool lOrContitionSearch)
		{
			Torvoza.Galtenix.Classes.DbFilter oFilter = new Torvoza.Galtenix.Classes.DbFilter();
			cNumber = VulcanRTFuncs.Functions.AllTrim(cNumber);
			cName = VulcanRTFuncs.Functions.AllTrim(cName);
			cRoom = VulcanRTFuncs.Functions.AllTrim(cRoom);
			cContract = VulcanRTFuncs.Functions.AllTrim(cContract);
			// Validation runs after trimming, so input made only of spaces counts as empty.
			if (!_ValidateSearchOptions(new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)cNumber, (Vulcan.__Usual)cName, (Vulcan.__Usual)cRoom, (Vulcan.__Usual)cContract})))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName))
			{
				// The * marks are wildcards in the DbFilter pattern; a name "pump" becomes
				// "*pump*" and matches the text anywhere in c.name.
				oFilter.AddStringFilter("c.name", "*" + cName + "*");
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cNumber))
			{
				oFilter.AddStringFilter("c.component_number", "*" + cNumber + "*");
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cRoom))
			{
				// A single room value is checked against the function number, architect number and
				// user room number columns through one filter entry.
				oFilter.Add((Vulcan.__Usual)cRoom, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"r.room_func_no", (Vulcan.__Usual)"r.arcitect_no", (Vulcan.__Usual)"r.user_room_no"}), false);
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cContract))
			{
				// Without wildcards the contract filter matches the given text as a whole pattern.
				oFilter.AddStringFilter("c.contract_no", cContract);
			}
			string cQuery = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) "
				+ " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl "
				+ " WHERE (cl.classification=c.classification)  AND ";
			// The filter text goes straight after the "AND " that ends the query string, so the
			// filter's placeholders come before the project ID placeholder.
			if (lOrContitionSearch)
			{
				cQuery += oFilter.GetWhereClauseOR(new Vulcan.__Usual[0]);
			}
			else
			{
				cQuery += oFilter.GetWhereCondition(new Vulcan.__Usual[0]);
			}
			// The project condition follows the filter, so the project number is bound after the
			// filter parameters.
			cQuery += " AND c.project_id=? ";
			// Uses the same database function that fills the editable column, so only rows the
			// current user can edit in their contract remain.
			if (lSearchOnlyEditable)
			{
				cQuery += " AND can_user_edit_in_tdb_contract(c.contract_no, c.project_id) IS TRUE ";
			}
			cQuery += " ORDER BY c.component_number";
			// Binding order: filter parameters, then the project number, then the limit.
			Vulcan.__Array aParams = oFilter.GetParams(new Vulcan.__Usual[0]);
			VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)oProject.Number);
			// The LIMIT placeholder is the last one in the SQL, which is why the limit value is
			// appended last.
			if (nMaxHits != 0u)
			{
				cQuery += " LIMIT ?";
				VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)nMaxHits);
			}
			// A failed query gives an empty array, the same as a search with no hits.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = new Torvoza.Galtenix.Classes.TdbComponent((int)oSQL.FieldGetByName("id"), oProject);
				// A load failure shows an error box and returns only the components gathered so
				// far.
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Empties the system and folder caches and drops locations, statuses, contracts and the
		/// default contract. With lValid false, the next access to a MakeValid-backed property
		/// reloads them all. The classification tables, the maintenance lists and the IFC GUID
		/// cache are not touched here.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
		public virtual void Clear(params Vulcan.__Usual[] args)
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				oSystemsHashMap.Clear(new Vulcan.__Usual[0]);
			}
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFolderHashMap)))
			{
				oFolderHashMap.Clear(new Vulcan.__Usual[0]);
			}
			// Setting these to null instead of empty arrays makes any read before the next
			// MakeValid see null.
			aLocations = null;
			aElementStatusOptions = null;
			aContracts = null;
			cDefaultContractNo = "";
			lValid = false;
		}

		/// <summary>Empties the system cache only (TdbViewWindow.ImportSystemsAndComponentsFromExcel, before the tree is rebuilt).</summary>
		public virtual void ClearSystemCache()
		{
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				oSystemsHashMap.Clear(new Vulcan.__Usual[0]);
			}
		}
		
		/// <summary>
		/// Loads contracts, default contract, locations and element statuses in that order and sets
		/// lValid only when all of them got through. Contract entries use the display form "no -
		/// name", or just "no" when the name is empty; for example no K1 with name Ventilation
		/// shows as "K1 - Ventilation" and stores K1. If the location or status query fails, the
		/// method returns with lValid still false, so the next property read runs every query
		/// again, contracts included.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
		public virtual void MakeValid(params Vulcan.__Usual[] args)
		{
			string cName = "";
			string cNo = "";
			// Everything below runs once per validation cycle; Clear resets lValid to start a new
			// one.
			if (lValid)
			{
				return;
			}
			
			// Load contracts
			aContracts = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// The first half returns the contracts mapped to the current database user, flagged
			// limited. The second half returns all of the project's contracts, flagged not
			// limited, but only when that user has no mapping in the project at all. The two
			// halves therefore never both return rows, so every row carries the same flag. The
			// project number is bound twice, once per half.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT c.no, c.name, true as limited FROM tdb_contract c JOIN tdb_contract_user_map m ON (c.no=m.contract_no AND c.project_id = m.project_id)" + "WHERE m.username = CURRENT_USER AND c.project_id=? " + "UNION ALL " + "SELECT c.no, c.name, FALSE AS limited FROM tdb_contract c WHERE c.project_id=? AND NOT EXISTS (SELECT * FROM tdb_contract_user_map m2 WHERE m2.username = CURRENT_USER AND m2.project_id=c.project_id) ORDER BY 1,2", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
			if (oSQL.Success)
			{
				while (!oSQL.EOF)
				{
					cName = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name"));
					cNo = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no"));
					// Each row overwrites the flag, which is harmless because all rows agree. With
					// no rows at all, the flag keeps its previous value.
					lUserLimitedContracts = global::Library.Functions.FromDBToLogic(oSQL.FieldGetByName("limited"));
					// The second element holds the bare contract number, which GetContractNo and
					// the default check compare against.
					VulcanRTFuncs.Functions.AAdd(aContracts, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)(cNo + (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName) ? "" : " - " + cName)), (Vulcan.__Usual)cNo}));
					oSQL.Skip(1);
				}
				// Unrestricted users get a blank first entry, so a contract choice can be left
				// empty; limited users must pick one of their own contracts.
				if (!lUserLimitedContracts)
				{
					// Only if there are no limitations for the current user
					VulcanRTFuncs.Functions.ASize(aContracts, checked(VulcanRTFuncs.Functions.ALen(aContracts) + 1u));
					// ASize grows the array by one, and AIns then shifts every element up by one
					// from position 1, freeing the first slot for the blank pair set just below.
					VulcanRTFuncs.Functions.AIns(aContracts, 1u);
					aContracts.__SetElement((Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"", (Vulcan.__Usual)""}), 0);
				}
			}
			oSQL.Close();
			
			// The unfiltered list is rebuilt on every validation run, independent of the user
			// mapping.
			aAllContracts = new Vulcan.__Array(new Vulcan.__Usual[0]);
			oSQL = new SQLQuery(oProject.Connection, "SELECT no, name FROM tdb_contract WHERE project_id=? ORDER BY no, name", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
			if (oSQL.Success)
			{
				while (!oSQL.EOF)
				{
					cName = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name"));
					cNo = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no"));
					VulcanRTFuncs.Functions.AAdd(aAllContracts, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)(cNo + (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName) ? "" : " - " + cName)), (Vulcan.__Usual)cNo}));
					oSQL.Skip(1);
				}
			}
			oSQL.Close();
			
			// A limited user with exactly one contract gets that contract as the default without
			// consulting stored preferences; element [0][1] is the contract number of the only
			// pair.
			if (lUserLimitedContracts && VulcanRTFuncs.Functions.ALen(aContracts) == 1u)
			{
				cDefaultContractNo = (string)aContracts.__GetElement(new int[]{0, 1});
			}
			else
			{
				// Otherwise the default comes from the user's saved preference for this project,
				// if one exists.
				oSQL = new SQLQuery(oProject.Connection, "SELECT value FROM user_preference WHERE key=? AND project_id=? AND username=CURRENT_USER", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"midafen-default-contract-no", (Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
				if (oSQL.Success && !oSQL.EOF)
				{
					// A default contract is stored for the user
					cDefaultContractNo = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("value"));
					if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cDefaultContractNo))
					{
						// Check that the default contract is one of the user's contracts
						bool lFound = false;
						uint nCount = VulcanRTFuncs.Functions.ALen(aContracts);
						for (uint nPos = 1u; nPos <= nCount; nPos++)
						{
							// Compares against the contract number in each pair. For an
							// unrestricted user the list also holds the blank pair, whose number
							// is "".
							if ((Vulcan.__Usual)cDefaultContractNo == aContracts.__GetElement(new int[]{checked((int)nPos - 1), 1}))
							{
								lFound = true;
								break;
							}
						}
						if (!lFound)
						{
							cDefaultContractNo = "";
							// A stored default that the user can no longer use is cleared in
							// memory and its preference row deleted, so it is not offered again.
							oSQL = new SQLQuery(oProject.Connection, "DELETE FROM user_preference WHERE key=? AND project_id=? AND username=CURRENT_USER", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"midafen-default-contract-no", (Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
							oSQL.Close();
						}
					}
				}
				oSQL.Close();
			}
			
			// Location and status tables are read without a project filter, so every project sees
			// the same lists.
			oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_location ORDER BY no ", (Vulcan.__Array)null, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				// An early return leaves lValid false and aLocations unchanged from before this
				// call.
				return;
			}
			aLocations = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				cNo = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("no"));
				cName = global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name"));
				VulcanRTFuncs.Functions.AAdd(aLocations, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)(cNo + (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName) ? "" : " - " + cName)), (Vulcan.__Usual)cNo}));
				oSQL.Skip(1);
			}
			oSQL.Close();
			
			// Statuses are stored as plain strings ordered by the status column.
			oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_element_status ORDER BY status ", (Vulcan.__Array)null, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				return;
			}
			aElementStatusOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aElementStatusOptions, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oSQL.FieldGetByName("status")));
				oSQL.Skip(1);
			}
			oSQL.Close();
			// Reached only after every query above has run, so callers can rely on all the lists
			// being set.
			lValid = true;
		}
		
		/// <summary>
		/// Simple system search, built like SearchComponents but against tdb_system with alias t
		/// and the system_number column. The project condition comes before the filter here, so the
		/// project number has to be bound first. Found rows go through CreateSystem, so the hits
		/// are the cached system instances, reloaded from this query's row.
		/// </summary>
		public virtual Vulcan.__Array SearchSystems(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, bool lSearchOnlyEditable, bool lOrContitionSearch)
		{
			Torvoza.Galtenix.Classes.DbFilter oFilter = new Torvoza.Galtenix.Classes.DbFilter();
			cNumber = VulcanRTFuncs.Functions.AllTrim(cNumber);
			cName = VulcanRTFuncs.Functions.AllTrim(cName);
			cRoom = VulcanRTFuncs.Functions.AllTrim(cRoom);
			cContract = VulcanRTFuncs.Functions.AllTrim(cContract);
			if (!_ValidateSearchOptions(new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)cNumber, (Vulcan.__Usual)cName, (Vulcan.__Usual)cRoom, (Vulcan.__Usual)cContract})))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cName))
			{
				oFilter.AddStringFilter("t.name", "*" + cName + "*");
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cNumber))
			{
				oFilter.AddStringFilter("t.system_number", "*" + cNumber + "*");
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cRoom))
			{
				oFilter.Add((Vulcan.__Usual)cRoom, Vulcan.__Usual._NIL, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"r.room_func_no", (Vulcan.__Usual)"r.arcitect_no", (Vulcan.__Usual)"r.user_room_no"}), false);
			}
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cContract))
			{
				oFilter.AddStringFilter("t.contract_no", cContract);
			}
			// System query shared in shape with GetSystemsForSupplier, GetOrCreateSystem,
			// GetSystemsByClassificationId, GetAllSystems and SearchSystemsAdvanced. It joins the
			// classification for its number, the room, contract, supplier and manufacturer, and a
			// count of files per system. Unlike the component query it has no standard component
			// and no location column.
			string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ " WHERE t.project_id=? "
				+ " AND ";
			if (lOrContitionSearch)
			{
				cQuery += oFilter.GetWhereClauseOR(new Vulcan.__Usual[0]);
			}
			else
			{
				cQuery += oFilter.GetWhereCondition(new Vulcan.__Usual[0]);
			}
			if (lSearchOnlyEditable)
			{
				cQuery += " AND can_user_edit_in_tdb_contract(t.contract_no, t.project_id) IS TRUE ";
			}
			cQuery += " ORDER BY system_number ";
			Vulcan.__Array aParams = oFilter.GetParams(new Vulcan.__Usual[0]);
			// Moves the project number to the front of the parameter list, matching the
			// t.project_id=? placeholder that precedes the filter: filter parameters {p1, p2}
			// become {project number, p1, p2}.
			VulcanRTFuncs.Functions.ASize(aParams, checked(VulcanRTFuncs.Functions.ALen(aParams) + 1u));
			VulcanRTFuncs.Functions.AIns(aParams, 1u);
			aParams.__SetElement((Vulcan.__Usual)oProject.Number, 0);
			// LIMIT is the last placeholder, so its value goes on the end after the shift above.
			if (nMaxHits != 0u)
			{
				cQuery += " LIMIT ?";
				VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)nMaxHits);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			while (!oSQL.EOF)
			{
				// Rows are wrapped through CreateSystem instead of new objects, so a system found
				// here is the same instance that GetSystem and the tree already hold.
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(CreateSystem(oSQL)));
				oSQL.Skip(1);
			}
			oSQL.Close();
			return aRet;
		}
		
		/// <summary>
		/// Returns the cached TdbSystem for the current row's id, creating and caching it on first
		/// sight, and reloads it from the row either way. Repeated queries therefore share one
		/// object per system ID; a search that later clears that system's components changes the
		/// same object everywhere it is shown. An empty query object is logged and gives null.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbSystem CreateSystem(SQLQuery oQuery)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQuery)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empty query sent"});
				return null;
			}
			// The cache is created here on first use, sized by the row count of the first query
			// that reaches this point.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				oSystemsHashMap = new HashMap(new Vulcan.__Usual[]{(Vulcan.__Usual)oQuery.RowCount});
			}
			int nId = (int)oQuery.FieldGetByName("id");
			// A missing key comes back as an empty usual, which the Empty check below treats as
			// not cached.
			Torvoza.Galtenix.Classes.TdbSystem oSys = (Torvoza.Galtenix.Classes.TdbSystem)Vulcan.__Usual.ToObject(oSystemsHashMap.Get(checked((uint)nId)));
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSys)))
			{
				oSys = new Torvoza.Galtenix.Classes.TdbSystem(new Vulcan.__Usual[]{(Vulcan.__Usual)nId, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), __Usual.op_Implicit(oProject)});
				oSystemsHashMap.Put(checked((uint)nId), __Usual.op_Implicit(oSys));
			}
			// Load runs for cached systems too, so their fields take on the values in the current
			// row.
			oSys.Load(oQuery);
			return oSys;
		}
		
		public virtual string DefaultMaintenanceInternalControlOption
		{
			get
			{
				LoadMaintenanceOptions();
				return cDefaultMaintenanceInternalControlOption;
			}
		}
		
		/// <summary>
		/// Read from the project preferences on each access; when true, _BuildAttribs leaves out
		/// the type-unique and responsibility attributes.
		/// </summary>
		public virtual bool DisableResponsibility
		{
			get
			{
				return oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-responsibility");
			}
		}
		
		/// <summary>
		/// Read from the project preferences on each access; this class only exposes it.
		/// </summary>
		public virtual bool DisableTypeUnique
		{
			get
			{
				return oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-typeunique");
			}
		}
		
		/// <summary>
		/// Returns every system of the project whose supplier or manufacturer is the given firm,
		/// ordered by system number. An empty supplier is logged and gives an empty array.
		/// </summary>
		public virtual Vulcan.__Array GetSystemsForSupplier(Torvoza.Galtenix.Classes.Supplier oSupplier)
		{
			// Systems are created through the project's registered TdbManager, so they land in
			// that manager's system cache.
			TdbManager oTdbMan = (TdbManager)oProject.TdbManager;
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empy supplier"});
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ " WHERE t.project_id=? "
				+ " AND (t.supplier = ? OR t.manufacturer = ?) "
				+ " ORDER BY system_number ";
			// The firm ID is bound twice, once for t.supplier and once for t.manufacturer.
			Vulcan.__Array aParams = new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oSupplier.ID});
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			while (!oSQL.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oTdbMan.CreateSystem(oSQL)));
				oSQL.Skip(1);
			}
			oSQL.Close();
			return aRet;
		}
		
		/// <summary>
		/// Calls MakeValid before returning the status strings; the list stays null if the status
		/// query has never succeeded.
		/// </summary>
		public virtual Vulcan.__Array ElementStatusOptions
		{
			get
			{
				MakeValid();
				return aElementStatusOptions;
			}
		}
		
		/// <summary>
		/// Picks the contract number for a new or edited item. A non-empty suggestion is returned
		/// as is for unrestricted users, and for limited users only when it matches one of their
		/// contract numbers; in every other case the default contract is returned. Example: a
		/// limited user with K1 and K2 who suggests K3 gets cDefaultContractNo.
		/// </summary>
		public virtual string GetContractNo(string cSuggestion)
		{
			MakeValid();
			if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)cSuggestion))
			{
				// Unrestricted users can use any contract number, even one not in aContracts.
				if (!lUserLimitedContracts)
				{
					return cSuggestion;
				}
				// Matches against the stored contract number, element [n][1], and not against the
				// "no - name" display text.
				uint nCount = VulcanRTFuncs.Functions.ALen(aContracts);
				for (uint nPos = 1u; nPos <= nCount; nPos++)
				{
					if (aContracts.__GetElement(new int[]{checked((int)nPos - 1), 1}) == (Vulcan.__Usual)cSuggestion)
					{
						return cSuggestion;
					}
				}
			}
			// Can be empty, for example when no default is stored and the user is not limited to a
			// single contract.
			return cDefaultContractNo;
		}
		
		public virtual bool EnableDV
		{
			get
			{
				return oProject.AppData.GetPreferenceValueAsLogic("midafen-enable-tiandv");
			}
		}
		
		/// <summary>
		/// Loads components through the database function tdb_components with the classification
		/// ID, project number, system filter text and recursion flag, ordered by component number.
		/// Unlike the search methods, a row that fails to load is only logged and skipped, and the
		/// remaining rows are still read. The array is returned wrapped as a usual.
		/// </summary>
		public virtual Vulcan.__Usual GetComponentsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive)
		{
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_components(?,?,?,?) ORDER BY component_number ", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)nClassificationId, (Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)cSystemFilter, (Vulcan.__Usual)lRecursive}), (Vulcan.__Usual)false);
			if (oSQL.Success)
			{
				while (!oSQL.EOF)
				{
					Torvoza.Galtenix.Classes.TdbComponent oComponent = new Torvoza.Galtenix.Classes.TdbComponent((int)oSQL.FieldGetByName("id"), oProject);
					// Load failures are skipped here instead of stopping the loop, so the result
					// can have gaps but never ends early.
					if (oComponent.Load(oSQL))
					{
						VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComponent));
					}
					else
					{
						global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR Unable to load component"});
					}
					oSQL.Skip(1);
				}
			}
			else
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR Unable to get components by classification id. Error in tdb_components() sql function."});
			}
			oSQL.Close();
			return (Vulcan.__Usual)aRet;
		}
		
		/// <summary>
		/// Loads systems through the database function tdb_systems with the same four arguments as
		/// GetComponentsByClassification. Each row goes through CreateSystem, so the returned
		/// objects are the cached instances. On query failure the error is logged and an empty
		/// array returned.
		/// </summary>
		public virtual Vulcan.__Array GetSystemsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive)
		{
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_systems(?,?,?,?) ORDER BY system_number ", new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)nClassificationId, (Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)cSystemFilter, (Vulcan.__Usual)lRecursive}), (Vulcan.__Usual)false);
			if (oSQL.Success)
			{
				while (!oSQL.EOF)
				{
					Torvoza.Galtenix.Classes.TdbSystem oSystem = CreateSystem(oSQL);
					VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oSystem));
					oSQL.Skip(1);
				}
			}
			else
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR Unable to get systems by classification id. Error in tdb_components() sql function."});
			}
			oSQL.Close();
			return aRet;
		}
		
		/// <summary>
		/// Returns every component of the project tied to the firm directly as supplier or
		/// manufacturer, or through its standard component's supplier or manufacturer. It uses the
		/// shared component query, so each result carries the same joined columns as a search hit.
		/// </summary>
		public virtual Vulcan.__Array GetComponentsForSupplier(Torvoza.Galtenix.Classes.Supplier oSupplier)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empy supplier"});
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			string cQuery = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) "
				+ " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl "
				+ " WHERE (cl.classification=c.classification) "
				+ " AND (c.supplier = ? OR c.manufacturer = ? OR std.supplier = ? OR std.manufacturer = ?) AND c.project_id=? "
				+ " ORDER BY c.component_number";
			// The firm ID fills the four OR placeholders in their written order, and the project
			// number fills the last placeholder.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = new Torvoza.Galtenix.Classes.TdbComponent((int)oSQL.FieldGetByName("id"), oProject);
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Pure cache lookup by folder ID with no database fallback; an unknown ID gives null, and
		/// so does a cache that was never created, which is logged.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbFileFolder GetFolder(uint nID)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFolderHashMap)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empty hash"});
				return null;
			}
			return (Torvoza.Galtenix.Classes.TdbFileFolder)Vulcan.__Usual.ToObject(oFolderHashMap.Get(nID));
		}
		
		/// <summary>
		/// Finds the system's IfcSystem instance in the EDM model by its GlobalId and sets it as
		/// the system's IfcObject. The lookup runs only when IFC loading is on and the system has a
		/// GUID; otherwise, or when nothing matches, the IfcObject is set to null, which replaces
		/// any object set before.
		/// </summary>
		public virtual void GetIfcDataForSystem(Torvoza.Galtenix.Classes.TdbSystem oSystem)
		{
			Torvoza.Galtenix.Classes.IfcSystemObject oObject = null;
			// LoadIfcDataToItems gates all model access, so turning it off skips the remote query
			// entirely.
			if (LoadIfcDataToItems && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)) && !VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oSystem.Guid))
			{
				Vo.Library.EDMIConnection oConnection = oProject.EDM;
				soltaDex.edmiCOM.RemoteQuery oQuery = oConnection.Query;
				oQuery.OrderBy = "Name";
				int nChunk = 32768;
				// Up to 32768 rows are requested, matched on GlobalID equal to the system's GUID.
				soltaDex.edmiCOM.QueryResult oCursor = oQuery.SelectInstances("IfcSystem", "GlobalId, Name, Description", "(GlobalID='" + oSystem.Guid + "')", 0L, 0L, "", "", "", (long)nChunk);
				if (oConnection.Success() && oCursor.NumberOfRows > 0)
				{
					for (int nRow = 0; nRow <= oCursor.NumberOfRows - 1; nRow++)
					{
						// Every matching row builds a new object into the same variable, so when
						// several rows match, the last one is what gets assigned.
						oObject = new Torvoza.Galtenix.Classes.IfcSystemObject(oCursor.RowInstanceId(nRow), VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)oCursor.CellTextByName((long)nRow, "GlobalId")), 0, VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)oCursor.CellTextByName((long)nRow, "Name")), VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)oCursor.CellTextByName((long)nRow, "Description")), oProject);
					}
				}
			}
			// Assigned on every path, so a failed or skipped lookup leaves IfcObject null.
			oSystem.IfcObject = oObject;
		}
		
		/// <summary>
		/// Returns the cached system for nId, or loads it from the database for the current
		/// project, caches it and returns it. It returns null when the query fails or no system
		/// with that ID exists in the project.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbSystem GetOrCreateSystem(uint nId)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: Empty hash"});
			}
			// The cache lookup uses the ID directly as the uint key, the same key CreateSystem and
			// CreateNewSystem store under.
			Torvoza.Galtenix.Classes.TdbSystem oSys = (Torvoza.Galtenix.Classes.TdbSystem)Vulcan.__Usual.ToObject(oSystemsHashMap.Get(nId));
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSys)))
			{
				string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
					+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
					+ " WHERE t.project_id=? "
					+ " AND t.id = ?";
				SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)nId}), (Vulcan.__Usual)false);
				// A row from another project counts as missing because the query also filters on
				// project_id.
				if (!oSQL.Success || oSQL.RowCount == 0)
				{
					oSQL.Close();
					return null;
				}
				// The system is put into the cache before Load, so it is cached even if loading
				// its fields does not succeed.
				oSys = new Torvoza.Galtenix.Classes.TdbSystem(new Vulcan.__Usual[]{(Vulcan.__Usual)nId, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), __Usual.op_Implicit(oProject)});
				oSystemsHashMap.Put(nId, __Usual.op_Implicit(oSys));
				oSys.Load(oSQL);
				oSQL.Close();
			}
			return oSys;
		}
		
		/// <summary>
		/// Returns the standard components linked to the folder's classification ID through
		/// tdb_standard_component_classification, ordered by name, each with supplier and
		/// manufacturer names joined in. An empty folder is logged and gives an empty array; a
		/// component that fails to load ends the list with an error box.
		/// </summary>
		public virtual Vulcan.__Array GetStandardComponentsForComponentClassification(Torvoza.Galtenix.Classes.TdbComponentClassificationFolder oClassification)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oClassification)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empy oClassification"});
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			// The EXISTS subquery keeps a standard component once even if it is linked to the
			// classification more than once; there is no project filter.
			string cQuery = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer  WHERE TRUE  AND EXISTS (SELECT * FROM tdb_standard_component_classification std_class              WHERE std_class.standard_component = c.id AND std_class.classification = ?)  ORDER BY c.name";
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oClassification.ClassificationId}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbStandardComponent oComp = new Torvoza.Galtenix.Classes.TdbStandardComponent((int)oSQL.FieldGetByName("id"), oProject);
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Looks up a standard component by its GUID. It returns null unless exactly one row
		/// matches, so both a missing GUID and a duplicated one give null; a load failure shows an
		/// error box and also gives null.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbStandardComponent GetStandardComponentByGuid(string cGuid)
		{
			string cQuery = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer  WHERE TRUE  AND guid = ? ";
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)cGuid}), (Vulcan.__Usual)false);
			// RowCount is checked before any field is read, so the id read below always comes from
			// the single matching row.
			if (!oSQL.Success || oSQL.RowCount != 1)
			{
				oSQL.Close();
				return null;
			}
			Torvoza.Galtenix.Classes.TdbStandardComponent oComp = new Torvoza.Galtenix.Classes.TdbStandardComponent((int)oSQL.FieldGetByName("id"), oProject);
			if (!oComp.Load(oSQL))
			{
				new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
				return null;
			}
			return oComp;
		}
		
		/// <summary>
		/// Unlike GetSystemsByClassification, this matches only systems whose classification_id
		/// equals nId, without the tdb_systems function or any recursion. The result is a typed
		/// list of the cached system instances, empty when the query fails.
		/// </summary>
		public virtual System.Collections.Generic.List<Torvoza.Galtenix.Classes.TdbSystem> GetSystemsByClassificationId(int nId)
		{
			string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ " WHERE t.project_id=? "
				+ " AND t.classification_id=? ORDER BY system_number ";
			System.Collections.Generic.List<Torvoza.Galtenix.Classes.TdbSystem> aSys = new System.Collections.Generic.List<Torvoza.Galtenix.Classes.TdbSystem>();
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)nId}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return aSys;
			}
			while (!oSQL.EOF)
			{
				aSys.Add(CreateSystem(oSQL));
				oSQL.Skip(1);
			}
			oSQL.Close();
			return aSys;
		}
		
		/// <summary>
		/// Returns standard components whose supplier or manufacturer is the given firm, ordered by
		/// name. An empty firm is logged and gives an empty array.
		/// </summary>
		public virtual Vulcan.__Array GetStandardComponentsForSupplier(Torvoza.Galtenix.Classes.Supplier oSupplier)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empty supplier"});
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			string cQuery = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer  WHERE TRUE  AND (c.supplier = ? OR c.manufacturer = ?)  ORDER BY c.name";
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oSupplier.ID, (Vulcan.__Usual)oSupplier.ID}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbStandardComponent oComp = new Torvoza.Galtenix.Classes.TdbStandardComponent((int)oSQL.FieldGetByName("id"), oProject);
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Pure cache lookup by system ID with no database fallback; use GetOrCreateSystem when the
		/// system may not be cached yet.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.TdbSystem GetSystem(int nID)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empty hash"});
				return null;
			}
			return (Torvoza.Galtenix.Classes.TdbSystem)Vulcan.__Usual.ToObject(oSystemsHashMap.Get(checked((uint)nID)));
		}
		
		/// <summary>
		/// Controls whether the IFC methods query the EDM model at all.
		/// </summary>
		public virtual bool LoadIfcDataToItems
		{
			get
			{
				return lLoadIfcDataToItems;
			}
			set
			{
				lLoadIfcDataToItems = value;
				// Switching off drops the component-to-GUID cache, so switching back on reloads
				// the mappings from the database on first use.
				if (!lLoadIfcDataToItems)
				{
					ClearIfcCache();
				}
			}
		}
		
		/// <summary>
		/// Collects the components and the systems placed in the given room into one array,
		/// components first, then sorts everything by area and name. The systems are new TdbSystem
		/// objects built here and not taken from or added to the system cache. A failed component
		/// or system query gives an empty array; a row that fails to load shows an error box and
		/// returns what was collected so far.
		/// </summary>
		public virtual Vulcan.__Array GetSystemAndComponentsForRoom(Torvoza.Galtenix.Classes.Room oRoom)
		{
			Vulcan.__Array aSystems = new Vulcan.__Array(new Vulcan.__Usual[0]);
			// Shared component query filtered only by room ID, with no project condition, so the
			// room ID alone picks the rows.
			string cQuery = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text,  std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, file_count.file_count AS document_count  FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) "
				+ " LEFT JOIN room r ON (r.id=c.room_id) LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files FULL OUTER JOIN (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), tdb_component_classification cl "
				+ " WHERE (cl.classification=c.classification) "
				+ " AND c.room_id=? "
				+ " ORDER BY c.component_number";
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oRoom.ID}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = new Torvoza.Galtenix.Classes.TdbComponent((int)oSQL.FieldGetByName("id"), oProject);
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aSystems;
				}
				VulcanRTFuncs.Functions.AAdd(aSystems, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			
			// The system half filters on both project and room ID, and orders by system number
			// before the final sort.
			cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ " WHERE t.project_id=? "
				+ " AND room_id=? "
				+ " ORDER BY t.system_number";
			oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number, (Vulcan.__Usual)oRoom.ID}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			while (!oSQL.EOF)
			{
				// Built directly instead of through CreateSystem, so these objects are separate
				// from any cached instance of the same system.
				Torvoza.Galtenix.Classes.TdbSystem oSys = new Torvoza.Galtenix.Classes.TdbSystem(new Vulcan.__Usual[]{oSQL.FieldGetByName("id"), (Vulcan.__Usual)global::Library.Functions.FromDBToString(oSQL.FieldGetByName("name")), __Usual.op_Implicit(oProject)});
				if (!oSys.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load system. "}).Show(new Vulcan.__Usual[0]);
					return aSystems;
				}
				VulcanRTFuncs.Functions.AAdd(aSystems, __Usual.op_Implicit(oSys));
				oSQL.Skip(1);
			}
			// AreaNameSortBlock reads the Area variable from every element, so both components and
			// systems in the array must expose Area.
			VulcanRTFuncs.Functions.ASort(new Vulcan.__Usual[]{(Vulcan.__Usual)aSystems, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock)new AreaNameSortBlock()});
			return aSystems;
		}
		
		/// <summary>
		/// Ranks system classifications by how many of the given component classification codes
		/// they are linked to in tdb_system_component_classification_suggestion. The most-matched
		/// classifications come first, then by system number. Example: for codes A and B, a system
		/// classification linked to both scores 2 and comes before one linked only to A, which
		/// scores 1. Classifications with no link do not appear.
		/// </summary>
		public virtual System.Collections.ArrayList GetSystemClassificationSuggestions(string[] forComponentsClassificationCodes)
		{
			System.Collections.ArrayList suggestions = new System.Collections.ArrayList();
			// An empty code list returns before any SQL is built; the {0} slot of the query would
			// otherwise be filled with nothing, leaving an empty WHERE.
			if (forComponentsClassificationCodes.Length == 0)
			{
				return suggestions;
			}
			Torvoza.Galtenix.Classes.TdbSystemClassificationLevelItemFactory factory = new Torvoza.Galtenix.Classes.TdbSystemClassificationLevelItemFactory();
			// DISTINCT keeps a duplicated suggestion row from counting twice. The query also
			// returns constants parent -1 for a missing parent and noSystems 0, which the level
			// item factory reads.
			string sql = "SELECT id, coalesce(parent, -1) as parent, name, description, guid, system_number, 0 as noSystems " +
				"FROM tdb_system_classification c, " +
				" (SELECT system_classification, count(*) as score " +
				"  FROM (SELECT distinct system_classification, component_classification FROM tdb_system_component_classification_suggestion WHERE {0}) d " +
				"GROUP BY 1) suggestion " +
				"WHERE suggestion.system_classification = c.id " +
				"ORDER BY suggestion.score DESC, system_number";
			string whereClause = "";
			Vulcan.__Array binds = new Vulcan.__Array(new Vulcan.__Usual[0]);
			uint nCount = checked((uint)forComponentsClassificationCodes.Length);
			for (uint i = 1u; i <= nCount; i++)
			{
				// Builds one OR term per code with its own placeholder; codes A, B, C give "
				// component_classification = ? OR  component_classification = ? OR
				// component_classification = ?" with binds {A, B, C}.
				whereClause += (i > 1u ? " OR " : "") + " component_classification = ?";
				VulcanRTFuncs.Functions.AAdd(binds, (Vulcan.__Usual)forComponentsClassificationCodes[checked((int)i - 1)]);
			}
			SQLQuery query = new SQLQuery(oProject.Connection, string.Format(sql, whereClause), binds, (Vulcan.__Usual)false);
			if (query.Success)
			{
				while (!query.EOF)
				{
					// The factory builds the classification object from the row, and Load then
					// fills its fields.
					Torvoza.Galtenix.Classes.TdbSystemClassification cls = (Torvoza.Galtenix.Classes.TdbSystemClassification)factory.Create(query, oProject);
					cls.Load(query);
					suggestions.Add(cls);
					query.Skip(1);
				}
			}
			query.Close();
			return suggestions;
		}
		
		/// <summary>
		/// Calls MakeValid before returning the location pairs.
		/// </summary>
		public virtual Vulcan.__Array Locations
		{
			get
			{
				MakeValid();
				return aLocations;
			}
		}
		
		/// <summary>
		/// Drops the system with ID nID from the cache only; the database row is left alone. An
		/// uncreated cache is logged and nothing happens.
		/// </summary>
		public virtual void RemoveSystem(uint nID)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystemsHashMap)))
			{
				global::Library.Functions.DebugOutput(new Vulcan.__Usual[]{(Vulcan.__Usual)"ERROR: empty hash"});
			}
			else
			{
				oSystemsHashMap.Remove(nID);
			}
		}
		
		/// <summary>
		/// Distinct maintenance interval actions used in tdb_maintenance, ordered alphabetically.
		/// The list is cached until AddMaintenanceInternalActionType marks it stale.
		/// </summary>
		public virtual Vulcan.__Array MaintenanceInternalActionTypes
		{
			get
			{
				// A cached list is returned as is, without checking the database again.
				if (lMaintenanceInternalActionTypesValid)
				{
					return aMaintenanceInternalActionTypes;
				}
				aMaintenanceInternalActionTypes = new Vulcan.__Array(new Vulcan.__Usual[0]);
				// The valid flag is set before the query, so a failed query leaves an empty list
				// cached until the next invalidation.
				lMaintenanceInternalActionTypesValid = true;
				SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT DISTINCT maintenance_interval_action FROM tdb_maintenance ORDER BY 1", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
				if (!oSQL.Success)
				{
					oSQL.Close();
					return aMaintenanceInternalActionTypes;
				}
				while (!oSQL.EOF)
				{
					VulcanRTFuncs.Functions.AAdd(aMaintenanceInternalActionTypes, (Vulcan.__Usual)global::Library.Functions.FromDBToString(oSQL.FieldGetByName("maintenance_interval_action")));
					oSQL.Skip(1);
				}
				oSQL.Close();
				return aMaintenanceInternalActionTypes;
			}
		}
		
		/// <summary>
		/// Calls LoadMaintenanceOptions before returning the internal control values.
		/// </summary>
		public virtual Vulcan.__Array MaintenanceInternalControlOptions
		{
			get
			{
				LoadMaintenanceOptions();
				return aMaintenanceInternalControlOptions;
			}
		}
		
		/// <summary>
		/// Calls LoadMaintenanceOptions before returning the {label, value} interval pairs.
		/// </summary>
		public virtual Vulcan.__Array MaintenanceIntervalOptions
		{
			get
			{
				LoadMaintenanceOptions();
				return aMaintenanceIntervalOptions;
			}
		}
		
		/// <summary>
		/// Plain flag with no side effects in this class.
		/// </summary>
		public virtual bool RunningAsMidafenExe
		{
			get
			{
				return lRunningAsMidafenExe;
			}
			set
			{
				lRunningAsMidafenExe = value;
			}
		}
		
		/// <summary>
		/// Builds the system classification table on first call, keyed by classification number,
		/// and returns the same table afterwards. A failed query leaves an empty table that is
		/// still cached.
		/// </summary>
		public virtual System.Collections.Hashtable GetSystemClassificationsHashTable()
		{
			if (oSystemClassificationHashTable == null)
			{
				oSystemClassificationHashTable = new System.Collections.Hashtable();
				Torvoza.Galtenix.Classes.TdbSystemClassificationLevelItemFactory oFactory = new Torvoza.Galtenix.Classes.TdbSystemClassificationLevelItemFactory();
				SQLQuery oSQL = new SQLQuery(oProject.Connection, oFactory.Query, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
				if (oSQL.Success)
				{
					while (!oSQL.EOF)
					{
						Torvoza.Galtenix.Classes.TdbSystemClassification oClassification = (Torvoza.Galtenix.Classes.TdbSystemClassification)oFactory.Create(oSQL, oProject);
						oClassification.Load(oSQL);
						// Hashtable.Add throws on a key that is already present, so two
						// classifications with the same number in the result would stop the build.
						oSystemClassificationHashTable.Add(oClassification.Number, oClassification);
						oSQL.Skip(1);
					}
				}
				oSQL.Close();
			}
			return oSystemClassificationHashTable;
		}
		
		/// <summary>
		/// Runs SearchSystems and SearchComponents with the same criteria, then nests each
		/// component under its cached system and returns components and systems in one name-sorted
		/// array, the same way as the no-prefix branch of SearchAdvanced. The limit applies to each
		/// search separately, so with nMaxHits 50 the result can hold up to 100 items.
		/// </summary>
		public virtual Vulcan.__Array SearchComponentsAndSystems(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, bool lSearchOnlyEditable, bool lOrContitionSearch)
		{
			// This check runs on the untrimmed inputs; each inner search trims and validates again
			// on its own.
			if (!_ValidateSearchOptions(new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)cNumber, (Vulcan.__Usual)cName, (Vulcan.__Usual)cRoom, (Vulcan.__Usual)cContract})))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			// The system search runs first so its hits are in the cache when GetSystem looks up
			// each component's system below.
			Vulcan.__Array aSystems = SearchSystems(cNumber, cName, cRoom, cContract, nMaxHits, lSearchOnlyEditable, lOrContitionSearch);
			Vulcan.__Array aComponents = SearchComponents(cNumber, cName, cRoom, cContract, nMaxHits, lSearchOnlyEditable, lOrContitionSearch);
			VulcanRTFuncs.Functions.ASend(aSystems, "CLEARCOMPONENTS", new Vulcan.__Usual[0]);
			uint nCount = VulcanRTFuncs.Functions.ALen(aComponents);
			for (uint nPos = 1u; nPos <= nCount; nPos++)
			{
				Torvoza.Galtenix.Classes.TdbComponent oComp = (Torvoza.Galtenix.Classes.TdbComponent)Vulcan.__Usual.ToObject(aComponents.__GetElement(checked((int)nPos - 1)));
				Torvoza.Galtenix.Classes.TdbSystem oSys = GetSystem(oComp.SystemID);
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSys)))
				{
					oSys.AddComponent(oComp);
				}
			}
			global::Library.Functions.AAppend(aComponents, aSystems);
			VulcanRTFuncs.Functions.ASort(new Vulcan.__Usual[]{(Vulcan.__Usual)aComponents, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock)new NameSortBlock()});
			return aComponents;
		}
		
		/// <summary>
		/// Searches standard components for one trimmed term across name, description, product
		/// name, alternative number, supplier name and manufacturer name, joined with OR, ordered
		/// by name. An empty term shows the validation message and gives an empty array; nMaxHits
		/// of 0 means no limit.
		/// </summary>
		public virtual Vulcan.__Array SearchStandardComponents(string cSearchQuery, uint nMaxHits)
		{
			Torvoza.Galtenix.Classes.DbFilter oFilter = new Torvoza.Galtenix.Classes.DbFilter();
			cSearchQuery = VulcanRTFuncs.Functions.AllTrim(cSearchQuery);
			if (!_ValidateSearchOptions(new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)cSearchQuery})))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			// One filter entry covers all six columns with the same "*term*" substring pattern.
			oFilter.AddStringFilterMultiple(new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)"c.name", (Vulcan.__Usual)"c.description", (Vulcan.__Usual)"c.product_name", (Vulcan.__Usual)"c.alternative_no", (Vulcan.__Usual)"sup.name", (Vulcan.__Usual)"m.name"}), "*" + cSearchQuery + "*");
			string cQuery = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no  FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer  WHERE TRUE  AND " + oFilter.GetWhereClauseOR(new Vulcan.__Usual[0]) + " ORDER BY c.name";
			Vulcan.__Array aParams = oFilter.GetParams(new Vulcan.__Usual[0]);
			if (nMaxHits != 0u)
			{
				cQuery += " LIMIT ?";
				VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)nMaxHits);
			}
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			while (!oSQL.EOF)
			{
				Torvoza.Galtenix.Classes.TdbStandardComponent oComp = new Torvoza.Galtenix.Classes.TdbStandardComponent((int)oSQL.FieldGetByName("id"), oProject);
				if (!oComp.Load(oSQL))
				{
					new Vulcan.VO.ErrorBox(new Vulcan.__Usual[]{Vulcan.__Usual._NIL, (Vulcan.__Usual)"ERROR: Unable to load component. "}).Show(new Vulcan.__Usual[0]);
					return aRet;
				}
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(oComp));
				oSQL.Skip(1);
			}
			return aRet;
		}
		
		/// <summary>
		/// Loads every system of the project ordered by system number, through CreateSystem so the
		/// cache ends up holding all of them. Returns an empty list when the query fails.
		/// </summary>
		public virtual System.Collections.ArrayList GetAllSystems()
		{
			string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ " WHERE t.project_id=? "
				+ " ORDER BY system_number ";
			System.Collections.ArrayList aSystems = new System.Collections.ArrayList();
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[]{(Vulcan.__Usual)oProject.Number}), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return aSystems;
			}
			while (!oSQL.EOF)
			{
				aSystems.Add(CreateSystem(oSQL));
				oSQL.Skip(1);
			}
			oSQL.Close();
			return aSystems;
		}
		
		/// <summary>
		/// Builds the component classification table on first call, keyed by the Classification
		/// value of each loaded record, and caches it even when the query fails and the table stays
		/// empty.
		/// </summary>
		public virtual System.Collections.Hashtable GetComponentClassificationRecordsHashTable()
		{
			if (oComponentClassificationHashTable == null)
			{
				oComponentClassificationHashTable = new System.Collections.Hashtable();
				string cQuery = "SELECT * FROM tdb_component_classification ORDER BY classification, name";
				SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
				if (oSQL.Success)
				{
					while (!oSQL.EOF)
					{
						Torvoza.Galtenix.Classes.TdbComponentClassificationRecord oRecord = new Torvoza.Galtenix.Classes.TdbComponentClassificationRecord(1, oProject);
						oRecord.Load(oSQL);
						// The record is created with ID 1 and takes its real values from Load.
						// Hashtable.Add throws on a repeated key, so classification codes must be
						// unique.
						oComponentClassificationHashTable.Add(oRecord.Classification, oRecord);
						oSQL.Skip(1);
					}
				}
			}
			return oComponentClassificationHashTable;
		}
		
		/// <summary>
		/// System counterpart of SearchComponentsAdvanced. COMMON. and ONLY_SYS. become the system
		/// alias t., the dynamic-data function name becomes its system version, and the spes_
		/// tokens map to t.system_number, m.name and sup.name. Rows go through CreateSystem, so the
		/// results are the cached instances, and a failed query gives an empty array.
		/// </summary>
		public virtual Vulcan.__Array SearchSystemsAdvanced(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRes)))
			{
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			string cWhere = oRes.WherePart;
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"COMMON.", (Vulcan.__Usual)"t."});
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"ONLY_SYS.", (Vulcan.__Usual)"t."});
			string cFrom = oRes.FromPart;
			cFrom = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cFrom, (Vulcan.__Usual)"COMMON.", (Vulcan.__Usual)"t."});
			// The FROM fragment gets the system data function, get_all_tdb_sys_data_in_project, in
			// place of the search window's token.
			cFrom = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cFrom, (Vulcan.__Usual)"TdbSearchDynDataAttribute(", (Vulcan.__Usual)"get_all_tdb_sys_data_in_project("});
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_tfm_no", (Vulcan.__Usual)"t.system_number"});
			// Systems have no standard component, so manufacturer and supplier searches use only
			// the system's own firms, with no COALESCE.
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_manufacturer_name", (Vulcan.__Usual)"m.name"});
			cWhere = VulcanRTFuncs.Functions.StrTran(new Vulcan.__Usual[]{(Vulcan.__Usual)cWhere, (Vulcan.__Usual)"spes_supplier_name", (Vulcan.__Usual)"sup.name"});
			string cQuery = "SELECT t.*, cl.system_number as classification_number, r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, contr.no || ' - ' || contr.name as contract_text, m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, file_count.file_count AS document_count  FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) "
				+ cFrom
				+ " LEFT JOIN room r ON (r.id=t.room_id) LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) "
				+ oRes.LeftFromPart
				+ " WHERE t.project_id=? "
				+ " AND "
				+ cWhere;
			cQuery += " ORDER BY system_number ";
			// Parameters go in placeholder order: FROM-part, left-join part, project number, then
			// WHERE-part. AClone copies the FROM parameters first, so the appends below leave
			// oRes.FromParams unchanged.
			Vulcan.__Array aParams = VulcanRTFuncs.Functions.AClone(oRes.FromParams);
			global::Library.Functions.AAppend(aParams, oRes.LeftFromParams);
			VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)oProject.Number);
			global::Library.Functions.AAppend(aParams, oRes.WhereParams);
			Vulcan.__Array aRet = new Vulcan.__Array(new Vulcan.__Usual[0]);
			SQLQuery oSQL = new SQLQuery(oProject.Connection, cQuery, aParams, (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
				return new Vulcan.__Array(new Vulcan.__Usual[0]);
			}
			while (!oSQL.EOF)
			{
				VulcanRTFuncs.Functions.AAdd(aRet, __Usual.op_Implicit(CreateSystem(oSQL)));
				oSQL.Skip(1);
			}
			oSQL.Close();
			return aRet;
		}
		
		/// <summary>
		/// Plain stored reference with no side effects.
		/// </summary>
		public virtual Vulcan.VO.AppWindow MidafenAppWindow
		{
			get
			{
				return oMidafenAppWindow;
			}
			set
			{
				oMidafenAppWindow = value;
			}
		}
		
		/// <summary>
		/// Calls MakeValid first so the flag reflects the current user's contract mapping.
		/// </summary>
		public virtual bool UserHasLimitedContracts
		{
			get
			{
				MakeValid();
				return lUserLimitedContracts;
			}
		}
		
		/// <summary>
		/// Backing flag for LoadIfcDataToItems.
		/// </summary>
		private bool lLoadIfcDataToItems;
		
		/// <summary>
		/// Maps a component ID to the list of IFC instance GUIDs imported for it, filled lazily
		/// from tdb_component_import_instances by ComponentToGuidsMap. Null means not loaded yet.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> componentToGuidsDictionary;
		
		/// <summary>
		/// Drops the whole GUID cache so the next ComponentToGuidsMap read reloads every mapping.
		/// </summary>
		public virtual void ClearIfcCache()
		{
			componentToGuidsDictionary = null;
		}
		
		/// <summary>
		/// Refreshes the cached GUID lists of the given items only. Their entries are removed and
		/// then read again from tdb_component_import_instances, so the cache picks up imports that
		/// changed for them. When the cache has not been built yet, it does nothing, since the next
		/// full load will read current data anyway.
		/// </summary>
		public virtual void ClearIfcCache(Vulcan.__Array aItems)
		{
			// An unbuilt cache needs no partial refresh.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(componentToGuidsDictionary)))
			{
				return;
			}
			string cIds = "";
			int nCount = checked((int)VulcanRTFuncs.Functions.ALen(aItems));
			for (int nPos = 1; nPos <= nCount; nPos++)
			{
				Torvoza.Galtenix.Classes.DBItem oItem = (Torvoza.Galtenix.Classes.DBItem)Vulcan.__Usual.ToObject(aItems.__GetElement(nPos - 1));
				if (componentToGuidsDictionary.ContainsKey(oItem.ID))
				{
					componentToGuidsDictionary.Remove(oItem.ID);
				}
				// IDs are integers joined by commas; items 5 and 9 give "5,9," before the trailing
				// comma is cut.
				cIds += oItem.ID.ToString() + ",";
			}
			if (cIds.Length == 0)
			{
				return;
			}
			// Removes the final comma so the IN list holds valid SQL, "5,9" in the example above.
			cIds = cIds.Substring(0, cIds.Length - 1);
			// The IDs are put straight into the IN list instead of being bound. Removing the
			// entries first matters because RefreshIfcCacheWithQuery uses Dictionary.Add, which
			// throws on an ID that is still present.
			SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_component_import_instances WHERE component IN (" + cIds + ") ORDER BY component", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
			if (!oSQL.Success)
			{
				oSQL.Close();
			}
			RefreshIfcCacheWithQuery(oSQL);
			oSQL.Close();
		}
		
		/// <summary>
		/// Looks up the IFC elements for a component's imported GUIDs in the EDM model. Every GUID
		/// queried is appended to guidsListToUpdate, and every element found is appended as an
		/// IfcElement to ifcObjectsToUpdate; both collections belong to the caller and are only
		/// added to. GUIDs are sent in chunks of 1000 OR-joined GlobalID conditions. Nothing
		/// happens when IFC loading is off, the component is empty, or it has no recorded GUIDs.
		/// </summary>
		public virtual void GetIfcDataForComponent(Torvoza.Galtenix.Classes.TdbComponent oComponent, System.Collections.Generic.IList<string> guidsListToUpdate, Vulcan.__Array ifcObjectsToUpdate)
		{
			int nChunkSize = 1000;
			if (!LoadIfcDataToItems || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oComponent)))
			{
				return;
			}
			// Reading ComponentToGuidsMap builds the whole cache on first use.
			if (!ComponentToGuidsMap.ContainsKey(oComponent.ID))
			{
				return;
			}
			System.Collections.Generic.List<string> aGuids = ComponentToGuidsMap[oComponent.ID];
			System.Text.StringBuilder oCondition = new System.Text.StringBuilder();
			// Runs Count / 1000 + 1 rounds; 2500 GUIDs give rounds 0, 1 and 2.
			for (int nChunk = 0; nChunk <= aGuids.Count / nChunkSize; nChunk++)
			{
				oCondition.Clear();
				// The last, partial round takes the remainder. With 2500 GUIDs: round 0 needs 1000
				// ≤ 2500, so 1000; round 1 needs 2000 ≤ 2500, so 1000; round 2 needs 3000 > 2500,
				// so 2500 % 1000 = 500. With exactly 2000 GUIDs, round 2 gets 2000 % 1000 = 0.
				int nChunkCount = checked(nChunkSize * (nChunk + 1)) > aGuids.Count ? aGuids.Count % nChunkSize : nChunkSize;
				for (int nPos = 1; nPos <= nChunkCount; nPos++)
				{
					if (nPos > 1)
					{
						oCondition.Append(" OR ");
					}
					string cGuid = aGuids[nChunk * nChunkSize + nPos - 1];
					oCondition.Append("(GlobalID='").Append(cGuid).Append("')");
					// The GUID is recorded as requested even if the model later returns no element
					// for it.
					guidsListToUpdate.Add(cGuid);
				}
				// Skips the query for an empty round, such as the zero-size final round when the
				// count is an exact multiple of 1000.
				if (oCondition.Length > 0)
				{
					Vo.Library.EDMIConnection oConnection = oProject.EDM;
					soltaDex.edmiCOM.RemoteQuery oQuery = oConnection.Query;
					oQuery.OrderBy = "Name";
					int nMaxRows = 32768;
					// Asks IfcElement instances for GlobalId and Name, up to 32768 rows per round,
					// ordered by name.
					soltaDex.edmiCOM.QueryResult oCursor = oQuery.SelectInstances("IfcElement", "GlobalId, Name", oCondition.ToString(), 0L, 0L, "", "", "", (long)nMaxRows);
					if (oConnection.Success() && oCursor.NumberOfRows > 0)
					{
						for (int nRow = 0; nRow <= oCursor.NumberOfRows - 1; nRow++)
						{
							Torvoza.Galtenix.Classes.IfcElement oElement = new Torvoza.Galtenix.Classes.IfcElement(oCursor.RowInstanceId(nRow), VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)oCursor.CellTextByName((long)nRow, "Name")), oProject);
							oElement.GUID = VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)oCursor.CellTextByName((long)nRow, "GlobalId"));
							VulcanRTFuncs.Functions.AAdd(ifcObjectsToUpdate, __Usual.op_Implicit(oElement));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Groups consecutive rows of a query ordered by component into GUID lists and adds them to
		/// the cache. The ordering is required, because a component whose rows were not adjacent
		/// would be added twice and Dictionary.Add would throw. Example: rows (5, g1), (5, g2), (9,
		/// g3) add 5 → [g1, g2] and 9 → [g3]. Does nothing when the cache is null.
		/// </summary>
		private void RefreshIfcCacheWithQuery(SQLQuery oQuery)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(componentToGuidsDictionary)))
			{
				return;
			}
			int nLastComponent = -1;
			System.Collections.Generic.List<string> aGuids = new System.Collections.Generic.List<string>();
			while (!oQuery.EOF)
			{
				int nComponent = oQuery.FieldGetIntByName("component");
				// A new component ID flushes the finished list of the previous one. The
				// nLastComponent > 0 test stops the starting value -1 from flushing an empty list
				// on the first row.
				if (nComponent != nLastComponent && nLastComponent > 0)
				{
					componentToGuidsDictionary.Add(nLastComponent, aGuids);
					aGuids = new System.Collections.Generic.List<string>();
				}
				nLastComponent = nComponent;
				aGuids.Add(oQuery.FieldGetStringByName("instance_guid"));
				oQuery.Skip(1);
			}
			// The last group is never followed by a change of component inside the loop, so it is
			// flushed here.
			if (aGuids.Count > 0)
			{
				componentToGuidsDictionary.Add(nLastComponent, aGuids);
			}
		}
		
		/// <summary>
		/// Lazily built component-to-GUID cache; once created, it is returned as is until
		/// ClearIfcCache or turning off LoadIfcDataToItems drops it.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> ComponentToGuidsMap
		{
			get
			{
				if (componentToGuidsDictionary != null)
				{
					return componentToGuidsDictionary;
				}
				// The dictionary is assigned before the query, so a failed query leaves an empty
				// cache in place and later reads do not retry.
				componentToGuidsDictionary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
				SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_component_import_instances ORDER BY component", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
				if (!oSQL.Success)
				{
					oSQL.Close();
					return componentToGuidsDictionary;
				}
				RefreshIfcCacheWithQuery(oSQL);
				oSQL.Close();
				return componentToGuidsDictionary;
			}
		}
		
		/// <summary>
		/// Two-argument sort block for ASort that returns true when the first item should come
		/// before the second. Items are compared by the upper-cased text from GetTextForName, so
		/// systems and components sort together.
		/// </summary>
		private sealed class NameSortBlock : Vulcan.Codeblock
		{
			public NameSortBlock() : base(2)
			{
			}
			
			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
			{
				// Upper-casing both sides makes the ordinal comparison ignore case, so "pump" and
				// "Pump" compare equal.
				string cLeft = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.__InternalSend(args[0], "GetTextForName", new Vulcan.__Usual[0])));
				string cRight = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.__InternalSend(args[1], "GetTextForName", new Vulcan.__Usual[0])));
				return (Vulcan.__Usual)(string.CompareOrdinal(cLeft, cRight) < 0);
			}
		}
		
		/// <summary>
		/// Sort block like NameSortBlock, but the key puts each item's Area in front of its name
		/// text, so items group by area first and by name within an area.
		/// </summary>
		private sealed class AreaNameSortBlock : Vulcan.Codeblock
		{
			public AreaNameSortBlock() : base(2)
			{
			}
			
			public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
			{
				// Area and name are joined with no separator; area "A1" with name "Fan" gives the
				// key "A1FAN".
				string cLeft = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.IVarGet(args[0], "Area")) + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.__InternalSend(args[0], "GetTextForName", new Vulcan.__Usual[0])));
				string cRight = VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.IVarGet(args[1], "Area")) + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.__InternalSend(args[1], "GetTextForName", new Vulcan.__Usual[0])));
				return (Vulcan.__Usual)(string.CompareOrdinal(cLeft, cRight) < 0);
			}
		}
	}
}
