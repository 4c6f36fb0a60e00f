/*
 * Manages rooms selected in a room list window: assigning them to a zone, deleting them,
 * collecting them from the selection and forwarding list focus to the owner. AddRoomToZone takes
 * rooms either from its caller or from a chooser dialog. Rooms that already sit in another zone of
 * the same zone type are moved by updating their existing mapping rows after the user confirms.
 * Only the remaining rooms are added through the zone itself. Selection is read from the window's
 * selected DB records, where a selected IFC space can stand in for its linked room.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Infrastructure.Data;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
    #region methods
    /// <summary>
    /// When rooms already belong to a zone of this type, declining the warning aborts the whole
    /// call, so no room from the list is assigned.
    /// </summary>
    public override void AddRoomToZone(__Array aRooms, Zone oZone)
    {
        RoomItemListWindow._RoomItemListWindow o = new RoomItemListWindow._RoomItemListWindow();

        string cRooms = "";
        string cText = "";
        string cNames = "";
        uint nIndex = 0U;
        // With no zone passed in, the zone shown as the current level is used; otherwise nothing
        // is assigned.
        if (Functions.Empty(oZone)) {
            if (Functions.IsInstanceOfUsual(this.oCurrentLevel, "ZONE")) {
                oZone = ((Zone)this.oCurrentLevel);
            } else {
                return;
            }
        }
        if (Functions.Empty(aRooms)) {
            // The chooser leaves out rooms already mapped to this zone, and rooms whose standard
            // room is mapped to it when their rfp_type is '2' or '3'; the zone name and type fill
            // the four placeholders in that order.
            RoomChooseDialog oChooseDialog = new RoomChooseDialog(this.oProject.ShellWindow, this.oProject, true, "r.id NOT IN ((SELECT room FROM zone_room_map m WHERE m.zone=? and m.zone_type=?) UNION ALL (SELECT r.id FROM zone_std_room_map m, room r WHERE m.zone=? and m.zone_type=? AND m.room=r.rfp_standard_room AND (r.rfp_type='2' OR r.rfp_type='3')))", false, new __Array(new __Usual[] {
                oZone.Name,
                oZone.ZoneTypeName,
                oZone.Name,
                oZone.ZoneTypeName
            }));
            oChooseDialog.Show(new __Usual[] {
                3
            });
            // Any result other than 1 ends the call without changes.
            if (oChooseDialog.Result != 1) {
                return;
            }
            aRooms = oChooseDialog.ChoosenItems;
        }
        if (Functions.ALen(aRooms) >= 1U) {
            __Array aCopyOfSelected = Functions.AClone(aRooms);
            // The selection is cloned so that evaluating the codeblock over it leaves aRooms
            // untouched; the joined result is wrapped in parentheses and used as the SQL IN list
            // by both statements below.
            cRooms = " (" + Library.Functions.Array2String2(Functions.AEvalA(aCopyOfSelected, new __Codeblock(this, __CodeblockAux_0))) + ")";
            // Finds which of the given rooms already have a mapping row for this zone type,
            // together with the zone each one is in now.
            o.oQuery = new SQLQuery(this.oProject.Connection, "SELECT r.id, room_func_no, r.name, zone FROM room r JOIN zone_room_map m ON (r.id=m.room)" + " WHERE id IN " + cRooms + " AND zone_type=?", new __Array(new __Usual[] {
                oZone.ZoneTypeName
            }), false);
            if (o.oQuery.Success && o.oQuery.RowCount > 0) {
                cNames = "";
                // Each conflicting row adds one "number - name (zone)" line to the warning and is
                // removed from aRooms, so such rooms are not added again through AddRoom below.
                while (!o.oQuery.EOF) {
                    cNames = cNames + Library.Functions.FromDBToString(o.oQuery.FieldGetByName("room_func_no")) + " - " + Library.Functions.FromDBToString(o.oQuery.FieldGetByName("name")) + " (" + Library.Functions.FromDBToString(o.oQuery.FieldGetByName("zone")) + ")" + Environment.NewLine;
                    nIndex = Functions.AScan(new __Usual[] {
                        aRooms,
                        new __Codeblock(this, __CodeblockAux_1)
                    });
                    // ADel shifts the later elements forward, and ASize then drops the freed last
                    // slot, keeping ALen equal to the real room count for the loop further down.
                    Functions.ADel(aRooms, nIndex);
                    Functions.ASize(aRooms, (Functions.ALen(aRooms) - 1));
                    o.oQuery.Skip(1);
                }
                // The warning text receives the count of conflicting rows, the zone type, the room
                // lines and the target zone name.
                cText = Library.Functions.StringMergeArray(Language.GetLang("LANG_ZONE_CHANGE_ZONE_SAME_TYPE_WARNING"), new __Array(new __Usual[] {
                    o.oQuery.RowCount,
                    oZone.ZoneTypeName,
                    cNames,
                    oZone.Name
                }));
                if (!Library.Functions.YesNoBox(oZone.ZoneTypeName, cText, this)) {
                    return;
                }
                o.oQuery.Close();
                // The existing mapping rows for this zone type are pointed at the target zone.
                o.oQuery = new SQLQuery(this.oProject.Connection, "UPDATE zone_room_map SET zone=? WHERE zone_type=? AND room IN " + cRooms, new __Array(new __Usual[] {
                    oZone.Name,
                    oZone.ZoneTypeName
                }), false);
            }
            // Closes either the SELECT, when it found no conflicts, or the UPDATE.
            o.oQuery.Close();
            this.Pointer = ((__Usual)(new Pointer(new __Usual[] {
                5}))
            );
            // Only rooms left after the conflict removal reach here; an empty array skips the loop
            // but still refreshes the view.
            for (nIndex = 1U; (nIndex <= Functions.ALen(aRooms)); nIndex++) {
                oZone.AddRoom(((AbstractRoom)__Usual.ToObject(aRooms.__GetElement(((int)(nIndex - 1))))));
            }
            // A zone view is reloaded in full; any other view only gets the room core change
            // notice.
            if (Functions.IsInstanceOfUsual(this.oCurrentLevel, "ZONE")) {
                this.Load(this.oCurrentLevel, true);
            } else {
                this.CurrentRoomCoreChanged();
            }
            this.Pointer = ((__Usual)(new Pointer(new __Usual[] {
                6}))
            );
        }
    }

    /// <summary>
    /// Does nothing when there is no tab window or the room core tab is not shown; otherwise it
    /// switches away from the room core tab using the selected tab.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void HideRoomCoreTab(params __Usual[] aParameters)
    {
        if (Functions.Empty(__Usual.op_Implicit(this.oTabWindow)) || !this.lShowRoomCore) {
            return;
        }
        this._SwitchRoomCoreTab(this.oTabWindow.SelectedTab, null);
    }

    /// <summary>
    /// Room records are kept unless lOnlyWithoutSpace is set and the room has an IFC space. A
    /// selected IFC space adds its linked room only when the flag is off. Other record types are
    /// ignored, and a room selected together with its space appears twice.
    /// </summary>
    public virtual __Array _DoGetSelectedRooms(bool lOnlyWithoutSpace)
    {
        __Array aRoom;
        __Array aDBRecord = this.GetSelectedDBRecords();
        uint n;
        uint len = Functions.ALen(aDBRecord);
        aRoom = new __Array(new __Usual[] {});
        for (n = 1U; (n <= len); n++) {
            DBRecord oItem = ((DBRecord)__Usual.ToObject(aDBRecord.__GetElement(((int)(n - 1)))));
            if (Functions.IsInstanceOfUsual(oItem, "ROOM")) {
                Room oRoom = ((Room)oItem);
                if (!lOnlyWithoutSpace || Functions.Empty(oRoom.IfcSpace)) {
                    Functions.AAdd(aRoom, oItem);
                }
                continue;
            }
            if (Functions.IsInstanceOfUsual(oItem, "IFCSPACE")) {
                IfcSpace oIfcSpace = ((IfcSpace)(oItem));
                if (!lOnlyWithoutSpace && !Functions.Empty(oIfcSpace.Room)) {
                    Functions.AAdd(aRoom, oIfcSpace.Room);
                }
            }
        }
        return aRoom;
    }

    /// <summary>
    /// A room is removed from the list only when IsDeleted is true after Delete, so a room that was
    /// not deleted stays visible; with no selection no confirmation is shown.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRoom(params __Usual[] aParameters)
    {
        __Array aRoom = this.GetSelectedRooms();
        uint n;
        uint len;
        Room oRoom;
        len = Functions.ALen(aRoom);
        if ((len > 0) &&
            Library.Functions.YesNoWarningBox(Language.GetLang("LANG_DELETE_ROOM"),
            Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), this)) {
            for (n = 1U; (n <= len); n++) {
                oRoom = ((Room)__Usual.ToObject(aRoom.__GetElement(((int)(n - 1)))));
                oRoom.Delete();
                if (oRoom.IsDeleted) {
                    this._UpdateItem(oRoom, new __Symbol("REMOVE"));
                }
            }
        }
    }

    /// <summary>
    /// Only a focus gain is forwarded, and only when the owner has a CHILDGOTFOCUS method; it
    /// receives the LIST symbol and the selected record. The return value is always NIL.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
    public virtual __Usual ListViewFocusChanged(params __Usual[] aParameters)
    {
        __Usual RetVal = __Usual._NIL;
        __Usual oFocusChangeEvent = __Usual._NIL;
        // The event is the second parameter; with fewer parameters it stays NIL and nothing is
        // sent.
        if (aParameters != null && aParameters.Length > 1) {
            oFocusChangeEvent = aParameters[1];
        }
        if (!Functions.Empty(oFocusChangeEvent) && (bool)Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus")) {
            if (!Functions.Empty(this.Owner) && Functions.IsMethod(__Usual.ToObject(this.Owner), "CHILDGOTFOCUS")) {
                Functions.Send(new __Usual[] {
                    this.Owner,
                    (new __Symbol("CHILDGOTFOCUS")),
                    (new __Symbol("LIST")),
                    __Usual.op_Implicit(this.GetSelectedDBRecord())
                });
            }
        }
        return RetVal;
    }

    #endregion
}
