/*
 * Imports room finishes from Excel rows into room surface treatment data, matching each row to a
 * room by one of three room numbers chosen in a combo box. BuildImportAttributes creates the three
 * ID attributes and the field data manager. AddExtraSettings adds the chooser, and ListBoxSelect
 * and SelectedRoomOptionChanged keep the chosen ID's mandatory status in step.
 * _ValidateImportAttributes fixes the choice and calls LoadRoomMaps, which fills the room and
 * duplicate maps. ImportRow depends on those maps, so validation has to run first. ImportRow then
 * writes each row through the field data manager, and AfterImport adds default logical field rows
 * with SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.VO;

using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.VO.Classes;
using System.Data.OleDb;
using Torvoza.Galtenix.Language;
using Vo.ProjectLibrary;
using Vo.Library;
using ListBox = Vulcan.VO.ListBox;

namespace Torvoza.Galtenix.VO.Dialogs
{
    public class FinishesForRoomExcelImporterDialog : ExcelUpdaterDialog
    {
        /// <summary>
        /// Combo box for the room ID choice; its current item text is compared against the three
        /// OPTION_ROOM_* labels.
        /// </summary>
        private GUIElementComboBox oRoomOptions;

        /// <summary>
        /// These labels come from the same language keys as the attribute names in
        /// BuildImportAttributes, so each label also matches one attribute's name.
        /// </summary>
        string OPTION_ROOM_ACTUAL_NUMBER = Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT");
        string OPTION_ROOM_FUNCTION_NUMBER = Language.Language.GetLang("LANG_ROOM_FUNC_NO");
        string OPTION_ROOM_USER_NUMBER = Language.Language.GetLang("LANG_USERROOMNO");

        SimpleImportAttribute oRoomActualNumberAttribute;
        SimpleImportAttribute oRoomFunctionNumberAttribute;
        SimpleImportAttribute oRoomUserNumberAttribute;

        /// <summary>
        /// Starts empty and only gets a real label in AddExtraSettings, ListBoxSelect or
        /// _ValidateImportAttributes.
        /// </summary>
        string cSelectedRoomIDOption = "";

        /// <summary>
        /// Rooms keyed by the chosen ID value, holding the first room loaded for each key; null
        /// until LoadRoomMaps runs.
        /// </summary>
        Dictionary<string, global::Torvoza.Galtenix.Classes.Room> oAllRooms;
        /// <summary>
        /// Keys that occur on more than one room, holding the second room found; any such key is
        /// refused in ImportRow.
        /// </summary>
        Dictionary<string, Torvoza.Galtenix.Classes.Room> oDuplicateRooms;

        public FinishesForRoomExcelImporterDialog(Window oOwner, Project oProject)
            : base(oOwner, oProject, false)
        {
            lEnableMatchedFields = true;

            this.Caption = Language.Language.GetLang("LANG_IMPORT_FINISHES_FOR_ROOM_FROM_EXCEL");

            // cSelectedRoomIDOption is still empty here, so all three comparisons are false and no
            // ID attribute is flagged as the selected one.
            SelectedRoomOptionChanged(cSelectedRoomIDOption);
        }
        public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
        {
            // Room function number is the default choice and must agree with the combo box
            // DefaultVal set below.
            cSelectedRoomIDOption = OPTION_ROOM_FUNCTION_NUMBER;

            // Each entry pairs a displayed text with a value, and both are the same label, so
            // CurrentItem can be compared directly with the OPTION_ROOM_* strings.
            __Array aRoomLabelsValues = new __Array(new __Usual[] { new __Array(OPTION_ROOM_FUNCTION_NUMBER, OPTION_ROOM_FUNCTION_NUMBER),
                                                     new Vulcan.__Array(OPTION_ROOM_ACTUAL_NUMBER, OPTION_ROOM_ACTUAL_NUMBER),
                                                     new Vulcan.__Array(OPTION_ROOM_USER_NUMBER, OPTION_ROOM_USER_NUMBER) });

            oRoomOptions = new GUIElementComboBox(aRoomLabelsValues,
                                            4,
                                            new Dimension(210, 20),
                                            "",
                                            false);
            oRoomOptions.DefaultVal = cSelectedRoomIDOption;

            oDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), Vulcan.__Usual.op_Implicit(oRoomOptions));
        }

        // aRowData contains text to import to Galtenix
        public override bool ImportRow(__Array aRowData, __Array aAttributes)
        {
            // Resets the affected flag for every row, so only a save that adds values counts this
            // row as imported.
            string cId = "";

            oLogger.CurrentRowAffected = false;

            // Picks the Excel column of the chosen ID attribute; DataColInRow counts from 1, so 1
            // is subtracted to index aRowData.
            if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER)
            {
                cId = global::Library.Functions.FromExcelToString(aRowData[oRoomActualNumberAttribute.DataColInRow - 1]);
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER)
            {
                cId = global::Library.Functions.FromExcelToString(aRowData[oRoomFunctionNumberAttribute.DataColInRow - 1]);
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER)
            {
                cId = global::Library.Functions.FromExcelToString(aRowData[oRoomUserNumberAttribute.DataColInRow - 1]);
            }
            else
            {
                oLogger.LogErr("Invalid room id option type provided: '" + cSelectedRoomIDOption + "'");
                return false;
            }

            // A row without an ID is skipped without an error, and the import goes on.
            if (VulcanRTFuncs.Functions.Empty(cId))
            {
                return true; // null is an acceptable value if not mandatory
            }

            // Rows that cannot be matched to exactly one room log an error and return true. False
            // is kept for the hard failures: an invalid option, an attribute that fails, or a save
            // error.
            if (oDuplicateRooms.ContainsKey(cId))
            {
                oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_MORE_THAN_ONE_ROOM_HAS"), cSelectedRoomIDOption, cId));

                return true;
            }

            global::Torvoza.Galtenix.Classes.Room oRoom = null;
            if (oAllRooms.ContainsKey(cId))
            {
                oRoom = oAllRooms[cId];
            }
            else
            {
                oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_FIND_A_ROOM_WITH"), cSelectedRoomIDOption, cId));
                return true;
            }

            // Rooms that are marked are reported and left untouched.
            if (oRoom.IsMarked)
            {
                oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_ROOM_IS_MARKED_DELETED"), cId));
                return true;
            }

            // 0 gets a room-specific treatment created before writing. 1 is written as it is. 2
            // and 3 take their finishes from a room template and are refused. Any other value has
            // no case and goes on to the import.
            switch (oRoom.RoomSurfaceTreatmentType)
            {
                case 0:
                    oRoom.CreateUniqueRoomSurfaceTreatment();
                    break;
                case 1:
                    break;
                case 3:
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_CAN_NOT_IMPORT_FINISHES_DERIVED_FROM_ROOM_TEMPLATE"), oRoom.FullName, oRoom.RoomSurfaceTreatmentTypeText));
                    return true;
                case 2:
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_CAN_NOT_IMPORT_FINISHES_FROM_ROOM_TEMPLATE"), oRoom.FullName, oRoom.RoomSurfaceTreatmentTypeText));
                    return true;
            }

            // The field data manager must point at this room before the attributes write into it
            // and SaveOptimized runs.
            oFieldDataManager.Item = oRoom;

            // Walks the Vulcan array with 1-based i and reads element i-1. The ID columns are
            // skipped because they only locate the room.
            for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttributes); i++)
            {
                ImportAttribute oAttr = (ImportAttribute)__Usual.ToObject(aAttributes[i - 1]);

                if (SkipImportAttribute(oAttr))
                {
                    continue;
                }

                // One attribute failure stops this row before anything is saved.
                if (oAttr.ImportData(oRoom, aRowData) == false)
                {
                    oLogger.LogErr(String.Format(Language.Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_ROOM"), oAttr.Name, oRoom.Name));
                    return false;
                }
            }

            // Only ValuesAdded marks the row as affected. NoValuesModified leaves it unaffected,
            // and any other result is logged as a save error and returns false.
            SaveResult eResult = oFieldDataManager.SaveOptimized();

            if (eResult == SaveResult.NoValuesModified)
            {
            }
            else if (eResult == SaveResult.ValuesAdded)
            {
                oLogger.CurrentRowAffected = true;
            }
            else
            {
                // Log error message
                oLogger.LogErr(Language.Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                return false;
            }

            // The cast holds because CreateMsgLogger creates an ImportAndUpdateMsgLogger.
            if (oLogger.CurrentRowAffected)
            {
                ((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
            }

            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public override bool AfterImport(params __Usual[] a)
        {
            // Stays true when the SQL is skipped, so the result then depends on the base call
            // alone.
            bool after_import_result= true;
            string query = "";

            // Set logical_data=true for all 'dynamically generated' room surface treatment data fields.
            // Note, this is done for every room in the project, not only the 
            // rooms that were updated. This means that we update more fields than actually needed,
            // and take more time than needed, but since it's such a fast operation (compared to the
            // import task), that doesn't matter. Instead this approach is more robust since this
            // puts all dynamic fields of all room in a 'default' state, regardless of the fields
            // in the room before the import.
            if(oLogger.AffectedRows>0 && IncludeDynamicAttributeInImport()) 
            {
                // Pairs each logical ('l') field f1 with any field f2 whose disabled_by entries 1,
                // 2 and 3 name f1's field, group element and group numbers. For every room d2
                // holding data for f2, it inserts f1 for that room with true. NOT EXISTS keeps
                // rooms that already have an f1 row unchanged.
                query = "INSERT INTO room_surface_treatment_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) "
                      + "SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room "
                      + "FROM room_surface_treatment_field f1, room_surface_treatment_field f2, room_surface_treatment_data_room d2 "
                      + "WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no "
                      + "and trim(f2.disabled_by[2]) = f1.group_element_no "
                      + "and trim(f2.disabled_by[1]) = f1.field_no "
                      + "AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no "
                      + "AND NOT EXISTS (select * from room_surface_treatment_data_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no "
                      + "AND d1.field_no=f1.field_no AND d1.room=d2.room)";

                // A null parameter array is passed because the statement has no placeholders.
                SQLQuery oQ = new SQLQuery(oProject.Connection,
                                           query, (__Array)null);

                after_import_result = oQ.Success;
                oQ.Close();
            }

            // base.AfterImport() is evaluated first, so it runs whether or not the SQL succeeded.
            return (base.AfterImport() && after_import_result);
        }
        /// <summary>
        /// Compares by reference with the three attribute objects stored by BuildImportAttributes.
        /// </summary>
        private bool SkipImportAttribute(ImportAttribute oAttribute)
        {
            if(oAttribute == oRoomActualNumberAttribute || oAttribute == oRoomFunctionNumberAttribute || oAttribute == oRoomUserNumberAttribute)
            {
                return true;
            }

            return false;
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual aParams = default(Vulcan.__Usual);
            // The first argument, if any, is the control event; it is passed to the base before
            // this dialog reacts to it.
            if (a != null && a.Length > 0)
                aParams = a[0];
            base.ListBoxSelect(aParams);
            ControlEvent oControlEvent = (ControlEvent)__Usual.ToObject(aParams);

            // Only a selection in the room ID combo box changes the chosen option and the
            // mandatory flags.
            if (oControlEvent.Control == oRoomOptions.Control)
            {
                cSelectedRoomIDOption = (string)((Vulcan.VO.ListBox)oRoomOptions.Control).CurrentItem;

                SelectedRoomOptionChanged(cSelectedRoomIDOption);
            }

            return __Usual._NIL;
        }
        /// <summary>
        /// Reads the combo box again rather than trusting cSelectedRoomIDOption, then builds the
        /// room maps for that choice.
        /// </summary>
        public override bool _ValidateImportAttributes(Vulcan.__Array aAttribs)
        {
            // The base result is returned only when the option is valid; an invalid option returns
            // false regardless.
            bool lBaseResult = base._ValidateImportAttributes(aAttribs);

            string cDuplicateRoomIDType = (string)((Vulcan.VO.ListBox)oRoomOptions.Control).CurrentItem;

            if (cDuplicateRoomIDType == OPTION_ROOM_FUNCTION_NUMBER || cDuplicateRoomIDType == OPTION_ROOM_ACTUAL_NUMBER || cDuplicateRoomIDType == OPTION_ROOM_USER_NUMBER)
            {
                cSelectedRoomIDOption = cDuplicateRoomIDType;
            }
            else
            {
                oLogger.LogErr("Invalid room identification option selected: '" + cDuplicateRoomIDType + "'");
                return false;
            }

            // Room maps are rebuilt on each validation, so they match the option in force for the
            // rows that follow.
            LoadRoomMaps();

            return lBaseResult;
        }

        /// <summary>
        /// Creates the three room ID attributes, all optional at first, and keeps references to
        /// them for ImportRow, SkipImportAttribute and the mandatory flags.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Array BuildImportAttributes(params Vulcan.__Usual[] a)
        {
            __Array aResult = new __Array();

            SimpleImportAttribute oAttribute = new SimpleImportAttribute(Language.Language.GetLang("LANG_ROOM_FUNC_NO"), new __Symbol("ROOMFUNCTIONNUMBER"), "C", oProject);
            oAttribute.IsMandatory = false;
            aResult.AAdd(__Usual.op_Implicit(oAttribute));
            oRoomFunctionNumberAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), new __Symbol("ARCITECTNUMBER"), "C", oProject);
            oAttribute.IsMandatory = false;
            aResult.AAdd(__Usual.op_Implicit(oAttribute));
            oRoomActualNumberAttribute = oAttribute;

            oAttribute = new SimpleImportAttribute(Language.Language.GetLang("LANG_USERROOMNO"), new __Symbol("USERROOMNUMBER"), "C", oProject);
            oAttribute.IsMandatory = false;
            aResult.AAdd(__Usual.op_Implicit(oAttribute));
            oRoomUserNumberAttribute = oAttribute;

            // Also sets the window cache, field data manager and dynamic data name. ImportRow uses
            // oFieldDataManager, so this has to run before any row is imported.
            oWindowCache = oProject.RoomSurfaceTreatmentWindowCache;
            oFieldDataManager = new RoomSurfaceTreatmentFieldDataManager(oProject);
            cDynDataName = Torvoza.Galtenix.Language.Language.GetLang("LANG_RST");
            return aResult;
        }

        /// <summary>
        /// ImportRow and AfterImport depend on this logger type for IncreaseImportedRows and
        /// AffectedRows.
        /// </summary>
        protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
        {
            return new ImportAndUpdateMsgLogger(Torvoza.Galtenix.Language.Language.GetLang("LANG_FINISHES_FOR_ROOMS_WERE_IMPORTED"));
        }

        /// <summary>
        /// Notifies the project's shell window that room data changed, whatever the value of
        /// lCommitted.
        /// </summary>
        public override void NotifyImportDone(bool lCommitted)
        {
            VulcanRTFuncs.Functions.Send(oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED"));
        }

        /// <summary>
        /// Reapplies the mandatory flag for the current choice once a sheet has been read.
        /// </summary>
        protected override void HandleSheetWasRead()
        {
            SelectedRoomOptionChanged(cSelectedRoomIDOption);
        }

        [ClipperCallingConvention(new string[] { })]
        protected override void InitializeAttributes(params Vulcan.__Usual[] a)
        {
        }

        [ClipperCallingConvention(new string[] { })]
        private void LoadRoomMaps(params Vulcan.__Usual[] a)
        {
            string query = "";
            SQLQuery oQ;
            string cIndexColumn = "";

            bool lIndexColumnFunctionNumber = false;
            bool lIndexColumnArchitectNumber = false;
            bool lIndexColumnUserRoomNumber = false;

            // Fresh maps are built on each call, so keys from an earlier choice never remain.
            oAllRooms = new Dictionary<string, global::Torvoza.Galtenix.Classes.Room>();
            oDuplicateRooms = new Dictionary<string, global::Torvoza.Galtenix.Classes.Room>();
            // Turns the chosen label into one flag naming the room property used as the key.
            if (cSelectedRoomIDOption == OPTION_ROOM_ACTUAL_NUMBER)
            {
                lIndexColumnArchitectNumber = true;
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_FUNCTION_NUMBER)
            {
                lIndexColumnFunctionNumber = true;
            }
            else if (cSelectedRoomIDOption == OPTION_ROOM_USER_NUMBER)
            {
                lIndexColumnUserRoomNumber = true;
            }

            // Loads every room of the project, joined through room_function_structure on its
            // level, with the project number bound to the ? placeholder.
            query = ""

                + "SELECT r.id, "
                + "r.name, "
                + "r.created, "
                + "r.created_by, "
                + "r.rfp_created, "
                + "r.rfp_created_by, "
                + "r.equipment_created, "
                + "r.equipment_created_by, "
                + "r.room_func_no, "
                + "r.level, "
                + "r.no, "
                + "r.rfp_type, "
                + "r.rfp_standard_room, "
                + "r.drawing_no, "
                + "r.drawing_name, "
                + "r.arcitect_no, "
                + "r.user_room_no, "
                + "r.programmed_sqm, "
                + "r.actual_sqm, "
                + "r.deleted, "
                + "r.description, "
                + "r.room_note,  "
                + "r.treatment_circumference, "
                + "r.treatment_height, "
                + "r.room_surface_treatment_type, "
                + "r.room_surface_treatment_created, "
                + "r.room_surface_treatment_created_by, "
                + "r.room_surface_treatment_standard_room, "
                + "r.wall_area_deduction, "
                + "room_rfp_type(r.id), "
                + "room_surface_treatment_type(r.id) as room_surface_treatment_type_text, "
                + "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, "
                + "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists "
                + "FROM room r JOIN room_function_structure f ON (r.level=f.id) "
                + "WHERE f.project_id=? ORDER BY room_func_no";

            oQ = new SQLQuery(this.oProject.Connection,
                              query,
                              new Vulcan.__Array(oProject.Number),
                              false);
            // On failure the maps stay empty, so every row with an ID then logs that no room was
            // found.
            if (!oQ.Success)
            {
                oQ.Close();
                return;
            }

            while (oQ.EOF == false)
            {
                // Each room is built from the current result row and then loaded from it, before
                // its key property is read.
                global::Torvoza.Galtenix.Classes.Room oRoom = new global::Torvoza.Galtenix.Classes.Room((int)oQ.FieldGetByName("id"), oProject, oQ, true);
                oRoom.Load(oQ);


                if (lIndexColumnArchitectNumber)
                {
                    cIndexColumn = oRoom.ArcitectNumber;
                }
                else if (lIndexColumnFunctionNumber)
                {
                    cIndexColumn = oRoom.RoomFunctionNumber;
                }
                else if (lIndexColumnUserRoomNumber)
                {
                    cIndexColumn = oRoom.UserRoomNumber;
                }

                // Rows come ordered by room_func_no. For rooms A and B both numbered 1.01 and C
                // numbered 1.02, oAllRooms gets 1.01→A and 1.02→C, oDuplicateRooms gets 1.01→B,
                // and any third 1.01 is dropped.
                if (oAllRooms.ContainsKey(cIndexColumn))
                {
                    if (oDuplicateRooms.ContainsKey(cIndexColumn) == false)
                    {
                        oDuplicateRooms.Add(cIndexColumn, oRoom);
                    }
                }
                else
                {
                    oAllRooms.Add(cIndexColumn, oRoom);
                }

                oQ.Skip();
            }

            oQ.Close();
        }

        /// <summary>
        /// Passes each option label as the attribute name, flagging only the selected ID attribute
        /// true and the other two false.
        /// </summary>
        private void SelectedRoomOptionChanged(string cSelectedOption)
        {
            SetMandatoryAttributeStatus(OPTION_ROOM_ACTUAL_NUMBER, cSelectedOption == OPTION_ROOM_ACTUAL_NUMBER, true);
            SetMandatoryAttributeStatus(OPTION_ROOM_FUNCTION_NUMBER, cSelectedOption == OPTION_ROOM_FUNCTION_NUMBER, true);
            SetMandatoryAttributeStatus(OPTION_ROOM_USER_NUMBER, cSelectedOption == OPTION_ROOM_USER_NUMBER, true);
        }
    }
} //End Namespace
