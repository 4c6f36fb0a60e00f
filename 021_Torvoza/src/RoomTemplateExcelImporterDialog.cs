/*
 * Imports standard room templates from spreadsheet rows. BuildImportAttributes finds the name and
 * code attributes and sets up the RFP field data manager. _ValidateImportAttributes requires the
 * name column and loads existing rooms by code. BeforeImport reads the next id from room_id_seq,
 * and ImportRow gives each imported room nCurrentId, saves it with its RFP data and advances the
 * id. AfterImport adds implied logical RFP values and writes the id back to the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Library;
using System.Windows;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Desktop.Common.Dialogs.Legacy;


using System.Windows.Forms;

using Vo.ProjectLibrary;
using Languages;
using Vulcan;
using Vulcan.VO;
using Infrastructure.Preferences;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

public class RoomTemplateExcelImporterDialog : ExcelUpdaterDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    /// <summary>
    /// Set by BuildImportAttributes from the attribute whose assign symbol is ROOMFUNCTIONNUMBER.
    /// ImportRow dereferences it, so the builder must supply it.
    /// </summary>
    private SimpleImportAttribute oRoomCodeAttribute;
    /// <summary>
    /// Set from the NAME attribute. Validation and ImportRow dereference it.
    /// </summary>
    private SimpleImportAttribute oRoomNameAttribute;
    private string cDefaultPrefix = "";
    private string cSeperator = "";
    /// <summary>
    /// The id for the next imported room. ReadCurrentId seeds it, ImportRow advances it after each
    /// imported room, and SetCurrentId stores it in the sequence.
    /// </summary>
    private int nCurrentId = 0;
    /// <summary>
    /// The three maps are filled by LoadRoomMaps and keyed by room function number.
    /// </summary>
    private Dictionary<string, StandardRoom> oAllRoomsByCode;
    private Dictionary<string, StandardRoom> oAllRoomsByKey;
    private Dictionary<string, StandardRoom> oDuplicateRooms;

    public RoomTemplateExcelImporterDialog(nint oOwner, Project oProject)
        : base(oOwner, oProject, true)
    {
        this.lEnableMatchedFields = true;
        this.Caption = Language.GetLang("LANG_IMPORT_ROOM_TEMPLATES_FROM_EXCEL");

        cDefaultPrefix = oProject.AppData.GetPreferenceValue("func_no_std_room_prefix");
        cSeperator = oProject.AppData.GetPreferenceValue("func_no_std_room_seperator");

    }

    #region IVulcanDialog Members

    public unsafe override nint GetHandle()
    {
        return (nint)Handle();
    }


    private EventHandler<int> eDialogClosingEvent;
    /// <summary>
    /// EndDialog raises this with the dialog result before the dialog closes.
    /// </summary>
    public override EventHandler<int> DialogClosingEvent
    {
        get
        {
            return eDialogClosingEvent;
        }
        set
        {
            eDialogClosingEvent = value;
        }
    }

    #endregion

    /// <summary>
    /// Returns true for a row that is skipped or imported, and false with a logged error when
    /// saving or an attribute import fails.
    /// </summary>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        ImportAttribute oCurrentAttrib;

        oLogger.CurrentRowAffected = false;

        string cFuncNo = "";
        String cName = "";
        bool cFlagIsSet = false;
        bool bRFPSearchWordCorrect = false;

        if (oRoomNameAttribute.IncludeInImport)
        {
            // DataColInRow is 1-based and the array is 0-based; for example, column 3 reads
            // element 2.
            cName = FromExcelToString(aRowData.__GetElement(checked(oRoomNameAttribute.DataColInRow - 1)));
        }
        // A row with no name is skipped silently and not counted.
        if (Empty(cName))
        {
            return true;
        }

        StandardRoom oRoom = new ImportStandardRoom(nCurrentId, oProject);

        if (oRoomCodeAttribute.IncludeInImport)
        {
            cFuncNo = FromExcelToString(aRowData.__GetElement(checked(oRoomCodeAttribute.DataColInRow - 1)));
            
            if (!Empty(cFuncNo))
            {
                // A code already present among the rooms loaded at validation is logged, and the
                // row is skipped while the import goes on.
                if (IsStandardRoomExists(cFuncNo))
                {
                    oLogger.LogErr(string.Format(Language.GetLang("LANG_STANDARD_ROOM_WITH_CODE_ALREADY_EXISTS"), Language.GetLang("LANG_CODE"), cFuncNo));
                    return true;
                }

                oRoom.RoomFunctionNumber = cFuncNo;
            }
        }

        // The codeblock finds any DynamicImportAttribute in the list. When one is present, the
        // field data manager is pointed at this room so its RFP values can be collected.
        if (AScan(aAttributes, (Codeblock)new IsDynamicAttributeBlock()) != 0)
        {
            cFlagIsSet = true;
            bRFPSearchWordCorrect = true;
            oFieldDataManager.Item = oRoom;
        }

        //import all atributes
        int n = checked((int)ALen(aAttributes));
        for (int i = 1; i <= n; i = checked(i + 1))
        {
            oCurrentAttrib = (ImportAttribute)__Usual.ToObject(aAttributes.__GetElement(checked(i - 1)));
            // The code was already applied above, so the code attribute is not imported again.
            if ((object)oCurrentAttrib == (object)oRoomCodeAttribute)
            {
                continue;
            }
            // The room is saved before the first dynamic attribute imports, so the room row exists
            // before RFP data is attached to it. Clearing the flag limits this to one save.
            if (bRFPSearchWordCorrect && oCurrentAttrib is DynamicImportAttribute)
            {
                bRFPSearchWordCorrect = false; //Attach RFP info its only possible to add one RFP to a room
                if (!oRoom.Save())
                {
                    oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
                    return false;
                }
            }
            if (!oCurrentAttrib.ImportData(oRoom, aRowData))
            {
                oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_IMPORT_ATTRIBUTE_FOR_STANDARD_ROOM"), oCurrentAttrib.Name, oRoom.Name));
                return false;
            }
        }
   


        // A second save stores the attributes imported after the early save.
        if (!oRoom.Save())
        {
            oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ROOM"));
            return false;
        }  


        if (cFlagIsSet)
        {
            // Ok needs nothing more. AffectedRows marks the row, which feeds oLogger.AffectedRows
            // checked in AfterImport. Any other result fails the row.
            SaveResult oResult = oFieldDataManager.SaveOptimized();
            if (oResult == SaveResult.Ok)
            {
            }
            else if (oResult == SaveResult.AffectedRows)
            {
                oLogger.CurrentRowAffected = true;
            }
            else
            {
                oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                return false;
            }
        }

        
        RoomPreferencesManager manager = oProject.RoomPreferencesManager;
        string cRoomName = oRoom.Name;
        // The name is added to the preference list only when no exact match exists yet.
        if (AScanExact(manager.RoomNames, cRoomName) == 0)
        {
            manager.AddRoomName(cRoomName);
        }

        ((ImportAndUpdateMsgLogger)oLogger).IncreaseImportedRows(1);
        // The id advances only for imported rows, so a skipped row does not use up an id.
        nCurrentId = checked(nCurrentId + 1);

        return true;
    }

    public override bool AfterImport(params __Usual[] _)
    {
        bool lFirstStep = true;

        // This runs only when some row saved RFP data and a dynamic attribute was included in the
        // import.
        if (oLogger.AffectedRows > 0 && IncludeDynamicAttributeInImport())
        {
            //insert logical field = true for sub level fields
            string cSql = "INSERT INTO rfp_data_std_room" +
                                "(flag_no, group_no, group_element_no, field_no, logical_data, room) " +
                            "SELECT DISTINCT " +
                                "f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, TRUE, d2.room " +
                            "FROM " +
                                "rfp_field f1, " +
                                "rfp_field f2, " +
                                "rfp_data_std_room d2 " +
                            "WHERE " +
                                "f1.type='l' AND " +
                                "f1.flag_no=f2.flag_no AND " +
                                "trim(f2.disabled_by[3])=f1.group_no and " +
                                "trim(f2.disabled_by[2]) = f1.group_element_no and " +
                                "trim(f2.disabled_by[1]) = f1.field_no AND " +
                                "d2.flag_no=f2.flag_no and " +
                                "d2.group_no=f2.group_no AND " +
                                "d2.group_element_no=f2.group_element_no AND " +
                                "d2.field_no=f2.field_no AND " +
                                "NOT EXISTS (select * from rfp_data_std_room d1 " +
                                           "WHERE " +
                                           "d1.flag_no=f1.flag_no and " +
                                           "d1.group_no=f1.group_no AND " +
                                           "d1.group_element_no=f1.group_element_no AND " +
                                           "d1.field_no=f1.field_no AND " +
                                           "d1.room=d2.room)";

            // For each saved value d2 whose field f2 lists a logical field f1 of the same flag in
            // disabled_by (element 3 group, 2 group element, 1 field), the query inserts TRUE for
            // f1 on the same room unless that room already has a value for f1.
            var oQ = new SQLQuery(oProject.Connection, cSql, null);
            lFirstStep = oQ.Success;
            oQ.Close();
        }

        // Because && short-circuits, the sequence is not updated when the base step or the insert
        // fails.
        var lSuperResult = base.AfterImport() && lFirstStep && SetCurrentId("room_id_seq");

        return lSuperResult;
    }

    public override void Focus()
    {
        this.SetFocus();
    }

    public override string GetCaption()
    {
        return (string)this.Caption;
    }

    public override __Usual EndDialog(params __Usual[] a)
    {
        // Defaults to an empty value when no argument is given. The same value goes to the event
        // and to the base.
        __Usual nResult = default(__Usual);
        if (a != null && a.Length > 0)
        {
            nResult = a[0];
        }

        if (eDialogClosingEvent != null)
        {
            eDialogClosingEvent(this, (int)nResult);
        }

        return base.EndDialog(nResult);
    }

    public override bool BeforeImport(params __Usual[] aFlag)
    {
        // Consumes one sequence value to seed nCurrentId before any row is imported.
        return ReadCurrentId("room_id_seq");
    }

    public override __Array BuildImportAttributes(params __Usual[] _)
    {
        __Array aSpecialAttribs = new __Array();
        aSpecialAttribs = new StandardRoomAttributeBuilder(oProject).ImportAttribs();

        //set room code and name attribs
        var n = checked((int)ALen(aSpecialAttribs));
        // Finds the name and code attributes by their assign symbol. The type check guards the
        // cast.
        for (int i = 1; i <= n; i = checked(i + 1))
        {
            if (IsInstanceOfUsual(aSpecialAttribs.__GetElement(checked(i - 1)), "SIMPLEIMPORTATTRIBUTE"))
            {
                var oSimpleAttrib = (SimpleImportAttribute)__Usual.ToObject(aSpecialAttribs.__GetElement(checked(i - 1)));
                if (oSimpleAttrib.AssignSymbol == new __Symbol("NAME"))
                {
                    oRoomNameAttribute = oSimpleAttrib;
                }
                else if (oSimpleAttrib.AssignSymbol == new __Symbol("ROOMFUNCTIONNUMBER"))
                {
                    oRoomCodeAttribute = oSimpleAttrib;
                }
            }
        }

        // The RFP window cache and the standard-room field data manager are what ImportRow later
        // uses for dynamic attributes.
        oWindowCache = this.oProject.RFPWindowCache;
        oFieldDataManager = new StdRFPFieldDataManager(oProject);
        cDynDataName = Language.GetLang("LANG_RFP");

        //add general attribs to specific ones
        return Library.Functions.ArrayMerge(aCustomAttributes, aSpecialAttribs);
    }

    public override void NotifyImportDone(bool lCommitted)
    {
    }

    protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new ImportAndUpdateMsgLogger(Language.GetLang("LANG_STANDARD_ROOMS_WAS_IMPORTED_OR_UPDATED"));
    }

    protected override void InitializeAttributes(params __Usual[] _)
    { }

    /// <summary>
    /// Returns true when the text parses as an unsigned 32-bit integer. A FormatException gives
    /// false.
    /// </summary>
    private bool IsNumber(string cCode)
    {
        bool condition = false;
        try
        {
            Convert.ToUInt32(cCode);
            condition = true;
        }
        catch (FormatException)
        {
            return false;
        }
        if (condition)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans the rooms loaded by LoadRoomMaps for an exact, case-sensitive match on the function
    /// number.
    /// </summary>
    private bool IsStandardRoomExists(string cRoomFuncNo)
    {
        foreach (StandardRoom room in oAllRoomsByCode.Values)
        {
            if (room.RoomFunctionNumber == cRoomFuncNo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Loads all room maps
    /// </summary>
    private void LoadRoomMaps(params __Usual[] _)
    {
        string cCode;
        SQLQuery oQuery;
        StandardRoom oRoom;
        string cFuncNo;
        string cKey;
        // If the query fails, the maps stay empty, so no code counts as existing.
        oAllRoomsByCode = new Dictionary<string, StandardRoom>();
        oAllRoomsByKey = new Dictionary<string, StandardRoom>();
        oDuplicateRooms = new Dictionary<string, StandardRoom>();

        cCode = "SELECT * FROM standard_room s ORDER BY room_func_no";

        oQuery = new SQLQuery(oProject.Connection, cCode, null, false);

        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }

        while (!oQuery.EOF)
        {
            oRoom = new StandardRoom(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")), oProject);
            cFuncNo = oRoom.RoomFunctionNumber;
            cKey = cFuncNo;

            // The first room for each code goes into both key maps; only the first later duplicate
            // is kept. For example, rooms A, B and C with code "10" leave A in the maps and B in
            // oDuplicateRooms.
            if(oAllRoomsByKey.ContainsKey(cKey))
            {
                if(!oDuplicateRooms.ContainsKey(cKey))
                    oDuplicateRooms.Add(cKey,oRoom);
            }
            else    
                oAllRoomsByKey.Add(cKey, oRoom);

            if(!oAllRoomsByCode.ContainsKey(cFuncNo))
                oAllRoomsByCode.Add(cFuncNo, oRoom);

            oQuery.Skip(1);
        }
        oQuery.Close();
    }

    private bool ReadCurrentId(string cSequenceName)
    {
        // With nextval returning 41, the first room gets id 41.
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(cSequenceName));
        if (!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }
        nCurrentId = (int)oQuery.FieldGet(1);
        oQuery.Close();

        return true;
    }

    private bool SetCurrentId(string cSequenceName)
    {
        // After rooms 41 to 43, nCurrentId is 44. In PostgreSQL, setval(seq, 44) makes the next
        // nextval return 45.
        SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT setval(?,?)",
            new __Array(cSequenceName, nCurrentId));

        if (!oQuery.Success)
        {
            oQuery.Close();
            return false;
        }
        oQuery.Close();

        return true;
    }

    public override bool _ValidateImportAttributes(__Array aAttribs)
    {
        bool lIsValid = base._ValidateImportAttributes(aAttribs);
        if (!oRoomNameAttribute.IncludeInImport)
        {
            oRoomNameAttribute.MarkError();
            lIsValid = false;
        }
        // The existing room codes are loaded here whether or not validation passed;
        // IsStandardRoomExists depends on this.
        LoadRoomMaps();

        return lIsValid;
    }

    /// <summary>
    /// A one-argument codeblock that returns whether its argument is a DynamicImportAttribute.
    /// ImportRow uses it with AScan.
    /// </summary>
    private sealed class IsDynamicAttributeBlock : Codeblock
    {
        internal IsDynamicAttributeBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            return IsInstanceOf(__Usual.ToObject(Codeblock._BlockArg(aArgs, 0)), "DynamicImportAttribute");
        }
    }
}
