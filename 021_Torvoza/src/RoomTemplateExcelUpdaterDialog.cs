/*
 * Runs an Excel import that updates existing standard rooms. The rooms are matched either by room
 * function number or by name, as picked in a dropdown the dialog adds to its settings. Validation
 * reads that choice and loads every standard room into lookup maps. BeforeImport reads the room id
 * sequence. ImportRow then finds one room per row, applies each attribute, saves the room and any
 * RFP field data, and registers its name with the project's room preferences. AfterImport fills in
 * linked logical RFP entries and resets the sequence to the value read before the import.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Languages;
using Library;
using Domain;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Vo.ProjectLibrary;
using VulcanRTFuncs;
using VulcanVOGUIClasses;
using Desktop.Common.Dialogs.Legacy;
using Infrastructure.Preferences;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;

#pragma warning disable RCS1163 // Unused parameter

/// <summary>
/// The RoomTemplateExcelUpdaterDialog class.
/// </summary>
public class RoomTemplateExcelUpdaterDialog : ExcelUpdaterDialog, IVulcanDialog
{
    /// <summary>
    /// These localized labels are both the dropdown entries and the attribute names passed to
    /// SetMandatoryAttributeStatus, so the text the combo box returns is compared directly against
    /// them.
    /// </summary>
    private string OPTION_ROOM_NAME = Language.GetLang("LANG_STANDARDROOMNAME");
    private string OPTION_ROOM_CODE = Language.GetLang("LANG_CODE");
    private string cDefaultPrefix = "";
    /// <summary>
    /// Set only in _ValidateImportAttributes, so ImportRow and LoadRoomMaps see the option as it
    /// was when the import was validated, not the current dropdown state.
    /// </summary>
    private string cSelectedRoomIDOption = "";
    private string cSeperator = "";
    private GUIElementComboBox oRoomOptions;
    private SimpleImportAttribute oRoomCodeAttribute;
    private SimpleImportAttribute oRoomNameAttribute;
    private int nCurrentId;
    /// <summary>
    /// Holds the first room seen for each room function number, whichever option is chosen.
    /// </summary>
    private Dictionary<string, StandardRoom> oAllRoomsByCode;
    /// <summary>
    /// Holds the first room seen for each key of the chosen option, which is either the function
    /// number or the name.
    /// </summary>
    private Dictionary<string, StandardRoom> oAllRoomsByKey;
    /// <summary>
    /// Holds keys shared by two or more rooms; ImportRow rejects any row whose id is found here.
    /// </summary>
    private Dictionary<string, StandardRoom> oDuplicateRooms;
    private bool lHasLimitedRoomRights;
    private SimpleImportAttribute oNoteAttribute;
    private EventHandler<int> eDialogClosingEvent;

    public RoomTemplateExcelUpdaterDialog(IntPtr oOwner, Project oProject)
        : base(oOwner, oProject, true)
    {
        this.Caption = (Usual)Language.GetLang("LANG_UPDATE_ROOM_TEMPLATES_FROM_EXCEL");

        cDefaultPrefix = oProject.AppData.GetPreferenceValue("func_no_std_room_prefix");
        cSeperator = oProject.AppData.GetPreferenceValue("func_no_std_room_seperator");

        this.lEnableMatchedFields = true;

        // Makes the room code attribute mandatory and the name attribute optional, matching the
        // dropdown default set in AddExtraSettings.
        SelectedRoomOptionChanged(OPTION_ROOM_CODE);
    }

    public override unsafe IntPtr GetHandle()
    {
        IntPtr result = (IntPtr)this.Handle();

        return result;
    }

    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        Array aRoomIdOptions = new Array();
        // Each entry is a display/value pair holding the same label, so the selected item can be
        // compared to the OPTION_ constants.
        VulcanRTFuncs.Functions.AAdd(aRoomIdOptions, new Array(OPTION_ROOM_CODE, OPTION_ROOM_CODE));
        VulcanRTFuncs.Functions.AAdd(aRoomIdOptions, new Array(OPTION_ROOM_NAME, OPTION_ROOM_NAME));

        oRoomOptions = new GUIElementComboBox(aRoomIdOptions, 4, new Dimension(210, 20), "", false);
        oRoomOptions.DefaultVal = OPTION_ROOM_CODE;

        oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oRoomOptions);
    }

    public override EventHandler<int> DialogClosingEvent { get => eDialogClosingEvent; set => eDialogClosingEvent = value; }

    public override bool ImportRow(Array aRowData, Array aAttributes)
    {
        /*
        aRowData = Row data as Array
        aAttributes = the attributes that we have read from the excel file as an Array
        */

        bool lHasUpdatedAttributeField = false;
        bool lIncludeDynamicAttribute = false;

        StandardRoom oStdRoom;
        uint i;
        ImportAttribute oCol;

        string cRoomId = "";

        RoomPreferencesManager oRoomPreferenceManager;
        string cReadRoomName = "";
        bool lWasNewStandardRoom = false;

        // Reset for every row; SaveOptimized reporting Rows sets it again further down, and it
        // then decides whether the row counts as updated.
        oLogger.CurrentRowAffected = false;

        // Read the room id
        if (this.cSelectedRoomIDOption == OPTION_ROOM_CODE)
        {
            cRoomId = Library.Functions.FromExcelToString(aRowData[oRoomCodeAttribute.DataColInRow - 1]);
        }
        else if (this.cSelectedRoomIDOption == OPTION_ROOM_NAME)
        {
            cRoomId = Library.Functions.FromExcelToString(aRowData[oRoomNameAttribute.DataColInRow - 1]);
        }

        // Rows without an id are skipped silently and still count as a success, so the import goes
        // on.
        if (VulcanRTFuncs.Functions.Empty(cRoomId))
        {
            return true;
        }

        // Ambiguous and unknown ids are logged but return true, so one bad row does not stop the
        // rest of the import.
        if (oDuplicateRooms.ContainsKey(cRoomId))
        {
            // We have an ambigous identification for the room
            this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_STANDARD_ROOM_HAS"), cSelectedRoomIDOption, cRoomId));
            return true;
        }

        if (oAllRoomsByKey.ContainsKey(cRoomId))
        {
            oStdRoom = oAllRoomsByKey[cRoomId];
        }
        else
        {
            this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_A_STANDARD_ROOM_WITH"), cSelectedRoomIDOption, cRoomId));
            return true;
        }

        // The code column is written to RoomFunctionNumber whenever it is included. When rooms are
        // matched by name, this lets a row change a room's code; when matched by code, it writes
        // back the same value used for lookup.
        if (oRoomCodeAttribute.IncludeInImport)
        {
            cReadRoomName = Library.Functions.FromExcelToString(aRowData[oRoomCodeAttribute.DataColInRow - 1]);
            oStdRoom.RoomFunctionNumber = cReadRoomName;
        }

        // Find the RFP update attribute if this exists
        if (VulcanRTFuncs.Functions.AScan(aAttributes, new DynamicImportAttributeMatcher()) != uint.MinValue)
        {
            lHasUpdatedAttributeField = true;
            lIncludeDynamicAttribute = true;

            oFieldDataManager.Item = oStdRoom;
        }

        uint total = VulcanRTFuncs.Functions.ALen(aAttributes);
        for (i = 1u; i <= total; i++)
        {
            oCol = (ImportAttribute)Usual.ToObject(aAttributes[(int)i - 1]);

            // The code attribute was already applied above and is skipped here so it is not
            // imported twice.
            if (oCol == oRoomCodeAttribute)
                continue;
            // When name is the identifier, the name column only selects the room and is not
            // reapplied to it.
            if (this.cSelectedRoomIDOption == OPTION_ROOM_NAME && oCol == oRoomNameAttribute)
                continue;

            // As this must be retrieved after standard room has been saved
            // we can not do in in the BeforeImport method
            if (lIncludeDynamicAttribute && oCol is DynamicImportAttribute)
            {
                // Cleared so the room is saved only once, before the first dynamic attribute,
                // however many dynamic attributes follow.
                lIncludeDynamicAttribute = false;

                if (!oStdRoom.Save())
                {
                    this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                    return false;
                }
            }

            // A failing attribute aborts the row with false, unlike the lookup failures above,
            // which only log.
            if (!oCol.ImportData(oStdRoom, aRowData))
            {
                this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"), oCol.Name, oStdRoom.Name));
                return false;
            }
        }

        // Taken before Save, because saving is expected to clear the changed state; it records
        // whether the attribute imports changed anything on the room.
        lWasNewStandardRoom = oStdRoom.HasChanged;

        if (!oStdRoom.Save())
        {
            this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
            return false;
        }
        else
        {
            // Without dynamic attributes the field save is treated as Done. Rows marks the row as
            // affected even when the room itself was unchanged, and any other result fails the
            // row.
            switch (lHasUpdatedAttributeField ? this.oFieldDataManager.SaveOptimized() : SaveResult.Done)
            {
                case SaveResult.Done:
                    break;
                case SaveResult.Rows:
                    this.oLogger.CurrentRowAffected = true;
                    break;
                default:
                    this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                    return false;
            }
        }

        oRoomPreferenceManager = oProject.RoomPreferencesManager;
        cReadRoomName = oStdRoom.Name;
        // AScanExact returns 0 when the name is absent, so each room name is added to the
        // preference list at most once.
        if (VulcanRTFuncs.Functions.AScanExact(oRoomPreferenceManager.RoomNames, cReadRoomName) == uint.MinValue)
        {
            oRoomPreferenceManager.AddRoomName(cReadRoomName);
        }

        // Example: a row that changes only an RFP checkbox leaves HasChanged false, but
        // SaveOptimized returns Rows, so the row is still counted as updated.
        if (lWasNewStandardRoom || this.oLogger.CurrentRowAffected)
        {
            ((ImportAndUpdateMsgLogger)this.oLogger).IncreaseUpdatedRows(1);
        }

        return true;
    }

    [ClipperCallingConvention()]
    public override bool AfterImport(params Usual[] a)
    {
        bool result;
        bool lFinishOk = true;

        // Runs only when some row was affected and dynamic RFP attributes were part of the import.
        if (oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport())
        {
            // For every room that has data on a field f2 whose disabled_by entries (elements 3, 2,
            // 1 as group, element and field) point to a logical field f1, this inserts a true
            // value for f1 if that room has none yet. Existing rows are left untouched.
            string cSQL =
                "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) " +
                "SELECT " +
                "DISTINCT " +
                "f1.flag_no, " +
                "f1.group_no, " +
                "f1.group_element_no, " +
                "f1.field_no, " +
                "true, " +
                "d2.room " +
                "FROM " +
                "rfp_field f1," +
                "rfp_field f2," +
                "rfp_data_std_room d2 " +
                "WHERE f1.type='l' " +
                "AND f1.flag_no=f2.flag_no " +
                "AND trim(f2.disabled_by[3])=f1.group_no " +
                "and trim(f2.disabled_by[2]) = f1.group_element_no " +
                "and trim(f2.disabled_by[1]) = f1.field_no " +
                "AND d2.flag_no=f2.flag_no " +
                "and d2.group_no=f2.group_no " +
                "AND d2.group_element_no=f2.group_element_no " +
                "AND d2.field_no=f2.field_no " +
                "AND NOT EXISTS " +
                "(select * from rfp_data_std_room d1 " +
                "WHERE d1.flag_no=f1.flag_no " +
                "and d1.group_no=f1.group_no " +
                "AND d1.group_element_no=f1.group_element_no " +
                "AND d1.field_no=f1.field_no AND d1.room=d2.room)";

            SQLQuery oQuery = new SQLQuery(oProject.Connection, cSQL);
            lFinishOk = oQuery.Success;
            oQuery.Close();
        }

        // Evaluated left to right with short-circuiting, so the sequence is reset only when both
        // the base step and the SQL step succeed.
        result = base.AfterImport() && lFinishOk && SetCurrentId("room_id_seq");
        return result;
    }

    public override void Focus()
    {
        SetFocus();
    }

    public override string GetCaption()
    {
        return (string)this.Caption;
    }

    [ClipperCallingConvention("nResult")]
    public override Usual EndDialog(params Usual[] a)
    {
        Usual result;

        Usual nResult = a?.Length > 0 ? a[0] : Usual._NIL;

        // The argument is cast to int before the base call, and any registered closing handler
        // receives this value first.
        var nResultInt = (int)nResult;

        if (this.eDialogClosingEvent != null)
        {
            this.eDialogClosingEvent(this, nResultInt);
        }

        result = base.EndDialog(nResult);
        return result;
    }

    [ClipperCallingConvention()]
    public override bool BeforeImport(params Usual[] a)
    {
        bool result;

        // nextval both returns and consumes a value; the result is kept in nCurrentId for
        // SetCurrentId in AfterImport.
        result = ReadCurrentId("room_id_seq");

        return result;
    }

    // This is called after a file has successfully been read/parsed
    // Use it to handle what needs to be done before contnuing with the actual import
    protected override void HandleSheetWasRead()
    {
        // Reapplies the mandatory flags from the dropdown after a sheet is read, so attribute
        // validation uses the current selection.
        SelectedRoomOptionChanged((string)((ComboBox)(ListBox)this.oRoomOptions.Control).CurrentItem);
    }

    [ClipperCallingConvention()]
    public override Array BuildImportAttributes(params Usual[] a)
    {
        Array result;

        Array aOptions = new Array();

        aOptions = new StandardRoomAttributeBuilder(oProject).ImportAttribs();

        // Users with restricted write rights can update only the note, besides the code and name
        // columns that identify rooms.
        this.lHasLimitedRoomRights = this.oProject.User.RoomRights == PermissionLevel.RestrictedWrite;
        if (this.lHasLimitedRoomRights)
        {
            Array aNewOptions = new Array();
            int noptions = (int)VulcanRTFuncs.Functions.ALen(aOptions);
            for (int i = 1; i <= noptions; i++)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aOptions[i - 1], "SIMPLEIMPORTATTRIBUTE"))
                {
                    SimpleImportAttribute oAttribute = (SimpleImportAttribute)Usual.ToObject(aOptions[i - 1]);
                    if (oAttribute.AssignSymbol == new Symbol("NAME"))
                    {
                        // The name and code attributes are remembered but not added to
                        // aNewOptions; they come back through aCustomAttributes, so the restricted
                        // list ends up as code, name, note.
                        this.oRoomNameAttribute = oAttribute;
                    }
                    else if (oAttribute.AssignSymbol == new Symbol("ROOMFUNCTIONNUMBER"))
                    {
                        this.oRoomCodeAttribute = oAttribute;
                    }
                    else if (oAttribute.AssignSymbol == new Symbol("NOTE"))
                    {
                        this.oNoteAttribute = oAttribute;
                        VulcanRTFuncs.Functions.AAdd(aNewOptions, __Usual.op_Implicit(oAttribute));
                    }
                }
            }
            aOptions = aNewOptions;
            this.aCustomAttributes = new Array(__Usual.op_Implicit(this.oRoomCodeAttribute), __Usual.op_Implicit(this.oRoomNameAttribute));
        }
        else
        {
            // Full rights keep every built attribute and only remember the name and code
            // attributes, which ImportRow needs for lookup.
            int noptions = (int)VulcanRTFuncs.Functions.ALen(aOptions);
            for (int i = 1; i <= noptions; i++)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aOptions[i - 1], "SIMPLEIMPORTATTRIBUTE"))
                {
                    SimpleImportAttribute oAttribute = (SimpleImportAttribute)Usual.ToObject(aOptions[i - 1]);
                    if (oAttribute.AssignSymbol == new Symbol("NAME"))
                    {
                        this.oRoomNameAttribute = oAttribute;
                    }
                    else if (oAttribute.AssignSymbol == new Symbol("ROOMFUNCTIONNUMBER"))
                    {
                        this.oRoomCodeAttribute = oAttribute;
                    }
                }
            }
        }

        this.oWindowCache = oProject.RFPWindowCache;
        this.oFieldDataManager = new StdRFPFieldDataManager(oProject);
        this.cDynDataName = Language.GetLang("LANG_RFP");

        // Custom attributes come first in the merged array, ahead of the built options.
        result = Library.Functions.ArrayMerge(this.aCustomAttributes, aOptions);
        return result;
    }

    [ClipperCallingConvention("oControlEvent")]
    public override Usual ListBoxSelect(params Usual[] a)
    {
        Usual result;

        Usual oControlEvent = a?.Length > 0 ? a[0] : Usual._NIL;
        // The base handler runs first; only a change in the room identification dropdown updates
        // the mandatory flags here.
        base.ListBoxSelect(oControlEvent);
        ControlEvent oEvent = (ControlEvent)Usual.ToObject(oControlEvent);

        string cSelectedOption = "";

        // The room identification dropdown
        if (oEvent.Control == this.oRoomOptions.Control)
        {
            cSelectedOption = (string)((ComboBox)(ListBox)this.oRoomOptions.Control).CurrentItem;
            SelectedRoomOptionChanged(cSelectedOption);
        }

        result = Usual._NIL;
        return result;
    }

    private void SelectedRoomOptionChanged(string cSelectedOption)
    {
        // An option that matches neither constant leaves both attributes optional.
        SetMandatoryAttributeStatus(OPTION_ROOM_CODE, (cSelectedOption == OPTION_ROOM_CODE), false);
        SetMandatoryAttributeStatus(OPTION_ROOM_NAME, (cSelectedOption == OPTION_ROOM_NAME), false);
    }
    public override void NotifyImportDone(bool lCommitted)
    {

    }

    protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new ImportAndUpdateMsgLogger(Language.GetLang("LANG_STANDARD_ROOMS_WAS_IMPORTED_OR_UPDATED"));
    }

    [ClipperCallingConvention()]
    protected override void InitializeAttributes(params Usual[] a)
    {

    }

    /// <summary>
    /// Returns true only when the text parses as an unsigned 32-bit number, e.g. "120" gives true
    /// and "A12" gives false.
    /// </summary>
    private bool IsNumber(string cCode)
    {
        try
        {
            Convert.ToUInt32(cCode);
            return true;
        }
        catch (FormatException)
        {
            // ignore
        }

        return false;
    }

    private bool IsStandardRoomExists(string cRoomFuncNo)
    {
        // Linear scan over the rooms keyed by function number, comparing each room's
        // RoomFunctionNumber to the argument.
        foreach (var c in this.oAllRoomsByCode)
        {
            StandardRoom oRoom = (StandardRoom)c.Value;
            if (oRoom.RoomFunctionNumber == cRoomFuncNo)
            {
                return true;
            }
        }

        return false;
    }

    [ClipperCallingConvention()]
    private void LoadRoomMaps(params Usual[] a)
    {
        string cSQL = "";
        SQLQuery oQuery;
        StandardRoom oRoom;
        string cRoomFuncNo = "";
        string cNameKey = "";
        bool lMapByFuncNumber = false;
        bool lMapByName = false;

        this.oAllRoomsByCode = new Dictionary<string, StandardRoom>();
        this.oAllRoomsByKey = new Dictionary<string, StandardRoom>();
        this.oDuplicateRooms = new Dictionary<string, StandardRoom>();

        // find our how we should key our dic
        if (cSelectedRoomIDOption == OPTION_ROOM_CODE)
        {
            lMapByFuncNumber = true;
        }
        else if (cSelectedRoomIDOption == OPTION_ROOM_NAME)
        {
            lMapByName = true;
        }
        else
        {
            // fallback default to match by room function number
            lMapByFuncNumber = true;
        }

        // Sorting by function number makes the order stable, so the room kept in each map for a
        // repeated key is always the first in that order.
        cSQL = "SELECT * FROM standard_room s ORDER BY room_func_no";

        oQuery = new SQLQuery(oProject.Connection, cSQL, null, false);

        // On a failed query the maps stay empty, so every row later logs that no room was found.
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }

        while (!oQuery.EOF)
        {
            oRoom = new StandardRoom(Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
            cRoomFuncNo = oRoom.RoomFunctionNumber;

            if (lMapByFuncNumber)
            {
                cNameKey = cRoomFuncNo;
            }
            else if (lMapByName)
            {
                cNameKey = oRoom.Name;
            }


            // Example with name matching: two rooms called "Office" sort in function number order.
            // The first goes into oAllRoomsByKey and the second into oDuplicateRooms, so an
            // "Office" row is rejected as ambiguous. Any third room with that name is ignored.
            if (this.oAllRoomsByKey.ContainsKey(cNameKey))
            {
                if (!this.oDuplicateRooms.ContainsKey(cNameKey))
                {
                    this.oDuplicateRooms.Add(cNameKey, oRoom);
                }
            }
            else
            {
                this.oAllRoomsByKey.Add(cNameKey, oRoom);
            }

            // This map always uses function numbers and keeps only the first room for each.
            if (!this.oAllRoomsByCode.ContainsKey(cRoomFuncNo))
            {
                this.oAllRoomsByCode.Add(cRoomFuncNo, oRoom);
            }

            oQuery.Skip(1);
        }

        oQuery.Close();
    }

    private bool ReadCurrentId(string cSequenceName)
    {
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new Array(cSequenceName));

        if (!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }

        this.nCurrentId = (int)oQuery.FieldGet(1);

        oQuery.Close();

        return true;
    }

    private bool SetCurrentId(string cSequenceName)
    {
        // setval makes the next nextval return nCurrentId + 1; if BeforeImport read 500, the
        // sequence continues at 501 after the import.
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT setval(?,?)", new Array(cSequenceName, this.nCurrentId));

        if (!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }

        oQuery.Close();

        return true;
    }

    public override bool _ValidateImportAttributes(Array aAttribs)
    {
        string cRoomIdOption = "";
        bool lBaseValidationResult = false;

        // The base result is stored but returned only after the room maps are loaded, so the maps
        // are built even when base validation fails.
        lBaseValidationResult = base._ValidateImportAttributes(aAttribs);

        cRoomIdOption = (string)((ComboBox)(ListBox)this.oRoomOptions.Control).CurrentItem;
        if (cRoomIdOption == OPTION_ROOM_CODE || cRoomIdOption == OPTION_ROOM_NAME)
        {
            this.cSelectedRoomIDOption = cRoomIdOption;
        }
        else
        {
            // Fails before LoadRoomMaps, leaving the maps from any earlier validation in place.
            this.oLogger.LogErr("Invalid room identification option selected: '" + cRoomIdOption + "'");
            return false;
        }

        // Must run after cSelectedRoomIDOption is set, because the maps are keyed by the chosen
        // option.
        this.LoadRoomMaps();

        return lBaseValidationResult;
    }

    /// <summary>
    /// A one-parameter codeblock for AScan that matches array elements which are
    /// DynamicImportAttribute instances.
    /// </summary>
    private sealed class DynamicImportAttributeMatcher : Codeblock
    {
        internal DynamicImportAttributeMatcher() : base(1)
        {
        }

        public override Usual Eval(params Usual[] a)
        {
            Usual oItem = a?.Length > 0 ? a[0] : Usual._NIL;
            return VulcanRTFuncs.Functions.IsInstanceOf(Usual.ToObject(oItem), "DynamicImportAttribute");
        }
    }
}
