/*
 * Drives a spreadsheet import that creates new room equipment occurrences and updates existing
 * ones, one sheet row at a time. The settings combos choose the import mode, which column
 * identifies the room and the article, and either a fixed equipment list or a per-row list column.
 * ListBoxSelect and HandleSheetWasRead keep the matching columns' mandatory and enabled state in
 * step with those choices. _ValidateImportAttributes must run before any row: it fixes the mode
 * flags, loads the room, article and category lookup maps and clears the per-run occurrence caches
 * that ImportRow reads. ImportRow edits an occurrence found in a room or creates one for an
 * article, or hands a row with a quantity id but no room to UpdateOccurrence and the update
 * service; counts and errors go to an ImportAndUpdateMsgLogger.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Services.Domain;
using Vo.ProjectLibrary;
using RuntimeFunctions = VulcanRTFuncs.Functions;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public partial class RoomEquipmentExcelImportDialog : ExcelUpdaterDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    /// <summary>
    /// Combo boxes built by AddExtraSettings; ListBoxSelect compares the clicked control with each
    /// one's Control to tell which setting changed.
    /// </summary>
    private GUIElementComboBox oArticleOptions;
    private GUIElementComboBox oEquipmentListOptions;
    private GUIElementComboBox oImportOptions;
    private GUIElementComboBox oRoomOptions;
    /// <summary>
    /// References to the identification columns created in BuildImportAttributes. ImportRow reads
    /// their DataColInRow, which is 1-based and 0 when no sheet column is matched.
    /// SkipImportAttribute keeps these columns out of the per-attribute data loop.
    /// </summary>
    private SimpleImportAttribute oRoomActualNumberAttribute;
    private SimpleImportAttribute oRoomFunctionNumberAttribute;
    private SimpleImportAttribute oRoomUserNumberAttribute;
    private SimpleImportAttribute oArticleBIMIDAttribute;
    private SimpleImportAttribute oArticleNameAttribute;
    private SimpleImportAttribute oArticleNumberAttribute;
    /// <summary>
    /// Quantity id column; ImportRow reads it only when its checkbox was ticked at validation, as
    /// recorded in lOccurrenceIdIncluded.
    /// </summary>
    private SimpleImportAttribute oOccurrenceIdAttribute;
    private SimpleImportAttribute oOccurrencePriorityAttribute;
    /// <summary>
    /// Article lookup keyed by the chosen identification value. The first article for a key is kept
    /// here, and a later article with the same key is stored once in oDuplicateArticles. ImportRow
    /// checks that map first, so an ambiguous key is refused instead of being matched to the first
    /// article.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, Article> oAllArticles;
    private System.Collections.Generic.Dictionary<string, Article> oDuplicateArticles;
    /// <summary>
    /// Room lookup built by the same first-wins and duplicates-aside rule as the article maps,
    /// keyed by the chosen room number.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, Room> oAllRooms;
    private System.Collections.Generic.Dictionary<string, Room> oDuplicateRooms;
    /// <summary>
    /// Mode flags set by _ValidateImportAttributes from the import combo: import only sets lImport,
    /// update only sets lUpdate, and import-and-update sets both.
    /// </summary>
    private bool lImport;
    private bool lUpdate;
    private bool lImportingPriority;
    private Vulcan.__Array aArticlePriorities;
    /// <summary>
    /// Equipment-list and category columns; the attribute loop skips both, and ImportRow handles
    /// them separately.
    /// </summary>
    private SimpleImportAttribute oEquipmentListAttribute;
    private SimpleImportAttribute oEquipmentListCategoryAttribute;
    /// <summary>
    /// Per-run cache of each room's RoomArticleOccurrence list keyed by room ID. FindRoomOccurrence
    /// fills it on demand, and _ValidateImportAttributes resets it.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<RoomArticleOccurrence>> oAllRoomOccurrences;
    /// <summary>
    /// Per-run cache of occurrences fetched through the update service, keyed by occurrence ID and
    /// filled by FindOccurrence.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, Domain.Occurrence> oAllOccurrences;
    /// <summary>
    /// Quantity ids already updated through a room in this run. It is used as a set, with key and
    /// value holding the same id, so a second row carrying that id is refused.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> oHandledOccurrences;
    private bool lOccurrenceIdIncluded;
    /// <summary>
    /// Category names, trimmed and upper-cased, mapped to their ids, so matching a sheet value
    /// ignores case and surrounding spaces.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> oEquipmentListCategoryNameToIdMap;
    /// <summary>
    /// Service that applies a row updated by quantity id alone, without a room.
    /// </summary>
    private UpdateOccurrenceFromExcelService oOccurrenceService;
    /// <summary>
    /// Backing field for DialogClosingEvent; EndDialog invokes it with the integer dialog result.
    /// </summary>
    private System.EventHandler<int> eDialogClosingEvent;
    /// <summary>
    /// Sets the default selections and adds four combos to the settings area. Each option entry is
    /// a two-element array with the same text as display and value, so a later CurrentItem equals
    /// one of the OPTION_ texts and can be compared with them directly.
    /// </summary>
    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        // Defaults are import and update, room by function number and article by article number.
        // ImportRow and the change handlers compare against these fields until ListBoxSelect
        // stores a user choice.
        this.cSelectedImportOption = OPTION_IMPORT_AND_UPDATE;
        this.cSelectedRoomIDOption = OPTION_ROOM_FUNCTION_NUMBER;
        this.cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;
        Vulcan.__Array importOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
        RuntimeFunctions.AAdd(importOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_IMPORT_AND_UPDATE, OPTION_IMPORT_AND_UPDATE }));
        RuntimeFunctions.AAdd(importOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_IMPORT, OPTION_IMPORT }));
        RuntimeFunctions.AAdd(importOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_UPDATE, OPTION_UPDATE }));
        this.oImportOptions = new global::Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[]
        {
            importOptions, 4,
            new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 210, 20 }), "", false
        });
        // The combo starts on the stored default, so the field and the shown choice agree before
        // any selection event.
        oImportOptions.DefaultVal = this.cSelectedImportOption;
        oDrawer.Add(new Vulcan.__Usual[] { Language.GetLang("LANG_IMPORT_OPTIONS"), Vulcan.__Usual.op_Implicit(oImportOptions) });
        Vulcan.__Array roomOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
        RuntimeFunctions.AAdd(roomOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ROOM_FUNCTION_NUMBER, OPTION_ROOM_FUNCTION_NUMBER }));
        RuntimeFunctions.AAdd(roomOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ROOM_ACTUAL_NUMBER, OPTION_ROOM_ACTUAL_NUMBER }));
        RuntimeFunctions.AAdd(roomOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ROOM_USER_NUMBER, OPTION_ROOM_USER_NUMBER }));
        this.oRoomOptions = new global::Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[]
        {
            roomOptions, 4, new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 210, 20 }), "", false
        });
        oRoomOptions.DefaultVal = this.cSelectedRoomIDOption;
        oDrawer.Add(new Vulcan.__Usual[] { Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), Vulcan.__Usual.op_Implicit(oRoomOptions) });
        Vulcan.__Array articleOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
        RuntimeFunctions.AAdd(articleOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER }));
        RuntimeFunctions.AAdd(articleOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME }));
        RuntimeFunctions.AAdd(articleOptions, new Vulcan.__Array(new Vulcan.__Usual[] { OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID }));
        this.oArticleOptions = new global::Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[]
        {
            articleOptions, 4, new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 210, 20 }), "", false
        });
        oArticleOptions.DefaultVal = this.cSelectedArticleIDOption;
        oDrawer.Add(new Vulcan.__Usual[] { Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), Vulcan.__Usual.op_Implicit(oArticleOptions) });

        // The equipment-list choices start with an empty entry. Leaving it selected means the list
        // name is read per row from the equipment-list column. Picking a named list applies that
        // list to every row and disables the column.
        Vulcan.__Array equipmentNames = new Vulcan.__Array(new Vulcan.__Usual[] { string.Empty });
        foreach (Domain.EquipmentListType equipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
        {
            RuntimeFunctions.AAdd(equipmentNames, equipmentListType.Name);
        }
        this.oEquipmentListOptions = new global::Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[]
        {
            equipmentNames, 4, new Vulcan.VO.Dimension(new Vulcan.__Usual[] { 210, 20 }), "", false
        });
        oEquipmentListOptions.DefaultVal = string.Empty;
        oDrawer.Add(new Vulcan.__Usual[] { Language.GetLang("LANG_EQUIPMENT_LIST"), Vulcan.__Usual.op_Implicit(oEquipmentListOptions) });
    }

    public override System.EventHandler<int> DialogClosingEvent
    {
        get { return this.eDialogClosingEvent; }
        set { this.eDialogClosingEvent = value; }
    }

    /// <summary>
    /// Reads every article and indexes it by the value the article option selects: number, name or
    /// BIM id. _ValidateImportAttributes calls it after cSelectedArticleIDOption is fixed, because
    /// the key depends on that option. Example: two articles numbered A-10 leave the first in
    /// oAllArticles and the second in oDuplicateArticles, so any row naming A-10 is rejected as
    /// ambiguous. Keys use the default string comparer and therefore match case-sensitively.
    /// </summary>
    private void LoadArticleMaps()
    {
        oAllArticles = new System.Collections.Generic.Dictionary<string, Article>();
        oDuplicateArticles = new System.Collections.Generic.Dictionary<string, Article>();
        // At most one of the three flags is true; none is true if the option text matches no known
        // option.
        bool lNumber = (this.cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER);
        bool lName = (this.cSelectedArticleIDOption == OPTION_ARTICLE_NAME);
        bool lBimId = (this.cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID);

        // The query has no parameters and no project filter. Rows arrive ordered by
        // article_func_no, which decides which article is kept first for a duplicated key.
        Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(
            oProject.Connection,
            "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  ORDER BY article_func_no",
            (Vulcan.__Array)null);
        // If the query fails, both maps stay empty and every import row that needs an article
        // fails with the could-not-find error.
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        while (!oQuery.EOF)
        {
            // Each article is built from the current query row before its key is read.
            Article oArticle = new Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);
            string sKey;
            if (lNumber)
            {
                sKey = (string)oArticle.ArticleNumber;
            }
            else if (lName)
            {
                sKey = (string)oArticle.Name;
            }
            else if (lBimId)
            {
                sKey = oArticle.BimID;
            }
            else
            {
                sKey = string.Empty;
            }
            // A duplicate is recorded only once per key while the first article stays in
            // oAllArticles, so callers must check oDuplicateArticles before trusting a hit.
            if (oAllArticles.ContainsKey(sKey))
            {
                if (!oDuplicateArticles.ContainsKey(sKey))
                {
                    oDuplicateArticles.Add(sKey, oArticle);
                }
            }
            else
            {
                oAllArticles.Add(sKey, oArticle);
            }
            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    /// <summary>
    /// Processes one sheet row. It reads the quantity id, room key and article key, then either
    /// passes a room-less update to UpdateOccurrence, edits an existing occurrence of the
    /// identified room, or creates one for the identified article. It then applies regular and
    /// dynamic attributes, saves, and increments the imported or updated counter. It returns true
    /// when the row is done or after a logged row error. It returns false for an invalid
    /// identification option, a failed attribute import or a failed field save.
    /// </summary>
    public override bool ImportRow(Vulcan.__Array aRowData, Vulcan.__Array aAttributes)
    {
        // Cleared for each row. A successful dynamic field save or UpdateOccurrence sets it again,
        // and it helps decide the updated-row count.
        this.oLogger.CurrentRowAffected = false;

        int nOccurrenceId;
        // If the quantity-id column was not ticked at validation, every row gets id 0, meaning no
        // existing occurrence to update.
        if (this.lOccurrenceIdIncluded)
        {
            nOccurrenceId = global::Library.Functions.FromExcelToInt(aRowData.__GetElement(((ImportAttribute)oOccurrenceIdAttribute).DataColInRow - 1));
            // Negative ids are refused; zero passes and is treated as no id.
            if (nOccurrenceId < 0)
            {
                this.oLogger.LogErr(string.Format(Language.GetLang("LANG_QUANTITY_ID_IS_INVALID"), nOccurrenceId));
                return true;
            }
        }
        else
        {
            nOccurrenceId = 0;
        }

        // The room key comes only from the column of the chosen room option. An unmapped column,
        // with DataColInRow 0, leaves the key empty.
        string sFunc = "";
        if (this.cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER)
        {
            if (((ImportAttribute)oRoomActualNumberAttribute).DataColInRow > 0)
            {
                sFunc = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomActualNumberAttribute).DataColInRow - 1));
            }
        }
        else if (this.cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER)
        {
            if (((ImportAttribute)oRoomFunctionNumberAttribute).DataColInRow > 0)
            {
                sFunc = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomFunctionNumberAttribute).DataColInRow - 1));
            }
        }
        else if (this.cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER)
        {
            if (((ImportAttribute)oRoomUserNumberAttribute).DataColInRow > 0)
            {
                sFunc = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oRoomUserNumberAttribute).DataColInRow - 1));
            }
        }
        else
        {
            // Reached only when cSelectedRoomIDOption holds none of the three room texts; this
            // returns false instead of the per-row true.
            this.oLogger.LogErr("Invalid room id option type provided: '" + this.cSelectedRoomIDOption + "'");
            return false;
        }

        string sArticleIdentification;
        // An article key is read only when the mode imports. In update-only mode it stays empty,
        // and the article comes from the found occurrence.
        if (this.cSelectedImportOption == OPTION_IMPORT || this.cSelectedImportOption == OPTION_IMPORT_AND_UPDATE)
        {
            if (this.cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
            {
                if (((ImportAttribute)oArticleNumberAttribute).DataColInRow > 0)
                {
                    sArticleIdentification = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oArticleNumberAttribute).DataColInRow - 1));
                }
                else
                {
                    sArticleIdentification = "";
                }
            }
            else if (this.cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
            {
                if (((ImportAttribute)oArticleNameAttribute).DataColInRow > 0)
                {
                    sArticleIdentification = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oArticleNameAttribute).DataColInRow - 1));
                }
                else
                {
                    sArticleIdentification = "";
                }
            }
            else if (this.cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
            {
                if (((ImportAttribute)oArticleBIMIDAttribute).DataColInRow > 0)
                {
                    sArticleIdentification = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oArticleBIMIDAttribute).DataColInRow - 1));
                }
                else
                {
                    sArticleIdentification = "";
                }
            }
            else
            {
                oLogger.LogErr("Invalid article id option type provided: '" + cSelectedArticleIDOption + "'");
                return false;
            }
        }
        else
        {
            sArticleIdentification = string.Empty;
        }

        Room oRoom = null;
        // A row with no positive id, no room key and no article key is skipped and returns true
        // without logging anything.
        if (!(nOccurrenceId <= 0 && RuntimeFunctions.Empty(sFunc) && RuntimeFunctions.Empty(sArticleIdentification)))
        {
            // A missing room key is accepted only for an update row with a positive id. In that
            // case oRoom stays null and the row is handed to UpdateOccurrence further on. Any
            // other row without a room key is an error.
            if (RuntimeFunctions.Empty(sFunc))
            {
                if (lUpdate && nOccurrenceId > 0)
                {
                }
                else
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), this.cSelectedRoomIDOption, sFunc));
                    return true;
                }
            }
            else
            {
                // Ambiguity is checked before the lookup because oAllRooms also holds the first
                // room of a duplicated key.
                if (oDuplicateRooms.ContainsKey(sFunc))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ROOM_HAS"), this.cSelectedRoomIDOption, sFunc));
                    return true;
                }
                if (oAllRooms.ContainsKey(sFunc))
                {
                    oRoom = oAllRooms[sFunc];
                }
                else
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), this.cSelectedRoomIDOption, sFunc));
                    return true;
                }
            }

            // Both stay null until the update branch finds an occurrence or the import branch
            // finds an article.
            RoomArticleOccurrence oOccurrence = null;
            Article oArticle = null;

            // Update path, taken whenever the mode updates and the row has a positive id,
            // including import-and-update mode. Rows with id 0 skip it and are handled as new rows
            // when importing.
            if (lUpdate && nOccurrenceId > 0)
            {
                // With no room identified, the whole row goes to UpdateOccurrence.
                // ApplicationException and ArgumentException are logged as row errors and the run
                // continues; other exceptions are not caught here.
                if (RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oRoom)))
                {
                    try
                    {
                        return UpdateOccurrence(aRowData, aAttributes, nOccurrenceId);
                    }
                    catch (System.ApplicationException oProblem)
                    {
                        this.oLogger.LogErr(string.Format("{0}: {1}", Language.GetLang("LANG_ERROR"), oProblem.Message));
                        return true;
                    }
                    catch (System.ArgumentException oProblem)
                    {
                        this.oLogger.LogErr(string.Format("{0}: {1}", Language.GetLang("LANG_ERROR"), oProblem.Message));
                        return true;
                    }
                }

                // With a room identified, the id must belong to that room's occurrences; an id
                // from another room is reported as not found.
                oOccurrence = FindRoomOccurrence(oRoom, nOccurrenceId);
                if (RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), RuntimeFunctions.AsString(nOccurrenceId)));
                    return true;
                }
                // Each quantity id may be updated only once per run; _ValidateImportAttributes
                // resets oHandledOccurrences.
                if (oHandledOccurrences.ContainsKey(nOccurrenceId))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_ROOM_OCCURRENCE_WITH_QUANTITY_ID_LISTED_MORE_THAN_ONCE"), sArticleIdentification, sFunc, RuntimeFunctions.AsString(nOccurrenceId)));
                    return true;
                }

                oHandledOccurrences.Add(nOccurrenceId, nOccurrenceId);
                // From here on the occurrence's own room and article are used, whatever the
                // article column holds.
                oRoom = (Room)oOccurrence.Room;
                oArticle = oOccurrence.Article;
            }
            // Import path for rows without an existing occurrence: either id 0, or import-only
            // mode where the update branch was skipped. The article key must be present,
            // unambiguous and known.
            if (lImport && RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
            {
                if (RuntimeFunctions.Empty(sArticleIdentification))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_VALUE_IS_MISSING_IN_COLUMN_WITH_ARTICLE_ID"), this.cSelectedArticleIDOption));
                    return true;
                }
                if (oDuplicateArticles.ContainsKey(sArticleIdentification))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), this.cSelectedArticleIDOption, sArticleIdentification));
                    return true;
                }
                if (oAllArticles.ContainsKey(sArticleIdentification))
                {
                    oArticle = oAllArticles[sArticleIdentification];
                }
                else
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"), this.cSelectedArticleIDOption, sArticleIdentification));
                    return true;
                }
            }

            // AScan with DynamicAttributeBlock returns the 1-based position of the first
            // DynamicImportAttribute in aAttributes, or 0 if there is none. Any nonzero result
            // means dynamic fields must be saved through oFieldDataManager.
            bool lOccurrenceAttributes = false;
            if (RuntimeFunctions.AScan((Vulcan.__Usual)aAttributes, (Vulcan.__Usual)new DynamicAttributeBlock()) != 0u)
            {
                lOccurrenceAttributes = true;
            }

            string sEquipmentListName;
            Domain.EquipmentListType oEquipmentListType;
            // With no list picked in the dialog, the list name comes from the row's equipment-list
            // column and must name an existing list type. A list picked in the dialog is looked up
            // by name without this null check.
            if (RuntimeFunctions.Empty(this.cSelectedEquipmentListOption))
            {
                sEquipmentListName = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oEquipmentListAttribute).DataColInRow - 1));
                oEquipmentListType = oProject.RoomPreferencesManager.EquipmentListTypeByName(sEquipmentListName);
                if (oEquipmentListType == null)
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_IS_INVALID"), sEquipmentListName));
                    return true;
                }
            }
            else
            {
                oEquipmentListType = oProject.RoomPreferencesManager.EquipmentListTypeByName(this.cSelectedEquipmentListOption);
            }

            // EquipmentTypeFor returns a code for how the room holds this list. Code 0 calls
            // CreateUniqueEquipment before the occurrence is touched, and codes 1 and 3 pass
            // unchanged. Code 2 refuses the row with the standard-equipment error when any
            // regular, non-dynamic column is included; dynamic-only rows continue.
            int nEquipmentListType = oRoom.EquipmentTypeFor(oEquipmentListType);
            if (nEquipmentListType == 0)
            {
                oRoom.CreateUniqueEquipment(oEquipmentListType);
            }
            else if (nEquipmentListType == 1 || nEquipmentListType == 3)
            {
            }
            else if (nEquipmentListType == 2)
            {
                if (this.ContainsRegularAttribute(aAttributes))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_CAN_NOT_UPDATE_STANDARD_EQUIPMENT_FROM_STANDARD_ROOM"), oEquipmentListType.Name, oRoom.FullName, oRoom.EquipmentTypeTextFor(oEquipmentListType)));
                    return true;
                }
            }

            int nEquipmentListCategoryId;
            // The category id has three states: the matched id, 0 for a blank cell, and -1 when
            // the category column is not imported. The -1 is never written, because the later
            // assignment checks IncludeInImport again. Example: a cell holding " fixed " is
            // trimmed to "fixed" and looked up as "FIXED".
            if (oEquipmentListCategoryAttribute.IncludeInImport)
            {
                string sEquipmentCategoryName = global::Library.Functions.FromExcelToString(aRowData.__GetElement(((ImportAttribute)oEquipmentListCategoryAttribute).DataColInRow - 1));
                if (!RuntimeFunctions.Empty(sEquipmentCategoryName))
                {
                    sEquipmentCategoryName = sEquipmentCategoryName.Trim();
                    if (!oEquipmentListCategoryNameToIdMap.ContainsKey(sEquipmentCategoryName.ToUpper()))
                    {
                        this.oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_CATEGORY_IS_INVALID"), sEquipmentCategoryName));
                        return true;
                    }
                    nEquipmentListCategoryId = oEquipmentListCategoryNameToIdMap[sEquipmentCategoryName.ToUpper()];
                }
                else
                {
                    nEquipmentListCategoryId = 0;
                }
            }
            else
            {
                nEquipmentListCategoryId = -1;
            }

            // Captured before an occurrence is created, so it still tells new from existing when
            // counting and when choosing the save error message.
            bool lNewOccurrence;
            if (RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
            {
                lNewOccurrence = true;
            }
            else
            {
                lNewOccurrence = false;
            }

            // Without an occurrence, one is created only when importing; otherwise the row ends
            // here. An existing occurrence continues only in an updating mode.
            if (RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
            {
                if (lImport)
                {
                    oOccurrence = (RoomArticleOccurrence)oRoom.CreateOccurrence(oArticle, oRoom, oEquipmentListType);
                }
                else
                {
                    return true;
                }
            }
            else if (lUpdate)
            {
            }
            else
            {
                return true;
            }

            // Points the field data manager at this occurrence for the dynamic field save that
            // follows.
            if (lOccurrenceAttributes && !RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
            {
                this.oFieldDataManager.Item = oOccurrence;
            }

            // Copies each remaining attribute into the occurrence. lDynamicGuiElement becomes true
            // when a regular attribute or the imported category column is present. For an existing
            // occurrence, that flag decides whether SaveSkipOccurrenceData runs.
            uint lenAll = RuntimeFunctions.ALen(aAttributes);
            bool lDynamicGuiElement = false;
            for (uint j = 1; j <= lenAll; ++j)
            {
                ImportAttribute oImportAttribute = (ImportAttribute)Vulcan.__Usual.ToObject(aAttributes.__GetElement((int)j - 1));
                if (this.SkipImportAttribute(oImportAttribute))
                {
                    if (oImportAttribute == oEquipmentListCategoryAttribute && oEquipmentListCategoryAttribute.IncludeInImport)
                    {
                        lDynamicGuiElement = true;
                    }
                    continue;
                }
                if (!(oImportAttribute is DynamicImportAttribute))
                {
                    lDynamicGuiElement = true;
                    // Regular attributes are not written to an occurrence flagged ToTender: a
                    // column warning is logged and the loop moves on. Dynamic attributes still
                    // import.
                    if (oOccurrence.ToTender)
                    {
                        this.oLogger.LogWarningCol(oImportAttribute, Language.GetLang("LANG_UNABLE_TO_UPDATE_PURCHASE_OCCURRENCE"));
                        continue;
                    }
                }
                // A failed attribute import ends the row with false rather than the usual true.
                if (!oImportAttribute.ImportData(oOccurrence, aRowData))
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ROOM"), ((ImportAttribute)oImportAttribute).Name, oRoom.Name));
                    return false;
                }
            }

            if (oEquipmentListCategoryAttribute.IncludeInImport)
            {
                oOccurrence.EquipmentListCategoryId = nEquipmentListCategoryId;
            }

            // Read after all attributes and the category are applied and before any save; used for
            // the updated-row count at the end.
            bool lHasChanged = oOccurrence.HasChanged;

            // The occurrence record is saved only for a new occurrence or when a regular attribute
            // or the category was applied. Dynamic-only updates skip this and rely on the field
            // save.
            if ((lNewOccurrence || lDynamicGuiElement) && !oOccurrence.SaveSkipOccurrenceData())
            {
                // A failed save of an existing sub-article occurrence gets its own message; either
                // way the row ends with true.
                if (!lNewOccurrence && ((RoomArticleOccurrence)oOccurrence).SubArticle)
                {
                    this.oLogger.LogErr(Language.GetLang("LANG_UNABLE_TO_UPDATE_SUB_ARTICLE_OCCURRENCE"));
                }
                else
                {
                    this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_OCCURRENCE"));
                }
                return true;
            }

            if (lOccurrenceAttributes)
            {
                // For a new occurrence, ReInitializeSettings runs after the record save and before
                // the field save.
                if (lNewOccurrence)
                {
                    this.oFieldDataManager.ReInitializeSettings(oOccurrence);
                }

                SaveResult eResult;
                try
                {
                    // Any exception is turned into SaveResult.Problem and logged, so it ends up in
                    // the error branch.
                    eResult = oFieldDataManager.SaveOptimized();
                }
                catch (System.Exception oProblem)
                {
                    eResult = SaveResult.Problem;
                    this.oLogger.LogErr(oProblem.Message);
                }
                // NothingToSave leaves the row unmarked, and Success marks it affected. Any other
                // result logs a save error and returns false.
                if (eResult == SaveResult.NothingToSave)
                {
                }
                else if (eResult == SaveResult.Success)
                {
                    this.oLogger.CurrentRowAffected = true;
                }
                else
                {
                    this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                    return false;
                }
            }

            // A new occurrence counts as imported. An existing one counts as updated only if it
            // reported HasChanged before saving or a field save succeeded, so an unchanged row
            // adds to neither count.
            if (lNewOccurrence)
            {
                ((ImportAndUpdateMsgLogger)this.oLogger).IncreaseImportedRows(1);
            }
            else if (lHasChanged || this.oLogger.CurrentRowAffected)
            {
                ((ImportAndUpdateMsgLogger)this.oLogger).IncreaseUpdatedRows(1);
            }
        }

        return true;
    }

    public override void Focus()
    {
        this.SetFocus();
    }

    /// <summary>
    /// Option texts come from the language table, and combo values, stored selections and all
    /// comparisons use these strings. The room and article option texts share language keys with
    /// the identification column names in BuildImportAttributes, which is why they double as
    /// attribute names for SetMandatoryAttributeStatus.
    /// </summary>
    private string OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");
    private string OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");
    private string OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");
    private string OPTION_ROOM_ACTUAL_NUMBER = Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT");
    private string OPTION_ROOM_FUNCTION_NUMBER = Language.GetLang("LANG_ROOM_FUNC_NO");
    private string OPTION_ROOM_USER_NUMBER = Language.GetLang("LANG_USERROOMNO");
    private string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");
    private string OPTION_ARTICLE_NAME = Language.GetLang("LANG_ARTICLE_NAME");
    private string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");
    private string OCCURRENCE_ID = Language.GetLang("LANG_OCCURRENCE_ID");
    /// <summary>
    /// Current selections, set by AddExtraSettings and ListBoxSelect; _ValidateImportAttributes
    /// also sets the room and article ones. An empty equipment-list selection means the list is
    /// read from the sheet.
    /// </summary>
    private string cSelectedArticleIDOption = "";
    private string cSelectedEquipmentListOption = "";
    private string cSelectedImportOption = "";
    private string cSelectedRoomIDOption = "";

    /// <summary>
    /// Enables matched fields, sets the caption and the quantity-id tooltips, applies the three
    /// change handlers once, and creates the occurrence update service over a permission service
    /// built on the occurrence mapper.
    /// </summary>
    public RoomEquipmentExcelImportDialog(System.IntPtr oOwner, Project oProject) : base(oOwner, oProject, false)
    {
        lEnableMatchedFields = true;
        this.Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_ROOM_EQUIPMENT_FROM_EXCEL");
        global::Vo.ProjectLibrary.ExcelImportAttribute oAttribute = GetExcelImportAttribute(OCCURRENCE_ID);
        oAttribute.CheckBox.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
        oAttribute.TextField.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
        // These calls use whatever selections the fields hold at construction. HandleSheetWasRead
        // and ListBoxSelect run the handlers again later with the user's choices.
        SelectedImportOptionChanged(cSelectedImportOption);
        SelectedRoomOptionChanged(cSelectedRoomIDOption);
        SelectedArticleOptionChanged(cSelectedArticleIDOption);
        oOccurrenceService = new UpdateOccurrenceFromExcelService(new Domain.Services.OccurrencePermissionService(Infrastructure.ORM.DbItemMapperManager.GetInstance<Domain.Occurrence>()));
    }

    public override unsafe System.IntPtr GetHandle()
    {
        return (System.IntPtr)this.Handle();
    }

    /// <summary>
    /// Builds the columns in a fixed order: quantity id, three room keys, three article keys,
    /// quantity, existing quantity, priority, owner, comment, equipment list, category, then one
    /// column per occurrence classification type. Only the id, key, list and category columns are
    /// kept in fields, for ImportRow and SkipImportAttribute; the others are plain data columns
    /// applied through ImportData.
    /// </summary>
    public override Vulcan.__Array BuildImportAttributes(params Vulcan.__Usual[] ExParams)
    {
        Vulcan.__Array aAttribs = new Vulcan.__Array(new Vulcan.__Usual[0]);
        SimpleImportAttribute oAttribute;

        // Optional at first; SelectedImportOptionChanged makes it mandatory in both updating
        // modes.
        oAttribute = new SimpleImportAttribute(OCCURRENCE_ID, new Vulcan.__Symbol("OCCURRENCEID"), "IP", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oOccurrenceIdAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ROOM_FUNC_NO"), new Vulcan.__Symbol("ROOMFUNCTIONNUMBER"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oRoomFunctionNumberAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), new Vulcan.__Symbol("ARCITECTNUMBER"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oRoomActualNumberAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_USERROOMNO"), new Vulcan.__Symbol("USERROOMNUMBER"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oRoomUserNumberAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NO"), new Vulcan.__Symbol("ARTICLENUMBER"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oArticleNumberAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NAME"), new Vulcan.__Symbol("NAME"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oArticleNameAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_BIM_ID"), new Vulcan.__Symbol("_BIMID"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oArticleBIMIDAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_QUANTITY"), new Vulcan.__Symbol("QUANTITY"), "IP", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EXSITING_QUANTITY"), new Vulcan.__Symbol("EXISTINGQUANTITY"), "IP", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));

        // Priority
        Vulcan.__Array aArticlePrioritySymbols = RuntimeFunctions.AEvalA(
            RuntimeFunctions.AClone(oProject.ArticlePriorities),
            new PriorityBlock());
        // ArticlePriorities is cloned because AEvalA stores each block result back into the array
        // it walks, and the clone leaves the project's array untouched. PriorityBlock keeps the
        // second element of each entry, and the result becomes the column's list of values.
        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_PRIORITY"), new Vulcan.__Symbol("PRIORITY"), "S", oProject, aArticlePrioritySymbols);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));

        // Same pattern for owners, except OwnerBlock keeps the first element of each entry.
        Vulcan.__Array aArticleOwnerNames = RuntimeFunctions.AEvalA(
            RuntimeFunctions.AClone(oProject.ArticleOwner),
            new OwnerBlock());
        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_OWNER"), new Vulcan.__Symbol("OWNER"), "S", oProject, aArticleOwnerNames);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_COMMENT"), new Vulcan.__Symbol("COMMENT"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));

        // The only column mandatory from the start; SelectedEquipmentListOptionChanged clears the
        // flag when a fixed list is picked.
        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EQUIPMENT_LIST"), new Vulcan.__Symbol("EQUIPMENTLIST"), "C", oProject);
        oAttribute.IsMandatory = true;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oEquipmentListAttribute = oAttribute;

        oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EQUIPMENT_CATEGORY"), new Vulcan.__Symbol("EQUIPMENTLISTCATEGORY"), "C", oProject);
        oAttribute.IsMandatory = false;
        RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
        oEquipmentListCategoryAttribute = oAttribute;

        // Each classification type flagged for occurrences gets a column whose assign symbol
        // embeds the type id; for example, id 7 gives
        // OCCURRENCE_CLASSIFICATION_7_CLASSIFICATION_ENTRY_ID_CODE.
        var aClassifications = System.Linq.Enumerable.ToList(oProject.Cache.Items<global::Domain.ClassificationType>());
        for (int i = 0; i <= aClassifications.Count - 1; ++i)
        {
            global::Domain.ClassificationType oClassificationType = aClassifications[i];
            if (oClassificationType.IsOccurrenceClassification)
            {
                string sClassificationName = string.Format("{0}{1}{2}", "OCCURRENCE_CLASSIFICATION_", oClassificationType.Id, "_CLASSIFICATION_ENTRY_ID_CODE");
                oAttribute = new SimpleImportAttribute(oClassificationType.Name, (Vulcan.__Symbol)sClassificationName, "C", oProject);
                oAttribute.IsMandatory = false;
                RuntimeFunctions.AAdd(aAttribs, Vulcan.__Usual.op_Implicit(oAttribute));
            }
        }

        // These inherited fields are set each time the column list is built; ImportRow relies on
        // oFieldDataManager for the dynamic field save.
        oWindowCache = oProject.ArticleInstanceWindowCache;
        oFieldDataManager = new ArticleOccurrenceFieldDataManager(oProject);
        cDynDataName = Language.GetLang("LANG_OCCURRENCE_SPECIFICATION");
        return aAttribs;
    }

    public override string GetCaption()
    {
        return (string)this.Caption;
    }

    /// <summary>
    /// Recomputes the mandatory flags from the import option. The quantity id column is mandatory
    /// in update and import-and-update modes; the chosen room and article columns are mandatory
    /// only when the mode imports. The local lImport here is separate from the lImport field that
    /// ImportRow reads.
    /// </summary>
    private void SelectedImportOptionChanged(string cSelectedOption)
    {
        bool lImport = cSelectedOption == OPTION_IMPORT || cSelectedOption == OPTION_IMPORT_AND_UPDATE;
        SetMandatoryAttributeStatus(OCCURRENCE_ID, cSelectedOption == OPTION_UPDATE || cSelectedOption == OPTION_IMPORT_AND_UPDATE, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_ACTUAL_NUMBER, lImport && this.cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_FUNCTION_NUMBER, lImport && this.cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_USER_NUMBER, lImport && this.cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, lImport && this.cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, lImport && this.cSelectedArticleIDOption == OPTION_ARTICLE_NAME, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, lImport && this.cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER, true);
        // The equipment-list column is mandatory only when the list is read from the sheet.
        // SelectedEquipmentListOptionChanged sets it again from the dialog choice.
        SetMandatoryAttributeStatus(Language.GetLang("LANG_EQUIPMENT_LIST"), Library.Functions.StrEquals(this.cSelectedEquipmentListOption, string.Empty), true);
    }

    /// <summary>
    /// Takes the first argument as the integer dialog result, raises DialogClosingEvent with it,
    /// then lets the base class close the dialog.
    /// </summary>
    public override Vulcan.__Usual EndDialog(params Vulcan.__Usual[] uParams)
    {
        Vulcan.__Usual uParam = uParams != null && uParams.Length > 0 ? uParams[0] : default(Vulcan.__Usual);
        int nResult = (int)uParam;
        if (eDialogClosingEvent != null)
        {
            eDialogClosingEvent(this, nResult);
        }
        return base.EndDialog(uParam);
    }

    /// <summary>
    /// Update path for a row with a positive quantity id but no room. It collects every data column
    /// into an OccurrenceDataToImport as sheet column, attribute identifier and raw cell value. It
    /// then finds the occurrence through the service and lets UpdateOccurrenceFromExcelService
    /// apply the values. It always returns true; problems are logged against the row.
    /// </summary>
    private bool UpdateOccurrence(Vulcan.__Array aRowData, Vulcan.__Array aAttributes, int nOccurrenceId)
    {
        OccurrenceDataToImport oData = new OccurrenceDataToImport();

        uint len = RuntimeFunctions.ALen(aAttributes);
        for (uint i = 1; i <= len; ++i)
        {
            ImportAttribute oImportAttribute = (ImportAttribute)Vulcan.__Usual.ToObject(aAttributes.__GetElement((int)i - 1));
            if (this.SkipImportAttribute(oImportAttribute))
            {
                continue;
            }
            // The cell value is passed on as the raw object, without conversion here.
            object uValue = Vulcan.__Usual.ToObject(aRowData.__GetElement(oImportAttribute.DataColInRow - 1));
            if (oImportAttribute is DynamicImportAttribute)
            {
                DynamicImportAttribute oDynamicImportAttribute = (DynamicImportAttribute)oImportAttribute;
                // Dynamic columns are identified by AttributeStringId and simple ones by the name
                // of their assign symbol, such as QUANTITY or PRIORITY.
                oData.AddMapping(oImportAttribute.DataCol, oDynamicImportAttribute.AttributeStringId, uValue);
            }
            else
            {
                SimpleImportAttribute oSimpleImportAttribute = (SimpleImportAttribute)oImportAttribute;
                oData.AddMapping(oImportAttribute.DataCol, RuntimeFunctions.Symbol2String(oSimpleImportAttribute.AssignSymbol), uValue);
            }
        }

        // A row with no data columns does nothing and triggers no lookup.
        if (oData.Mappings.Count > 0)
        {
            Domain.Occurrence oOccurrence = this.FindOccurrence(nOccurrenceId, oData);
            if (RuntimeFunctions.Empty(Vulcan.__Usual.op_Implicit(oOccurrence)))
            {
                this.oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), RuntimeFunctions.AsString(nOccurrenceId)));
                return true;
            }
            OccurrenceServiceResult result = oOccurrenceService.UpdateOccurrence(oOccurrence, oData);
            if (!RuntimeFunctions.Empty(result.ErrorMessage))
            {
                // An error tied to a cell is prefixed with the column label and CellId; otherwise
                // the message is logged as it is.
                if (RuntimeFunctions.Empty(result.CellId))
                {
                    this.oLogger.LogErr(result.ErrorMessage);
                }
                else
                {
                    this.oLogger.LogErr(string.Format("{0} {1}: {2}", Language.GetLang("LANG_COL"), result.CellId, result.ErrorMessage));
                }
            }
            else if (result.OccurrenceChanged)
            {
                this.oLogger.CurrentRowAffected = true;
                ((ImportAndUpdateMsgLogger)this.oLogger).IncreaseUpdatedRows(1);
            }
        }
        return true;
    }

    /// <summary>
    /// Lets the base class handle the event first, then finds which of the four combos fired by
    /// comparing control references. It stores that combo's CurrentItem text in the matching
    /// selection field and reapplies that setting's mandatory flags.
    /// </summary>
    public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] UsualArray)
    {
        Vulcan.__Usual uControlEvent = UsualArray != null && UsualArray.Length > 0 ? UsualArray[0] : default(Vulcan.__Usual);
        base.ListBoxSelect(uControlEvent);
        Vulcan.VO.ControlEvent oControlEvent = (Vulcan.VO.ControlEvent)Vulcan.__Usual.ToObject(uControlEvent);
        if ((object)oControlEvent.Control == (object)oArticleOptions.Control)
        {
            this.cSelectedArticleIDOption = (string)((Vulcan.VO.ComboBox)oArticleOptions.Control).CurrentItem;
            this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
        }
        else if ((object)oControlEvent.Control == (object)oEquipmentListOptions.Control)
        {
            this.cSelectedEquipmentListOption = (string)((Vulcan.VO.ComboBox)oEquipmentListOptions.Control).CurrentItem;
            this.SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);
        }
        else if ((object)oControlEvent.Control == (object)oImportOptions.Control)
        {
            this.cSelectedImportOption = (string)((Vulcan.VO.ComboBox)oImportOptions.Control).CurrentItem;
            this.SelectedImportOptionChanged(this.cSelectedImportOption);
        }
        else if ((object)oControlEvent.Control == (object)oRoomOptions.Control)
        {
            this.cSelectedRoomIDOption = (string)((Vulcan.VO.ComboBox)oRoomOptions.Control).CurrentItem;
            this.SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
        }
        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Publishes RoomCoreChanged whether or not the import was committed.
    /// </summary>
    public override void NotifyImportDone(bool lCommitted)
    {
        Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<RoomCoreChanged>(new RoomCoreChanged());
    }

    /// <summary>
    /// ImportRow and UpdateOccurrence cast oLogger to ImportAndUpdateMsgLogger to count imported
    /// and updated rows, so the logger created here must stay of that type.
    /// </summary>
    protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new ImportAndUpdateMsgLogger(Language.GetLang("LANG_EQUIPMENT_WAS_IMPORTED_OR_UPDATED"));
    }

    /// <summary>
    /// Reapplies all four handlers after a sheet is read. The import option runs last and
    /// recomputes the mandatory flags from the stored selections, so its result is what stands.
    /// </summary>
    protected override void HandleSheetWasRead()
    {
        this.SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
        this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
        this.SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);
        this.SelectedImportOptionChanged(this.cSelectedImportOption);
    }

    /// <summary>
    /// Left empty; the columns are defined in BuildImportAttributes.
    /// </summary>
    protected override void InitializeAttributes(params Vulcan.__Usual[] aParams)
    {
    }

    /// <summary>
    /// Runs base validation, then fixes this run's settings from the combo controls themselves and
    /// prepares the lookups ImportRow needs. If the room or article option text is not one of the
    /// known texts, it logs an error and returns false early; otherwise it returns the base result.
    /// </summary>
    public override bool _ValidateImportAttributes(Vulcan.__Array aAttribs)
    {
        bool lValidated = base._ValidateImportAttributes(aAttribs);

        // The two booleans let ImportRow test importing and updating independently;
        // import-and-update sets both.
        string sSelectedImportOption = (string)((Vulcan.VO.ListBox)((Vulcan.VO.ComboBox)oImportOptions.Control)).CurrentItem;
        if (sSelectedImportOption == this.OPTION_IMPORT)
        {
            this.lImport = true;
            this.lUpdate = false;
        }
        else if (sSelectedImportOption == this.OPTION_IMPORT_AND_UPDATE)
        {
            this.lImport = true;
            this.lUpdate = true;
        }
        else if (sSelectedImportOption == this.OPTION_UPDATE)
        {
            this.lImport = false;
            this.lUpdate = true;
        }

        string sSelectedRoomIDOption = (string)((Vulcan.VO.ListBox)((Vulcan.VO.ComboBox)oRoomOptions.Control)).CurrentItem;
        bool lRoomIdOptionValid = sSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER
            || sSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER
            || sSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER;
        if (lRoomIdOptionValid)
        {
            this.cSelectedRoomIDOption = sSelectedRoomIDOption;
        }
        else
        {
            this.oLogger.LogErr("Invalid room identification option selected: '" + sSelectedRoomIDOption + "'");
            return false;
        }

        string sSelectedArticleIDOption = (string)((Vulcan.VO.ListBox)((Vulcan.VO.ComboBox)oArticleOptions.Control)).CurrentItem;
        bool lArticleIdOptionValid = sSelectedArticleIDOption == OPTION_ARTICLE_NUMBER
            || sSelectedArticleIDOption == OPTION_ARTICLE_NAME
            || sSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID;
        if (lArticleIdOptionValid)
        {
            this.cSelectedArticleIDOption = sSelectedArticleIDOption;
        }
        else
        {
            this.oLogger.LogErr("Invalid article identification option selected: '" + sSelectedArticleIDOption + "'");
            return false;
        }

        // Order matters: the room and article maps are keyed by the options stored just above, so
        // loading them earlier would use the previous options.
        this.LoadRoomMaps();
        this.LoadArticleMaps();
        this.LoadEquipmentListCategoryNameToIdMap();

        // Fresh caches for each run, so occurrences and handled ids from a previous run are not
        // reused.
        this.oAllRoomOccurrences = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<RoomArticleOccurrence>>();
        this.oAllOccurrences = new System.Collections.Generic.Dictionary<int, Domain.Occurrence>();
        this.oHandledOccurrences = new System.Collections.Generic.Dictionary<int, int>();
        this.lOccurrenceIdIncluded = false;
        // The quantity id column is read only if its checkbox exists and is ticked; otherwise
        // ImportRow uses id 0 for every row.
        GUIElementLogical oOccurrenceIdCheckBox = GetImportAttributeCheckBox(OCCURRENCE_ID);
        if (!RuntimeFunctions.Empty(oOccurrenceIdCheckBox))
        {
            this.lOccurrenceIdIncluded = (bool)oOccurrenceIdCheckBox.Value;
        }

        return lValidated;
    }

    /// <summary>
    /// Returns true as soon as one non-skipped attribute is not a DynamicImportAttribute. Returns
    /// false when, after the identification columns are skipped, only dynamic attributes or none
    /// remain.
    /// </summary>
    private bool ContainsRegularAttribute(Vulcan.__Array aAttributes)
    {
        uint len = RuntimeFunctions.ALen(aAttributes);
        for (uint i = 1; i <= len; ++i)
        {
            ImportAttribute oImportAttribute = (ImportAttribute)Vulcan.__Usual.ToObject(aAttributes.__GetElement((int)i - 1));
            if (this.SkipImportAttribute(oImportAttribute))
            {
                continue;
            }
            if (!(oImportAttribute is DynamicImportAttribute))
            {
                return true;
            }
        }
        return false;
    }

    // The room's occurrence with the given quantity id, null when the room holds none; the room's occurrences (sub
    // articles included) are read once per run into oAllRoomOccurrences, as the standard room importer caches a template's.
    private RoomArticleOccurrence FindRoomOccurrence(Room oRoom, int nOccurrenceId)
    {
        System.Collections.Generic.List<RoomArticleOccurrence> oRoomOccurrences;
        if (!this.oAllRoomOccurrences.TryGetValue(oRoom.ID, out oRoomOccurrences))
        {
            oRoomOccurrences = new System.Collections.Generic.List<RoomArticleOccurrence>();
            Vulcan.__Array aOccurrences = oRoom.Occurrences;
            for (int i = 1; i <= (int)RuntimeFunctions.ALen(aOccurrences); i++)
            {
                // Entries that are not RoomArticleOccurrence are left out of the cached list.
                if (Vulcan.__Usual.ToObject(aOccurrences.__GetElement(i - 1)) is RoomArticleOccurrence oOccurrence)
                    oRoomOccurrences.Add(oOccurrence);
            }
            this.oAllRoomOccurrences.Add(oRoom.ID, oRoomOccurrences);
        }
        foreach (RoomArticleOccurrence oOccurrence in oRoomOccurrences)
        {
            if (oOccurrence.ID == nOccurrenceId)
                return oOccurrence;
        }
        return null;
    }

    /// <summary>
    /// Returns the cached occurrence for the id when there is one. Otherwise it asks the service
    /// for occurrences matching the id and row data, caches each result by its ID, and looks the id
    /// up again. It returns null when none of the results has that id.
    /// </summary>
    private Domain.Occurrence FindOccurrence(int nOccurrenceId, OccurrenceDataToImport oData)
    {
        Domain.Occurrence oOccurrence;
        if (oAllOccurrences.ContainsKey(nOccurrenceId))
        {
            oOccurrence = (Domain.Occurrence)oAllOccurrences[nOccurrenceId];
        }
        else
        {
            foreach (object uOccurrence in (System.Collections.IEnumerable)oOccurrenceService.GetOccurrences(nOccurrenceId, oData))
            {
                oAllOccurrences.Add((int)RuntimeFunctions.IVarGet(uOccurrence, "ID"), (Domain.Occurrence)uOccurrence);
            }
            if (!oAllOccurrences.ContainsKey(nOccurrenceId))
            {
                return null;
            }
            oOccurrence = (Domain.Occurrence)oAllOccurrences[nOccurrenceId];
        }
        return oOccurrence;
    }

    /// <summary>
    /// Reads the project's rooms that are not deleted and indexes them by the chosen room key,
    /// using the same duplicate rule as LoadArticleMaps. Here lName selects the room function
    /// number. If the query fails, both maps stay empty and every row with a room key reports the
    /// room as not found.
    /// </summary>
    private void LoadRoomMaps()
    {
        oAllRooms = new System.Collections.Generic.Dictionary<string, Room>();
        oDuplicateRooms = new System.Collections.Generic.Dictionary<string, Room>();
        bool lActual = this.cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER;
        bool lName = this.cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER;
        bool lUser = this.cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER;

        string cSQL =
            "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  "
            + "r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, "
            + "room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
            + "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
            + "FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE f.project_id=? AND deleted IS FALSE ORDER BY room_func_no";

        // oProject.Number fills the single ? parameter, which limits the rooms to this project.
        Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(
            oProject.Connection,
            cSQL,
            new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number }),
            false);
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        while (!oQuery.EOF)
        {
            Room oRoom = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
            // Each room is loaded from the current query row before its key is read.
            oRoom.Load(oQuery);
            string sKey;
            if (lActual)
            {
                sKey = oRoom.ArcitectNumber;
            }
            else if (lName)
            {
                sKey = oRoom.RoomFunctionNumber;
            }
            else if (lUser)
            {
                sKey = oRoom.UserRoomNumber;
            }
            else
            {
                sKey = string.Empty;
            }

            if (oAllRooms.ContainsKey(sKey))
            {
                if (!oDuplicateRooms.ContainsKey(sKey))
                {
                    oDuplicateRooms.Add(sKey, oRoom);
                }
            }
            else
            {
                oAllRooms.Add(sKey, oRoom);
            }
            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    /// <summary>
    /// Reads all categories, ordered by position, into the name-to-id map. If the query fails, the
    /// map stays empty and any non-blank category cell is refused.
    /// </summary>
    private void LoadEquipmentListCategoryNameToIdMap()
    {
        oEquipmentListCategoryNameToIdMap = new System.Collections.Generic.Dictionary<string, int>();
        string cSQL = "SELECT id, name FROM equipment_list_category ORDER BY position";
        Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(
            oProject.Connection,
            cSQL,
            new Vulcan.__Array(new Vulcan.__Usual[0]),
            false);
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }
        while (!oQuery.EOF)
        {
            int nId = (int)oQuery.FieldGetByName("id");
            string cName = (string)oQuery.FieldGetByName("name");
            // Normalizing here and in ImportRow makes " Fixed" and "FIXED " the same key.
            cName = cName.Trim().ToUpper();
            oEquipmentListCategoryNameToIdMap.Add(cName, nId);
            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    /// <summary>
    /// Marks only the selected article column mandatory, and only when the stored import option
    /// imports. It reads the cSelectedImportOption field, so it reflects the mode chosen earlier.
    /// </summary>
    private void SelectedArticleOptionChanged(string cSelectedOption)
    {
        bool lImport = (this.cSelectedImportOption == OPTION_IMPORT) || (this.cSelectedImportOption == OPTION_IMPORT_AND_UPDATE);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, lImport && cSelectedOption == OPTION_ARTICLE_BIM_ID, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, lImport && cSelectedOption == OPTION_ARTICLE_NAME, true);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, lImport && cSelectedOption == OPTION_ARTICLE_NUMBER, true);
    }

    /// <summary>
    /// An empty selection, meaning the list is read from the sheet, enables the equipment-list
    /// column and makes it mandatory. A named list clears the mandatory flag and disables the
    /// checkbox and text field, so the column cannot be matched.
    /// </summary>
    private void SelectedEquipmentListOptionChanged(string cSelectedOption)
    {
        string cAttributeName = oEquipmentListAttribute.Name;
        global::Vo.ProjectLibrary.ExcelImportAttribute excelAttr = GetExcelImportAttribute(cAttributeName);
        if (Library.Functions.StrEquals(cSelectedOption, string.Empty))
        {
            excelAttr.CheckBox.Enable();
            excelAttr.TextField.Enable();
            SetMandatoryAttributeStatus(cAttributeName, true, true);
        }
        else
        {
            SetMandatoryAttributeStatus(cAttributeName, false, true);
            excelAttr.CheckBox.Disable();
            excelAttr.TextField.Disable();
        }
    }

    /// <summary>
    /// Applies the same rule as SelectedArticleOptionChanged to the three room columns.
    /// </summary>
    private void SelectedRoomOptionChanged(string cSelectedOption)
    {
        bool lImport = (this.cSelectedImportOption == OPTION_IMPORT) || (this.cSelectedImportOption == OPTION_IMPORT_AND_UPDATE);
        SetMandatoryAttributeStatus(OPTION_ROOM_ACTUAL_NUMBER, lImport && cSelectedOption == OPTION_ROOM_ACTUAL_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_FUNCTION_NUMBER, lImport && cSelectedOption == OPTION_ROOM_FUNCTION_NUMBER, true);
        SetMandatoryAttributeStatus(OPTION_ROOM_USER_NUMBER, lImport && cSelectedOption == OPTION_ROOM_USER_NUMBER, true);
    }

    /// <summary>
    /// True for the nine columns ImportRow handles itself: three article keys, three room keys, the
    /// equipment list, the quantity id and the category. These never pass through ImportData or
    /// into UpdateOccurrence's mappings.
    /// </summary>
    private bool SkipImportAttribute(ImportAttribute oAttribute)
    {
        if (oAttribute == oArticleNumberAttribute || oAttribute == oArticleNameAttribute || oAttribute == oArticleBIMIDAttribute)
        {
            return true;
        }
        else if (oAttribute == oRoomActualNumberAttribute || oAttribute == oRoomFunctionNumberAttribute || oAttribute == oRoomUserNumberAttribute)
        {
            return true;
        }
        else if (oAttribute == oEquipmentListAttribute || oAttribute == oOccurrenceIdAttribute || oAttribute == oEquipmentListCategoryAttribute)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Codeblock used with AEvalA in BuildImportAttributes; it maps each priority entry array to its
/// second element, at zero-based index 1.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
sealed class PriorityBlock : Vulcan.Codeblock
{
    private Vulcan.__Usual GetPrioritySymbol(Vulcan.__Usual x)
    {
        return ((Vulcan.__Array)x).__GetElement(1);
    }
    public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
    {
        return this.GetPrioritySymbol(Vulcan.Codeblock._BlockArg(aArgs, 0));
    }
    [System.Diagnostics.DebuggerNonUserCode]
    internal PriorityBlock() : base(1)
    {
    }
}

/// <summary>
/// Codeblock for the owner list; it maps each entry array to its first element.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
sealed class OwnerBlock : Vulcan.Codeblock
{
    private Vulcan.__Usual GetOwnerName(Vulcan.__Usual x)
    {
        return ((Vulcan.__Array)x).__GetElement(0);
    }
    public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
    {
        return this.GetOwnerName(Vulcan.Codeblock._BlockArg(aArgs, 0));
    }
    [System.Diagnostics.DebuggerNonUserCode]
    internal OwnerBlock() : base(1)
    {
    }
}

/// <summary>
/// Codeblock for AScan in ImportRow; it yields true when the element is an instance of the class
/// named DynamicImportAttribute.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
sealed class DynamicAttributeBlock : Vulcan.Codeblock
{
    private Vulcan.__Usual IsDynamicImportAttribute(Vulcan.__Usual o)
    {
        return RuntimeFunctions.IsInstanceOf(Vulcan.__Usual.ToObject(o), "DynamicImportAttribute");
    }
    public override Vulcan.__Usual Eval(params Vulcan.__Usual[] aArgs)
    {
        return this.IsDynamicImportAttribute(Vulcan.Codeblock._BlockArg(aArgs, 0));
    }
    [System.Diagnostics.DebuggerNonUserCode]
    internal DynamicAttributeBlock() : base(1)
    {
    }
}
