/*
 * Loads and caches project records for systems, components, standard components, contracts,
 * locations and maintenance options, using the SQL connection and number held by oProject.
 * Contract, location and element-status lists load together in MakeValid, which is guarded by
 * lValid and reset by Clear. Maintenance lists load once through LoadMaintenanceOptions. Systems
 * are kept in an id-keyed hash map that CreateSystem fills from query rows, so most system loaders
 * return the same TdbSystem instance for the same id and refresh its fields on each load. Combined
 * searches attach each found component to its cached system and merge both lists sorted by Number.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using DCE = Vulcan.Internal.ClipperCallingConventionAttribute;

namespace Torvoza.Galtenix.Classes {
/// <summary>
/// All state here belongs to one instance and is scoped by oProject, whose Connection and Number
/// every query uses; the list properties only fill their arrays on first access, so a caller never
/// needs to call MakeValid or LoadMaintenanceOptions itself.
/// </summary>
public class TdbManager : OldManager {
    /// <summary>
    /// Entries are two-element arrays {display text, number}. The display text is "no - name", or
    /// just "no" when the name is empty. The field stays null until MakeValid reaches the location
    /// step and is set back to null by Clear.
    /// </summary>
    protected Vulcan.__Array aLocations;
    /// <summary>
    /// Flat array of status strings in status order; null until MakeValid succeeds this far and
    /// after Clear.
    /// </summary>
    protected Vulcan.__Array aElementStatusOptions;
    /// <summary>
    /// Contracts the current user may pick, as {display text, number} pairs. For a user with no
    /// contract mapping, MakeValid puts a blank {"", ""} pair at the front.
    /// </summary>
    protected Vulcan.__Array aContracts;
    /// <summary>
    /// Every contract of the project, as {display text, number} pairs, whatever the user mapping;
    /// rebuilt on each full MakeValid pass.
    /// </summary>
    protected Vulcan.__Array aAllContracts;
    /// <summary>
    /// Set true only as the last step of MakeValid. If the location or status query fails, it stays
    /// false and the next accessor reruns every MakeValid query.
    /// </summary>
    protected bool lValid;
    /// <summary>
    /// Set before the maintenance queries run, so a failed query is not retried and the arrays it
    /// did not reach stay as they were.
    /// </summary>
    protected bool lMaintenanceOptionsRead;
    /// <summary>
    /// Cleared by AddMaintenanceInternalActionType to force MaintenanceInternalActionTypes to
    /// re-read its list on the next get.
    /// </summary>
    protected bool lMaintenanceInternalActionTypesValid;
    /// <summary>
    /// Takes the "limited" column of the last contract row read. The two query branches in
    /// MakeValid exclude each other for a given user, so every row carries the same value.
    /// </summary>
    protected bool lUserLimitedContracts;
    /// <summary>
    /// Resolved by MakeValid from a single limited contract or from the user's stored preference;
    /// set to "" by Clear.
    /// </summary>
    protected string cDefaultContractNo;
    /// <summary>
    /// Keyed by system ID as uint. It is created by the first CreateSystem call with a capacity
    /// equal to that query's row count. GetSystem, GetFolder-style readers log and return when it
    /// is empty.
    /// </summary>
    protected Vo.Library.HashMap oSystemsHashMap;
    /// <summary>
    /// Keyed by folder ID; AddFolder keeps the first object put for an ID.
    /// </summary>
    protected Vo.Library.HashMap oFolderHashMap;
    /// <summary>
    /// Built once by GetComponentClassificationRecordsHashTable, keyed by each record's
    /// Classification.
    /// </summary>
    protected System.Collections.Hashtable oComponentClassificationHashTable;
    /// <summary>
    /// Built once by GetSystemClassificationsHashTable, keyed by each classification's Number.
    /// </summary>
    protected System.Collections.Hashtable oSystemClassificationHashTable;
    protected Vulcan.__Array aMaintenanceStaffs;
    protected Vulcan.__Array aMaintenanceIntervalOptions;
    protected Vulcan.__Array aMaintenanceInternalControlOptions;
    protected Vulcan.__Array aMaintenanceInternalActionTypes;
    /// <summary>
    /// Value of the last control option row whose is_default column is true; untouched when no row
    /// is flagged.
    /// </summary>
    protected string cDefaultMaintenanceInternalControlOption;
    protected bool lRunningAsMidafenExe;
    protected Vulcan.VO.AppWindow oMidafenAppWindow;
    /// <summary>
    /// Setting this to false through LoadIfcDataToItems also drops componentToGuidsDictionary.
    /// </summary>
    private bool lLoadIfcDataToItems;
    /// <summary>
    /// Maps component ID to its list of instance GUIDs. Null means not loaded; ComponentToGuidsMap
    /// builds it on demand and ClearIfcCache drops or refreshes it.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> componentToGuidsDictionary;

    [DCE(new string[] { })] 
    public override Vulcan.__Array _BuildAttribs(params Vulcan.__Usual[] a) {
        Vulcan.__Array aRet;
        int nTypeLK = 6;
        Vulcan.__Array aAttribs = new Vulcan.__Array();
        // The column text spes_tfm_no is not a real column. SearchComponentsAdvanced rewrites it
        // to c.component_number and SearchSystemsAdvanced to t.system_number, so one attribute
        // searches both number fields.
        AllAttribInfo oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MIDAFEN_CLASSIFICATION_NUMBER"), 1, new Vulcan.__Symbol("NUMBER"), 17, "C", "spes_tfm_no", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        // The coalesce turns a null location into the text 'XX' so it can be matched against the
        // list from Locations.
        oA = new AllAttribInfo(Languages.Language.GetLang("LANG_LOCATION_CODE"), nTypeLK, 4, new Vulcan.__Symbol("LOCATION"), 0, new Vulcan.__Symbol((string) null), null, 10, "S", "coalesce(location, 'XX')::text", "", "", false, null, Locations, 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        // The Excel-only entries take no symbol; these sys_/comp_ columns are listed with them but
        // carry no search expression prefix.
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoExcelOnly(Languages.Language.GetLang("LANG_SYSTEM_CLASSIFICATION"), nTypeLK, 1, new Vulcan.__Symbol((string) null), 0, new Vulcan.__Symbol((string) null), null, 0, "C", "sys_class", "", "", false, null, null, 1));
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoExcelOnly(Languages.Language.GetLang("LANG_MIDAFEN_SYSTEM_RUN_NO"), nTypeLK, 4, new Vulcan.__Symbol((string) null), 0, new Vulcan.__Symbol((string) null), null, 0, "C", "sys_runno", "", "", false, null, null, 1));
        // The ONLY_COMP. prefix both marks the column and steers SearchAdvanced: a WherePart
        // containing "ONLY_COMP." routes the search to components alone, and
        // SearchComponentsAdvanced rewrites the prefix to the alias c.
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_TFM_TYPE"), 4, new Vulcan.__Symbol("CLASSIFICATIONCODE"), 10, "C", "ONLY_COMP.classification", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoExcelOnly(Languages.Language.GetLang("LANG_MIDAFEN_COMPONENT_RUN_NO"), nTypeLK, 4, new Vulcan.__Symbol((string) null), 0, new Vulcan.__Symbol((string) null), null, 0, "C", "comp_runno", "", "", false, null, null, 1));
        if (!DisableResponsibility)
        {
            // The search expression is the negation of the stored is_unique flag. This entry is
            // controlled by DisableResponsibility, together with the responsibility entry further
            // down.
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_TYPE_UNIQUE"), 4, new Vulcan.__Symbol("ISTYPEUNIQUETEXT"), 8, "L", "(NOT ONLY_COMP.is_unique)", "", 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        }
        // COMMON. columns exist on both systems and components; the advanced searches rewrite the
        // prefix to c. or t. so these attributes work in either query.
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NAME"), 3, new Vulcan.__Symbol("NAME"), 15, "C", "COMMON.name", "", 1));
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoBasic(Languages.Language.GetLang("LANG_LOCATION"), 3, new Vulcan.__Symbol("LOCATIONDESCRIPTION"), 12, "C", "COMMON.location_description", "", 1));
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoBasic(Languages.Language.GetLang("LANG_DESCRIPTION"), 3, new Vulcan.__Symbol("DESCRIPTION"), 25, "C", "COMMON.description", "", 1));
        if (EnableDV)
        {
            // COALESCE prefers the linked standard component's value and falls back to the
            // component's own value when there is no standard component or its value is null.
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoBasic(Languages.Language.GetLang("LANG_PRODUCT_NAME"), 3, new Vulcan.__Symbol("PRODUCTNAME"), 10, "C", "COALESCE(std.product_name, ONLY_COMP.product_name)", "", 1));
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ALTERNATIVE_TRADE_NO"), 4, new Vulcan.__Symbol("ALTERNATIVENO"), 10, "C", "COALESCE(std.alternative_no, ONLY_COMP.alternative_no)", "", 1));
            // spes_manufacturer_name is rewritten in the component search to
            // COALESCE(std_man.name, m.name) and in the system search to m.name. Import of this
            // attribute goes through the custom firm attribute instead of the plain column.
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MANUFACTURER"), 3, new Vulcan.__Symbol("MANUFACTURERNAME"), 10, "C", "spes_manufacturer_name", "manufacturer_name", 1);
            oA.CustomImportAttribute = new TdbComponentImportFirmAttribute(Languages.Language.GetLang("LANG_MANUFACTURER"), this.oProject, TdbComponentImportFirmAttributeType.MANUFACTURER);
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            // Organisation numbers are shown but kept out of search through CanSearchAttribute.
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MANUFACTURER") + "/" + Languages.Language.GetLang("LANG_ORGANIZATIONNO"), 4, new Vulcan.__Symbol("MANUFACTURERORGNO"), 10, "C", "spes_manufacturer_org_no", "manufacturer_org_no", 1);
            oA.CanSearchAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_SUPPLIER"), 3, new Vulcan.__Symbol("SUPPLIERNAME"), 10, "C", "spes_supplier_name", "supplier_name", 1);
            oA.CustomImportAttribute = new TdbComponentImportFirmAttribute(Languages.Language.GetLang("LANG_SUPPLIER"), this.oProject, TdbComponentImportFirmAttributeType.SUPPLIER);
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_SUPPLIER") + "/" + Languages.Language.GetLang("LANG_ORGANIZATIONNO"), 4, new Vulcan.__Symbol("SUPPLIERORGNO"), 10, "C", "spes_supplier_org_no", "supplier_org_no", 1);
            oA.CanSearchAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        }
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_QUANTITY"), 4, new Vulcan.__Symbol("QUANTITYSTRVAL"), 8, "I", "ONLY_COMP.quantity", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_UNIT"), 4, new Vulcan.__Symbol("QUANTITYUNIT"), 10, "C", "ONLY_COMP.quantity_unit", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        // r. refers to the room alias that both advanced search queries LEFT JOIN on room_id, so
        // these attributes stay valid in either query.
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOM_FUNC_NO"), 4, new Vulcan.__Symbol("ROOMFUNCNO"), 10, "C", "r.room_func_no", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ROOMNAME"), 4, new Vulcan.__Symbol("ROOMNAME"), 15, "C", "r.name", "room_name", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), 4, new Vulcan.__Symbol("ROOMARCHITECTNUMBER"), 10, "C", "r.arcitect_no", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_USERROOMNO"), 4, new Vulcan.__Symbol("ROOMUSERROOMNO"), 10, "C", "r.user_room_no", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        if (!DisableResponsibility)
        {
            // Option values come from the project's responsibility list rather than from this
            // manager's caches.
            oA = new AllAttribInfo(Languages.Language.GetLang("LANG_RESPONSIBILITY"), nTypeLK, 4, new Vulcan.__Symbol("RESPONSIBILITY"), 0, new Vulcan.__Symbol((string) null), null, 10, "S", "COMMON.responsibility", "", "", false, null, oProject.ArticleResponsibility, 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        }
        // Options come from Contracts, which is the user-limited list, so a user mapped to some
        // contracts only sees those in this list.
        oA = new AllAttribInfo(Languages.Language.GetLang("LANG_CONTRACT") + " - " + Languages.Language.GetLang("LANG_NO").ToLower(), nTypeLK, 4, new Vulcan.__Symbol("CONTRACTNO"), 0, new Vulcan.__Symbol((string) null), null, 10, "S", "COMMON.contract_no", "", "", false, null, Contracts, 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        // contr is the tdb_contract alias joined on number and project in every system and
        // component query.
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_CONTRACT") + " - " + Languages.Language.GetLang("LANG_NAME").ToLower(), 4, new Vulcan.__Symbol("CONTRACTTEXT"), 12, "C", "contr.name", "", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        // Controlled by a project flag rather than a user preference like the other optional
        // blocks.
        if (oProject.IsShowNS3420ForMIDAFEN)
        {
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Languages.Language.GetLang("LANG_CODE"), 4, new Vulcan.__Symbol("NS3420CODE"), 8, "C", "COMMON.ns3420_code", "", 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Languages.Language.GetLang("LANG_NS_RUNNO"), 4, new Vulcan.__Symbol("NS3420POSTNO"), 8, "I", "COMMON.ns3420_runno", "", 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Languages.Language.GetLang("LANG_NS_TEXT"), 4, new Vulcan.__Symbol("NS3420TEXT"), 12, "C", "COMMON.ns3420_text", "", 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
            oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_MIDAFEN_NS3420") + " - " + Languages.Language.GetLang("LANG_NS_SUB_TEXT"), 4, new Vulcan.__Symbol("NS3420SUBTEXT"), 12, "C", "COMMON.ns3420_sub_text", "", 1);
            oA.CanImportAttribute = false;
            VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        }
        // Options come from ElementStatusOptions, which is null if the status query in MakeValid
        // failed.
        oA = new AllAttribInfo(Languages.Language.GetLang("LANG_STATUS"), nTypeLK, 4, new Vulcan.__Symbol("STATUS"), 0, new Vulcan.__Symbol((string) null), null, 10, "S", "COMMON.status", "", "", false, null, ElementStatusOptions, 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) new AllAttribInfoExcelOnly(Languages.Language.GetLang("LANG_STANDARD_COMPONENT"), nTypeLK, 3, new Vulcan.__Symbol((string) null), 0, new Vulcan.__Symbol((string) null), null, 0, "C", "standard_comp_name", "", "", false, null, null, 1));
        // file_count.file_count is the subquery alias each search query joins; for components it
        // includes the files of the linked standard component.
        oA = new AllAttribInfoBasic(Languages.Language.GetLang("LANG_NUMBER_OF_DOCUMENTS"), 4, new Vulcan.__Symbol("DOCUMENTCOUNT"), 10, "I", "file_count.file_count", "document_count", 1);
        oA.CanImportAttribute = false;
        VulcanRTFuncs.Functions.AAdd(aAttribs, (Vulcan.__Usual) oA);
        aRet = aAttribs;
        return aRet;
    }

    /// <summary>
    /// Returns the project's systems with the given classification id, ordered by system number.
    /// Rows go through CreateSystem, so the systems come from and refresh the shared cache. A
    /// failed query gives an empty list.
    /// </summary>
    public virtual List<TdbSystem> GetSystemsByClassificationId(int nId)	
    {
    string cSql = "";
    cSql = "SELECT t.*, cl.system_number as classification_number, " +
           "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
           "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
           "contr.no || ' - ' || contr.name as contract_text, " +
           "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
           "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
           "file_count.file_count AS document_count " +        
           " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
           " LEFT JOIN room r ON (r.id=t.room_id) " +
           " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
           " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
           " WHERE t.project_id=? " + 
           " AND t.classification_id=? ORDER BY system_number ";
     List<TdbSystem> aRet = new List<TdbSystem>();

    // Placeholders are positional: the project number fills t.project_id and nId fills
    // t.classification_id, in that order.
    SQLQuery oQ = new SQLQuery(oProject.Connection, cSql, 
      new __Array(new __Usual[] { oProject.Number, nId }), false);

    if (oQ.Success == false)
    {
        oQ.Close();
        return aRet;
    }

        while (!oQ.EOF)
        {
      aRet.Add(this.CreateSystem(oQ));
            oQ.Skip(1);
        }

    oQ.Close();
    return aRet;
    }

  /// <summary>
  /// This value is read from user prefenrece settings
  /// </summary>
  public virtual bool DisableTypeUnique {
    get {
      bool lRet = oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-typeunique");
      return lRet;
    }
  }

  /// <summary>
  /// Resolves a contract number for a new item. An empty suggestion gives the default. When the
  /// user is not limited, any non-empty suggestion is returned as given, even one not in
  /// aContracts. When limited, it is returned only if it matches a number in aContracts. Example:
  /// limited list with numbers "A1" and "B2" and suggestion "C3" gives cDefaultContractNo.
  /// </summary>
  public virtual string GetContractNo(string cSuggestion) {
    // Needed before reading aContracts and lUserLimitedContracts, which MakeValid fills.
    this.MakeValid();
    string cRet = "";
    if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cSuggestion)) {
      if (this.lUserLimitedContracts == false)
      {
          cRet = cSuggestion;
          return cRet;
      }
      else
      {
          // Make valid or exists in allowed
          int i;
          for (i = 1; i <= (int) VulcanRTFuncs.Functions.ALen(this.aContracts); i++)
          {
              // Column 1 of each pair is the bare number; column 0 is the display text, which
              // would not match a plain number.
              if (this.aContracts[(int)(i - 1), 1] == ((Vulcan.__Usual) cSuggestion))
              {
                  cRet = cSuggestion;
                  return cRet;
              }
          }

      }
    }
    cRet = this.cDefaultContractNo;
    return cRet;
  }

  /// <summary>
  /// The setter neither validates nor stores the value in user_preference. A MakeValid pass that
  /// finds a single limited contract or a stored preference replaces it, so a value set before the
  /// first get can be lost.
  /// </summary>
  public virtual string DefaultContractNo
  {
    set {
      this.cDefaultContractNo = value;
    }
    get {
      this.MakeValid();
      string cRet = this.cDefaultContractNo;
      return cRet;
    }
  }

  /// <summary>
  /// Returns true as soon as one string has a length above zero. When all are empty it shows an
  /// error box and returns false, so callers just return an empty array. Callers trim their strings
  /// first, so whitespace-only input counts as empty.
  /// </summary>
  public virtual bool _ValidateSearchOptions(Vulcan.__Array aQueryStrings) {
    bool lRet;
    int x;
    for(x = 1; x <= (int) VulcanRTFuncs.Functions.ALen(aQueryStrings); x++) {
      // Each element is cast to string, so the array must hold strings only.
      if (checked((uint) ((string) aQueryStrings[(int)(x - 1)]).Length) > 0U) {
        lRet = true;
        return lRet;
      }
    }
    new InfoBox(Vulcan.__Usual._NIL, 
    (Vulcan.__Usual) Languages.Language.GetLang("LANG_ERROR"), 
    (Vulcan.__Usual) Languages.Language.GetLang("LANG_MUST_HAVE_SEARCH_CONDITION")).Show();
    lRet = false;
    return lRet;
  }

  /// <summary>
  /// Calls the tdb_systems SQL function with classification id, project number, system filter and
  /// recursive flag, in that order. Rows go through CreateSystem, so results share and refresh the
  /// system cache. A failed query is logged and an empty array returned.
  /// </summary>
  public virtual Vulcan.__Array GetSystemsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive) {
    Vulcan.__Array aRet;
    Vulcan.__Array aTot = new Vulcan.__Array();
    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, 
      "SELECT * FROM tdb_systems(?,?,?,?) ORDER BY system_number ", 
      new Vulcan.__Array(new Vulcan.__Usual[] { 
        (Vulcan.__Usual) nClassificationId, (Vulcan.__Usual) this.oProject.Number, (Vulcan.__Usual) cSystemFilter, (Vulcan.__Usual) lRecursive }), false);
    if (oQuery.@Success) {
      while(!oQuery.EOF) {
        TdbSystem oS = this.CreateSystem(oQuery);
        VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oS);
        oQuery.Skip(1);
      }
    }
    else {
      global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR Unable to get systems by classification id. Error in tdb_components() sql function." });
    }
    oQuery.Close();
    aRet = aTot;
    return aRet;
  }

  /// <summary>
  /// The first object registered for an ID is kept; later objects with the same ID are ignored, so
  /// callers holding a newer object should not expect GetFolder to return it.
  /// </summary>
  public virtual void AddFolder(TdbFileFolder oFolder) {
    if (!((bool) this.oFolderHashMap.ContainsKey((uint) ((DBRecord) oFolder).ID))) {
      this.oFolderHashMap.Put((uint) ((DBRecord) oFolder).ID, (Vulcan.__Usual) oFolder);
    }
  }

  /// <summary>
  /// Adds nothing itself. When the type is not in the cached list (AScan returns 0), it marks the
  /// list stale, and the next MaintenanceInternalActionTypes get re-reads the distinct values from
  /// tdb_maintenance. The type therefore appears only once it is stored there.
  /// </summary>
  public virtual void AddMaintenanceInternalActionType(string cType) {
    if (VulcanRTFuncs.Functions.AScan((Vulcan.__Usual) this.aMaintenanceInternalActionTypes, (Vulcan.__Usual) cType) == 0U) {
      this.lMaintenanceInternalActionTypesValid = false;
    }
  }

  [DCE(new string[] { })] 
  public virtual void MakeValid(params Vulcan.__Usual[] a) {
    if (this.lValid) {
      return;
    }
    // A fresh array is made each pass, so lists handed out earlier keep their old contents.
    this.aContracts = new Vulcan.__Array();
    // The first branch returns the contracts mapped to the current database user, flagged limited.
    // The second returns every contract of the project, flagged not limited, but only when the
    // user has no mapping row in this project. The result is sorted by number, then name.
    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, 
      "SELECT c.no, c.name, true as limited " +
          "FROM tdb_contract c JOIN tdb_contract_user_map m ON (c.no=m.contract_no AND c.project_id = m.project_id)" +
          "WHERE m.username = CURRENT_USER AND c.project_id=? " + 
          "UNION ALL " + 
          "SELECT c.no, c.name, FALSE AS limited FROM tdb_contract c WHERE c.project_id=? " + 
                                     "AND NOT EXISTS (SELECT * FROM tdb_contract_user_map m2 " + 
                                                     "WHERE m2.username = CURRENT_USER AND m2.project_id=c.project_id) ORDER BY 1,2"  
      , 
      new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual) this.oProject.Number, (Vulcan.__Usual) this.oProject.Number }), false);
    string cName;
    string cNumber;
    if (oQuery.@Success) {
      while(!oQuery.EOF) {
        cName = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("name"));
        cNumber = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("no"));
        // Overwritten on every row; because only one branch can return rows for a user, the last
        // value equals all others. With no rows at all it keeps its previous value.
        this.lUserLimitedContracts = global::Library.Functions.FromDBToLogic((Vulcan.__Usual) oQuery.FieldGetByName("limited"));

        // Example: number "K1" with name "Roof" gives {"K1 - Roof", "K1"}; an empty name gives
        // {"K1", "K1"}.
        VulcanRTFuncs.Functions.AAdd(this.aContracts, (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[] { 
          cNumber + (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cName) == false ? " - " + cName : ""), (Vulcan.__Usual) cNumber }));
        oQuery.Skip(1);
      }
      // Unrestricted users get a blank choice at the front. ASize grows the array by one empty
      // slot, AIns shifts all entries down into it, and slot 0 is then set: [A, B] becomes [A, B,
      // nil], then [nil, A, B], then [{"",""}, A, B].
      if (this.lUserLimitedContracts == false)
      {
          VulcanRTFuncs.Functions.ASize(this.aContracts, checked(VulcanRTFuncs.Functions.ALen(this.aContracts) + 1u));
          VulcanRTFuncs.Functions.AIns(this.aContracts, 1U);
          this.aContracts[0] = (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[] { "", "" });
      }
    }       
    oQuery.Close();

    // Not user-filtered and gets no blank entry; the pairs use the same display format as
    // aContracts.
    this.aAllContracts = new Vulcan.__Array();
    oQuery = new SQLQuery(this.oProject.Connection, 
      "SELECT no, name FROM tdb_contract WHERE project_id=? ORDER BY no, name", 
      new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)this.oProject.Number }), false);
    if (oQuery.@Success) {
      while(!oQuery.EOF) {
        cName = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("name"));
        cNumber = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("no"));
        VulcanRTFuncs.Functions.AAdd(this.aAllContracts, (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[] { 
          cNumber+ (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cName) == false ? " - " + cName : ""), (Vulcan.__Usual) cNumber }));
        oQuery.Skip(1);
      }
    }       
    oQuery.Close();
    
    // A limited user with exactly one contract gets that contract as default without the
    // preference lookup. Column 1 holds the bare number.
    if (this.lUserLimitedContracts &&
        VulcanRTFuncs.Functions.ALen(this.aContracts) == 1u)
    {
        this.cDefaultContractNo = (string) this.aContracts[0, 1];
    }
    else
    { 
        // Otherwise the default comes from the user's stored preference for this project; with no
        // row or a failed query, cDefaultContractNo keeps its current value.
        oQuery = new SQLQuery(this.oProject.Connection, "SELECT value FROM user_preference WHERE key=? " + 
                                                        "AND project_id=? " +
                                                        "AND username=CURRENT_USER", 
                                              new Vulcan.__Array(new Vulcan.__Usual[] { "midafen-default-contract-no", this.oProject.Number }), false);
         
        if (oQuery.Success && oQuery.EOF == false)
        {
          this.cDefaultContractNo = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("value"));
          if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cDefaultContractNo) == false)
          {
            // Make valid or exists in allowed
            bool lExists = false;
            // Compares against the number column of aContracts, which for unrestricted users
            // includes the blank entry and every project contract.
            for(int i = 1, nc = (int) VulcanRTFuncs.Functions.ALen(this.aContracts); i <= nc; i++)
            {
              if ((Vulcan.__Usual) cDefaultContractNo == this.aContracts[(int)(i - 1), 1])
              {
                lExists = true;
                break;
              }
            }
            
            // A stored default that is no longer allowed is blanked and its preference row
            // deleted, so later passes do not check it again.
            if (lExists == false)
            {
              cDefaultContractNo = "";
              oQuery = new SQLQuery(this.oProject.Connection, "DELETE FROM user_preference WHERE key=? " +
                                                              "AND project_id=? " +
                                                              "AND username=CURRENT_USER", 
                                                              new Vulcan.__Array(new Vulcan.__Usual[] { "midafen-default-contract-no", this.oProject.Number }), false); 
              oQuery.Close();
            }
          }
        }

        oQuery.Close();

    }
  
    // This query has no project parameter: it reads every row of tdb_location.
    oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_location ORDER BY no ", (Vulcan.__Array) null, false);
    if (!((bool) oQuery.@Success)) {
      return;
    }

    aLocations = new Vulcan.__Array();
    while(!oQuery.EOF) {
      cNumber = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("no"));
      cName = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("name"));
      VulcanRTFuncs.Functions.AAdd(aLocations, (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[] { 
        cNumber + (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cName) == false ? " - " + cName : "") , (Vulcan.__Usual) cNumber }));
      oQuery.Skip(1);
    }
    oQuery.Close();
    // Also not project-filtered; a failure returns before lValid is set.
    oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_element_status ORDER BY status ", (Vulcan.__Array) null, false);
    if (!((bool) oQuery.@Success)) {
      return;
    }

    aElementStatusOptions = new Vulcan.__Array();
    while(!oQuery.EOF) {
      VulcanRTFuncs.Functions.AAdd(aElementStatusOptions, 
        (Vulcan.__Usual) global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("status")));
      oQuery.Skip(1);
    }
    oQuery.Close();
    // Reached only when the location and status queries both succeeded.
    lValid = true;
  }

  /// <summary>
  /// Triggers LoadMaintenanceOptions, then returns the default control option, which stays unset
  /// when no option row is flagged is_default.
  /// </summary>
  public virtual string DefaultMaintenanceInternalControlOption {
    get {
      LoadMaintenanceOptions();
      string cRet = this.cDefaultMaintenanceInternalControlOption;
      return cRet;
    }
  }

  [DCE(new string[] { })] 
  public virtual void Clear(params Vulcan.__Usual[] a) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap) == false) {
      // The map object is kept, only emptied, so GetSystem still works afterwards but finds
      // nothing until systems are loaded again.
      this.oSystemsHashMap.Clear();
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oFolderHashMap) == false) {
      this.oFolderHashMap.Clear();
    }
    aLocations = null;
    aElementStatusOptions = null;
    this.aContracts = null;
    this.cDefaultContractNo = "";
    lValid = false;
  }

  /// <summary>
  /// Runs the component part of an advanced search built by the search window. The generic
  /// attribute expressions in the window's WHERE and FROM parts are rewritten to this query's
  /// aliases, the SQL is assembled, and every row becomes a new TdbComponent. Components are not
  /// cached. An empty oRes or a failed query gives an empty array.
  /// </summary>
  public virtual Vulcan.__Array SearchComponentsAdvanced(SearchViewWindowResult oRes) {
    Vulcan.__Array aTot;

    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oRes)) {
      return new Vulcan.__Array();
    }

    Vulcan.__Array a;
    Vulcan.__Array aHits = new Vulcan.__Array();
    SQLQuery oQuery;
    string cSql;
    string cWhere;
    string cFrom;

    cWhere = oRes.@WherePart;
    // COMMON. and ONLY_COMP. both point at the component alias c.; any ONLY_SYS. text is left
    // alone.
    cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "COMMON.", (Vulcan.__Usual) "c.");
    cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "ONLY_COMP.", (Vulcan.__Usual) "c.");

    cFrom = oRes.@FromPart;
    cFrom = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cFrom, (Vulcan.__Usual) "COMMON.", (Vulcan.__Usual) "c.");
    // Dynamic data attributes are read through the component variant of the project data function.
    cFrom = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cFrom, (Vulcan.__Usual) "TdbSearchDynDataAttribute(", (Vulcan.__Usual) "get_all_tdb_comp_data_in_project(");


    // Special search attribute names mapped to others
    cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_tfm_no", (Vulcan.__Usual) "c.component_number");

    // The manufacturer and supplier attributes match the standard component's firm first and the
    // component's own firm when there is none, the same precedence used for the displayed values.
    cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_manufacturer_name", (Vulcan.__Usual) "COALESCE(std_man.name, m.name)");
    cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_supplier_name", (Vulcan.__Usual) "COALESCE(std_sup.name, sup.name)"); 


    // file_count adds files attached to the component and files attached to its standard
    // component. The FULL OUTER JOIN keeps components that have only one kind, and each side is
    // coalesced to 0. Example: 2 own files and 3 standard files give 5. The window's FROM part is
    // placed right after the system join, its LEFT FROM part after the classification table.
    cSql = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, " +
           " m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, " +
           " r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
           " can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
           " contr.no || ' - ' || contr.name as contract_text, " +
           " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, " +
           " std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, " +
           " std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, " +
           " file_count.file_count AS document_count " +
           " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " + cFrom +

           " LEFT JOIN room r ON (r.id=c.room_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
           " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
           " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
           " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
           " LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " + 
           "            FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
           "            FULL OUTER JOIN " + 
           "            (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp " +
           "             JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id)" +
           ", tdb_component_classification cl " + oRes.@LeftFromPart + " WHERE (cl.classification=c.classification) ";

    // The project filter sits before the window's condition, so its parameter must be placed
    // between the FROM parameters and the WHERE parameters.
    cSql = cSql + " AND c.project_id=? ";

    cSql = cSql + " AND " + cWhere;

    cSql = cSql + " ORDER BY c.component_number";
    // Parameter order must follow the placeholder order in the text: FROM parameters, LEFT FROM
    // parameters, project number, then WHERE parameters.
    a = (Vulcan.__Array) oRes.@FromParams;
    global::Library.Functions.AAppend(a, oRes.@LeftFromParams);
    VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual) this.oProject.Number);
    global::Library.Functions.AAppend(a, oRes.@WhereParams);
    oQuery = new SQLQuery(this.oProject.Connection, cSql, a, false);
    if (!((bool) oQuery.@Success)) {
      oQuery.Close();
      return new Vulcan.__Array();
    }

    aHits = new Vulcan.__Array();
    TdbComponent oC;
    while(!oQuery.EOF) {
      // Components are built fresh for each row and are not added to any cache, unlike systems.
      oC = new TdbComponent((int) oQuery.FieldGetByName("id"), this.oProject);
      // On the first failing row an error box is shown and only the components loaded before it
      // are returned.
      if (!((bool) oC.Load(oQuery))) {
        new ErrorBox(Vulcan.__Usual._NIL, 
        (Vulcan.__Usual) "ERROR: Unable to load component. ").Show();
        return aHits;
      }
      VulcanRTFuncs.Functions.AAdd(aHits, (Vulcan.__Usual) oC);
      oQuery.Skip(1);
    }
    aTot = aHits;
    return aTot;
  }

  /// <summary>
  /// Built from the distinct maintenance_interval_action values in tdb_maintenance. The valid flag
  /// is set before the query, so a failed query leaves an empty list that is not retried until
  /// AddMaintenanceInternalActionType clears the flag.
  /// </summary>
  public virtual Vulcan.__Array MaintenanceInternalActionTypes
  {
    get {
      if (this.lMaintenanceInternalActionTypesValid) {
        return this.aMaintenanceInternalActionTypes;
      }
      this.aMaintenanceInternalActionTypes = new Vulcan.__Array();
      this.lMaintenanceInternalActionTypesValid = true;
      SQLQuery oQuery = new SQLQuery(this.oProject.Connection, 
        "SELECT DISTINCT maintenance_interval_action FROM tdb_maintenance ORDER BY 1", 
        new Vulcan.__Array(new Vulcan.__Usual[0]), false);
      if (oQuery.@Success == false) {
        oQuery.Close();
        return this.aMaintenanceInternalActionTypes;
      }
      while(!oQuery.EOF) {
        VulcanRTFuncs.Functions.AAdd(this.aMaintenanceInternalActionTypes, 
          (Vulcan.__Usual) global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("maintenance_interval_action")));
        oQuery.Skip(1);
      }
      oQuery.Close();
      return this.aMaintenanceInternalActionTypes;
    }
  }

  /// <summary>
  /// Triggers MakeValid; a failed contract query leaves this empty rather than null.
  /// </summary>
  public virtual Vulcan.__Array AllContracts
  {
    get {
      this.MakeValid();
      return this.aAllContracts;
    }
  }

  /// <summary>
  /// Returns null unless exactly one standard component has the GUID, so zero matches, several
  /// matches and a failed query all give null. This query has no project filter.
  /// </summary>
  public virtual TdbStandardComponent GetStandardComponentByGuid(string cGuid) {
    string cSql;
    cSql = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, " +
           " sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
           " FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
           " WHERE TRUE " +
           " AND guid = ? ";

    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { cGuid }), false);
    if (!oQuery.@Success || (oQuery.RowCount!=1))
    {
        oQuery.Close();
        return null;
    }

    // The row's id column is read as int; Load then fills the remaining fields from the same row.
    TdbStandardComponent oC = new TdbStandardComponent((int) oQuery.FieldGetByName("id"), this.oProject);
    if (!oC.Load(oQuery))
    {
        new ErrorBox(Vulcan.__Usual._NIL,
        (Vulcan.__Usual) "ERROR: Unable to load component. ").Show();
        return null;
    }

    return oC;
	}      

  /// <summary>
  /// Drops only the cached systems; contract, location and status lists stay valid.
  /// </summary>
  public virtual void ClearSystemCache() {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap) == false) {
      this.oSystemsHashMap.Clear();
    }
  }

  /// <summary>
  /// Picks which advanced search to run from the prefixes in the window's WHERE part; At2 returns 0
  /// when the prefix is absent. Both prefixes give an error box and an empty array, ONLY_COMP.
  /// alone runs the component search, ONLY_SYS. alone runs the system search, and neither runs both
  /// and merges them.
  /// </summary>
  public virtual Vulcan.__Array SearchAdvanced(SearchViewWindowResult oRes) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oRes)) {
      return new Vulcan.__Array();
    }
    Vulcan.__Array aTmp;
    Vulcan.__Array aTot = new Vulcan.__Array();
    TdbSystem oS;
    TdbComponent oC;
    uint i;
      bool lOnlySystem = VulcanRTFuncs.Functions.At2("ONLY_SYS.", oRes.@WherePart) != 0U;
      bool lOnlyComponent = VulcanRTFuncs.Functions.At2("ONLY_COMP.", oRes.@WherePart) != 0U;

    if (lOnlySystem && lOnlyComponent) {
        new ErrorBox(Vulcan.__Usual._NIL, 
        (Vulcan.__Usual) Languages.Language.GetLang("LANG_MIDAFEN_CAN_NOT_SEARCH_BOTH_FIELDS_ONLY_FOR_SYSTEM_AND_COMPONENT")).Show();
      return new Vulcan.__Array();
    }
    else if (lOnlyComponent) {
      aTmp = (Vulcan.__Array) this.SearchComponentsAdvanced(oRes);
      aTot = aTmp;
    }
    else if (lOnlySystem) {
      aTmp = (Vulcan.__Array) this.SearchSystemsAdvanced(oRes);
      aTot = aTmp;
    }
    else {
      // Systems are searched first so that they are in the cache when the components are attached
      // to them below.
      Vulcan.__Array aSys = (Vulcan.__Array) this.SearchSystemsAdvanced(oRes);
      aTmp = (Vulcan.__Array) this.SearchComponentsAdvanced(oRes);
      // Must clear components in systems
      VulcanRTFuncs.Functions.ASend(aSys, 
        "CLEARCOMPONENTS");
      for(i = 1; i <= VulcanRTFuncs.Functions.ALen(aTmp); i++) {
        oC = (TdbComponent) Vulcan.__Usual.ToObject(aTmp[(int)(i - 1)]);
        // GetSystem looks in the whole cache, so a component is also attached to a system that was
        // cached earlier but was not a hit here. A component whose system is not cached stays in
        // the result unattached.
        oS = this.GetSystem(oC.SystemID);
        if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oS) == false) {
          oS.AddComponent(oC);
        }
      }
      // Systems are appended after the components, and the sort then orders the mixed list by
      // Number ascending.
      global::Library.Functions.AAppend(aTmp, aSys);
      VulcanRTFuncs.Functions.ASort((Vulcan.__Usual) aTmp, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock) new NumberCompareBlock());
      aTot = aTmp;
    }

    return aTot;
  }

  /// <summary>
  /// Triggers MakeValid. For an unrestricted user the first entry is the blank {"", ""} pair.
  /// </summary>
  public virtual Vulcan.__Array Contracts
  {
    get {
      this.MakeValid();
      return this.aContracts;
    }
  }

    /// <summary>
    /// Returns the project's systems whose supplier or manufacturer is the given supplier, ordered
    /// by system number. Rows are built by the manager held by oProject, so they go into that
    /// manager's system cache. An empty supplier or a failed query gives an empty array.
    /// </summary>
    public virtual Vulcan.__Array GetSystemsForSupplier(Supplier oSupplier)	
    {
    string cSql;
	TdbManager oTdbManager = (TdbManager) this.oProject.TdbManager;

    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oSupplier))
    {
        global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empy supplier" });
        return new Vulcan.__Array();
    }

    cSql = "SELECT t.*, cl.system_number as classification_number, " +
           "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
           "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
           "contr.no || ' - ' || contr.name as contract_text, " +
           "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
           "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
           "file_count.file_count AS document_count " +        
           " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
           " LEFT JOIN room r ON (r.id=t.room_id) " +
           " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
           " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
           " WHERE t.project_id=? " + 
           " AND (t.supplier = ? OR t.manufacturer = ?) " + 
           " ORDER BY system_number ";

    // The supplier ID is passed twice because it fills both the supplier and the manufacturer
    // placeholder.
    Vulcan.__Usual[] fp = { (Vulcan.__Usual)oProject.Number, ((DBRecord)oSupplier).ID, ((DBRecord)oSupplier).ID};
    Vulcan.__Array aParam = new __Array(fp);
    Vulcan.__Array aTmp = new Vulcan.__Array();

    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, aParam, false);
    if (oQuery.@Success == false)
    {
        oQuery.Close();
        return new Vulcan.__Array();
    }

        while (!oQuery.EOF)
        {
            VulcanRTFuncs.Functions.AAdd(aTmp, (Vulcan.__Usual)oTdbManager.CreateSystem(oQuery));
            oQuery.Skip(1);
        }
        oQuery.Close();
        return aTmp;
  }

  /// <summary>
  /// Create a system and add it to cache
  /// </summary>
  public virtual TdbSystem CreateNewSystem(string cName, LevelItem oParent, int nClassificationId)
  {
      // Only logs; the method continues and uses the map again after saving.
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.oSystemsHashMap))
      {
        global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: Empty hash" });
      }
      TdbSystem oS = new TdbSystem(0, cName, this.oProject);
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oParent)) {
          oS.ClassificationId = nClassificationId;
      }
      else {
        oS.Parent = oParent;
      }
      oS.ContractNo = GetContractNo("");
      oS.Editable = true;

      if (!oS.Save())
      {
        global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: unable to save new system" });
        return null;
      }

    this.oSystemsHashMap.Put((uint) ((DBRecord) oS).ID, (Vulcan.__Usual) oS);
    return oS;
  }

  /// <summary>
  /// Turns the current query row into a system. An existing cached instance for the row's id is
  /// reused, otherwise a new one is made and cached, and Load runs in both cases, so the cached
  /// instance always reflects the latest row read. The caller moves the query forward.
  /// </summary>
  public virtual TdbSystem CreateSystem(Vo.Library.SQLQuery oQuery) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oQuery)) {
      global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empty query sent" });
      return null;
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap)) {
        // The map is created lazily here, with the first query's row count as capacity.
        this.oSystemsHashMap = new Vo.Library.HashMap((Vulcan.__Usual) oQuery.RowCount);
    }
    int nId = (int) oQuery.FieldGetByName("id");
    TdbSystem oS = (TdbSystem) Vulcan.__Usual.ToObject(this.oSystemsHashMap.Get((uint) nId));
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oS)) {
      oS = new TdbSystem((Vulcan.__Usual) nId, (Vulcan.__Usual) global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("name")), (Vulcan.__Usual) this.oProject);
      this.oSystemsHashMap.Put((uint) nId, (Vulcan.__Usual) oS);
    }
    // The Load result is not checked, so a row that fails to load still returns the instance.
    oS.Load(oQuery);
    return oS;
  }

  /// <summary>
  /// Not stored here: each get asks oProject.AppData again. _BuildAttribs reads it twice per call.
  /// </summary>
  public virtual bool DisableResponsibility {
    get {
      bool lRet = oProject.AppData.GetPreferenceValueAsLogic("midafen-disable-responsibility");
      return lRet;
    }
  }

  /// <summary>
  /// Triggers MakeValid; null if the status query has not yet succeeded.
  /// </summary>
  public virtual Vulcan.__Array ElementStatusOptions
  {
    get {
      this.MakeValid();
      return this.aElementStatusOptions;
    }
  }

  /// <summary>
  /// This value is read from user prefenrece settings
  /// </summary>
  public virtual bool EnableDV {
    get {
      bool lRet = oProject.AppData.GetPreferenceValueAsLogic("midafen-enable-tiandv");
      return lRet;
    }
  }

  /// <summary>
  /// Calls the tdb_components SQL function with the same four arguments as
  /// GetSystemsByClassification. Unlike the other component loaders, a row that fails to load is
  /// logged and skipped, and reading continues. The array is returned wrapped in a usual.
  /// </summary>
  public virtual Vulcan.__Usual GetComponentsByClassification(int nClassificationId, string cSystemFilter, bool lRecursive)	
  {
      Vulcan.__Usual uRet;
      Vulcan.__Array aTot = new Vulcan.__Array();
      SQLQuery oQuery = new SQLQuery(this.oProject.Connection,
        "SELECT * FROM tdb_components(?,?,?,?) ORDER BY component_number ",
        new Vulcan.__Array(new Vulcan.__Usual[] {
        (Vulcan.__Usual) nClassificationId, (Vulcan.__Usual) this.oProject.Number, (Vulcan.__Usual) cSystemFilter, 
        (Vulcan.__Usual) lRecursive }), false);
      if (oQuery.@Success)
      {
          while (!oQuery.EOF)
          {
              TdbComponent oC = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
              if (oC.Load(oQuery))
              {
                  VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual)oC);
              }
              else
              {
                  global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR Unable to load component" });
              }
              oQuery.Skip(1);
          }
      }
      else
      {
          global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR Unable to get components by classification id. Error in tdb_components() sql function." });
      }
      oQuery.Close();
      uRet = aTot;
      return uRet;
  }
  /// <summary>
  /// Built on the first call and returned from the field afterwards. The factory supplies both the
  /// query, run with the project number, and the object for each row. Hashtable.Add throws on a
  /// repeated key, so each Number must be unique. A failed query leaves an empty table that is kept
  /// and not reloaded.
  /// </summary>
  public virtual System.Collections.Hashtable GetSystemClassificationsHashTable()
  {
      System.Collections.Hashtable oRet;
      if (this.oSystemClassificationHashTable == null)
      {
          this.oSystemClassificationHashTable = new System.Collections.Hashtable();
          TdbSystemClassificationLevelItemFactory oFactory = new TdbSystemClassificationLevelItemFactory();
          SQLQuery oQ = new SQLQuery(this.oProject.Connection, oFactory.Query, new Vulcan.__Array(new Vulcan.__Usual[] { this.oProject.Number }), false);
          if (oQ.@Success)
          {
              while (!oQ.EOF)
              {
                  TdbSystemClassification oNew = (TdbSystemClassification)oFactory.Create(oQ, this.oProject);
                  oNew.Load(oQ);
                  this.oSystemClassificationHashTable.Add(oNew.Number, oNew);
                  oQ.Skip(1);
              }
          }
          oQ.Close();
      }
      oRet = this.oSystemClassificationHashTable;
      return oRet;
  }
  /// <summary>
  /// Finds components where the supplier is the component's own supplier or manufacturer, or the
  /// supplier or manufacturer of its standard component. The supplier ID fills the first four
  /// placeholders and the project number the fifth. A load failure shows an error box and returns
  /// the components read so far.
  /// </summary>
  public virtual Vulcan.__Array GetComponentsForSupplier(Supplier oSupplier)
  {
      Vulcan.__Array aRet;
      string cSql;
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oSupplier))
      {
          global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empy supplier" });
          aRet = new Vulcan.__Array();
      }
      else
      {
          cSql = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name,  " +
                 "m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
                 "can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
                 "contr.no || ' - ' || contr.name as contract_text, " +
                 "std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, " +
                 "std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, " +
                 "std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, " +
                 "file_count.file_count AS document_count " +
                 " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
                 " LEFT JOIN room r ON (r.id=c.room_id) " +
                 " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                 " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
                 " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
                 " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
                 " LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
                 "            FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
                 "            FULL OUTER JOIN " +
                 "            (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp " +
                 "             JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " +
                 "tdb_component_classification cl " +
                 " WHERE (cl.classification=c.classification) " +
                 " AND (c.supplier = ? OR c.manufacturer = ? OR std.supplier = ? OR std.manufacturer = ?) AND c.project_id=? " +
                 " ORDER BY c.component_number";
          SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { ((DBRecord)oSupplier).ID, ((DBRecord)oSupplier).ID, ((DBRecord)oSupplier).ID, ((DBRecord)oSupplier).ID, oProject.Number }), false);
          if (oQuery.@Success == false)
          {
              oQuery.Close();
              aRet = new Vulcan.__Array();
          }
          else
          {
              Vulcan.__Array aTot = new Vulcan.__Array();
              while (!oQuery.EOF)
              {
                  TdbComponent oC = new TdbComponent((int)oQuery.FieldGetByName("id"), oProject);
                  if (oC.Load(oQuery) == false)
                  {
                      new ErrorBox(Vulcan.__Usual._NIL, "ERROR: Unable to load component. ").Show();
                      return aTot;
                  }
                  VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oC);
                  oQuery.Skip(1);
              }
              aRet = aTot;
          }
      }
      return aRet;
  }
  /// <summary>
  /// Reads only the folder map, without touching the database. It returns null when the map is
  /// empty or the ID was never added.
  /// </summary>
  public virtual TdbFileFolder GetFolder(uint nID)	
  {
      TdbFileFolder oRet;
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)this.oFolderHashMap))
      {
          global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empty hash" });
          oRet = null;
      }
      else
      {
          oRet = (TdbFileFolder) Vulcan.__Usual.ToObject(this.oFolderHashMap.Get(nID));
      }
      return oRet;
  }
  /// <summary>
  /// Returns the cached system when present without any query. Otherwise it loads the system by
  /// project and id, caches it and then loads its fields. Null is returned when the query fails or
  /// finds no row.
  /// </summary>
  public virtual TdbSystem GetOrCreateSystem(uint nId)	
  {

      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap))
      {
          global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: Empty hash" });
      }
      TdbSystem oRet = (TdbSystem) Vulcan.__Usual.ToObject(this.oSystemsHashMap.Get(nId));
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oRet))
      {
          SQLQuery oQuery = new SQLQuery(this.oProject.Connection,
              "SELECT t.*, cl.system_number as classification_number, " +
              "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
              "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
              "contr.no || ' - ' || contr.name as contract_text, " +
              "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
              "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
              "file_count.file_count AS document_count " +
              " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
              " LEFT JOIN room r ON (r.id=t.room_id) " +
              " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
              " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
              " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
              " WHERE t.project_id=? " + 
              " AND t.id = ?", new __Array(new Vulcan.__Usual[] { oProject.Number, nId }), false);

          if (oQuery.Success == false || oQuery.RowCount == 0)
          {
              oQuery.Close();
              return null;
          }
          // The instance is put into the cache before Load, so it stays cached even if Load fails.
          oRet = new TdbSystem(nId, global::Library.Functions.FromDBToString(oQuery.FieldGetByName("name")), oProject);
          this.oSystemsHashMap.Put(nId, (Vulcan.__Usual) oRet);
          oRet.Load(oQuery);
          oQuery.Close();
      }
      return oRet;
  }
  /// <summary>
  /// Returns standard components linked to the folder's ClassificationId through
  /// tdb_standard_component_classification, ordered by name. There is no project filter. An empty
  /// folder argument or a failed query gives an empty array; a load failure returns the items read
  /// so far.
  /// </summary>
  public virtual Vulcan.__Array GetStandardComponentsForComponentClassification(TdbComponentClassificationFolder oClassification)
  {
      Vulcan.__Array aRet;
      string cSql;
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oClassification))
      {
          global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empy oClassification" });
          aRet = new Vulcan.__Array();
      }
      else
      {
          cSql = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
                " FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
                " WHERE TRUE " +
                " AND EXISTS (SELECT * FROM tdb_standard_component_classification std_class " +
                "             WHERE std_class.standard_component = c.id AND std_class.classification = ?) " +
                " ORDER BY c.name";
          SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { oClassification.ClassificationId }), false);
          if (oQuery.@Success == false)
          {
              oQuery.Close();
              aRet = new Vulcan.__Array();
          }
          else
          {
              Vulcan.__Array aTot = new Vulcan.__Array();
              while (!oQuery.EOF)
              {
                  TdbStandardComponent oC = new TdbStandardComponent((int)oQuery.FieldGetByName("id"), oProject);
                  if (oC.Load(oQuery) == false)
                  {
                      new ErrorBox(Vulcan.__Usual._NIL, "ERROR: Unable to load component. ").Show();
                      return aTot;
                  }
                  VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oC);
                  oQuery.Skip(1);
              }
              aRet = aTot;
          }
      }
      return aRet;
  }
  /// <summary>
  /// Standard components whose own supplier or manufacturer is the given supplier, ordered by name,
  /// with no project filter; the ID fills both placeholders.
  /// </summary>
  public virtual Vulcan.__Array GetStandardComponentsForSupplier(Supplier oSupplier)
  {
    Vulcan.__Array aRet;
    string cSql;
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oSupplier))
    {
        global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empty supplier" });
        aRet = new Vulcan.__Array();
    }
    else
    {
        cSql = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
            " FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
            " WHERE TRUE " +
            " AND (c.supplier = ? OR c.manufacturer = ?) " +
            " ORDER BY c.name";
        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { ((DBRecord)oSupplier).ID, ((DBRecord)oSupplier).ID }), false);
        if (oQuery.@Success == false)
        {
            oQuery.Close();
            aRet = new Vulcan.__Array();
        }
        else
        {
            Vulcan.__Array aTot = new Vulcan.__Array();
            while (!oQuery.EOF)
            {
                TdbStandardComponent oC = new TdbStandardComponent((int)oQuery.FieldGetByName("id"), oProject);
                if (oC.Load(oQuery) == false)
                {
                    new ErrorBox(Vulcan.__Usual._NIL, "ERROR: Unable to load component. ").Show();
                    return aTot;
                }
                VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oC);
                oQuery.Skip(1);
            }
            aRet = aTot;
        }
    }
    return aRet;
  }
  /// <summary>
  /// Returns the components and the systems placed in the room, merged and sorted by Number. The
  /// component query filters on room only; the system query also filters on project. Systems are
  /// built fresh here and not taken from or added to the cache, and components are not attached to
  /// them. If any load fails, the items collected so far are returned.
  /// </summary>
  public virtual Vulcan.__Array GetSystemAndComponentsForRoom(Room oRoom)
  {
      string cSql = "";
      Vulcan.__Array aRet;
      Vulcan.__Array aTot = new Vulcan.__Array();
      SQLQuery oQuery;
      cSql = "" +
          " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, m.name AS manufacturer_name, " +
          "m.organization_no AS manufacturer_org_no, r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
          "can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
          "contr.no || ' - ' || contr.name as contract_text, " +
          "std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, " +
          "std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, " +
          "std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, " +
          "file_count.file_count AS document_count " +
          " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
          " LEFT JOIN room r ON (r.id=c.room_id) " +
          " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
          " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
          " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
          " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
          " LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
          "            FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
          "            FULL OUTER JOIN " +
          "            (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp " +
          "             JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " +
          "tdb_component_classification cl " +
          " WHERE (cl.classification=c.classification) " +
          " AND c.room_id=? ORDER BY c.component_number"
          ;
      oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((DBRecord)oRoom).ID }), false);
      if (oQuery.@Success == false)
      {
          oQuery.Close();
          aRet = new Vulcan.__Array();
          return aRet;
      }
      TdbComponent oC;
      while (!oQuery.EOF)
      {
          oC = new TdbComponent((int)oQuery.FieldGetByName("id"), this.oProject);
          if (!((bool)oC.Load(oQuery)))
          {
              new ErrorBox(Vulcan.__Usual._NIL,
                  (Vulcan.__Usual)"ERROR: Unable to load component. ").Show();
              aRet = aTot;
              return aRet;
          }
          VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual)oC);
          oQuery.Skip(1);
      }
      TdbSystem oS;
      cSql = "SELECT t.*, cl.system_number as classification_number, " +
        "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
        "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
        "contr.no || ' - ' || contr.name as contract_text, " +
        "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
        "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
        "file_count.file_count AS document_count " +
        " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
        " LEFT JOIN room r ON (r.id=t.room_id) " +
        " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
        " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
        " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
        " WHERE t.project_id=? " + 
        " AND room_id=? ORDER BY t.system_number"
        ;
        // The project number comes first because t.project_id=? precedes room_id=? in the text.
        oQuery = new SQLQuery(this.oProject.Connection, cSql, new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number, ((DBRecord)oRoom).ID }), false);
        if (oQuery.@Success == false)
        {
            oQuery.Close();
            aRet = new Vulcan.__Array();
            return aRet;
        }
        while (!oQuery.EOF)
        {
            oS = new TdbSystem((Vulcan.__Usual)oQuery.FieldGetByName("id"), (Vulcan.__Usual)global::Library.Functions.FromDBToString((Vulcan.__Usual)oQuery.FieldGetByName("name")), (Vulcan.__Usual)this.oProject);
            if (!((bool)oS.Load(oQuery)))
            {
                new ErrorBox(Vulcan.__Usual._NIL,
                    (Vulcan.__Usual)"ERROR: Unable to load system. ").Show();
                aRet = aTot;
                return aRet;
            }
            VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual)oS);
            oQuery.Skip(1);
        }
        // Components and systems are mixed in one array before this sort, so items of both kinds
        // interleave by Number.
        VulcanRTFuncs.Functions.ASort((Vulcan.__Usual)aTot, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock) new NumberCompareBlock());
        aRet = aTot;
        return aRet;
    }

  /// <summary>
  /// Triggers MakeValid; true when the user is mapped to at least one contract in the project,
  /// which restricts GetContractNo and the Contracts list.
  /// </summary>
  public virtual bool UserHasLimitedContracts
  {
    get {
      this.MakeValid();
      bool lRet = this.lUserLimitedContracts;
      return lRet;
    }
  }

  /// <summary>
  /// Reads only the cache, without touching the database; returns null for ids that were never
  /// loaded. GetOrCreateSystem is the variant that falls back to the database.
  /// </summary>
  public virtual TdbSystem GetSystem(int nID) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap)) {
      global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empty hash" });
      return null;
    }
    return (TdbSystem) Vulcan.__Usual.ToObject(this.oSystemsHashMap.Get((uint) nID));
  }

  [DCE(new string[] { })] 
  public virtual void LoadMaintenanceOptions(params Vulcan.__Usual[] a) {
    if (this.lMaintenanceOptionsRead)
    {
        return;
    }
    this.lMaintenanceOptionsRead = true;
    this.aMaintenanceIntervalOptions = new Vulcan.__Array();
    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_maintenance_interval_option ORDER BY value", 
      new Vulcan.__Array(new Vulcan.__Usual[0]), false);
    if (oQuery.@Success == false) {
      oQuery.Close();
      return;
    }
    while(!oQuery.EOF) {
      // Interval options are {label, value as string} pairs, sorted by value.
      VulcanRTFuncs.Functions.AAdd(this.aMaintenanceIntervalOptions, (Vulcan.__Usual) new Vulcan.__Array(new Vulcan.__Usual[] { oQuery.FieldGetByName("label"), (Vulcan.__Usual) VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("value")) }));
      oQuery.Skip(1);
    }
    oQuery.Close();
    
    this.aMaintenanceStaffs = new Vulcan.__Array();
    oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_maintenance_staff ORDER BY value", 
      new Vulcan.__Array(new Vulcan.__Usual[0]), false);
    if (oQuery.@Success == false) {
      oQuery.Close();
      return;
    }
    while(!oQuery.EOF) {
      VulcanRTFuncs.Functions.AAdd(this.aMaintenanceStaffs, (Vulcan.__Usual) VulcanRTFuncs.Functions.AsString(oQuery.FieldGetByName("value")));
      oQuery.Skip(1);
    }
    oQuery.Close();

    this.aMaintenanceInternalControlOptions = new Vulcan.__Array();
    oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM tdb_maintenance_control_option ORDER BY value", 
      new Vulcan.__Array(new Vulcan.__Usual[0]), false);
    if (oQuery.@Success == false) {
      oQuery.Close();
      return;
    }
    while(!oQuery.EOF) {
      VulcanRTFuncs.Functions.AAdd(this.aMaintenanceInternalControlOptions, (Vulcan.__Usual) global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("value")));
      // When several rows are flagged default, the last one in value order is kept.
      if ((bool) global::Library.Functions.FromDBToLogic((Vulcan.__Usual) oQuery.FieldGetByName("is_default"))) {
        this.cDefaultMaintenanceInternalControlOption = global::Library.Functions.FromDBToString((Vulcan.__Usual) oQuery.FieldGetByName("value"));
      }
      oQuery.Skip(1);
    }
    oQuery.Close();
  }

  /// <summary>
  /// Triggers MakeValid; null if the location query has failed so far.
  /// </summary>
  public virtual Vulcan.__Array Locations
  {
    get {
      this.MakeValid();
      return this.aLocations;
    }
  }

  public virtual Vulcan.__Array MaintenanceInternalControlOptions
  {
    get {
      this.LoadMaintenanceOptions();
      return this.aMaintenanceInternalControlOptions;
    }
  }

  public virtual Vulcan.__Array MaintenanceIntervalOptions
  {
    get {
      this.LoadMaintenanceOptions();
      return this.aMaintenanceIntervalOptions;
    }
  }

  public virtual Vulcan.__Array MaintenanceStaffs
  {
    get {
      this.LoadMaintenanceOptions();
      return this.aMaintenanceStaffs;
    }
  }

  /// <summary>
  /// Drops the system from the cache only; the database row is not touched.
  /// </summary>
  public virtual void RemoveSystem(uint nID) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oSystemsHashMap)) {
      global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: empty hash" });
      return;
    }
    this.oSystemsHashMap.Remove(nID);
  }

  /// <summary>
  /// Searches standard components whose name, description, product name, trade number, supplier or
  /// manufacturer name matches the trimmed text wrapped in asterisks, with the six column filters
  /// joined by OR. A zero nMaxHits means no LIMIT. Empty text shows the search-condition error and
  /// returns an empty array.
  /// </summary>
  public virtual Vulcan.__Array SearchStandardComponents(string cSearchQuery, uint nMaxHits)	
  {
    Vulcan.__Array aRet;
    string cSql;
    SQLQuery oQuery;
    Vulcan.__Array a;
    Vulcan.__Array aTot;
    TdbStandardComponent oC;
    DbFilter oFilter = new DbFilter();
    cSearchQuery = VulcanRTFuncs.Functions.AllTrim(cSearchQuery);
    if (!this._ValidateSearchOptions(new __Array(new Vulcan.__Usual[] { (Vulcan.__Usual) cSearchQuery })))
    {
        aRet = new Vulcan.__Array();
    }
    else
    {
        oFilter.AddStringFilterMultiple(new Vulcan.__Array(new Vulcan.__Usual[] { "c.name", "c.description", "c.product_name", "c.alternative_no", "sup.name", "m.name" }), "*" + cSearchQuery + "*");
        cSql = " SELECT c.*, sup.name AS supplier_name, m.name AS manufacturer_name, sup.organization_no AS supplier_org_no, m.organization_no AS manufacturer_org_no " +
               " FROM tdb_standard_component c LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
               " WHERE TRUE " +
               " AND " + oFilter.GetWhereClauseOR() + " ORDER BY c.name";
        // The filter's parameters come first and the limit is appended last, matching the order of
        // the placeholders in the text.
        a = oFilter.GetParams();
        if (nMaxHits != 0U)
        {
            cSql = cSql + " LIMIT ?";
            VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual)nMaxHits);
        }
        oQuery = new SQLQuery(this.oProject.Connection, cSql, a, false);
        if (oQuery.@Success == false)
        {
            oQuery.Close();
            aRet = new Vulcan.__Array();
        }
        else
        {
            aTot = new Vulcan.__Array();
            while (!oQuery.EOF)
            {
                oC = new TdbStandardComponent((int)oQuery.FieldGetByName("id"), oProject);
                if (oC.Load(oQuery) == false)
                {
                    new ErrorBox(Vulcan.__Usual._NIL, "ERROR: Unable to load component. ").Show();
                    return aTot;
                }
                VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oC);
                oQuery.Skip(1);
            }
            aRet = aTot;
        }
    }
    return aRet;
	}       

  /// <summary>
  /// A plain flag stored for callers; nothing in this class reads it.
  /// </summary>
  public virtual bool RunningAsMidafenExe {
    get {
      bool lRet = this.lRunningAsMidafenExe;
      return lRet;
    }

    set {
      this.lRunningAsMidafenExe = value;
    }
  }

  /// <summary>
  /// Each non-empty trimmed field adds one filter, and lOrContitionSearch chooses whether they are
  /// joined by OR or AND. The project filter and, optionally, the editable-contract check are then
  /// added with AND. Parameters follow text order: filter values, project number, then the limit
  /// when nMaxHits is not zero. Results are new, uncached components.
  /// </summary>
  public virtual Vulcan.__Array SearchComponents(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, 
    bool lSearchOnlyEditable, bool lOrContitionSearch)	
  {
    Vulcan.__Array aRet;

    string cSql;
    SQLQuery oQuery;
    Vulcan.__Array a;
    Vulcan.__Array aTot;
    TdbComponent oC;
    DbFilter oFilter = new DbFilter();
    cNumber = VulcanRTFuncs.Functions.AllTrim(cNumber);
    cName = VulcanRTFuncs.Functions.AllTrim(cName);
    cRoom = VulcanRTFuncs.Functions.AllTrim(cRoom);
    cContract = VulcanRTFuncs.Functions.AllTrim(cContract);

    // At least one field must be non-empty; this also guarantees that the filter clause placed
    // right after the trailing AND of the query is not empty.
    if (!this._ValidateSearchOptions(new __Array(new Vulcan.__Usual[] { 
      ((Vulcan.__Usual) cNumber), ((Vulcan.__Usual) cName), ((Vulcan.__Usual) cRoom), ((Vulcan.__Usual) cContract) }))) {
      return new Vulcan.__Array();
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cName) == false) {
      oFilter.AddStringFilter("c.name", "*" + cName + "*");
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cNumber) == false) {
      oFilter.AddStringFilter("c.component_number", "*" + cNumber + "*");
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cRoom) == false) {
      // The room text is matched against the function, architect and user room number columns at
      // once.
      oFilter.Add((Vulcan.__Usual) cRoom, Vulcan.__Usual._NIL, new __Array(new Vulcan.__Usual[] { "r.room_func_no", "r.arcitect_no", "r.user_room_no" }), false);
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cContract) == false) {
      // The contract number is passed without asterisks, unlike the name and number filters.
      oFilter.AddStringFilter("c.contract_no", cContract);
    }
    cSql = " SELECT c.*, cl.name AS classification_name, sys.location, sup.name AS supplier_name, sup.organization_no AS supplier_org_no, " +
           " m.name AS manufacturer_name, m.organization_no AS manufacturer_org_no, " +
           " r.room_func_no, r.arcitect_no, r.user_room_no, r.name AS room_name, r.description AS room_description, " +
           " can_user_edit_in_tdb_contract(c.contract_no, c.project_id) AS editable, " +
           " contr.no || ' - ' || contr.name as contract_text, " +
           " std.name AS std_name, std_man.name::text AS std_manufacturer_name, std_man.organization_no::text AS std_manufacturer_org_no, " +
           " std_sup.name::text AS std_supplier_name, std_sup.organization_no::text AS std_supplier_org_no, " +
           " std.product_name AS std_product_name, std.alternative_no AS std_alternative_no, " +
           " file_count.file_count AS document_count " +
           " FROM tdb_component c JOIN tdb_system sys ON (c.system = sys.id) " +
           " LEFT JOIN room r ON (r.id=c.room_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=c.supplier LEFT JOIN supplier m ON m.supplier_id=c.manufacturer " +
           " LEFT JOIN tdb_contract contr ON (contr.no = c.contract_no AND contr.project_id = c.project_id) " +
           " LEFT JOIN tdb_standard_component std ON std.id=c.standard_component_id " +
           " LEFT JOIN supplier std_sup ON std_sup.supplier_id=std.supplier LEFT JOIN supplier std_man ON std_man.supplier_id=std.manufacturer " +
           " LEFT JOIN (SELECT component_id as item_id, COALESCE(unique_files.files, 0) + COALESCE(std_files.files, 0) AS file_count " +
           "            FROM (SELECT m.component_id AS component_id, count(fileid) AS files FROM tdb_component_file_map m GROUP BY 1) AS unique_files " +
           "            FULL OUTER JOIN " +
           "            (SELECT std_comp.id AS component_id, count(fileid) AS files FROM tdb_component std_comp " +
           "             JOIN tdb_standard_component_file_map m ON (m.component_id = std_comp.standard_component_id) GROUP BY 1) AS std_files USING (component_id)) AS file_count ON (file_count.item_id = c.id), " +
           "tdb_component_classification cl " +
           " WHERE (cl.classification=c.classification) AND ";
    // The filter clause is appended directly after "AND", so the project condition that follows
    // attaches to the whole filter group only as far as the filter output brackets it.
    if (lOrContitionSearch)
    {
        cSql = cSql + oFilter.GetWhereClauseOR();
    }
    else
    {
        cSql = cSql + oFilter.GetWhereCondition();
    }

    cSql = cSql + " AND c.project_id=? ";
    if (lSearchOnlyEditable)
    {
        cSql = cSql + " AND can_user_edit_in_tdb_contract(c.contract_no, c.project_id) IS TRUE ";
    }
    cSql = cSql + " ORDER BY c.component_number";
    a = oFilter.GetParams();
    VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual) this.oProject.Number);
    if (nMaxHits != 0U) {
      cSql = cSql + " LIMIT ?";
      VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual) nMaxHits);
    }
    oQuery = new SQLQuery(this.oProject.Connection, cSql, a, false);
    if (oQuery.@Success == false) {
      oQuery.Close();
      return new Vulcan.__Array();
    }
    aTot = new Vulcan.__Array();
    while(!oQuery.EOF) {
      oC = new TdbComponent((int) oQuery.FieldGetByName("id"), this.oProject);

      if (oC.Load(oQuery) == false) {
        new ErrorBox(Vulcan.__Usual._NIL, 
        (Vulcan.__Usual) "ERROR: Unable to load component. ").Show();
        aRet = aTot;
        return aRet;
      }
      VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) oC);
      oQuery.Skip(1);
    }

    aRet = aTot;
    return aRet;
  }

  /// <summary>
  /// Runs SearchSystems and SearchComponents with the same arguments, resets each found system's
  /// components, attaches each found component to its cached system, and returns both lists merged
  /// and sorted by Number. nMaxHits applies to each search on its own, so the merged result can
  /// hold up to twice that many items.
  /// </summary>
  public virtual Vulcan.__Array SearchComponentsAndSystems(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, 
    bool lSearchOnlyEditable, bool lOrContitionSearch)	
  {
    if (!this._ValidateSearchOptions(new __Array(new Vulcan.__Usual[] { 
      ((Vulcan.__Usual) cNumber), ((Vulcan.__Usual) cName), ((Vulcan.__Usual) cRoom), ((Vulcan.__Usual) cContract) }))) {
      return new Vulcan.__Array();
    }
    Vulcan.__Array aSys = (Vulcan.__Array) this.SearchSystems(cNumber, cName, cRoom, cContract, nMaxHits, lSearchOnlyEditable, lOrContitionSearch);
    Vulcan.__Array aTmp = (Vulcan.__Array) this.SearchComponents(cNumber, cName, cRoom, cContract, nMaxHits, lSearchOnlyEditable, lOrContitionSearch);
    // Must clear components in systems
    VulcanRTFuncs.Functions.ASend(aSys, 
      "CLEARCOMPONENTS");
    uint i;
    // GetSystem looks in the whole cache, so a component's system need not be among the hits here
    // to receive the component.
    for(i = 1; i <= VulcanRTFuncs.Functions.ALen(aTmp); i++) {
      TdbComponent oC = (TdbComponent) Vulcan.__Usual.ToObject(aTmp[(int)(i - 1)]);
      TdbSystem oS = this.GetSystem(oC.SystemID);
      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oS) == false) {
        oS.AddComponent(oC);
      }
    }
    global::Library.Functions.AAppend(aTmp, aSys);
    VulcanRTFuncs.Functions.ASort((Vulcan.__Usual) aTmp, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.__Usual)(Vulcan.Codeblock) new NumberCompareBlock());
    return aTmp;
	}

  /// <summary>
  /// Same filters as SearchComponents applied to the system columns. Here the project condition
  /// comes before the filter in the text, so the project number is moved to the front of the
  /// parameters. Rows go through CreateSystem and so share the cache.
  /// </summary>
  public virtual Vulcan.__Array SearchSystems(string cNumber, string cName, string cRoom, string cContract, uint nMaxHits, 
    bool lSearchOnlyEditable, bool lOrContitionSearch)	
  {
    Vulcan.__Array aRet;
    string cSql;
    SQLQuery oQuery;
    Vulcan.__Array a;
    Vulcan.__Array aTot;
    DbFilter oFilter = new DbFilter();
    cNumber = VulcanRTFuncs.Functions.AllTrim(cNumber);
    cName = VulcanRTFuncs.Functions.AllTrim(cName);
    cRoom = VulcanRTFuncs.Functions.AllTrim(cRoom);
    cContract = VulcanRTFuncs.Functions.AllTrim(cContract);

    if (!this._ValidateSearchOptions(new __Array(new Vulcan.__Usual[] { 
    ((Vulcan.__Usual) cNumber), ((Vulcan.__Usual) cName), ((Vulcan.__Usual) cRoom), ((Vulcan.__Usual) cContract) }))) {
      return new Vulcan.__Array();
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cName) == false) {
      oFilter.AddStringFilter("t.name", "*" + cName + "*");
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cNumber) == false) {
      oFilter.AddStringFilter("t.system_number", "*" + cNumber + "*");
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cRoom) == false) {
      oFilter.Add((Vulcan.__Usual) cRoom, Vulcan.__Usual._NIL, new __Array(new Vulcan.__Usual[] { "r.room_func_no", "r.arcitect_no", "r.user_room_no" }), false);
    }
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) cContract) == false) {
      oFilter.AddStringFilter("t.contract_no", cContract);
    }
    cSql = "SELECT t.*, cl.system_number as classification_number, " +
           "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
           "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
           "contr.no || ' - ' || contr.name as contract_text, " +
           "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
           "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
           "file_count.file_count AS document_count " +
           " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
           " LEFT JOIN room r ON (r.id=t.room_id) " +
           " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
           " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
           " WHERE t.project_id=? " +
           " AND ";
    if (lOrContitionSearch)
    {
        cSql = cSql + oFilter.GetWhereClauseOR();
    }
    else
    {
        cSql = cSql + oFilter.GetWhereCondition();
    }

    if (lSearchOnlyEditable)
    {
        cSql = cSql + " AND can_user_edit_in_tdb_contract(t.contract_no, t.project_id) IS TRUE ";
    }
    cSql = cSql + " ORDER BY system_number ";
    a = oFilter.GetParams();
    // Grows the array by one and shifts it down, then sets slot 0: filter parameters [p1, p2]
    // become [project, p1, p2], and the limit, if any, is appended after them.
    VulcanRTFuncs.Functions.ASize(a, checked(VulcanRTFuncs.Functions.ALen(a) + 1u));
    VulcanRTFuncs.Functions.AIns(a, 1U);
    a[0] = (Vulcan.__Usual)oProject.Number;
    if (nMaxHits != 0U) {
      cSql = cSql + " LIMIT ?";
      VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual) nMaxHits);
    }
    aTot = new Vulcan.__Array();
    oQuery = new SQLQuery(this.oProject.Connection, cSql, a, false);
    if (oQuery.@Success == false) {
      oQuery.Close();
      return new Vulcan.__Array();
    }
    while(!oQuery.EOF) {
      VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual) this.CreateSystem(oQuery));
      oQuery.Skip(1);
    }
    oQuery.Close();
    aRet = aTot;
    return aRet;
	}       

  /// <summary>
  /// Loads every system of the project through CreateSystem, so the cache then holds the whole
  /// project's systems; a failed query gives an empty list.
  /// </summary>
  public virtual System.Collections.ArrayList GetAllSystems()	
  {
    string cSql = "";
    System.Collections.ArrayList aTot = new System.Collections.ArrayList();
    cSql = "SELECT t.*, cl.system_number as classification_number, " +
           "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
           "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
           "contr.no || ' - ' || contr.name as contract_text, " +
           "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
           "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
           "file_count.file_count AS document_count " +
           " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " +
           " LEFT JOIN room r ON (r.id=t.room_id) " +
           " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
           " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
           " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " +
           " WHERE t.project_id=? " + 
           " ORDER BY system_number ";

    SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSql, new __Array(new Vulcan.__Usual[] { oProject.Number }), false);

    if (oQuery.Success == false)
    {
        oQuery.Close();
        return aTot;
    }

    while (!oQuery.EOF)
    {
        aTot.Add(this.CreateSystem(oQuery));
        oQuery.Skip(1);
    }
    oQuery.Close();
    return aTot;
  }

  /// <summary>
  /// Built on the first call from all rows of tdb_component_classification, with no project filter.
  /// Each record is created with the fixed id 1 and then filled by Load from its row. Hashtable.Add
  /// throws on a repeated Classification value. This table, too, is not reloaded after a failed
  /// query.
  /// </summary>
  public virtual System.Collections.Hashtable GetComponentClassificationRecordsHashTable()	
  {
      System.Collections.Hashtable oRet;
      if (this.oComponentClassificationHashTable == null)
      {
          this.oComponentClassificationHashTable = new System.Collections.Hashtable();
          string cQry = "SELECT * FROM tdb_component_classification ORDER BY classification, name";
          SQLQuery oQ = new SQLQuery(this.oProject.Connection, cQry, new Vulcan.__Array(new Vulcan.__Usual[] { }), false);
          if (oQ.@Success)
          {
              while (!oQ.EOF)
              {				
                  TdbComponentClassificationRecord oNew = new TdbComponentClassificationRecord(1, oProject);
                  oNew.Load(oQ);
                  this.oComponentClassificationHashTable.Add(oNew.Classification, oNew);
                  oQ.Skip(1);
              }
          }
      }
      oRet = this.oComponentClassificationHashTable;
      return oRet;
  }
  /// <summary>
  /// Suggests system classifications for a set of component classification codes, ranked by how
  /// many of the given codes suggest each one. An empty array returns an empty list without a
  /// query. Example: codes "A" and "B" build the filter " component_classification = ? OR
  /// component_classification = ?", and a system classification suggested by both scores 2 and
  /// comes before one suggested by one.
  /// </summary>
  public virtual System.Collections.ArrayList GetSystemClassificationSuggestions(string[] forComponentsClassificationCodes)
  {
      System.Collections.ArrayList oRet;
      System.Collections.ArrayList suggestions = new System.Collections.ArrayList();
      if (forComponentsClassificationCodes.Length == 0)
      {
          oRet = suggestions;
      }
      else
      {
          TdbSystemClassificationLevelItemFactory systemClassificationLevelFactory = new TdbSystemClassificationLevelItemFactory();
          String suggestionQuery = "";
          // The DISTINCT subquery counts each component classification once per system
          // classification, so repeated suggestion rows do not raise the score. The {0} marker is
          // filled by String.Format with the OR filter.
          suggestionQuery =
              "SELECT id, coalesce(parent, -1) as parent, name, description, guid, system_number, 0 as noSystems " +
              "FROM tdb_system_classification c,  " +
                  "(SELECT system_classification, count(*) as score   FROM (SELECT distinct system_classification, component_classification FROM tdb_system_component_classification_suggestion WHERE {0}) d GROUP BY 1) suggestion " +
              "WHERE suggestion.system_classification = c.id " +
              "ORDER BY suggestion.score DESC, system_number";
          String filter = "";
          Vulcan.__Array parameters = new Vulcan.__Array();
          for (uint i = 1u; i <= (uint)forComponentsClassificationCodes.Length; i++)
          {
              // The first code gets a bare condition and each later one is prefixed with OR; the
              // parameters are added in the same order as the placeholders.
              filter += (i <= 1) ? " component_classification = ?" : " OR " + " component_classification = ?";
              VulcanRTFuncs.Functions.AAdd(parameters, (Vulcan.__Usual) forComponentsClassificationCodes[i - 1]);
          }

          SQLQuery query = new SQLQuery(this.oProject.Connection, String.Format(suggestionQuery, filter) ,
              parameters, false);
          if (query.Success)
          {
              while (!query.EOF)
              {
                  TdbSystemClassification oNew = (TdbSystemClassification)systemClassificationLevelFactory.Create(query, oProject);
                  oNew.Load(query);
                  suggestions.Add(oNew);
                  query.Skip(1);
              }
          }
          query.Close();
          oRet = suggestions;
      }

      return oRet;
  }  
  /// <summary>
  /// System counterpart of SearchComponentsAdvanced. COMMON. and ONLY_SYS. are rewritten to the
  /// system alias t., dynamic data goes through the system variant of the project function, and the
  /// manufacturer and supplier attributes map to the system's own firms only. Parameters follow
  /// text order: FROM, LEFT FROM, project number, WHERE. Rows go through CreateSystem.
  /// </summary>
  public virtual Vulcan.__Array SearchSystemsAdvanced(SearchViewWindowResult oRes)	
  {
      Vulcan.__Array aRet;
      string cSql = "";
      SQLQuery oQuery;
      Vulcan.__Array a;
      Vulcan.__Array aTot;
      string cWhere;
      string cFrom;

      if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) oRes))
      {
          aRet = new Vulcan.__Array();
      }
      else
      {
          aTot = new Vulcan.__Array();

          cWhere = oRes.WherePart;
          cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "COMMON.", (Vulcan.__Usual) "t.");
          cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "ONLY_SYS.", (Vulcan.__Usual) "t.");

          cFrom = oRes.FromPart;
          cFrom = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cFrom, (Vulcan.__Usual) "COMMON.", (Vulcan.__Usual) "t.");
          cFrom = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cFrom, (Vulcan.__Usual) "TdbSearchDynDataAttribute(", (Vulcan.__Usual) "get_all_tdb_sys_data_in_project(");


          // Special search attribute names mapped to others
          cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_tfm_no", (Vulcan.__Usual) "t.system_number");
          cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_manufacturer_name", (Vulcan.__Usual) "m.name");
          cWhere = VulcanRTFuncs.Functions.StrTran((Vulcan.__Usual) cWhere, (Vulcan.__Usual) "spes_supplier_name", (Vulcan.__Usual) "sup.name"); 


          cSql = "SELECT t.*, cl.system_number as classification_number, " +
                 "r.room_func_no, r.name AS room_name, r.description AS room_description, r.arcitect_no, r.user_room_no, " +
                 "can_user_edit_in_tdb_contract(t.contract_no, t.project_id) AS editable, " +
                 "contr.no || ' - ' || contr.name as contract_text, " +
                 "m.name::text AS manufacturer_name, m.organization_no::text AS manufacturer_org_no, " +
                 "sup.name::text AS supplier_name, sup.organization_no::text AS supplier_org_no, " +
                 "file_count.file_count AS document_count " +        
                 " FROM tdb_system t JOIN tdb_system_classification cl ON (t.classification_id=cl.id) " + cFrom +
                 " LEFT JOIN room r ON (r.id=t.room_id) " +
                 " LEFT JOIN tdb_contract contr ON (contr.no = t.contract_no AND contr.project_id = t.project_id) " +
                 " LEFT JOIN supplier sup ON sup.supplier_id=t.supplier LEFT JOIN supplier m ON m.supplier_id=t.manufacturer " +
                 " LEFT JOIN (SELECT system_id as item_id, count(fileid) as file_count FROM tdb_system_file_map sys_file GROUP BY 1) AS file_count ON (file_count.item_id = t.id) " + 
                 oRes.LeftFromPart + " WHERE t.project_id=? " + " AND " + cWhere;

          cSql = cSql + " ORDER BY system_number ";

          a = new Vulcan.__Array();
          global::Library.Functions.AAppend(a, oRes.FromParams);
          global::Library.Functions.AAppend(a, oRes.LeftFromParams);
          VulcanRTFuncs.Functions.AAdd(a, (Vulcan.__Usual)oProject.Number);
          global::Library.Functions.AAppend(a, oRes.WhereParams);

          aTot = new Vulcan.__Array();
          oQuery = new SQLQuery(this.oProject.Connection, cSql, a, false);

          if (oQuery.@Success == false)
          {
              oQuery.Close();
              return new Vulcan.__Array();
          }
          while (!oQuery.EOF)
          {
              VulcanRTFuncs.Functions.AAdd(aTot, (Vulcan.__Usual)CreateSystem(oQuery));
              oQuery.Skip(1);
          }

          oQuery.Close();
          aRet = aTot;

      }
      
      return aRet;
    }

  /// <summary>
  /// Holds a window reference set by callers; nothing in this class reads it.
  /// </summary>
  public virtual Vulcan.VO.AppWindow MidafenAppWindow
  {
    get {
      Vulcan.VO.AppWindow oRet = this.oMidafenAppWindow;
      return oRet;
    }

    set {
      this.oMidafenAppWindow = value;
    }
  }

  /// <summary>
  /// Setting it false drops the GUID dictionary; setting it true does not load anything, as the
  /// dictionary loads on first use.
  /// </summary>
  public virtual bool LoadIfcDataToItems
  {
    get {
      bool lRet = this.lLoadIfcDataToItems;
      return lRet;
    }

    set {
      this.lLoadIfcDataToItems = value;
      if (this.lLoadIfcDataToItems == false)
      {
        this.ClearIfcCache();
      }
    }
  }

  /// <summary>
  /// The next ComponentToGuidsMap get reloads the GUIDs of every component.
  /// </summary>
  public virtual void ClearIfcCache() {
    this.componentToGuidsDictionary = null;
  }

  /// <summary>
  /// Refreshes the GUID lists of the given items only. It does nothing when the dictionary is not
  /// loaded. Each item's entry is removed before the reload, because Dictionary.Add in
  /// RefreshIfcCacheWithQuery throws on a key that is already present.
  /// </summary>
  public virtual void ClearIfcCache(Vulcan.__Array aItems) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.componentToGuidsDictionary)) {
        return;
    }
    int i;
    DBItem oRef;
    string cIn = "";
    for(i = 1; i <= (int) VulcanRTFuncs.Functions.ALen(aItems); i++) {
      oRef = (DBItem) Vulcan.__Usual.ToObject(aItems[(int)(i - 1)]);
      if (this.componentToGuidsDictionary.ContainsKey(((DBRecord) oRef).ID)) {
        this.componentToGuidsDictionary.Remove(((DBRecord) oRef).ID);
      }
      // The IDs are integers, so the IN list holds only their decimal text; the trailing comma is
      // cut off below. Example: IDs 4 and 9 give "4,9".
      cIn += ((DBRecord) oRef).ID.ToString() + ",";
    }
    cIn = cIn.Substring(0, checked(cIn.Length - 1));
    SQLQuery oQ = new SQLQuery(this.oProject.Connection, 
      "SELECT * FROM tdb_component_import_instances WHERE component IN (" + cIn + ") ORDER BY component", 
      new Vulcan.__Array(new Vulcan.__Usual[0]), false);
    if (oQ.@Success == false) {
      oQ.Close();
      return;
    }
    this.RefreshIfcCacheWithQuery(oQ);
    oQ.Close();
  }

  /// <summary>
  /// key componentID value list of guids
  /// </summary>
  private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> ComponentToGuidsMap
  {
    get {
      if ((this.componentToGuidsDictionary == null) == false) {
        return this.componentToGuidsDictionary;
      }
      this.componentToGuidsDictionary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
      SQLQuery oQ = new SQLQuery(this.oProject.Connection, 
        "SELECT * FROM tdb_component_import_instances ORDER BY component", 
        new Vulcan.__Array(new Vulcan.__Usual[0]), false);
      if (oQ.@Success == false) {
        oQ.Close();
        return this.componentToGuidsDictionary;
      }
      this.RefreshIfcCacheWithQuery(oQ);
      oQ.Close();
      return this.componentToGuidsDictionary;
    }
  }

  /// <summary>
  /// Groups consecutive rows by component into GUID lists and adds one dictionary entry per
  /// component. The caller's query must be ordered by component, or a component split over two
  /// groups would be added twice and Add would throw. Example: rows (5, g1), (5, g2), (8, g3) give
  /// 5 to [g1, g2] and 8 to [g3].
  /// </summary>
  private void RefreshIfcCacheWithQuery(Vo.Library.SQLQuery oQuery) {
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.componentToGuidsDictionary)) {
      return;
    }
    int nLastID = -1;
    int nID;
    System.Collections.Generic.List<string> oLS = new System.Collections.Generic.List<string>();
    while(!((bool) oQuery.@EOF)) {
      nID = oQuery.FieldGetIntByName("component");
      // nLastID starts at -1, so the first row only starts a list; a list is stored when the
      // component changes, and the final list after the loop.
      if (nID != nLastID && nLastID > 0) {
        this.componentToGuidsDictionary.Add(nLastID, oLS);
        oLS = new System.Collections.Generic.List<string>();
      }
      nLastID = nID;
      oLS.Add(oQuery.FieldGetStringByName("instance_guid"));
      oQuery.Skip(1);
    }
    if (oLS.Count > 0) {
      this.componentToGuidsDictionary.Add(nLastID, oLS);
    }
  }

  /// <summary>
  /// Two-argument comparison block for ASort. Number is read late-bound through IVarGet, so systems
  /// and components can be sorted in one array. It returns true when x's Number is less than y's,
  /// giving ascending order.
  /// </summary>
  private sealed class NumberCompareBlock : Vulcan.Codeblock {
    internal NumberCompareBlock() : base(2) {
    }

    public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {
      Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(a, 0);
      Vulcan.__Usual y = Vulcan.Codeblock._BlockArg(a, 1);
      return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x), "Number") < VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(y), "Number"));
    }
  }
}
}
