/*
 * Handles room operations for one project. These include copying and creating RFP data, equipment
 * lists and surface treatments between rooms, opening or reusing editor windows, showing logs, and
 * serving rows of a room query to list and tree code. Most operations follow the same path: turn
 * the input into an array of rooms with RoomInputArray, let the user pick a source room or
 * standard-room template in a modal dialog, ask for confirmation, then call a method on each room
 * or send SQL over the project connection. Many RFP and surface-treatment changes end by sending
 * NOTIFY with ROOMCORECHANGED or CURRENTROOMCORECHANGED to the shell window. GetItems must run
 * before the GetItem accessors, because they read whatever row oCurrentQuery is on. The RFP view
 * filters that the constructor loads back CurrentRfpViewFilter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Domain;
using Frontend.WPF.Dialogs;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Lang = Torvoza.Galtenix.Language.Language;
using FinishesWindow = ProjectLibrary.FinishesWindow;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;
using RFPDynFieldSelectorDialog = Torvoza.Galtenix.RFPDynFieldSelectorDialog;
using SurfaceTreatmentWindow = WindowsLib.ProjectWindows.SurfaceTreatmentWindow;

/// <summary>
/// All database work goes through oProject.Connection, and the project's ShellWindow owns most of
/// the dialogs and carries the pointer changes. Rooms arrive either as Vulcan arrays read with
/// one-based loop counters or as single objects. Type checks use IsInstanceOf with the upper-case
/// class names ROOM and STANDARDROOM.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomManager : Torvoza.Galtenix.Classes.NewManager
{
    /// <summary>
    /// Pointer codes passed to Vulcan.VO.Pointer on the shell window. nPointerWait is set before
    /// queries or slow dialog construction, and nPointerArrow puts the pointer back. A method that
    /// sets the first should reach the second on each of its exits, or the pointer stays changed
    /// after it returns.
    /// </summary>
    private const int nPointerWait = 5;
    private const int nPointerArrow = 6;

    // Methods
    public RoomManager(Torvoza.Galtenix.Classes.Project oProject) : base(oProject, new Torvoza.Galtenix.Classes.RoomAttributeBuilder(oProject))
    {
        this.cReportSavedType = "Room";
        // Both view filters are loaded only for users whose RoomRights value is below 4. For other
        // users oDefaultRfpView and oLastUsedRfpViewFilter stay unset, so CurrentRfpViewFilter has
        // nothing to return. The default is read from the database first, then the last-used name
        // is read from the project's registry preferences.
        if ((int)this.oProject.User.RoomRights < 4)
        {
            this.LoadRfpViewFilter();
            this.LoadLastUsedRfpViewFilter();
        }
        // These are static hooks, so the most recently built manager becomes the window source for
        // SYVARO.
        SYVARO.Finishes.View.ShowRoomLog.VulcanWindowSource = this;
        SYVARO.Finishes.ShowItemDetailsCommand.VulcanWindowSource = this;
    }

    /// <summary>
    /// Inserts one mapping row that GeneratedDrawingName later looks up by name and description.
    /// The placeholders are bound in the order name, description, drawing name, which is not the
    /// order of the arguments, so keep the array aligned with the column list. Returns the query's
    /// Success flag.
    /// </summary>
    public virtual bool AddRoomDrawingName(string cDrawingName, string cName, string cDescription)
    {
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "INSERT INTO room_drawing_name(name, description, drawing_name) VALUES (?,?,?)", new __Array(new __Usual[] { cName, cDescription, cDrawingName }), true);
        bool result = query.Success;
        query.Close();
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual Torvoza.Galtenix.Classes.LevelItem BuildLevelTree(params __Usual[] aArgs)
    {
        Torvoza.Galtenix.Classes.LevelItem result;
        Torvoza.Galtenix.Classes.LevelItem item = new Torvoza.Galtenix.Classes.RoomLevelTopItem(0, "", this.oProject);
        if (!this._BuildLevelTree(new Torvoza.Galtenix.Classes.RoomLevelItemFactory(this.oProject), new __Array(new __Usual[] { this.oProject.Number }), item))
        {
            result = null;
        }
        else
        {
            result = item;
        }
        return result;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual Torvoza.Galtenix.Classes.LevelItem BuildLevelTreeSimple(params __Usual[] aArgs)
    {
        Torvoza.Galtenix.Classes.LevelItem result;
        Torvoza.Galtenix.Classes.LevelItem item = new Torvoza.Galtenix.Classes.RoomLevelTopItem(0, "", oProject);
        if (!this._BuildLevelTree(new Torvoza.Galtenix.Classes.RoomLevelItemSimpleFactory(oProject), new __Array(new __Usual[] { oProject.Number }), item))
        {
            result = null;
        }
        else
        {
            result = item;
        }
        return result;
    }

    /// <summary>
    /// Replaces the equipment list of type oListType in each room of aRooms with a copy from one
    /// source room. The source room is chosen in a dialog that offers only rooms already holding
    /// that list type. Returns false when the array is empty, no source is chosen, the only target
    /// is the source itself, or the warning is declined. Otherwise each room is processed in order
    /// and the method returns true once the loop completes.
    /// </summary>
    public virtual bool CopyEquipmentFrom(__Array aRooms, Vulcan.VO.Window oWin, EquipmentListType oListType)
    {
        bool result;
        if (VulcanRTFuncs.Functions.Empty(aRooms))
        {
            result = false;
        }
        else
        {
            Torvoza.Galtenix.Classes.AbstractRoom fromRoom = this.GetRoomToCopyEquipmentFrom(oListType);
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(fromRoom)))
            {
                result = false;
            }
            else
            {
                // The copy-to-itself check runs only when exactly one room is selected. In a
                // selection of several rooms, the source room is processed like the others.
                if ((VulcanRTFuncs.Functions.ALen(aRooms) == 1) && (((Torvoza.Galtenix.Classes.AbstractRoom)__Usual.ToObject(aRooms.__GetElement(0))).ID == fromRoom.ID))
                {
                    Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                    result = false;
                }
                else if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"), string.Format(Lang.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"), fromRoom.RoomFunctionNumber), oWin))
                {
                    result = false;
                }
                else
                {
                    // nCopied is incremented for every room that gets past the error prompt. It
                    // matters only on cancel, where it decides the return value.
                    int nCopied = 0;
                    uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
                    uint i = 1;
                    while (i <= aLen)
                    {
                        Torvoza.Galtenix.Classes.AbstractRoom room = (Torvoza.Galtenix.Classes.AbstractRoom)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                        if (!room.CopyEquipmentFrom(fromRoom.ID, oListType))
                        {
                            // A failed room lets the user choose between continuing and aborting.
                            // On abort the method returns true when at least one earlier room went
                            // through the loop, and false when the first room failed. Rooms
                            // already handled keep their new equipment.
                            if (!Library.Functions.OkCancelBox($"{Lang.GetLang("LANG_ERROR")}: {room.RoomFunctionNumber}", Lang.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"), oWin))
                            {
                                return (nCopied != 0);
                            }
                        }
                        // Load(null) reloads the in-memory room so that callers holding this
                        // object see the equipment now in the database.
                        room.Load(null);
                        nCopied++;
                        i += 1;
                    }
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The source is passed as null, so _CopyPartOfRFP asks the user to pick one. oToRoom becomes
    /// the only target.
    /// </summary>
    public virtual bool CopyPartOfRFPFrom(Torvoza.Galtenix.Classes.Room oToRoom)
    {
        return this._CopyPartOfRFP(null, oToRoom);
    }

    /// <summary>
    /// Copies chosen RFP fields from a standard room template into the standard room oToRoom. The
    /// order is: field selection, then template selection, then a self-copy check, then
    /// confirmation. Leaving any step returns false before anything is written. The copy itself is
    /// one batch of copy_rfp_field calls, followed by an insert that adds the implied logical rows.
    /// </summary>
    public virtual bool CopyPartOfRFPFromStdRoom(Torvoza.Galtenix.Classes.StandardRoom oToRoom)
    {
        bool result;
        RFPDynFieldSelectorDialog dialog = new RFPDynFieldSelectorDialog(oProject.ShellWindow, oProject);
        dialog.Caption = Lang.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        dialog.Show(3);
        // Only a Result of 1 counts as acceptance. Any other result leaves voArray null, which
        // Empty then treats as no fields chosen.
        __Array voArray = (dialog.Result == 1) ? dialog.SelectedFields : null;
        if (VulcanRTFuncs.Functions.Empty(voArray))
        {
            result = false;
        }
        else
        {
            // SelectStandardRoomRFPTemplate returns 0 when the selector is cancelled, so 0 ends
            // the method here.
            int nStandardRoomID = this.SelectStandardRoomRFPTemplate(new __Usual[0]);
            if (nStandardRoomID == 0)
            {
                result = false;
            }
            else if (oToRoom.ID == nStandardRoomID)
            {
                Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                result = false;
            }
            else if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
            {
                result = false;
            }
            else
            {
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
                string cSQL = "";
                __Array aParams = new __Array(new __Usual[0]);
                // Builds one statement per chosen field. The room IDs are written into the text as
                // integers, while the four field keys are bound parameters appended in the same
                // order as the placeholders. For example, two fields give two SELECT
                // copy_rfp_field statements and eight parameters: FlagNo, GroupNo, GroupElementNo
                // and FieldNo for the first field, then the same four for the second.
                uint nFieldCount = VulcanRTFuncs.Functions.ALen(voArray);
                for (uint i = 1; i <= nFieldCount; i += 1)
                {
                    Domain.DynGui.FieldCache aField = (Domain.DynGui.FieldCache)__Usual.ToObject(voArray.__GetElement((int)i - 1));
                    cSQL = cSQL + $"SELECT copy_rfp_field({nStandardRoomID},{oToRoom.ID},'S',?,?,?,?); ";
                    VulcanRTFuncs.Functions.AAdd(aParams, aField.FlagNo);
                    VulcanRTFuncs.Functions.AAdd(aParams, aField.GroupNo);
                    VulcanRTFuncs.Functions.AAdd(aParams, aField.GroupElementNo);
                    VulcanRTFuncs.Functions.AAdd(aParams, aField.FieldNo);
                }
                // The whole batch is sent as one query and judged by a single Success flag. The
                // pointer is restored on both outcomes.
                Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(this.oProject.Connection, cSQL, aParams, false);
                if (!query.Success)
                {
                    query.Close();
                    oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                    result = false;
                }
                else
                {
                    query.Close();
                    // For every field f2 that holds data for the target standard room, this finds
                    // the field f1 of type 'l' in the same flag that f2's disabled_by entries
                    // name. Element 3 matches the group, 2 the group element and 1 the field. It
                    // then inserts a true row for f1 unless the room already has one. DISTINCT
                    // keeps one row per f1 when several f2 name it. The only parameter is the
                    // target room ID.
                    cSQL = "INSERT INTO rfp_data_std_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_std_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND d2.room=? AND NOT EXISTS (select * from rfp_data_std_room d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";
                    query = new Vo.Library.SQLQuery(base.oProject.Connection, cSQL, new __Array(new __Usual[] { oToRoom.ID }));
                    query.Close();
                    oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                    result = true;
                }
            }
        }
        return result;
    }

    public virtual bool CopyPartOfRFPTo(Torvoza.Galtenix.Classes.Room oFromRoom)
    {
        return this._CopyPartOfRFP(oFromRoom, null);
    }

    /// <summary>
    /// Does the work of CopyPartOfRFPFrom and CopyPartOfRFPTo. Exactly one of oFromRoom and oToRoom
    /// is expected. When it is null, the missing side is asked for after the fields have been
    /// chosen: targets come from a multi-select limited to RFP types 1, 3 and 4, and the source
    /// comes from rooms with types 1 to 4. Each target room gets its own batch of copy_rfp_field
    /// calls. Then one insert adds the implied logical rows for all targets, and ROOMCORECHANGED is
    /// sent.
    /// </summary>
    private bool _CopyPartOfRFP(Torvoza.Galtenix.Classes.Room oFromRoom, Torvoza.Galtenix.Classes.Room oToRoom)
    {
        RFPDynFieldSelectorDialog dialog = new RFPDynFieldSelectorDialog(oProject.ShellWindow, oProject);
        dialog.Caption = Lang.GetLang("LANG_CHOOSE_SPESIFICATION_TO_COPY");
        dialog.Show(3);
        if (dialog.Result != 1)
        {
            return false;
        }
        __Array aFields = dialog.SelectedFields;
        if (VulcanRTFuncs.Functions.Empty(aFields))
        {
            return false;
        }
        __Array aRooms;
        // An empty oToRoom means the targets must be chosen. A given oToRoom is wrapped in a
        // one-element array, so both cases share the loops below.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oToRoom)))
        {
            aRooms = this.GetRoomsToCopyRFPTo(false);
            if (VulcanRTFuncs.Functions.Empty(aRooms))
            {
                return false;
            }
        }
        else
        {
            aRooms = new __Array(new __Usual[] { __Usual.op_Implicit(oToRoom) });
        }
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFromRoom)))
        {
            oFromRoom = this.GetRoomToCopyRFPFrom();
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFromRoom)))
            {
                return false;
            }
        }
        // Copying to itself is refused only when the single target equals the source. With several
        // targets the source is skipped inside the loop instead.
        if (VulcanRTFuncs.Functions.ALen(aRooms) == 1)
        {
            Torvoza.Galtenix.Classes.Room onlyRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement(0));
            if (onlyRoom.ID == oFromRoom.ID)
            {
                Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                return false;
            }
        }
        if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_CONFIRM_OVERWRITE_DATA"), oProject.ShellWindow))
        {
            return false;
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        string cSQL = "";
        Vo.Library.SQLQuery query;
        uint nFieldCount = VulcanRTFuncs.Functions.ALen(aFields);
        uint nRoomCount = VulcanRTFuncs.Functions.ALen(aRooms);
        // The progress range runs from 0 to the number of targets. ReportProgress receives the
        // one-based counter, so the bar reaches the end on the last room. For example, the second
        // of five rooms shows "2/5: " followed by the room's function number and name.
        ModalProgressDialog progress = new ModalProgressDialog(oProject.ShellWindow, Lang.GetLang("LANG_UPDATING_ROOMS"));
        progress.Range = new Vulcan.VO.Range(0, nRoomCount);
        progress.Show(3);
        for (uint i = 1; i <= nRoomCount; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            cSQL = "";
            __Array aParams = new __Array(new __Usual[0]);
            progress.ReportProgress((int)i, string.Format("{0}/{1}: {2} {3}", i, nRoomCount, room.RoomFunctionNumber, room.Name));
            // The source room is skipped after its progress step has been reported, so the count
            // still advances through the full range.
            if (room.ID == oFromRoom.ID)
            {
                continue;
            }
            // cSQL and aParams are reset for each room, so every room's batch holds only its own
            // statements. Its four parameters per field follow the same order as the placeholders.
            for (uint j = 1; j <= nFieldCount; j += 1)
            {
                Domain.DynGui.FieldCache aField = (Domain.DynGui.FieldCache)__Usual.ToObject(aFields.__GetElement((int)j - 1));
                cSQL = cSQL + $"SELECT copy_rfp_field({oFromRoom.ID},{room.ID},'U',?,?,?,?); ";
                VulcanRTFuncs.Functions.AAdd(aParams, aField.FlagNo);
                VulcanRTFuncs.Functions.AAdd(aParams, aField.GroupNo);
                VulcanRTFuncs.Functions.AAdd(aParams, aField.GroupElementNo);
                VulcanRTFuncs.Functions.AAdd(aParams, aField.FieldNo);
            }
            query = new Vo.Library.SQLQuery(base.oProject.Connection, cSQL, aParams, false);
            // A failing batch stops the whole run. Targets processed before it keep their copied
            // fields, and the logical-row insert and the notification below do not run.
            if (!query.Success)
            {
                query.Close();
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                progress.DoClose(new __Usual[0]);
                return false;
            }
            query.Close();
        }
        // Builds one placeholder per target, joined with OR, with the IDs bound in the same order.
        // For three rooms the condition reads " d2.room=? OR  d2.room=? OR  d2.room=?" and
        // aRoomIds holds the three IDs. The list includes every chosen room, including one equal
        // to the source.
        string cRoomCondition = "";
        __Array aRoomIds = new __Array(new __Usual[0]);
        for (uint i = 1; i <= nRoomCount; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            cRoomCondition = cRoomCondition + ((i > 1) ? " OR " : "") + " d2.room=?";
            VulcanRTFuncs.Functions.AAdd(aRoomIds, room.ID);
        }
        // Works like the standard-room insert in CopyPartOfRFPFromStdRoom, but on rfp_data_room
        // and for every target at once. The OR condition is wrapped in parentheses, so it binds as
        // one term among the AND clauses.
        cSQL = "INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room) SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room FROM rfp_field f1, rfp_field f2, rfp_data_room d2 WHERE f1.type='l' AND f1.flag_no=f2.flag_no AND trim(f2.disabled_by[3])=f1.group_no and trim(f2.disabled_by[2]) = f1.group_element_no and trim(f2.disabled_by[1]) = f1.field_no AND d2.flag_no=f2.flag_no and d2.group_no=f2.group_no AND d2.group_element_no=f2.group_element_no AND d2.field_no=f2.field_no AND (" + cRoomCondition + ") " + "AND NOT EXISTS (select * from rfp_data_room d1 " + "WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.room=d2.room)";
        query = new Vo.Library.SQLQuery(base.oProject.Connection, cSQL, aRoomIds);
        query.Close();
        // Sends NOTIFY with ROOMCORECHANGED to the shell window once, after all rooms are done,
        // and not once per room.
        VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED") });
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        progress.DoClose(new __Usual[0]);
        return true;
    }

    /// <summary>
    /// Asks for a source room among RFP types 1 to 4, confirms, then copies that room's RFP into
    /// oToRoom. ROOMCORECHANGED is sent only when oToRoom is a ROOM. A standard room target gets
    /// the copy without the notification.
    /// </summary>
    public virtual bool CopyRFPFromUnique(Torvoza.Galtenix.Classes.AbstractRoom oToRoom)
    {
        bool result;
        Torvoza.Galtenix.Classes.Room roomToCopyRFPFrom = this.GetRoomToCopyRFPFrom();
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(roomToCopyRFPFrom)))
        {
            if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
            {
                return false;
            }
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
            oToRoom.CopyRFPFrom(roomToCopyRFPFrom.ID);
            if (VulcanRTFuncs.Functions.IsInstanceOf(oToRoom, "ROOM"))
            {
                VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED") });
            }
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        }
        result = true;
        return result;
    }

    /// <summary>
    /// The pointer is set before the template selector is shown, and each of the three outcomes
    /// restores it. Declining the confirmation returns false with nothing copied.
    /// </summary>
    public virtual bool CopyRFPFromStd(Torvoza.Galtenix.Classes.AbstractRoom oToRoom)
    {
        bool result;
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        int nStandardRoomID = this.SelectStandardRoomRFPTemplate(new __Usual[0]);
        if (nStandardRoomID == 0)
        {
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            result = false;
        }
        else if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
        {
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            result = false;
        }
        else
        {
            oToRoom.CopyRFPFrom(nStandardRoomID);
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Chooses targets among rooms of RFP types 0, 1, 3 and 4, so rooms without an RFP can receive
    /// one. After one confirmation, oFromRoom.CopyRFP runs for each chosen room in order, and a
    /// single ROOMCORECHANGED follows the loop.
    /// </summary>
    public virtual bool CopyRFPTo(Torvoza.Galtenix.Classes.Room oFromRoom)
    {
        bool result;
        __Array roomsToCopyRFPTo = this.GetRoomsToCopyRFPTo(true);
        if (VulcanRTFuncs.Functions.Empty(roomsToCopyRFPTo))
        {
            result = false;
        }
        else if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_WARNING"), Lang.GetLang("LANG_CONFIRM_RFP_COPY"), oProject.ShellWindow))
        {
            result = false;
        }
        else
        {
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
            uint aLen = VulcanRTFuncs.Functions.ALen(roomsToCopyRFPTo);
            for (uint i = 1; i <= aLen; i += 1)
            {
                Torvoza.Galtenix.Classes.AbstractRoom room = (Torvoza.Galtenix.Classes.AbstractRoom)__Usual.ToObject(roomsToCopyRFPTo.__GetElement((int)i - 1));
                oFromRoom.CopyRFP(room.ID);
            }
            VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED") });
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Copies a room to another level through the copy_room database function, with lMark and cText
    /// passed through unchanged. It runs only for positive room and level IDs and a RoomRights
    /// value of exactly 1; anything else returns false without a query.
    /// </summary>
    public virtual bool CopyRoom(int nRoomID, int nLevelID, bool lMark, string cText)
    {
        bool result;
        if ((nRoomID > 0) && ((nLevelID > 0) && ((int)base.oProject.User.RoomRights == 1)))
        {
            // Users with an EquipmentRights value above 2 get an information box when the room has
            // equipment lists. The box only informs: copy_room still runs afterwards.
            if ((int)base.oProject.User.EquipmentRights > 2)
            {
                Torvoza.Galtenix.Classes.Room room = new Torvoza.Galtenix.Classes.Room(nRoomID, this.oProject, null, true);
                if (room.HasAnyEquipmentLists)
                {
                    Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR"), $"{Lang.GetLang("LANG_COPY_ROOM")}: {room.RoomFunctionNumber}\r\n\r\n{Lang.GetLang("LANG_COPY_ROOM_NO_EQUIPMENT_RIGHTS")}", oProject.ShellWindow);
                }
            }
            Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT copy_room(?,?,?,?)", new __Array(new __Usual[] { nRoomID, nLevelID, lMark, cText }), false);
            result = query.Success;
            query.Close();
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// For a ROOM, offers rooms whose surface treatment type is '1' or '4' and that are not
    /// deleted, and copies the chosen one's treatment into oRoom. For a STANDARDROOM it uses the
    /// surface-treatment template selector instead, where 0 means cancelled. Other room classes and
    /// a cancelled room chooser return false. Every other path returns true, even when nothing was
    /// chosen.
    /// </summary>
    public virtual bool CopyRoomSurfaceTreatmentFrom(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            RoomChooseDialog dialog = new RoomChooseDialog(oProject.ShellWindow, oProject, false, "(r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type = '4') AND NOT r.deleted", true);
            // The pointer is set back before the modal dialog is shown, so the user sees it while
            // choosing. It is set again afterwards for the copy.
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            dialog.Show(3);
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
            if (dialog.Result == 1)
            {
                Torvoza.Galtenix.Classes.Room item = (Torvoza.Galtenix.Classes.Room)dialog.ChoosenItem;
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(item)))
                {
                    oRoom.CopyRoomSurfaceTreatmentFrom(item.ID);
                }
                // The notification is sent whenever the dialog was accepted, even if ChoosenItem
                // turned out empty. The standard-room branch sends none.
                VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED") });
            }
            else
            {
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                return false;
            }
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            int nStandardRoomID = this.SelectStandardRoomSurfaceTreatmentTemplate(new __Usual[0]);
            if (nStandardRoomID != 0)
            {
                oRoom.CopyRoomSurfaceTreatmentFrom(nStandardRoomID);
            }
        }
        else
        {
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            return false;
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        return true;
    }

    /// <summary>
    /// Maps a room to the finishes window mode. A standard room with a non-empty TemplateType uses
    /// Template, a standard room with a null or empty TemplateType uses StandardRoom, and anything
    /// that is not a STANDARDROOM uses Room.
    /// </summary>
    public virtual FinishesWindowMode GetFinishesWindowMode(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        FinishesWindowMode result;
        if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            if (string.IsNullOrEmpty(((Torvoza.Galtenix.Classes.StandardRoom)oRoom).TemplateType))
            {
                result = FinishesWindowMode.StandardRoom;
            }
            else
            {
                result = FinishesWindowMode.Template;
            }
        }
        else
        {
            result = FinishesWindowMode.Room;
        }
        return result;
    }

    /// <summary>
    /// Opens the finishes editor for oRoom. Unless lNewWindow is set, it first looks among the
    /// shell window's children for a FinishesWindow with the same list type and mode. A match is
    /// refilled through FillDataSavingFirst and pointed at oListWindow; otherwise a new window is
    /// created. Either way the window is shown and returned so the caller can select occurrences in
    /// it.
    /// </summary>
    public virtual ICanSelectOccurrence OpenFinishesWindow(Torvoza.Galtenix.Classes.AbstractRoom oRoom, ListWindowCommon oListWindow, EquipmentListType oListType, bool lNewWindow)
    {
        FinishesWindow window = null;
        FinishesWindowMode mode = this.GetFinishesWindowMode(oRoom);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        if (!lNewWindow)
        {
            __Array allChildren = (__Array)oProject.ShellWindow.GetAllChildren(new __Usual[0]);
            for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(allChildren); i++)
            {
                object child = __Usual.ToObject(allChildren.__GetElement(i - 1));
                // The list type comparison uses ReferenceEquals. A window matches only when it
                // holds the very same EquipmentListType instance, so an equal object obtained from
                // another lookup opens a second window.
                if (VulcanRTFuncs.Functions.IsInstanceOf(child, "FINISHESWINDOW") && ReferenceEquals(((FinishesWindow)child).ListType, oListType) && (((FinishesWindow)child).Mode == mode))
                {
                    window = (FinishesWindow)child;
                    break;
                }
            }
        }
        if (window == null)
        {
            window = new FinishesWindow((ProjectWindow)oProject.ShellWindow, mode, oListType, oRoom, oListWindow);
        }
        else
        {
            window.FillDataSavingFirst(__Usual.op_Implicit(oRoom));
            window.SetListWindow(oListWindow);
        }
        window.Show(new __Usual[0]);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        return window;
    }

    /// <summary>
    /// Returns null for a null room or an EquipmentRights value of 4. When the room has no
    /// equipment of this list type, users with an EquipmentRights value below 3 may create unique
    /// equipment after confirming; everyone else gets null. A list type with a non-empty Type goes
    /// to the finishes window. The rest use article-quantity windows, reused when possible.
    /// </summary>
    public virtual ICanSelectOccurrence OpenRoomArticleQuantityWindow(Torvoza.Galtenix.Classes.AbstractRoom oRoom, ListWindowCommon oListWindow, EquipmentListType oListType, bool lNewWindow)
    {
        AbstractRoomArticleQuantityWindow window = null;
        ICanSelectOccurrence result;
        if (oRoom == null)
        {
            result = null;
        }
        else if ((int)oProject.User.EquipmentRights == 4)
        {
            result = null;
        }
        else
        {
            if (oRoom.EquipmentTypeFor(oListType) == 0)
            {
                if (((int)oProject.User.EquipmentRights < 3) && Library.Functions.YesNoBox(Lang.GetLang("LANG_EQUIPMENT"), Lang.GetLang("LANG_EQUIPMENT_NOT_CREATED_FOR_ROOM_CREATE"), oProject.ShellWindow))
                {
                    // After the unique equipment is created, CURRENTROOMCORECHANGED is sent before
                    // any window opens, so the window that opens next reads the new equipment.
                    this.CreateUniqueEquipment(__Usual.op_Implicit(oRoom), oProject.ShellWindow, oListType);
                    VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED") });
                }
                else
                {
                    return null;
                }
            }
            if (!VulcanRTFuncs.Functions.Empty(oListType.Type))
            {
                result = this.OpenFinishesWindow(oRoom, oListWindow, oListType, lNewWindow);
            }
            else
            {
                if (!lNewWindow)
                {
                    __Array allChildren = (__Array)oProject.ShellWindow.GetAllChildren(new __Usual[0]);
                    for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(allChildren); i++)
                    {
                        object child = __Usual.ToObject(allChildren.__GetElement(i - 1));
                        // Reuse requires the window class to match the room class.
                        // StdRoomArticleQuantityWindow is used for standard rooms and
                        // RoomArticleQuantityWindow for rooms, and the list type must be the same
                        // instance.
                        if ((VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM") && VulcanRTFuncs.Functions.IsInstanceOf(child, "STDROOMARTICLEQUANTITYWINDOW") && ReferenceEquals(((AbstractRoomArticleQuantityWindow)child).ListType, oListType)) || (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM") && VulcanRTFuncs.Functions.IsInstanceOf(child, "ROOMARTICLEQUANTITYWINDOW") && ReferenceEquals(((AbstractRoomArticleQuantityWindow)child).ListType, oListType)))
                        {
                            window = (AbstractRoomArticleQuantityWindow)child;
                            break;
                        }
                    }
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(window)))
                    {
                        window.SetFocus(new __Usual[0]);
                        window.Show(new __Usual[0]);
                        // A reused window is refilled, and its list window replaced, only when it
                        // shows a different room. For the same room it is just focused and shown,
                        // and the pointer is left as it was.
                        if (!window.Room.ID.Equals(oRoom.ID))
                        {
                            window.FillDataSavingFirst(__Usual.op_Implicit(oRoom));
                            window.ListWindow = oListWindow;
                        }
                        return window;
                    }
                }
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
                // Only ROOM and STANDARDROOM have a window class here. The ListWindow, FillData
                // and Show calls below all need one of these two branches to have run.
                if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM"))
                {
                    window = new RoomArticleQuantityWindow(oProject.ShellWindow.GetHandle(), oProject, oListType);
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
                {
                    window = new StdRoomArticleQuantityWindow(oProject.ShellWindow.GetHandle(), oProject, true, oListType, false);
                }
                window.ListWindow = oListWindow;
                window.FillData(oRoom);
                window.Show(new __Usual[0]);
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                result = window;
            }
        }
        return result;
    }

    /// <summary>
    /// The SYVARO caller passes IDs only. The list type is looked up in the room preferences, and
    /// the call uses lNewWindow false and no list window, so an open window for the same list type
    /// instance is reused.
    /// </summary>
    public virtual ICanSelectOccurrence OpenRoomArticleQuantityWindowFromSYVARO(int nRoomId, int nEquipmentListTypeId)
    {
        Torvoza.Galtenix.Classes.AbstractRoom oRoom = new Torvoza.Galtenix.Classes.Room(nRoomId, this.oProject);
        // The room is loaded here because the SYVARO caller passes only IDs.
        oRoom.Load(null);
        EquipmentListType oListType = base.oProject.RoomPreferencesManager.EquipmentListTypeByID(nEquipmentListTypeId);
        return this.OpenRoomArticleQuantityWindow(oRoom, null, oListType, false);
    }

    /// <summary>
    /// Opens the RFP editor for a room or standard room. It does nothing for a null room, a
    /// RoomRights value of 4, or a marked room. A room without an RFP (RFPType 0) can get a unique
    /// RFP first, but only with a RoomRights value below 3 and the user's confirmation. Open
    /// editors of the matching class are reused unless lNewWindow is set. A new window is kept only
    /// when Load succeeds.
    /// </summary>
    public virtual void EditRFP(Torvoza.Galtenix.Classes.AbstractRoom oRoom, ListWindowCommon oListWindow, bool lNewWindow)
    {
        DynamicTabWindow window = null;
        if ((oRoom == null) || ((int)this.oProject.User.RoomRights == 4))
        {
            return;
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        bool oItemIsStandardRoom;
        if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM"))
        {
            oItemIsStandardRoom = false;
            if (((Torvoza.Galtenix.Classes.Room)oRoom).IsMarked)
            {
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                return;
            }
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
        {
            oItemIsStandardRoom = true;
        }
        else
        {
            // Classes other than ROOM and STANDARDROOM are reported on the console, and the method
            // exits with the pointer restored.
            VulcanRTFuncs.Functions.QOut("RoomManager:EditRFP() Error oRoom is not instanse of Room or StandardRoom");
            oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            return;
        }
        if (oRoom.RFPType == 0)
        {
            if ((int)this.oProject.User.RoomRights < 3)
            {
                if (Library.Functions.YesNoBox(Lang.GetLang("LANG_RFP"), Lang.GetLang("LANG_RFP_NOT_CREATED_FOR_ROOM_CREATE"), oProject.ShellWindow))
                {
                    this.CreateUniqueRFP(__Usual.op_Implicit(oRoom), oProject.ShellWindow);
                    VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED") });
                }
                else
                {
                    oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                    return;
                }
            }
            else
            {
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                return;
            }
        }
        // Takes the first RFPStandardWindow for a standard room, or the first RFPWindow for a
        // room. It is reloaded only when it shows another room, then focused and shown. The loop
        // stops at that window even though the reload could have happened there.
        if (!lNewWindow)
        {
            __Array aWindows = (__Array)oProject.ShellWindow.GetAllChildren(new __Usual[0]);
            uint aLen = VulcanRTFuncs.Functions.ALen(aWindows);
            uint i = 1;
            while (i <= aLen)
            {
                object child = __Usual.ToObject(aWindows.__GetElement((int)i - 1));
                if (oItemIsStandardRoom && VulcanRTFuncs.Functions.IsInstanceOf(child, "RFPSTANDARDWINDOW"))
                {
                    window = (DynamicTabWindow)child;
                    RFPStandardWindow standardWindow = (RFPStandardWindow)window;
                    if (!standardWindow.Room.ID.Equals(oRoom.ID))
                    {
                        window.Load(oRoom, true, true);
                    }
                    window.SetFocus(new __Usual[0]);
                    window.Show(new __Usual[0]);
                    break;
                }
                if (!oItemIsStandardRoom && VulcanRTFuncs.Functions.IsInstanceOf(child, "RFPWINDOW"))
                {
                    window = (DynamicTabWindow)child;
                    RFPWindow rfpWindow = (RFPWindow)window;
                    // An RFP window with no room yet also counts as showing another room, so it
                    // gets loaded. Its list window is replaced only in that case, unlike the
                    // standard-room branch, which never changes it.
                    if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(rfpWindow.Room)) || !rfpWindow.Room.ID.Equals(oRoom.ID))
                    {
                        window.Load(oRoom, true, true);
                        window.ListWindow = oListWindow;
                    }
                    window.SetFocus(new __Usual[0]);
                    window.Show(new __Usual[0]);
                    break;
                }
                i += 1;
            }
            // If no window of the right class is open, the method falls through to the creation
            // branch below by setting lNewWindow.
            if (VulcanRTFuncs.Functions.Empty(window))
            {
                lNewWindow = true;
            }
        }
        if (lNewWindow)
        {
            if (oItemIsStandardRoom)
            {
                window = new RFPStandardWindow(oProject.ShellWindow, oProject, 5, true);
            }
            else
            {
                window = new RFPWindow(oProject.ShellWindow, oProject);
            }
            window.ListWindow = oListWindow;
            // A window whose Load fails is destroyed rather than left hidden, so no empty editor
            // stays among the shell's children.
            if (window.Load(oRoom, false, true))
            {
                window.Show(new __Usual[0]);
            }
            else
            {
                window.Destroy(new __Usual[0]);
            }
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
    }

    /// <summary>
    /// Opens a surface-treatment editor for a room or standard room. Users with a
    /// RoomSurfaceTreatmentRights value of 4 and null rooms are ignored, and a room whose
    /// RoomSurfaceTreatmentType is 0 only gets an information box.
    /// </summary>
    public virtual void EditRoomSurfaceTreatment(Torvoza.Galtenix.Classes.AbstractRoom oRoom, ListWindowCommon oListWindow, bool lNewWindow)
    {
        SurfaceTreatmentWindow window = null;
        if ((oRoom != null) && ((int)this.oProject.User.RoomSurfaceTreatmentRights != 4))
        {
            if (oRoom.RoomSurfaceTreatmentType == 0)
            {
                Library.Functions.InformationBox(Lang.GetLang("LANG_ROOM_SURFACE_TREATMENT"), Lang.GetLang("LANG_ROOM_SURFACE_TREATMENT_NOT_CREATED_FOR_ROOM"), oProject.ShellWindow);
            }
            else
            {
                bool oItemIsStandardRoom;
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
                if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM"))
                {
                    oItemIsStandardRoom = false;
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
                {
                    oItemIsStandardRoom = true;
                }
                else
                {
                    VulcanRTFuncs.Functions.QOut("RoomManager:EditRoomSurfaceTreatment() Error oRoom is not instanse of Room or StandardRoom");
                    oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
                    return;
                }
                // When lNewWindow is false, no window is opened at all; only a console line is
                // written. Callers that want an editor must pass true.
                if (!lNewWindow)
                {
                    VulcanRTFuncs.Functions.QOut("RoomManager:EditRoomSurfaceTreatment() reuse window NA yet");
                }
                if (lNewWindow)
                {
                    if (oItemIsStandardRoom)
                    {
                        window = new StandardRoomSurfaceTreatmentWindow(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject) });
                        window.ListWindow = oListWindow;
                    }
                    else
                    {
                        window = new RoomSurfaceTreatmentWindow(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject) });
                        window.ListWindow = oListWindow;
                    }
                    // The window is shown only when Load succeeds. On failure a debug line is
                    // written and the window is destroyed.
                    if (window.Load(oRoom, false))
                    {
                        window.Show(new __Usual[0]);
                    }
                    else
                    {
                        Library.Functions.DebugOutput(new __Usual[] { "Load on dynamic window failed" });
                        window.Destroy(new __Usual[0]);
                    }
                }
                oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
            }
        }
    }

    /// <summary>
    /// Copies oRoom's surface treatment to each room chosen in a multi-select dialog. The dialog
    /// offers rooms of treatment types '0', '1' and '4' that are not deleted, so rooms without a
    /// treatment can receive one. ROOMCORECHANGED is sent only when the dialog was accepted, but
    /// the method returns true on both outcomes.
    /// </summary>
    public virtual bool CopyRoomSurfaceTreatmentTo(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        RoomChooseDialog dialog = new RoomChooseDialog(oProject.ShellWindow, oProject, true, "(r.room_surface_treatment_type = '0' OR r.room_surface_treatment_type = '1' OR r.room_surface_treatment_type='4') AND NOT r.deleted", false);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        dialog.Show(3);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        __Array choosenItems = dialog.ChoosenItems;
        if (dialog.Result == 1)
        {
            uint aLen = VulcanRTFuncs.Functions.ALen(choosenItems);
            for (uint i = 1; i <= aLen; i += 1)
            {
                Torvoza.Galtenix.Classes.AbstractRoom room = (Torvoza.Galtenix.Classes.AbstractRoom)__Usual.ToObject(choosenItems.__GetElement((int)i - 1));
                oRoom.CopyRoomSurfaceTreatment(room.ID);
            }
            VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("ROOMCORECHANGED") });
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        return true;
    }

    /// <summary>
    /// Picks one surface-treatment template for all rooms before looking at them. Each room whose
    /// type is 0 gets a copied treatment from that template. Any other room stops the run with an
    /// information box when oWin is given, and is skipped silently when it is not. Rooms before the
    /// stop keep their new treatment. A cancelled template choice returns false with nothing
    /// changed.
    /// </summary>
    public virtual bool CreateCopiedRoomSurfaceTreatment(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        bool result;
        __Array aRooms = this.RoomInputArray(uRoom);
        int nStandardRoomID = this.SelectStandardRoomSurfaceTreatmentTemplate(new __Usual[0]);
        if (nStandardRoomID == 0)
        {
            result = false;
        }
        else
        {
            uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
            for (uint i = 1; i <= aLen; i += 1)
            {
                Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (room.RoomSurfaceTreatmentType == 0)
                {
                    room.CreateCopiedRoomSurfaceTreatment(nStandardRoomID);
                }
                else if (!VulcanRTFuncs.Functions.Empty(oWin))
                {
                    Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
                    return false;
                }
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Makes equipment of type oListType derived from a standard room for each room. A type 0 room
    /// uses a template chosen once, on the first such room, and reused for the rest. A type 2 room
    /// is rebuilt from its own EquipmentStandardRoomFor after confirmation. Any other type stops
    /// the run. For example, rooms of types 0, 2, 2, 1 get a template choice, then one prompt; if
    /// the user answers yes the third room is not asked; the fourth room shows the error and false
    /// is returned, with three rooms changed.
    /// </summary>
    public virtual bool CreateDerivedEquipment(__Usual uRoom, EquipmentListType oListType)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            switch (room.EquipmentTypeFor(oListType))
            {
                case 0:
                    if (nStandardRoomID == 0)
                    {
                        nStandardRoomID = this.SelectStandardRoomEquipmentTemplate(oListType);
                        if (nStandardRoomID == 0)
                        {
                            return false;
                        }
                    }
                    room.CreateDerivedEquipment(nStandardRoomID, oListType);
                    break;

                // lReplace is set by the first yes, so later type 2 rooms are converted without
                // asking. A no skips only this room, and the next type 2 room is asked again.
                case 2:
                    if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_EQUIPMENT_TO_DERIVED_FROM_STANDARD"), oProject.ShellWindow))
                    {
                        room.CreateDerivedEquipment(room.EquipmentStandardRoomFor(oListType), oListType);
                        lReplace = true;
                    }
                    break;

                // Other equipment types cannot be turned into derived equipment here. The box
                // tells the user to delete the equipment first, and false is returned with earlier
                // rooms already changed.
                default:
                    Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), oProject.ShellWindow);
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Follows CreateDerivedEquipment, keyed on RFPType with RFPStandardRoom as the existing
    /// template. Prompts and messages go to oWin. When oWin is empty, rooms of other types are
    /// skipped silently instead of ending the run.
    /// </summary>
    public virtual bool CreateDerivedRFP(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (room.RFPType == 0)
            {
                if (nStandardRoomID == 0)
                {
                    nStandardRoomID = this.SelectStandardRoomRFPTemplate(new __Usual[0]);
                    if (nStandardRoomID == 0)
                    {
                        return false;
                    }
                }
                room.CreateDerivedRFP(nStandardRoomID);
            }
            else if (room.RFPType == 2)
            {
                if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_RFP_TO_DERIVED_FROM_STANDARD"), oWin))
                {
                    room.CreateDerivedRFP(room.RFPStandardRoom);
                    lReplace = true;
                }
            }
            else if (!VulcanRTFuncs.Functions.Empty(oWin))
            {
                Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_RFP_FIRST"), oWin);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Follows CreateDerivedRFP for surface treatments. Type 0 rooms share one lazily chosen
    /// template, type 2 rooms are rebuilt from RoomSurfaceTreatmentStandardRoom after a single
    /// confirmation, and other types end the run only when oWin is given.
    /// </summary>
    public virtual bool CreateDerivedRoomSurfaceTreatment(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (room.RoomSurfaceTreatmentType == 0)
            {
                if (nStandardRoomID == 0)
                {
                    nStandardRoomID = this.SelectStandardRoomSurfaceTreatmentTemplate(new __Usual[0]);
                    if (nStandardRoomID == 0)
                    {
                        return false;
                    }
                }
                room.CreateDerivedRoomSurfaceTreatment(nStandardRoomID);
            }
            else if (room.RoomSurfaceTreatmentType == 2)
            {
                if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_DERIVED_FROM_STANDARD"), oWin))
                {
                    room.CreateDerivedRoomSurfaceTreatment(room.RoomSurfaceTreatmentStandardRoom);
                    lReplace = true;
                }
            }
            else if (!VulcanRTFuncs.Functions.Empty(oWin))
            {
                Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gives each target room an RFP equal to that of one source room, using
    /// create_rfp_same_as_room with the target ID first and the source ID second. The source is
    /// chosen among RFP types 1 to 4. Returns true only when at least one room succeeded, so a run
    /// where every room failed and the user kept continuing returns false.
    /// </summary>
    public virtual bool CreateRFPSameAsRoom(__Array aRooms, Vulcan.VO.Window oWin)
    {
        bool result;
        if (VulcanRTFuncs.Functions.Empty(aRooms))
        {
            result = false;
        }
        else
        {
            Torvoza.Galtenix.Classes.Room room = this.GetRoomToCopyRFPFrom();
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(room)))
            {
                result = false;
            }
            else
            {
                if ((VulcanRTFuncs.Functions.ALen(aRooms) == 1) && ((Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement(0))).ID.Equals(room.ID))
                {
                    Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_CANT_COPY_TO_ITSELF"), oProject.ShellWindow);
                    result = false;
                }
                else if (!Library.Functions.YesNoBox(Lang.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"), string.Format(Lang.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM_WARNING"), room.RoomFunctionNumber), oWin))
                {
                    result = false;
                }
                else
                {
                    int nCopied = 0;
                    uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
                    uint i = 1;
                    while (i <= aLen)
                    {
                        Torvoza.Galtenix.Classes.Room toRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                        // A target equal to the source is skipped without a query. This is why
                        // several selected rooms that include the source still work.
                        if (!toRoom.ID.Equals(room.ID))
                        {
                            Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT create_rfp_same_as_room(?, ?)", new __Array(new __Usual[] { toRoom.ID, room.ID }), false);
                            // A failure prompts the user on every room, including the last. A
                            // failed room is neither reloaded nor counted.
                            bool lOk = query.Success;
                            if (!lOk)
                            {
                                if (!Library.Functions.OkCancelBox($"{Lang.GetLang("LANG_ERROR")}: {toRoom.RoomFunctionNumber}", Lang.GetLang("LANG_ERROR_OK_TO_CONTINUE_CANCEL_TO_ABORT"), oWin))
                                {
                                    query.Close();
                                    return (nCopied != 0);
                                }
                            }
                            query.Close();
                            if (lOk)
                            {
                                toRoom.Load(null);
                                toRoom.lZonesLoaded = false;
                                nCopied++;
                            }
                        }
                        i += 1;
                    }
                    result = (nCopied != 0);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Opens the WPF dialog that relates rooms to a standard room template, and returns its modal
    /// result. An empty or unusable input returns false without a dialog.
    /// </summary>
    public virtual bool CreateStandardAll(__Usual uRooms)
    {
        bool result;
        __Array aRooms = this.RoomInputArray(uRooms);
        if (VulcanRTFuncs.Functions.Empty(aRooms))
        {
            result = false;
        }
        else
        {
            Torvoza.Galtenix.View.SelectRoomTemplateRelationWindow dialog = new Torvoza.Galtenix.View.SelectRoomTemplateRelationWindow();
            Torvoza.Galtenix.ViewModel.SelectRoomTemplateRelationViewModel viewModel;
            // One room goes to the constructor that takes a single Room. Several rooms are
            // converted from the Vulcan array to an object array and then to a list of
            // AbstractRoom for the list constructor.
            if (VulcanRTFuncs.Functions.ALen(aRooms) == 1)
            {
                viewModel = new Torvoza.Galtenix.ViewModel.SelectRoomTemplateRelationViewModel(dialog, oProject, (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement(0)));
            }
            else
            {
                viewModel = new Torvoza.Galtenix.ViewModel.SelectRoomTemplateRelationViewModel(dialog, oProject, Infrastructure.Utils.ObjectArrayToList<Torvoza.Galtenix.Classes.AbstractRoom>((object[])Library.Functions.ToDotNetArray(aRooms)));
            }
            result = DialogHelper.ShowModalDialog(dialog, viewModel);
        }
        return result;
    }

    /// <summary>
    /// The mirror of CreateDerivedEquipment. Type 0 rooms get standard equipment from a template
    /// chosen once. Type 3 rooms are rebuilt from their own EquipmentStandardRoomFor after one
    /// confirmation that covers the rest of the run. Any other type stops the run with an error,
    /// leaving earlier rooms changed.
    /// </summary>
    public virtual bool CreateStandardEquipment(__Usual uRoom, EquipmentListType oListType)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            switch (room.EquipmentTypeFor(oListType))
            {
                case 0:
                    if (nStandardRoomID == 0)
                    {
                        nStandardRoomID = this.SelectStandardRoomEquipmentTemplate(oListType);
                        if (nStandardRoomID == 0)
                        {
                            return false;
                        }
                    }
                    room.CreateStandardEquipment(nStandardRoomID, oListType);
                    break;

                case 3:
                    if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_EQUIPMENT_TO_STANDARD_FROM_DERIVED"), oProject.ShellWindow))
                    {
                        room.CreateStandardEquipment(room.EquipmentStandardRoomFor(oListType), oListType);
                        lReplace = true;
                    }
                    break;

                default:
                    Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_EQUIPMENT_FIRST"), oProject.ShellWindow);
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The mirror of CreateDerivedRFP, with type 3 rooms converted from RFPStandardRoom. As there,
    /// other types end the run only when oWin is given and are skipped otherwise.
    /// </summary>
    public virtual bool CreateStandardRFP(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (room.RFPType == 0)
            {
                if (nStandardRoomID == 0)
                {
                    nStandardRoomID = this.SelectStandardRoomRFPTemplate(new __Usual[0]);
                    if (nStandardRoomID == 0)
                    {
                        return false;
                    }
                }
                room.CreateStandardRFP(nStandardRoomID);
            }
            else if (room.RFPType == 3)
            {
                if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_RFP_TO_STANDARD_FROM_DERIVED"), oWin))
                {
                    room.CreateStandardRFP(room.RFPStandardRoom);
                    lReplace = true;
                }
            }
            else if (!VulcanRTFuncs.Functions.Empty(oWin))
            {
                Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_RFP_FIRST"), oWin);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The mirror of CreateDerivedRoomSurfaceTreatment, with type 3 rooms converted from
    /// RoomSurfaceTreatmentStandardRoom after one shared confirmation.
    /// </summary>
    public virtual bool CreateStandardRoomSurfaceTreatment(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        int nStandardRoomID = 0;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (room.RoomSurfaceTreatmentType == 0)
            {
                if (nStandardRoomID == 0)
                {
                    nStandardRoomID = this.SelectStandardRoomSurfaceTreatmentTemplate(new __Usual[0]);
                    if (nStandardRoomID == 0)
                    {
                        return false;
                    }
                }
                room.CreateStandardRoomSurfaceTreatment(nStandardRoomID);
            }
            else if (room.RoomSurfaceTreatmentType == 3)
            {
                if (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_STANDARD_FROM_DERIVED"), oWin))
                {
                    room.CreateStandardRoomSurfaceTreatment(room.RoomSurfaceTreatmentStandardRoom);
                    lReplace = true;
                }
            }
            else if (!VulcanRTFuncs.Functions.Empty(oWin))
            {
                Library.Functions.InformationBox(Lang.GetLang("LANG_ERROR") + " " + Lang.GetLang("LANG_ROOM") + ": " + room.RoomFunctionNumber, Lang.GetLang("LANG_DELETE_ROOM_SURFACE_TREATMENT_FIRST"), oWin);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gives each room unique equipment of type oListType. A type 0 room is converted without
    /// asking. A type 1 room, or a refused prompt, returns false at once, with earlier rooms
    /// already converted. lSuccess is overwritten for each room, so the result reflects only the
    /// last room converted.
    /// </summary>
    public virtual bool CreateUniqueEquipment(__Usual uRoom, Vulcan.VO.Window oWin, EquipmentListType oListType)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        bool lSuccess = true;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            int nEquipmentType = room.EquipmentTypeFor(oListType);
            // lReplace is set after any conversion, including a type 0 one, so prompts end after
            // the first converted room. For example, rooms of types 0 and 3 are both converted
            // with no question asked, while a single type 3 room is asked once.
            if ((nEquipmentType == 0) || ((nEquipmentType != 1) && (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_EQUIPMENT_TO_UNIQUE"), oWin))))
            {
                lSuccess = room.CreateUniqueEquipment(oListType);
                lReplace = true;
            }
            else
            {
                return false;
            }
        }
        return lSuccess;
    }

    /// <summary>
    /// Same rules as CreateUniqueEquipment, keyed on RFPType. Type 0 is converted silently, type 1
    /// ends the run with false, and other types need one confirmation for the rest of the run.
    /// Returns true once every room has been converted.
    /// </summary>
    public virtual bool CreateUniqueRFP(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if ((room.RFPType == 0) || ((room.RFPType != 1) && (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_RFP_TO_UNIQUE"), oWin))))
            {
                room.CreateUniqueRFP();
                lReplace = true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rules as CreateUniqueRFP, applied to RoomSurfaceTreatmentType and
    /// CreateUniqueRoomSurfaceTreatment.
    /// </summary>
    public virtual bool CreateUniqueRoomSurfaceTreatment(__Usual uRoom, Vulcan.VO.Window oWin)
    {
        __Array aRooms = this.RoomInputArray(uRoom);
        bool lReplace = false;
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        for (uint i = 1; i <= aLen; i += 1)
        {
            Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if ((room.RoomSurfaceTreatmentType == 0) || ((room.RoomSurfaceTreatmentType != 1) && (lReplace || Library.Functions.YesNoBox(room.RoomFunctionNumber, Lang.GetLang("LANG_CHANGE_ROOM_SURFACE_TREATMENT_TO_UNIQUE"), oWin))))
            {
                room.CreateUniqueRoomSurfaceTreatment();
                lReplace = true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// One warning covers all rooms. Rooms that have no equipment of this list type are passed
    /// over, so mixed selections work. Returns true once confirmed, whatever the individual deletes
    /// did.
    /// </summary>
    public virtual bool DeleteEquipment(__Usual uRoom, EquipmentListType oListType)
    {
        bool result;
        __Array aRooms = this.RoomInputArray(uRoom);
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        if (Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_DELETE_EQUIPMENT_ROOM"), Lang.GetLang("LANG_CONFIRM_DELETE_EQUIPMENT"), oProject.ShellWindow))
        {
            for (uint i = 1; i <= aLen; i += 1)
            {
                Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (room.EquipmentTypeFor(oListType) != 0)
                {
                    room.DeleteEquipment(oListType);
                }
            }
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Deletes the RFP of each room whose RFPType is not 0, after a single warning that covers
    /// every room. Declining returns false with nothing deleted.
    /// </summary>
    public virtual bool DeleteRFP(__Usual uRoom)
    {
        bool result;
        __Array aRooms = this.RoomInputArray(uRoom);
        uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
        if (Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_DELETE_RFP"), Lang.GetLang("LANG_CONFIRM_DELETE_RFP"), oProject.ShellWindow))
        {
            uint i = 1;
            while (i <= aLen)
            {
                Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (room.RFPType != 0)
                {
                    room.DeleteRFP();
                }
                i += 1;
            }
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// A room can be deleted only after its RFP and all of its equipment lists are gone. In that
    /// case the user gets an error box and no prompt. Otherwise the room is deleted once the user
    /// confirms.
    /// </summary>
    public virtual bool DeleteRoom(Torvoza.Galtenix.Classes.Room oRoom)
    {
        bool result;
        if (oRoom == null)
        {
            result = false;
        }
        else if ((oRoom.RFPType != 0) || oRoom.HasAnyEquipmentLists)
        {
            Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"), Lang.GetLang("LANG_DELETE_RFP_EQUIPMENT_ROOM_FIRST"), oProject.ShellWindow);
            result = false;
        }
        else if (Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_DELETE_ROOM"), $"{Lang.GetLang("LANG_CONFIRM_DELETE")} {oRoom.RoomFunctionNumber}", oProject.ShellWindow))
        {
            oRoom.Delete();
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Marks the rooms as deleted (Room.Mark: they can be reactivated), as the room list's and the
    /// room programme window's mark commands ask it, with these steps of the WPF client's
    /// MarkRoomAsDeletedCommand: a confirmation, no marking while a room has an equipment list (for a
    /// user who sees equipment without limits), and the reason the user enters (its system-permission
    /// check, which runs on the domain occurrence services, is not made here). True when marked.
    /// </summary>
    public virtual bool MarkRooms(__Array aRooms)
    {
        // An empty array returns false before the confirmation is shown.
        uint nLen = VulcanRTFuncs.Functions.ALen(aRooms);
        if (nLen == 0 || !Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_MARK_ROOM"), Lang.GetLang("LANG_CONFIRM_MARK"), oProject.ShellWindow))
        {
            return false;
        }
        // Every room is checked before any is marked, so a blocked room anywhere in the selection
        // means no room is marked.
        for (uint i = 1; i <= nLen; i++)
        {
            Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
            if (oProject.User.EquipmentRights.HasReadPermission() && !oProject.User.EquipmentRights.HasLimitedPermission() && oRoom.HasAnyEquipmentLists)
            {
                Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_MARK_ROOM"), Lang.GetLang("LANG_CANT_MARK_ROOM_EQUIPMENT_LIST"), oProject.ShellWindow);
                return false;
            }
        }
        // The reason dialog has one character field with an empty start value. Cancelling it
        // returns false after the confirmation, and nothing is marked.
        DynamicGUIDialog oDialog = new DynamicGUIDialog(oProject.ShellWindow, 1, Lang.GetLang("LANG_MARK_ROOM"), new __Array(Lang.GetLang("LANG_ENTER_MARK_REASON")), new __Array("C"), new __Array(""), __Usual._NIL, new __Array(250));
        oDialog.Show();
        if (oDialog.Result != 1)
        {
            return false;
        }
        // The reason is trimmed and passed to every room's Mark. An empty entry is passed on as an
        // empty string.
        string cReason = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oDialog.Values[0]));
        for (uint i = 1; i <= nLen; i++)
        {
            ((Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1))).Mark(cReason);
        }
        return true;
    }

    /// <summary>
    /// Deletes the surface treatment of each room that has one, after one warning.
    /// CURRENTROOMCORECHANGED is sent after each deletion, so a selection of n treated rooms sends
    /// n notifications.
    /// </summary>
    public virtual bool DeleteRoomSurfaceTreatment(__Usual uRoom)
    {
        bool result;
        __Array aRooms = this.RoomInputArray(uRoom);
        if (VulcanRTFuncs.Functions.Empty(aRooms))
        {
            result = false;
        }
        else
        {
            uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
            if (Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_CONFIRM_DELETE"), Lang.GetLang("LANG_CONFIRM_DELETE_ROOM_SURFACE_TREATMENT"), oProject.ShellWindow))
            {
                for (uint i = 1; i <= aLen; i += 1)
                {
                    Torvoza.Galtenix.Classes.Room room = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                    if (room.RoomSurfaceTreatmentType != 0)
                    {
                        room.DeleteRoomSurfaceTreatment(new __Usual[0]);
                        VulcanRTFuncs.Functions.Send(new __Usual[] { oProject.ShellWindow, new __Symbol("NOTIFY"), new __Symbol("CURRENTROOMCORECHANGED") });
                    }
                }
                result = true;
            }
            else
            {
                result = false;
            }
        }
        return result;
    }

    public virtual string GeneratedDrawingName(string cRoomName, string cRoomDescription)
    {
        string empty = "";
        // An empty description is matched against rows with a NULL description, because comparing
        // with = would never match NULL. Otherwise both name and description must be equal.
        Vo.Library.SQLQuery query = VulcanRTFuncs.Functions.Empty(cRoomDescription) ? new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description IS NULL", new __Array(new __Usual[] { cRoomName }), new __Array(new __Usual[] { false })) : new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT drawing_name FROM room_drawing_name WHERE name=? AND description=?", new __Array(new __Usual[] { cRoomName, cRoomDescription }), new __Array(new __Usual[] { false, false }));
        // Only the first row is used. No row, or a failed query, gives the empty string.
        if ((query.Success && !query.EOF))
        {
            empty = Library.Functions.FromDBToString(query.FieldGet(1));
        }
        query.Close();
        return empty;
    }

    [ClipperCallingConvention(new string[] { })]
    public override Torvoza.Galtenix.Classes.SearchViewWindowResult GetAdvancedSearch(params __Usual[] aArgs)
    {
        // Shows the room search dialog and returns its search result only when Result is 1;
        // otherwise it returns null. aArgs is not read.
        RoomSearchViewWindow window = new RoomSearchViewWindow(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject) });
        window.Show(3);
        return ((window.Result == 1) ? window.SearchBuilderResult : null);
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemFuncNo(params __Usual[] aArgs)
    {
        // This and the following accessors read columns of the current row of oCurrentQuery, so
        // GetItems must have succeeded and the query must be positioned on a row.
        return Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("room_func_no"));
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemId(params __Usual[] aArgs)
    {
        // The id and level columns are converted to strings and trimmed, so numeric IDs come back
        // without padding.
        return VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oCurrentQuery.FieldGetByName("id")));
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemParentLevelId(params __Usual[] aArgs)
    {
        return VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(oCurrentQuery.FieldGetByName("level")));
    }

    [ClipperCallingConvention(new string[] { })]
    public override string GetItemTextValue(params __Usual[] aArgs)
    {
        // Builds the display text from the trimmed function number and the name. For example, "
        // 1.02 " and "Office" give "1.02 - Office".
        return VulcanRTFuncs.Functions.AllTrim(Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("room_func_no"))) + " - " + Library.Functions.FromDBToString(oCurrentQuery.FieldGetByName("name"));
    }

    [ClipperCallingConvention(new string[] { })]
    public override TreeItemDesc GetItemValue(params __Usual[] aArgs)
    {
        // The tree description carries only the function number; the room name is not part of it.
        return new TreeItemFuncNoDesc(2) { FuncNo = this.GetItemFuncNo(new __Usual[0]) };
    }

    /// <summary>
    /// Opens oCurrentQuery with either the given SQL or the default room list sorted by function
    /// number. The project number is always bound as the single parameter, so a custom query must
    /// contain exactly one placeholder that stands for the project. On success the cursor is moved
    /// to the first row; on failure the query is closed and false is returned.
    /// </summary>
    public override bool GetItems(string cString)
    {
        if (VulcanRTFuncs.Functions.Empty(cString))
        {
            cString = "SELECT r.id, r.name, r.level, r.room_func_no, r.rfp_type FROM room r, room_function_structure f WHERE r.level = f.id AND f.project_id = ? ORDER BY room_func_no";
        }
        oCurrentQuery = new Vo.Library.SQLQuery(base.oProject.Connection, cString, new __Array(new __Usual[] { base.oProject.Number }));
        bool result;
        if (!oCurrentQuery.Success)
        {
            oCurrentQuery.Close();
            result = false;
        }
        else
        {
            oCurrentQuery.GoTop();
            result = true;
        }
        return result;
    }

    private Torvoza.Galtenix.Classes.Room GetRoomToCopyRFPFrom()
    {
        // Sources can be any room with RFP type 1, 2, 3 or 4, which excludes rooms without an RFP.
        return this.GetRoomToCopyFrom("(r.rfp_type = '1' OR r.rfp_type = '2' OR r.rfp_type = '3' OR r.rfp_type='4')");
    }

    private Torvoza.Galtenix.Classes.Room GetRoomToCopyEquipmentFrom(EquipmentListType oListType)
    {
        // Offers only rooms that have at least one room_equipment_type row for this list type's
        // Id. The Id is written into the condition as text.
        return this.GetRoomToCopyFrom("((SELECT room_id FROM room_equipment_type eq WHERE eq.room_id = r.id AND eq.equipment_list_type_id = " + VulcanRTFuncs.Functions.AsString(oListType.Id) + " LIMIT 1) IS NOT NULL)");
    }

    /// <summary>
    /// Shows the single-select room chooser restricted by cCondition. Returns the chosen room on
    /// Result 1, and null for any other result.
    /// </summary>
    private Torvoza.Galtenix.Classes.Room GetRoomToCopyFrom(string cCondition)
    {
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        RoomChooseDialog dialog = new RoomChooseDialog(oProject.ShellWindow, oProject, false, cCondition, true);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        dialog.Show(3);
        return ((dialog.Result == 1) ? (Torvoza.Galtenix.Classes.Room)dialog.ChoosenItem : null);
    }

    /// <summary>
    /// Target conditions never include RFP type 2. The flag adds type 0, which lets CopyRFPTo reach
    /// rooms without an RFP, while _CopyPartOfRFP passes false. Returns the chosen rooms only when
    /// Result is 1; otherwise it returns null.
    /// </summary>
    private __Array GetRoomsToCopyRFPTo(bool lIncludeRoomsWithNoRFP)
    {
        string cCondition = "";
        if (lIncludeRoomsWithNoRFP)
        {
            cCondition = "(r.rfp_type = '0' OR r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }
        else
        {
            cCondition = "(r.rfp_type = '1' OR r.rfp_type = '3' OR r.rfp_type='4')";
        }
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerWait);
        RoomChooseDialog dialog = new RoomChooseDialog(oProject.ShellWindow, oProject, true, cCondition, false);
        oProject.ShellWindow.Pointer = new Vulcan.VO.Pointer(nPointerArrow);
        dialog.Show(3);
        __Array choosenItems = dialog.ChoosenItems;
        return ((dialog.Result == 1) ? choosenItems : null);
    }

    public virtual __Array GetZones(string cType)
    {
        // Returns every zone of the given type, ordered by name, as new Zone objects. The factory
        // builds each one from the query's current row before Skip moves on, so the order of those
        // two calls matters.
        Torvoza.Galtenix.Classes.ZoneFactory factory = new Torvoza.Galtenix.Classes.ZoneFactory(this.oProject);
        __Array aZones = new __Array(new __Usual[0]);
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT * FROM zone WHERE zone_type=? ORDER BY name", new __Array(new __Usual[] { cType }), false);
        while (!query.EOF)
        {
            Torvoza.Galtenix.Classes.Zone zone = (Torvoza.Galtenix.Classes.Zone)factory.Create(query, base.oProject);
            VulcanRTFuncs.Functions.AAdd(aZones, __Usual.op_Implicit(zone));
            query.Skip(1);
        }
        query.Close();
        return aZones;
    }

    /// <summary>
    /// Delegates to the room preferences manager, which decides whether a cached tree can be
    /// returned.
    /// </summary>
    public virtual Torvoza.Galtenix.Classes.ZoneTopItem GetZoneTopItem(bool lUseCachedVersionIfPossible)
    {
        return oProject.RoomPreferencesManager.GetZoneTopItem(lUseCachedVersionIfPossible);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual __Array GetZoneTypes(params __Usual[] aArgs)
    {
        // Builds one ZoneType for each row of the factory's own query. No parameters are bound,
        // and the array follows the row order.
        Torvoza.Galtenix.Classes.ZoneTypeFactory factory = new Torvoza.Galtenix.Classes.ZoneTypeFactory(this.oProject);
        __Array aZoneTypes = new __Array(new __Usual[0]);
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, factory.Query, null, false);
        while (!query.EOF)
        {
            Torvoza.Galtenix.Classes.ZoneType voItem = (Torvoza.Galtenix.Classes.ZoneType)factory.Create(query, base.oProject);
            VulcanRTFuncs.Functions.AAdd(aZoneTypes, __Usual.op_Implicit(voItem));
            query.Skip(1);
        }
        query.Close();
        return aZoneTypes;
    }

    /// <summary>
    /// The filter data is loaded before the name is checked, so RfpViewFilterNames is filled first.
    /// A stored name becomes the last-used filter only when AScan finds it among those names; a
    /// stale or empty name leaves the field unchanged.
    /// </summary>
    public virtual void LoadLastUsedRfpViewFilter()
    {
        string cViewFilterName = oProject.ReadRegistryProjectPreference("LastUsedRfpViewFilter");
        oProject.LoadRfpViewFilterData();
        if (!VulcanRTFuncs.Functions.Empty(cViewFilterName) && (VulcanRTFuncs.Functions.AScan(new __Usual[] { oProject.RfpViewFilterNames, new ViewFilterNameCodeblock(cViewFilterName) }) != 0))
        {
            this.oLastUsedRfpViewFilter = new RfpViewFilter(oProject);
            this.oLastUsedRfpViewFilter.SetViewType(cViewFilterName);
        }
    }

    public virtual void LoadRfpViewFilter()
    {
        // Exactly one row marked as default is required. With none, or with several,
        // oDefaultRfpView keeps its previous value.
        Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "SELECT type FROM rfp_view_type WHERE default_type is true", null, false);
        if (query.Success && (query.RowCount == 1))
        {
            this.oDefaultRfpView = new RfpViewFilter(oProject);
            this.oDefaultRfpView.SetViewType((string)query.FieldGet(1));
        }
        query.Close();
    }

    /// <summary>
    /// Moves a room to another level and clears its no column. This happens only for positive IDs
    /// and an AdmRights value of 1. The result of the update is not reported back.
    /// </summary>
    public virtual void MoveRoom(int nRoomID, int nLevelID)
    {
        if ((nRoomID > 0) && (nLevelID > 0) && ((int)oProject.User.AdmRights == 1))
        {
            Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(base.oProject.Connection, "UPDATE room SET level=?, no=NULL WHERE id=?", new __Array(new __Usual[] { nLevelID, nRoomID }), false);
            query.Close();
        }
    }

    /// <summary>
    /// An array is returned as the same instance, and a single ROOM is wrapped in a new one-element
    /// array. Anything else gives null, which callers treat as no rooms.
    /// </summary>
    public virtual __Array RoomInputArray(__Usual uRoom)
    {
        __Array aRooms = null;
        if (VulcanRTFuncs.Functions.IsArray(uRoom))
        {
            aRooms = (__Array)uRoom;
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(uRoom), "ROOM"))
        {
            aRooms = new __Array(new __Usual[0]);
            VulcanRTFuncs.Functions.AAdd(aRooms, uRoom);
        }
        return aRooms;
    }

    public virtual int SelectStandardRoom()
    {
        StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog(oProject.ShellWindow, __Usual.op_Implicit(oProject), false, true, __Usual._NIL, false, false);
        dialog.ListView.Show(new __Usual[0]);
        dialog.Show(3);
        // A Result of 0 means no selection. Otherwise the selected row's ID column is converted
        // with Val, so a text that is not a number also yields 0, which callers read as cancelled.
        int nStandardRoomID = (dialog.Result == 0) ? 0 : ((int)VulcanRTFuncs.Functions.Val((string)dialog.GetSelectedItem.GetText(new __Usual[] { new __Symbol("ID") })));
        return nStandardRoomID;
    }

    public virtual int SelectStandardRoomEquipmentTemplate(EquipmentListType oListType)
    {
        int nStandardRoomID;
        List<EquipmentListType> list = new List<EquipmentListType> { oListType };
        // The list of exactly one list type restricts the selector to templates for that equipment
        // list. The boolean arguments differ from the RFP and surface-treatment selectors below.
        StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog(base.oProject.ShellWindow, __Usual.op_Implicit(base.oProject), true, true, __Usual.op_Implicit(list), false, false);
        dialog.ListView.Show(new __Usual[0]);
        dialog.Show(3);
        if (dialog.Result != 0)
        {
            Vulcan.VO.ListViewItem selectedItem = dialog.GetSelectedItem;
            nStandardRoomID = (int)VulcanRTFuncs.Functions.Val((string)selectedItem.GetText(new __Usual[] { new __Symbol("ID") }));
        }
        else
        {
            nStandardRoomID = 0;
        }
        return nStandardRoomID;
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual int SelectStandardRoomRFPTemplate(params __Usual[] aArgs)
    {
        StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog(oProject.ShellWindow, __Usual.op_Implicit(oProject), true, true, __Usual._NIL, true, false);
        dialog.ListView.Show(new __Usual[0]);
        dialog.Show(3);
        // Same conversion as SelectStandardRoom; only the selector flags differ. aArgs is not
        // read.
        return ((dialog.Result == 0) ? 0 : ((int)VulcanRTFuncs.Functions.Val((string)dialog.GetSelectedItem.GetText(new __Usual[] { new __Symbol("ID") }))));
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual int SelectStandardRoomSurfaceTreatmentTemplate(params __Usual[] aArgs)
    {
        StandardRoomSelectorDialog dialog = new StandardRoomSelectorDialog(oProject.ShellWindow, __Usual.op_Implicit(oProject), true, true, __Usual._NIL, false, true);
        dialog.ListView.Show(new __Usual[0]);
        dialog.Show(3);
        // Same as the RFP template selector except for the last two flags. 0 again means no
        // selection.
        return ((dialog.Result == 0) ? 0 : ((int)VulcanRTFuncs.Functions.Val((string)dialog.GetSelectedItem.GetText(new __Usual[] { new __Symbol("ID") }))));
    }

    public virtual void ShowItemDetails(int nItemId)
    {
        // Opens the article with the given ID through the project's ArticleManager, with no list
        // window attached.
        Torvoza.Galtenix.Classes.Article art = new Torvoza.Galtenix.Classes.Article(nItemId, base.oProject);
        ((ArticleManager)base.oProject.ArticleManager).OpenArticle(art, null);
    }

    public virtual void ShowQuantityLog(Torvoza.Galtenix.Classes.AbstractRoom oRoom, EquipmentListType oListType)
    {
        // Both the room and the list type are required; with either missing nothing is shown. The
        // log view type follows the room class.
        if ((oRoom != null) && (oListType != null))
        {
            if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
            {
                // The subtype is the text key with the list type Id appended. For example, Id 7
                // gives ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT7.
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + oListType.Id }).Show(new __Usual[0]);
            }
            else
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_EQUIPMENT" + oListType.Id }).Show(new __Usual[0]);
            }
        }
    }

    public virtual void ShowQuantityRoomLog(int nRoomID, int oListTypeId)
    {
        // The room is built from its ID and passed on without calling Load, unlike
        // OpenRoomArticleQuantityWindowFromSYVARO.
        Torvoza.Galtenix.Classes.Room oRoom = new Torvoza.Galtenix.Classes.Room(nRoomID, oProject);
        EquipmentListType oListType = base.oProject.RoomPreferencesManager.EquipmentListTypeByID(oListTypeId);
        this.ShowQuantityLog(oRoom, oListType);
    }

    public virtual void ShowQuantityStandardRoomLog(int nRoomID, int oListTypeId)
    {
        // Same as ShowQuantityRoomLog, but it builds a StandardRoom, so ShowQuantityLog picks the
        // standard-room log type.
        Torvoza.Galtenix.Classes.StandardRoom oRoom = new Torvoza.Galtenix.Classes.StandardRoom(nRoomID, oProject);
        EquipmentListType oListType = base.oProject.RoomPreferencesManager.EquipmentListTypeByID(oListTypeId);
        this.ShowQuantityLog(oRoom, oListType);
    }

    public virtual void ShowRFPLog(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        // Shows the RFP subtype of the room or standard-room log. A null room shows nothing.
        if (oRoom != null)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_RFP" }).Show(new __Usual[0]);
            }
            else
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_RFP" }).Show(new __Usual[0]);
            }
        }
    }

    public virtual void ShowRoomLog(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        // Shows the log without a subtype. The view type still follows the room class.
        if (oRoom != null)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM", __Usual.op_Implicit(oRoom) }).Show(new __Usual[0]);
            }
            else
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ROOM", __Usual.op_Implicit(oRoom) }).Show(new __Usual[0]);
            }
        }
    }

    public virtual void ShowRoomSurfaceTreatmentLog(Torvoza.Galtenix.Classes.AbstractRoom oRoom)
    {
        // Shows the surface-treatment subtype of the log for the room or standard room.
        if (oRoom != null)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "STANDARDROOM"))
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_RST" }).Show(new __Usual[0]);
            }
            else
            {
                new LogViewWindowItem(new __Usual[] { oProject.ShellWindow, __Usual.op_Implicit(oProject), "ENUM_LOG_VIEW_TYPE_ROOM", __Usual.op_Implicit(oRoom), "ENUM_LOG_VIEW_SUB_TYPE_RST" }).Show(new __Usual[0]);
            }
        }
    }

    /// <summary>
    /// Reactivates the marked rooms in a selection after one warning. Only users with a RoomRights
    /// value of 1 or below may do this, and unmarked rooms are filtered out first. With one marked
    /// room the prompt names it by function number and name; otherwise the prompt gives the count.
    /// </summary>
    public virtual void UnmarkRooms(__Array aRooms)
    {
        if (!VulcanRTFuncs.Functions.Empty(aRooms))
        {
            if ((int)oProject.User.RoomRights > 1)
            {
                return;
            }
            uint aLen = VulcanRTFuncs.Functions.ALen(aRooms);
            List<Torvoza.Galtenix.Classes.Room> list = new List<Torvoza.Galtenix.Classes.Room>();
            for (uint i = 1; i <= aLen; i += 1)
            {
                Torvoza.Galtenix.Classes.Room item = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));
                if (item.IsMarked)
                {
                    list.Add(item);
                }
            }
            string cText = "";
            if (list.Count == 1)
            {
                Torvoza.Galtenix.Classes.Room room = list[0];
                cText = $"{Lang.GetLang("LANG_CONFIRM_REACTIVATION")} {room.RoomFunctionNumber} - {room.Name}?";
            }
            else
            {
                cText = $"{Lang.GetLang("LANG_CONFIRM_REACTIVATION")} {list.Count} {Lang.GetLang("LANG_ROOMS")}?";
            }
            if (Library.Functions.YesNoWarningBox(Lang.GetLang("LANG_REACTIVATE_ROOM"), cText, oProject.ShellWindow))
            {
                foreach (Torvoza.Galtenix.Classes.Room room in list)
                {
                    room.Unmark(new __Usual[0]);
                }
            }
        }
    }

    // Properties
    public virtual RfpViewFilter CurrentRfpViewFilter
    {
        get
        {
            // Prefers the last-used filter and falls back to the database default when the
            // last-used one is empty.
            return (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(LastUsedRfpViewFilter)) ? DefaultRfpViewFilter : LastUsedRfpViewFilter);
        }
    }

    public virtual RfpViewFilter DefaultRfpViewFilter
    {
        get
        {
            return this.oDefaultRfpView;
        }
    }

    public virtual RfpViewFilter LastUsedRfpViewFilter
    {
        get
        {
            return this.oLastUsedRfpViewFilter;
        }
        set
        {
            // Assigning the same instance does nothing. When old and new are both set and share a
            // ViewType, the old object is kept and no preference is written. In any other case the
            // new value is stored and its ViewType written to the registry, or an empty string
            // when it is null. For example, replacing a filter of type "A" with a new object of
            // type "A" changes nothing, while type "B" replaces it.
            if (!ReferenceEquals(this.oLastUsedRfpViewFilter, value))
            {
                if (!((ReferenceEquals(this.oLastUsedRfpViewFilter, null) || ReferenceEquals(value, null)) || (this.oLastUsedRfpViewFilter.ViewType != value.ViewType)))
                {
                    return;
                }
                this.oLastUsedRfpViewFilter = value;
                if (ReferenceEquals(value, null))
                {
                    this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", "");
                }
                else
                {
                    this.oProject.WriteRegistryProjectPreference("LastUsedRfpViewFilter", value.ViewType);
                }
            }
        }
    }

    public virtual __Array LevelNames
    {
        get
        {
            // Converts the project's room function structure names into a Vulcan array on every
            // read, with no caching.
            return Library.Functions.StringArray2VoArray(Torvoza.Galtenix.Classes.RoomLevel.GetRoomFunctionStructureNames(oProject));
        }
    }

    // Fields
    protected __Array aLevels;
    protected __Array aUsergroups;
    protected __Array aUsergroupTypes;
    /// <summary>
    /// Filled by LoadRfpViewFilter from the single default row.
    /// </summary>
    protected RfpViewFilter oDefaultRfpView;
    /// <summary>
    /// Set by LoadLastUsedRfpViewFilter or by the LastUsedRfpViewFilter setter. It may stay null,
    /// in which case CurrentRfpViewFilter uses the default.
    /// </summary>
    protected RfpViewFilter oLastUsedRfpViewFilter;

    /// <summary>
    /// Predicate for AScan in LoadLastUsedRfpViewFilter. It compares each element of
    /// RfpViewFilterNames with the stored name, and AScan returns the first matching position, or 0
    /// when none match.
    /// </summary>
    private sealed class ViewFilterNameCodeblock : Vulcan.Codeblock
    {
        private readonly string cViewFilterName;

        internal ViewFilterNameCodeblock(string cName) : base(1)
        {
            this.cViewFilterName = cName;
        }

        public override __Usual Eval(params __Usual[] aArgs)
        {
            __Usual uName = Vulcan.Codeblock._BlockArg(aArgs, 0);
            // Equality is tested with the __Usual == operator on the first block argument.
            return (uName == this.cViewFilterName);
        }
    }
}
