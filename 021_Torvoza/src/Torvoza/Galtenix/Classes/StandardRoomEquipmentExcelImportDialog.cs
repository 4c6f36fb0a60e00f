/*
 * Imports or updates the article occurrences of standard rooms from the rows of an Excel sheet, on
 * top of the ExcelUpdaterDialog base. AddExtraSettings adds four combo boxes: import mode, room
 * key, article key and equipment list. ListBoxSelect and HandleSheetWasRead copy the combo choices
 * into string fields and switch which sheet columns are mandatory. _ValidateImportAttributes turns
 * the choices into the lImport, lUpdate and lUseRoomNameAsKey flags, and loads rooms, articles and
 * categories from the database into keyed maps that ImportRow reads for every row. ImportRow
 * resolves a row's room, article, equipment list and category, finds or creates the matching
 * occurrence, copies the remaining columns into it, saves it and counts it as imported or updated.
 */
using System;
using System.Collections.Generic;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Languages;
using static VulcanRTFuncs.Functions;
using static Library.ExcelValueExtensions;
using Desktop.Common.Dialogs.Legacy;
using Domain;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    public partial class StandardRoomEquipmentExcelImportDialog : ExcelUpdaterDialog, IVulcanDialog
    {
        #region Dialog options

        /// <summary>
        /// Combo box that chooses which article column identifies the article; ListBoxSelect copies
        /// its current item into cSelectedArticleIDOption.
        /// </summary>
        GUIElementComboBox oArticleOptions;

        /// <summary>
        /// Combo box of equipment list names, led by an empty entry that means the list is read per
        /// row from the sheet.
        /// </summary>
        GUIElementComboBox oEquipmentListOptions;

        /// <summary>
        /// Combo box for the import mode; _ValidateImportAttributes reads it directly to set
        /// lImport and lUpdate.
        /// </summary>
        GUIElementComboBox oImportOptions;

        /// <summary>
        /// Combo box that chooses whether rooms are matched by code or by name.
        /// </summary>
        GUIElementComboBox oRoomOptions;

        #endregion

        #region Import attributes

        /// <summary>
        /// Column holding the room code; it is used as the room key unless room name is chosen, and
        /// it is never copied into the occurrence.
        /// </summary>
        SimpleImportAttribute oRoomCodeAttribute;

        /// <summary>
        /// Column holding the room name; it is the room key when lUseRoomNameAsKey is set.
        /// </summary>
        SimpleImportAttribute oRoomNameAttribute;

        /// <summary>
        /// The three article key columns below are read only for the lookup, and
        /// SkipImportAttribute keeps them out of the attribute copy.
        /// </summary>
        SimpleImportAttribute oArticleBIMIDAttribute;

        SimpleImportAttribute oArticleNameAttribute;

        SimpleImportAttribute oArticleNumberAttribute;

        /// <summary>
        /// Quantity column; the generic attribute loop in ImportRow copies it into the occurrence.
        /// </summary>
        SimpleImportAttribute oArticleQuantityAttribute;

        /// <summary>
        /// Priority column, restricted to the project's article priorities and copied by the
        /// generic loop.
        /// </summary>
        SimpleImportAttribute oOccurrencePriorityAttribute;

        /// <summary>
        /// Column naming the equipment list; it is read only when no list is picked in
        /// oEquipmentListOptions.
        /// </summary>
        SimpleImportAttribute oEquipmentListAttribute;

        /// <summary>
        /// Column holding the occurrence ID; it is read only when its checkbox is ticked
        /// (lQuantityIdIncluded), and a positive value pins the update to one occurrence.
        /// </summary>
        SimpleImportAttribute oQuantityIdAttribute;

        /// <summary>
        /// Column holding the category name; it is resolved through
        /// oEquipmentListCategoryNameToIdMap instead of being copied directly.
        /// </summary>
        SimpleImportAttribute oEquipmentListCategoryAttribute;

        #endregion

        #region Helpers and cached data

        /// <summary>
        /// Articles keyed by the chosen article identifier; the first article loaded with a given
        /// key is the one kept.
        /// </summary>
        Dictionary<string, Article> oAllArticles;

        /// <summary>
        /// Keys met more than once, each holding the second article with that key; a row whose key
        /// is here is refused instead of picking one of the matches.
        /// </summary>
        Dictionary<string, Article> oDuplicateArticles;

        /// <summary>
        /// Standard rooms keyed by code or name, filled in the same first-wins way as oAllArticles.
        /// </summary>
        Dictionary<string, StandardRoom> oAllRooms;

        /// <summary>
        /// Room keys met more than once; rows naming such a key are refused.
        /// </summary>
        Dictionary<string, StandardRoom> oDuplicateRooms;

        /// <summary>
        /// Per-run cache of each room template's occurrences, keyed by room ID; FindOccurrence
        /// fills it on the first lookup of a room.
        /// </summary>
        Dictionary<int, List<StandardRoomArticleOccurrence>> oRoomTemplateOccurrences;

        /// <summary>
        /// Set together with lUpdate from the import mode combo: import only, update only, or both.
        /// </summary>
        bool lImport;

        bool lUpdate;

        /// <summary>
        /// True when rooms are keyed by name; it decides how LoadRoomMaps builds its keys and which
        /// label ImportRow puts in its messages.
        /// </summary>
        bool lUseRoomNameAsKey;

        /// <summary>
        /// Room, article and quantity id keys already handled in this run, so one occurrence id
        /// can't be written twice from the same sheet.
        /// </summary>
        Dictionary<string, string> oHandledOccurrences;

        /// <summary>
        /// Mirrors the quantity id checkbox at validation time; when it is false, every row is
        /// treated as having id 0.
        /// </summary>
        bool lQuantityIdIncluded;

        /// <summary>
        /// Category IDs keyed by trimmed upper-case name, so sheet lookups ignore case and
        /// surrounding spaces.
        /// </summary>
        Dictionary<string, int> oEquipmentListCategoryNameToIdMap;

        /// <summary>
        /// Handler invoked with the dialog result from EndDialog.
        /// </summary>
        EventHandler<int> eDialogClosingEvent;

        #endregion

        #region Options

        /// <summary>
        /// The option strings are localized and also serve as combo values, so each selection is
        /// compared against these fields and never against fixed text.
        /// </summary>
        string OPTION_IMPORT = Language.GetLang("LANG_IMPORT_NEW");

        string OPTION_IMPORT_AND_UPDATE = Language.GetLang("LANG_IMPORT_NEW_AND_UPDATE_EXISTING");

        string OPTION_UPDATE = Language.GetLang("LANG_UPDATE_EXISTING");

        /// <summary>
        /// Room and article option texts match the captions of the key columns built in
        /// BuildImportAttributes, which lets the option handlers address those columns by the
        /// option text.
        /// </summary>
        string OPTION_ROOM_CODE = Language.GetLang("LANG_CODE");

        string OPTION_ROOM_NAME = Language.GetLang("LANG_ROOMNAME");

        string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");

        string OPTION_ARTICLE_NAME = Language.GetLang("LANG_ARTICLE_NAME");

        string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");

        /// <summary>
        /// Caption of the quantity id column, and also the key used to find its checkbox and
        /// tooltip controls.
        /// </summary>
        string OCCURRENCE_ID = Language.GetLang("LANG_OCCURRENCE_ID");

        /// <summary>
        /// The four selection strings start empty and are kept in step with the combos by
        /// AddExtraSettings, ListBoxSelect and _ValidateImportAttributes.
        /// </summary>
        string cSelectedArticleIDOption = "";

        /// <summary>
        /// Empty means no fixed list is chosen, so ImportRow reads the list name from each row.
        /// </summary>
        string cSelectedEquipmentListOption = "";

        string cSelectedImportOption = "";

        string cSelectedRoomIDOption = "";

        #endregion

        public StandardRoomEquipmentExcelImportDialog(IntPtr oOwner, Project oProject) : base(oOwner, oProject, true)
        {
            // Turns on the base dialog's matched-fields handling.
            lEnableMatchedFields = true;
            Caption = Language.GetLang("LANG_IMPORT_OR_UPDATE_STANDARD_ROOM_EQUIPMENT_FROM_EXCEL");

            // example on how to decorate a import attribute for a more helper friendly dialog!

            var oQuantityId = GetExcelImportAttribute(OCCURRENCE_ID);

            // The checkbox and the text field of the quantity id column get the same localized
            // tooltip.
            oQuantityId.CheckBox.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");
            oQuantityId.TextField.ToolTip = Language.GetLang("LANG_MUST_PROVIDE_QUANTITY_ID_TO_UPDATE");

            // examle end

            SelectedImportOptionChanged(cSelectedImportOption);

            // Applies the current room and article selections to the mandatory state of their key
            // columns; HandleSheetWasRead repeats this once a sheet has been read.
            SelectedRoomOptionChanged(cSelectedRoomIDOption);

            SelectedArticleOptionChanged(cSelectedArticleIDOption);
        }

        /// <summary>
        /// Adds the dialog's four option combos to the settings drawer, with defaults of
        /// import-and-update, room code, article number and a sheet-provided equipment list.
        /// </summary>
        public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
        {
            // The defaults go into the selection fields before the combos are built, so the fields
            // and the shown defaults agree.
            cSelectedImportOption = OPTION_IMPORT_AND_UPDATE;

            cSelectedRoomIDOption = OPTION_ROOM_CODE;

            cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;

            // Import options
            var aOptions = new __Array();

            // Each entry is an array holding the same string twice, as shown text and as value;
            // ListBoxSelect reads CurrentItem back as that string.
            aOptions.AAdd(new __Array(new __Usual[] { OPTION_IMPORT_AND_UPDATE, OPTION_IMPORT_AND_UPDATE }));

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_IMPORT, OPTION_IMPORT }));

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_UPDATE, OPTION_UPDATE }));

            oImportOptions = new GUIElementComboBox(aOptions, 4, new Dimension(210, 20), "", false);

            oImportOptions.DefaultVal = cSelectedImportOption;

            oDrawer.Add(Language.GetLang("LANG_IMPORT_OPTIONS"), oImportOptions);

            // Room identification options
            aOptions = new __Array();

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_ROOM_CODE, OPTION_ROOM_CODE }));

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_ROOM_NAME, OPTION_ROOM_NAME }));

            oRoomOptions = new GUIElementComboBox(aOptions, 4, new Dimension(210, 20), "", false);

            oRoomOptions.DefaultVal = cSelectedRoomIDOption;

            oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oRoomOptions);

            // Article identification options
            aOptions = new __Array();

            // Article number is listed first and is the default, matching the value set in
            // cSelectedArticleIDOption above.
            aOptions.AAdd(new __Array(new __Usual[] { OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER }));

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME }));

            aOptions.AAdd(new __Array(new __Usual[] { OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID }));

            oArticleOptions = new GUIElementComboBox(aOptions, 4, new Dimension(210, 20), "", false);

            oArticleOptions.DefaultVal = cSelectedArticleIDOption;

            oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), oArticleOptions);

            // Equipment list options - an empty entry means the list is read from the sheet
            aOptions = new __Array(new __Usual[] { string.Empty });

            // After the leading empty entry, one entry follows for each equipment list type in the
            // project; ImportRow turns the chosen name back into a type with
            // EquipmentListTypeByName.
            foreach (var oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
            {
                aOptions.AAdd(oEquipmentListType.Name);
            }

            oEquipmentListOptions = new GUIElementComboBox(aOptions, 4, new Dimension(210, 20), "", false);

            // Starting on the empty entry means the list name comes from the sheet column by
            // default.
            oEquipmentListOptions.DefaultVal = string.Empty;

            oDrawer.Add(Language.GetLang("LANG_EQUIPMENT_LIST"), oEquipmentListOptions);
        }

        // event to send to manipulate from the owner object
        public override EventHandler<int> DialogClosingEvent 
        { 
            // Lets the owner hook into dialog closing; EndDialog invokes it with the result code.
            get => eDialogClosingEvent;
            set => eDialogClosingEvent = value; 
        }



        /// <summary>
        /// Reads every article once and indexes it by number, name or BIM ID according to
        /// cSelectedArticleIDOption, so each row needs only dictionary lookups. For example,
        /// articles numbered A1, A2 and A1 in that order leave A1 and A2 in oAllArticles and the
        /// second A1 in oDuplicateArticles, and any row naming A1 is refused.
        /// </summary>
        private void LoadArticleMaps(params __Usual[] _)
        {
            oAllArticles = new Dictionary<string, Article>();

            oDuplicateArticles = new Dictionary<string, Article>();

            var lIdIsNumberCode = false;

            var lIdIsName = false;

            var lIdIsBimId = false;

            string cId = "";

            if (cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
            {
                lIdIsNumberCode = true;
            }
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
            {
                lIdIsName = true;
            }
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
            {
                lIdIsBimId = true;
            }

            // The query returns each article with its group name and description, its tender level
            // name, a has-documents flag and an image count, and feeds the row to the Article
            // constructor. Ordering by article_func_no fixes which of several articles sharing a
            // key ends up in oAllArticles.
            var oQuery = new SQLQuery(this.oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                " ORDER BY article_func_no");

            // After a failed query both maps stay empty, so every row later logs that its article
            // could not be found.
            if (!oQuery.Success)
            {
                oQuery.Close();

                return;
            }

            while (!(oQuery.EOF))
            {
                var oArticle = new Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);

                if (lIdIsNumberCode)
                {
                    cId = oArticle.ArticleNumber;
                }
                else if (lIdIsName)
                {
                    cId = oArticle.Name;
                }
                else if (lIdIsBimId)
                {
                    cId = oArticle.BimID;
                }


                // A key seen before is kept out of oAllArticles; only the first repeat is
                // recorded, so a third article with the same key changes nothing.
                if (oAllArticles.ContainsKey(cId))
                {
                    if (!oDuplicateArticles.ContainsKey(cId))
                    {
                        oDuplicateArticles.Add(cId, oArticle);
                    }
                }
                else
                {
                    oAllArticles.Add(cId, oArticle);
                }
                // Advances to the next result row; without it the loop would never reach EOF.
                oQuery.Skip(1);
            }

            oQuery.Close();
        }

        /// <summary>
        /// Handles one sheet row. After logging a row-level problem it returns true, and that row
        /// is left unchanged; it returns false only for an unknown room or article option or when a
        /// column fails to import. The steps are: quantity id, room, article, duplicate-id check,
        /// equipment list, category, occurrence lookup or creation, column copy, save, and
        /// counters.
        /// </summary>
        public override bool ImportRow(__Array aRowData, __Array aAttributes)
        {
            var oRoomTemplate = default(StandardRoom);

            var oArticle = default(Article);

            var nOccurrenceId = 0;

            var cRoomID = "";

            var cArticleID = "";

            var cRoomOccurrenceIdentifier = "";

            // Reset for each row, so the updated-rows count below reacts only to changes flagged
            // for this row.
            this.oLogger.CurrentRowAffected = false;

            if (lQuantityIdIncluded)
            {
                // DataColInRow is 1-based while the row array is read 0-based, so a column mapped
                // to position 3 is read at index 2.
                nOccurrenceId = aRowData.__ArrayElement(this.oQuantityIdAttribute.DataColInRow - 1).FromExcelToInt();

                // A negative id is logged and the row skipped; id 0 means no id was given and the
                // lookup falls back to room and article.
                if (nOccurrenceId < 0)
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_QUANTITY_ID_IS_INVALID"), nOccurrenceId));

                    return true;
                }
            }
            else
            {
                nOccurrenceId = 0;
            }

            // The room key is read from the column matching the room option; any other option
            // value aborts with false.
            if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
            {
                cRoomID = aRowData.__ArrayElement(this.oRoomCodeAttribute.DataColInRow - 1).FromExcelToString();
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
            {
                cRoomID = aRowData.__ArrayElement(this.oRoomNameAttribute.DataColInRow - 1).FromExcelToString();
            }
            else
            {
                oLogger.LogErr("Invalid room id option type provided: '" + cSelectedRoomIDOption + "'");

                return false;
            }

            if (string.IsNullOrWhiteSpace(cRoomID)) // The room is optional to keep reusability - however it shold prbably always exists as stated in the template itself
            {
                // A blank room cell returns true with no log entry, so the row counts as neither
                // imported nor updated.
                return true;
            }

            // Both branches run the same duplicate and existence checks against maps keyed in
            // LoadRoomMaps under this flag; they differ only in the field label used in the
            // messages.
            if (lUseRoomNameAsKey)
            {
                if (oDuplicateRooms.ContainsKey(cRoomID))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"),
                        Language.GetLang("LANG_ROOMNAME"),
                        cRoomID));

                    return true;
                }

                if (oAllRooms.ContainsKey(cRoomID))
                {
                    oRoomTemplate = oAllRooms[cRoomID];
                }
                else
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"),
                        Language.GetLang("LANG_ROOMNAME"),
                        cRoomID));

                    return true;
                }
            }
            else
            {
                if (oDuplicateRooms.ContainsKey(cRoomID))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"),
                        Language.GetLang("LANG_CODE"),
                        cRoomID));

                    return true;
                }

                if (oAllRooms.ContainsKey(cRoomID))
                {
                    oRoomTemplate = oAllRooms[cRoomID];
                }
                else
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"),
                        Language.GetLang("LANG_CODE"),
                        cRoomID));

                    return true;
                }

            }

            // For article numbers the lookup is done here with the localized column label in the
            // messages; name and BIM ID keys only read their column and are looked up by the
            // shared checks below.
            if (cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
            {
                cArticleID = aRowData.__ArrayElement(this.oArticleNumberAttribute.DataColInRow - 1).FromExcelToString();

                if (oDuplicateArticles.ContainsKey(cArticleID))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"),
                        Language.GetLang("LANG_ARTICLE_NO"),
                        cArticleID));

                    return true;
                }


                if (oAllArticles.ContainsKey(cArticleID))
                {
                    oArticle = oAllArticles[cArticleID];
                }
                else
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"),
                        Language.GetLang("LANG_ARTICLE_NO"),
                        cArticleID));

                    return true;
                }
            }
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
            {
                cArticleID = aRowData.__ArrayElement(this.oArticleNameAttribute.DataColInRow - 1).FromExcelToString();
            }
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
            {
                cArticleID = aRowData.__ArrayElement(this.oArticleBIMIDAttribute.DataColInRow - 1).FromExcelToString();
            }
            else
            {
                oLogger.LogErr("Invalid article id option type provided: '" + cSelectedArticleIDOption + "'");

                return false;
            }

            // Shared lookup for every article option; its messages use the selected option text as
            // the field label.
            if (oDuplicateArticles.ContainsKey(cArticleID))
            {
                oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"),
                    cSelectedArticleIDOption,
                    cArticleID));

                return true;
            }

            if (oAllArticles.ContainsKey(cArticleID))
            {
                oArticle = oAllArticles[cArticleID];
            }
            else
            {
                oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"),
                    cSelectedArticleIDOption,
                    cArticleID));

                return true;
            }

            // Only rows with a positive quantity id are tracked. For example, room 101, article A1
            // and id 7 give the key "101 A1 7", and a second row with that key is refused, while
            // rows without an id may repeat.
            if (lQuantityIdIncluded && nOccurrenceId > 0)
            {
                cRoomOccurrenceIdentifier = cRoomID + " " + cArticleID + " " + nOccurrenceId.AsString();

                if (oHandledOccurrences.ContainsKey(cRoomOccurrenceIdentifier))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_ROOM_TEMPLATE_OCCURRENCE_WITH_QUANTITY_ID_LISTED_MORE_THAN_ONCE"),
                        cArticleID,
                        cRoomID,
                        nOccurrenceId.AsString()));
                    return true;
                }

                oHandledOccurrences.Add(cRoomOccurrenceIdentifier, cRoomOccurrenceIdentifier);
            }

            var oEquipmentListType = default(EquipmentListType);

            // With the empty selection each row names its own list, and an unknown name skips the
            // row. With a list picked in the combo, every row goes to that list and the column is
            // not read.
            if (string.IsNullOrWhiteSpace(cSelectedEquipmentListOption))
            {
                var cEquipmentListName = aRowData.__ArrayElement(this.oEquipmentListAttribute.DataColInRow - 1).FromExcelToString();

                oEquipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByName(cEquipmentListName);

                if (oEquipmentListType == null)
                {
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_IS_INVALID"), cEquipmentListName));

                    return true;
                }
            }
            else
            {
                oEquipmentListType = this.oProject.RoomPreferencesManager.EquipmentListTypeByName(cSelectedEquipmentListOption);
            }

            var nEquipmentListCategoryId = 0;

            // The category is resolved only when its column is included, and a blank cell yields
            // 0, which is assigned below and so clears the occurrence's category.
            if (oEquipmentListCategoryAttribute.IncludeInImport)
            {
                var cEquipmentListCategoryName = aRowData.__ArrayElement(this.oEquipmentListCategoryAttribute.DataColInRow - 1).FromExcelToString();

                if (!string.IsNullOrWhiteSpace(cEquipmentListCategoryName))
                {
                    cEquipmentListCategoryName = cEquipmentListCategoryName.Trim();

                    // The name is trimmed and upper-cased to match the keys built by
                    // LoadEquipmentListCategoryNameToIdMap, so " kitchen " looks up "KITCHEN".
                    if (!this.oEquipmentListCategoryNameToIdMap.ContainsKey(cEquipmentListCategoryName.ToUpper()))
                    {
                        this.oLogger.LogErr(string.Format(Language.GetLang("LANG_NAME_OF_EQUIPMENT_LIST_CATEGORY_IS_INVALID"), cEquipmentListCategoryName));

                        return true;
                    }

                    nEquipmentListCategoryId = this.oEquipmentListCategoryNameToIdMap[cEquipmentListCategoryName.ToUpper()];
                }
                else
                {
                    nEquipmentListCategoryId = 0; // Reset category id
                }
            }
            else
            {
                nEquipmentListCategoryId = 0; // Reset category id
            }

            var lIsNew = false;

            var oOccurrence = default(StandardRoomArticleOccurrence);

            var oOccurrences = default(__Array);

            // Import-only mode never searches, so every row creates a new occurrence even when the
            // room already has that article on that list.
            if (lImport && !lUpdate)
            {
                oOccurrence = null;

                lIsNew = true;
            }
            else
            {
                // In the other modes the search matches list, article and room, narrowed to the
                // quantity id when one is given.
                oOccurrences = FindOccurrence(oEquipmentListType, oRoomTemplate, oArticle, nOccurrenceId);

                if (oOccurrences.ALen() == 0)
                {
                    // A given id with no match is an error in every mode. The second
                    // FindOccurrence separates an id that belongs to a different article in this
                    // room's list from an id that does not exist there.
                    if (nOccurrenceId > 0)
                    {
                        // Check if occurrence exists - it might be in a different article or room

                        oOccurrence = FindOccurrence(oEquipmentListType, oRoomTemplate, nOccurrenceId);

                        if (!oOccurrence.Empty() && oOccurrence.Article.ID != oArticle.ID)
                        {
                            oLogger.LogErr(string.Format(Language.GetLang("LANG_CHANGING_ARTICLE_IN_OCCURRENCE_IS_NOT_ALLOWED"),
                                nOccurrenceId,
                                oOccurrence.ArticleNumber,
                                oArticle.ArticleNumber));
                        }
                        else
                        {
                            oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nOccurrenceId));
                        }

                        return true;
                    }

                    // Without an id and with no match, a new occurrence is created only when
                    // importing is allowed; update-only mode logs and skips the row.
                    if (lImport)
                    {
                        oOccurrence = null;

                        lIsNew = true;
                    }
                    else
                    {
                        oLogger.LogErr(string.Format(Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE"), nOccurrenceId));

                        return true;
                    }

                }
                else if (oOccurrences.ALen() == 1)
                {
                    // it is valid so lets make use of it!
                    oOccurrence = (StandardRoomArticleOccurrence)oOccurrences.__ArrayElement(0);

                    // A single match is the occurrence to update.
                    lIsNew = false;
                }
                else
                {
                    // Several matches without an id are ambiguous, so the row is skipped; giving
                    // the quantity id picks one of them.
                    this.oLogger.LogErr(string.Format(Language.GetLang("LANG_FOUND_MORE_THAN_ONE_OCCURRENCE_OF_ARTICLE_FOR_STANDARD_ROOM"),
                        cArticleID,
                        oEquipmentListType.Name,
                        cRoomID));

                    return true;
                }
            }

            // Empty() is true for the null left by the new-occurrence paths, so a new occurrence
            // is created on the room template for the chosen list; an existing one is changed only
            // when updating is enabled.
            if (oOccurrence.Empty())
            {
                if (lImport)
                {
                    oOccurrence = (StandardRoomArticleOccurrence)oRoomTemplate.CreateOccurrence(oArticle, oRoomTemplate, oEquipmentListType);
                }
                else
                {
                    return true;
                }
            }
            else if (!lUpdate)
            {
                return true;
            }


            // start import
            for (uint i = 1, nCount = aAttributes.ALen(); i <= nCount; i++)
            {
                // Copies every other included column into the occurrence. Vulcan's ALen count is
                // walked from 1 and read at index i - 1, and the first column that fails to import
                // stops the run with false.
                var oImportAttribute = (ImportAttribute)aAttributes.__ArrayElement((int)i - 1);

                // The key, list, quantity id and category columns were already consumed by the
                // lookups above, so they are not written as plain attributes.
                if (SkipImportAttribute(oImportAttribute)) continue;

                if (!oImportAttribute.ImportData(oOccurrence, aRowData))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"),
                        oImportAttribute.Name,
                        oRoomTemplate.Name));

                    return false;
                }
            }

            if (oEquipmentListCategoryAttribute.IncludeInImport)
            {
                // Assigned after the generic loop, so the resolved category ID is the value that
                // gets saved; it is 0 when the cell was blank.
                oOccurrence.EquipmentListCategoryId = nEquipmentListCategoryId;
            }

            // Save
            var lHasChanged = oOccurrence.HasChanged;

            if (!oOccurrence.Save()) // Commit / Rollback needs to be done externally
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_OCCURRENCE"));

                return true;
            }

            // New occurrences count as imported. An existing one counts as updated only if
            // HasChanged was set before Save or the logger flagged the row, so rows that changed
            // nothing add to neither count.
            if (lIsNew)
            {
                ((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
            }
            else if (lHasChanged || oLogger.CurrentRowAffected)
            {
                ((ImportAndUpdateMsgLogger)oLogger).IncreaseUpdatedRows(1);
            }

            return true;
        }

        public override void Focus()
        {
            this.SetFocus();
        }

        /// <summary>
        /// Returns the dialog's window handle as an IntPtr.
        /// </summary>
        public override unsafe IntPtr GetHandle()
        {
            return (IntPtr)this.Handle();
        }

        /// <summary>
        /// Builds the columns the dialog offers and keeps references to those that ImportRow reads
        /// directly or SkipImportAttribute filters out. Every column starts optional except the
        /// equipment list; the option handlers later make the selected key columns mandatory.
        /// </summary>
        public override __Array BuildImportAttributes(params __Usual[] _)
        {
            var aAllAttributes = new __Array();

            var oAttribute = new SimpleImportAttribute(OCCURRENCE_ID, new __Symbol("OCCURRENCEID"), "IP", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oQuantityIdAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_CODE"), new __Symbol("CODE"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oRoomCodeAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ROOMNAME"), new __Symbol("NAME"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oRoomNameAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NO"), new __Symbol("ARTICLENUMBER"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oArticleNumberAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_ARTICLE_NAME"), new __Symbol("NAME"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oArticleNameAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_BIM_ID"), new __Symbol("_BIMID"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oArticleBIMIDAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_QUANTITY"), new __Symbol("QUANTITY"), "IP", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oArticleQuantityAttribute = oAttribute;

            // The priority column's allowed values are taken from element 1 of each project
            // priority entry; AClone keeps AEvalA from overwriting the project's own array.
            var aPriorities = oProject.ArticlePriorities.AClone().AEvalA(x => ((__Array)x).__GetElement(1));

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_PRIORITY"), new __Symbol("PRIORITY"), "SO", oProject, aPriorities);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oOccurrencePriorityAttribute = oAttribute;

            // The owner column's allowed values are taken the same way from element 0 of each
            // project owner entry.
            var aOwners = oProject.ArticleOwner.AClone().AEvalA(x => ((__Array)x).__GetElement(0));

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_OWNER"), new __Symbol("OWNER"), "SO", oProject, aOwners);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_COMMENT"), new __Symbol("COMMENT"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EQUIPMENT_LIST"), new __Symbol("COMMENT"), "C", oProject);

            // The only column created mandatory; SelectedEquipmentListOptionChanged lifts this
            // when a list is chosen in the combo.
            oAttribute.IsMandatory = true;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oEquipmentListAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.GetLang("LANG_EQUIPMENT_CATEGORY"), new __Symbol("EQUIPMENTLISTCATEGORY"), "C", oProject);

            oAttribute.IsMandatory = false;

            aAllAttributes.AAdd(__Usual.op_Implicit(oAttribute));

            oEquipmentListCategoryAttribute = oAttribute;

            return aAllAttributes;
        }



        public override string GetCaption()
        {
            return (string)Caption;
        }





        private void SelectedImportOptionChanged(string cSelectedOption)
        {
        }

        /// <summary>
        /// Passes the result, taken from parameter 1 as an int, to the owner's handler before the
        /// base closes the dialog.
        /// </summary>
        public override __Usual EndDialog(params __Usual[] p)
        {
            var nResult = (int)p._Param(1);

            this.eDialogClosingEvent?.Invoke(this, nResult);

            return base.EndDialog(nResult);
        }

        /// <summary>
        /// The base handles the event first. Then the selection of whichever of the four combos
        /// fired is stored and its column rules are reapplied, and events from other list boxes
        /// change nothing here.
        /// </summary>
        public override __Usual ListBoxSelect(params __Usual[] p)
        {
            base.ListBoxSelect(p);

            var oControlEvent = (ControlEvent)p._Param(1);

            if (oControlEvent.Control == this.oImportOptions.Control)
            {
                this.cSelectedImportOption = (string)((ComboBox)this.oImportOptions.Control).CurrentItem;

                SelectedImportOptionChanged(this.cSelectedImportOption);
            }
            else if (oControlEvent.Control == this.oArticleOptions.Control)
            {
                this.cSelectedArticleIDOption = (string)((ComboBox)this.oArticleOptions.Control).CurrentItem;

                SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
            }
            else if (oControlEvent.Control == this.oEquipmentListOptions.Control)
            {
                this.cSelectedEquipmentListOption = (string)((ComboBox)this.oEquipmentListOptions.Control).CurrentItem;

                SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);
            }
            else if (oControlEvent.Control == this.oRoomOptions.Control)
            {
                this.cSelectedRoomIDOption = (string)((ComboBox)this.oRoomOptions.Control).CurrentItem;

                SelectedRoomOptionChanged(this.cSelectedRoomIDOption);
            }

            return __Usual._NIL;
        }

        /// <summary>
        /// ImportRow casts oLogger to ImportAndUpdateMsgLogger for its counters, so this factory
        /// has to keep returning that type.
        /// </summary>
        protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
        {
            return new ImportAndUpdateMsgLogger(Language.GetLang("LANG_EQUIPMENT_WAS_IMPORTED_OR_UPDATED"));
        }

        /// <summary>
        /// Reapplies the mandatory and enabled state of the key and list columns once a sheet is
        /// read, since reading a sheet can rebuild the column mapping.
        /// </summary>
        protected override void HandleSheetWasRead()
        {
            SelectedRoomOptionChanged(this.cSelectedRoomIDOption);

            SelectedArticleOptionChanged(this.cSelectedArticleIDOption);

            SelectedEquipmentListOptionChanged(this.cSelectedEquipmentListOption);

            // This's needed to avoid the case when you import both updates and new occurrences, edit the spreadsheet and reimport with 'update only' options which then leaves new items out!              
            SelectedImportOptionChanged((string)((ComboBox)this.oImportOptions.Control).CurrentItem);
        }

        protected override void InitializeAttributes(params __Usual[] _)
        {
        }

        /// <summary>
        /// Runs before the rows are imported. It reads the combos directly, sets the mode flags,
        /// checks that the chosen room key column is included, then loads all lookup maps and
        /// resets the per-run state. The base result is returned only when these own checks pass.
        /// </summary>
        public override bool _ValidateImportAttributes(__Array aAttribs)
        {
            var lParentResult = base._ValidateImportAttributes(aAttribs);

            var cSelectedOption = (string)((ComboBox)this.oImportOptions.Control).CurrentItem;

            // An import option that matches none of the three leaves lImport and lUpdate at their
            // earlier values.
            if (cSelectedOption == OPTION_IMPORT)
            {
                lImport = true;

                lUpdate = false;
            }
            else if (cSelectedOption == OPTION_IMPORT_AND_UPDATE)
            {
                lImport = true;

                lUpdate = true;
            }
            else if (cSelectedOption == OPTION_UPDATE)
            {
                lImport = false;

                lUpdate = true;
            }

            cSelectedOption = (string)((ComboBox)this.oRoomOptions.Control).CurrentItem;

            if (cSelectedOption == OPTION_ROOM_NAME)
            {
                lUseRoomNameAsKey = true;
            }
            else if (cSelectedOption == OPTION_ROOM_CODE)
            {
                lUseRoomNameAsKey = false;
            }
            else
            {
                this.oLogger.LogErr("Invalid room identification option selected: '" + cSelectedOption + "'");

                return false;
            }

            cSelectedOption = (string)((ComboBox)this.oArticleOptions.Control).CurrentItem;

            if (cSelectedOption == OPTION_ARTICLE_NUMBER || cSelectedOption == OPTION_ARTICLE_NAME || cSelectedOption == OPTION_ARTICLE_BIM_ID)
            {
                // The article option is taken from the combo here, so ImportRow and
                // LoadArticleMaps agree with what is shown even if no selection event arrived.
                this.cSelectedArticleIDOption = cSelectedOption;
            }
            else
            {
                this.oLogger.LogErr("Invalid article identification option selected: '" + cSelectedOption + "'");

                return false;
            }

            // The column used as room key has to be included; MarkError flags it and validation
            // fails.
            if (lUseRoomNameAsKey && !this.oRoomNameAttribute.IncludeInImport)
            {
                this.oRoomNameAttribute.MarkError();

                return false;
            }

            if (!lUseRoomNameAsKey && !this.oRoomCodeAttribute.IncludeInImport)
            {
                this.oRoomCodeAttribute.MarkError();

                return false;
            }

            // The maps are rebuilt on every validation, so their keys follow the current options
            // and pick up database changes since the last run.
            LoadRoomMaps(lUseRoomNameAsKey);

            LoadArticleMaps();

            LoadEquipmentListCategoryNameToIdMap();

            // Initialize some variables used during import

            oHandledOccurrences = new Dictionary<string, string>();

            // Cleared for each run, so the occurrence cache and the duplicate-id check start
            // empty.
            oRoomTemplateOccurrences = new Dictionary<int, List<StandardRoomArticleOccurrence>>();

            lQuantityIdIncluded = false;

            // The quantity id counts only when its checkbox exists and is ticked.
            var oQuantityIdImportCheckBox = base.GetImportAttributeCheckBox(OCCURRENCE_ID);

            if (!oQuantityIdImportCheckBox.Empty())
            {
                lQuantityIdIncluded = oQuantityIdImportCheckBox.Value;
            }
            return lParentResult;
        }

        // The template's occurrence on the list with the given quantity id whatever its article, null when there is none
        // (tells a row that moves an occurrence to another article from an id the template does not hold).
        StandardRoomArticleOccurrence FindOccurrence(EquipmentListType oEquipmentListType, StandardRoom oRoomTemplate, int nQuantityId)
        {
            var aOccurrences = oRoomTemplate.Occurrences;
            // Scans the template's Occurrences directly instead of the per-run cache.
            for (var i = 1; i <= (int)aOccurrences.ALen(); i++)
            {
                var oOccurrence = (StandardRoomArticleOccurrence)aOccurrences.__ArrayElement(i - 1);
                // The object casts force a reference comparison of list types, so the type has to
                // be the same instance the project's RoomPreferencesManager hands out.
                if ((object)oOccurrence.ListType == (object)oEquipmentListType && oOccurrence.ID == nQuantityId)
                    return oOccurrence;
            }
            return null;
        }

        /// <summary>
        /// Returns every occurrence of the article in the room template on the given list, or, when
        /// nQuantityId is positive, only the one whose ID equals it. The room's occurrences are
        /// copied into oRoomTemplateOccurrences on first use and reused for later rows of the same
        /// room.
        /// </summary>
        Vulcan.__Array FindOccurrence(EquipmentListType oEquipmentListType, StandardRoom oRoomTemplate, Article oArticle, int nQuantityId)
        {
            var oRoomOccurrences = default(List<StandardRoomArticleOccurrence>);

            if (oRoomTemplateOccurrences.ContainsKey(oRoomTemplate.ID))
            {
                oRoomOccurrences = oRoomTemplateOccurrences[oRoomTemplate.ID];
            }
            else
            {
                // No cached room occurrences found - fill the data 
                var aOccurrences = oRoomTemplate.Occurrences;

                var nCount = (int)aOccurrences.ALen();

                oRoomOccurrences = new List<StandardRoomArticleOccurrence>();

                if (nCount > 0)
                {
                    for (var i = 1; i <= nCount; i++)
                    {
                        oRoomOccurrences.Add((StandardRoomArticleOccurrence)aOccurrences.__ArrayElement(i - 1));
                    }
                }

                oRoomTemplateOccurrences.Add(oRoomTemplate.ID, oRoomOccurrences);
            }

            var aResult = new __Array();

            // Always find on room - we are never going to import articles towards articles
            foreach (StandardRoomArticleOccurrence oOccurrence in oRoomOccurrences)
            {
                // The reference comparison on list type matches the other FindOccurrence; the room
                // ID check also filters the cached list.
                if ((object)oOccurrence.ListType == (object)oEquipmentListType &&
                    oOccurrence.Article.ID == oArticle.ID &&
                    oOccurrence.Room.ID == oRoomTemplate.ID)
                {
                    if (nQuantityId > 0)
                    {
                        if (oOccurrence.ID == nQuantityId)
                        {
                            aResult.AAdd(__Usual.op_Implicit(oOccurrence));
                        }
                    }
                    else
                    {
                        aResult.AAdd(__Usual.op_Implicit(oOccurrence));
                    }
                }
            }

            return aResult;
        }

        /// <summary>
        /// Same scheme as LoadArticleMaps for standard rooms, keyed by name or by room function
        /// number. A room whose key is already taken goes to oDuplicateRooms, and a failed query
        /// leaves both maps empty, so every row reports its room as not found.
        /// </summary>
        void LoadRoomMaps(bool lUseNameAsKey)
        {
            oAllRooms = new Dictionary<string, StandardRoom>();

            oDuplicateRooms = new Dictionary<string, StandardRoom>();

            // Ordering by room_func_no fixes which of several rooms sharing a key is kept in
            // oAllRooms.
            var oQuery = new SQLQuery(this.oProject.Connection, "SELECT * FROM standard_room s ORDER BY room_func_no");

            string cId = "";

            if (!oQuery.Success)
            {
                oQuery.Close();

                return;
            }

            while (!(oQuery.EOF))
            {
                var oRoom = new StandardRoom(oQuery, oProject);

                if (lUseNameAsKey)
                {
                    cId = oRoom.Name;
                }
                else
                {
                    cId = oRoom.RoomFunctionNumber;
                }

                if (oAllRooms.ContainsKey(cId))
                {
                    if (!oDuplicateRooms.ContainsKey(cId))
                    {
                        oDuplicateRooms.Add(cId, oRoom);
                    }
                }
                else
                {
                    oAllRooms.Add(cId, oRoom);
                }
                oQuery.Skip(1);
            }

            oQuery.Close();
        }


        /// <summary>
        /// Builds the case-insensitive category lookup: names are trimmed and upper-cased once
        /// here, and ImportRow normalizes the sheet value the same way before looking it up.
        /// </summary>
        void LoadEquipmentListCategoryNameToIdMap()
        {
            var cQuery = "";

            oEquipmentListCategoryNameToIdMap = new Dictionary<string, int>();

            cQuery = "SELECT id, name FROM equipment_list_category ORDER BY position";

            var oQuery = new SQLQuery(this.oProject.Connection, cQuery, new __Array(), false);

            if (!oQuery.Success)
            {
                oQuery.Close();

                return;
            }

            while (!oQuery.EOF)
            {
                var nId = (int)oQuery.FieldGetByName("id");

                var cName = (string)oQuery.FieldGetByName("name");

                cName = cName.Trim().ToUpper();

                oEquipmentListCategoryNameToIdMap.Add(cName, nId);

                oQuery.Skip(1);
            }

            oQuery.Close();
        }

        /// <summary>
        /// Makes the selected article key column mandatory and the other two optional, addressing
        /// each column by its option text, which equals the column caption.
        /// </summary>
        void SelectedArticleOptionChanged(string cSelectedOption)
        {
            this.SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, cSelectedOption == OPTION_ARTICLE_BIM_ID, true);
            this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, cSelectedOption == OPTION_ARTICLE_NAME, true);
            this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, cSelectedOption == OPTION_ARTICLE_NUMBER, true);
        }

        /// <summary>
        /// With the empty selection the list column is enabled and mandatory; with a list chosen it
        /// becomes optional and disabled, since ImportRow then ignores it.
        /// </summary>
        private void SelectedEquipmentListOptionChanged(string cSelectedOption)
        {
            var cEquipmentListAttributeName = string.Empty;

            cEquipmentListAttributeName = this.oEquipmentListAttribute.Name;

            // The column is fetched by the caption given to oEquipmentListAttribute in
            // BuildImportAttributes.
            var oEquipmentListAttribute = GetExcelImportAttribute(cEquipmentListAttributeName);

            if (global::Library.Functions.StrEquals(cSelectedOption, string.Empty))
            {
                oEquipmentListAttribute.CheckBox.Enable();
                oEquipmentListAttribute.TextField.Enable();
                SetMandatoryAttributeStatus(cEquipmentListAttributeName, true, true);
            }
            else
            {
                SetMandatoryAttributeStatus(cEquipmentListAttributeName, false, true);
                oEquipmentListAttribute.CheckBox.Disable();
                oEquipmentListAttribute.TextField.Disable();
            }
        }

        /// <summary>
        /// Makes the selected room key column mandatory and the other optional; lUseRoomNameAsKey
        /// is set separately in _ValidateImportAttributes.
        /// </summary>
        void SelectedRoomOptionChanged(string cSelectedOption)
        {
            SetMandatoryAttributeStatus(OPTION_ROOM_CODE, cSelectedOption == OPTION_ROOM_CODE, true);

            SetMandatoryAttributeStatus(OPTION_ROOM_NAME, cSelectedOption == OPTION_ROOM_NAME, true);
        }

        /// <summary>
        /// True for the columns ImportRow consumes itself, so the generic copy loop does not write
        /// them into the occurrence; the comparison is by reference to the stored attribute
        /// objects.
        /// </summary>
        private bool SkipImportAttribute(ImportAttribute oAttribute)
        {
            return
                oAttribute == oArticleNumberAttribute ||
                oAttribute == oArticleNameAttribute ||
                oAttribute == oArticleBIMIDAttribute ||

                oAttribute == oRoomCodeAttribute ||
                oAttribute == oRoomNameAttribute ||

                oAttribute == oEquipmentListAttribute ||
                oAttribute == oQuantityIdAttribute ||
                oAttribute == oEquipmentListCategoryAttribute;
        }
    }
}
