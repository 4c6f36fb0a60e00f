/*
 * Runs the room list's commands and events: adding and copying rooms, creating surface treatments,
 * RFPs and equipment for the selected rooms, showing the room detail pane, and menu, toolbar and
 * key handling. The tree node in oCurrentLevel decides what can be added. A room level with no
 * child levels takes new rooms directly, while a zone passes them to AddRoomToZone. After a
 * change, actions call RefreshListView or CurrentRoomCoreChanged so the list and the detail pane
 * show it. lShowRoomCore and oTabWindow hold the state of the second pane, which
 * _SwitchRoomCoreTab creates on first use and then shows or hides.
 */
using Domain;
using Ninject;
using Ninject.Injection;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.MIDAFEN;
using System;
using System.IO;
using System.Linq;
using TaskDialogInterop;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using static VulcanRTFuncs.Functions;
using static VulcanVOWin32APILibrary.Functions;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
    /// <summary>
    /// Enables a set of menu items chosen by nFinishesType. Types 1 to 4 each enable item 1171 plus
    /// up to two more items, and any other value, including 0 or a negative one, enables a
    /// different set of four. No item is ever disabled here.
    /// </summary>
    public override void EnableFinishesMenuSelection(Vo.ProjectLibrary._Menu oMenu, int nFinishesType)
    {
        if (nFinishesType == 1)
        {
            oMenu.EnableItem(1171);
        }
        else if (nFinishesType == 2)
        {
            oMenu.EnableItem(1171);
            oMenu.EnableItem(1167);
            oMenu.EnableItem(1169);
        }
        else if (nFinishesType == 3)
        {
            oMenu.EnableItem(1171);
            oMenu.EnableItem(1167);
            oMenu.EnableItem(1168);
        }
        else if (nFinishesType == 4)
        {
            oMenu.EnableItem(1171);
            oMenu.EnableItem(1167);
        }
        else
        {
            oMenu.EnableItem(1170);
            oMenu.EnableItem(1167);
            oMenu.EnableItem(1168);
            oMenu.EnableItem(1169);
        }
    }

 

    // <_EnableDisableToolbarItems>
    public virtual void _EnableDisableToolbarItems(params __Usual[] a)
    {
        // Does nothing when no toolbar is attached.
        if (!Empty(ToolBar))
        {
            // Item 1059 is enabled only where AddRoom can act: a room level with no children, or a
            // zone. Because && binds tighter than ||, the empty-children check applies only to
            // room levels.
            if (IsInstanceOfUsual(oCurrentLevel, "ROOMLEVEL") && ALen(oCurrentLevel.Children) == 0 || IsInstanceOfUsual(oCurrentLevel, "ZONE"))
            {
                __InternalSend(ToolBar, "EnableItem", 1059);
            }
            else
            {
                __InternalSend(ToolBar, "DisableItem", 1059);
            }
        }
    }

    /// <summary>
    /// The flag reaches the list view only for users with write rights on rooms and only while a
    /// room view window exists. Otherwise the call leaves drag-drop as it was.
    /// </summary>
    public virtual void _EnableDragDrop(Boolean l)
    {
        // Only Write users should be able to DragDrop rooms
        if (oProject.User.RoomRights == PermissionLevel.Write && !Empty(oRoomViewWindow))
            this.oListView.EnableDragDrop(l);
    }
    // </_EnableDisableToolbarItems>

    // <AddRoom>
    public virtual unsafe void AddRoom(params __Usual[] a)
    {
        // Any level other than a childless room level or a zone falls through both branches and
        // adds nothing.
        if (IsInstanceOfUsual(oCurrentLevel, "ROOMLEVEL") && ALen(oCurrentLevel.Children) == 0)
        {
            // Skip this warning if registry setting found
            FabRegistry registry = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);
            if (registry.GetInt("", "SkipAddRoomVerification", 0) == 0)
            {
                TaskDialogOptions oTaskOptions = new TaskDialogOptions();
                oTaskOptions.MainInstruction = Language.GetLang("LANG_CONFIRM_ADD_ROOM");
                oTaskOptions.Title = Language.GetLang("LANG_ADD_ROOM");
                oTaskOptions.VerificationText = Language.GetLang("LANG_DO_NOT_SHOW_MESSAGE");
                oTaskOptions.CommonButtons = TaskDialogCommonButtons.YesNo;
                oTaskOptions.MainIcon = VistaTaskDialogIcon.Information;
                oTaskOptions.OwnerHandle = (IntPtr)Handle();
                TaskDialogResult result = TaskDialog.Show(oTaskOptions);
                // Ticking the box stores the skip setting even when the user then answers No, so
                // the dialog stays hidden on later calls either way.
                if (result.VerificationChecked == true)
                    registry.WriteInt("", "SkipAddRoomVerification", 1);
                if (result.Result == TaskDialogSimpleResult.No) return;
            }
            // Let's go ahead then
            Room oRoom = Room.Create((RoomLevel)oCurrentLevel);
            // If Room.Create returns an empty result, nothing is added or selected.
            if (!Empty(__Usual.op_Implicit(oRoom)))
            {
                // Switches to DETAIL only when the pane is hidden or shows another tab. Calling
                // _SwitchRoomCoreTab while DETAIL is already showing would hide the pane, because
                // it acts as a toggle.
                if (!lShowRoomCore || (!Empty(__Usual.op_Implicit(oTabWindow)) &&
                    oTabWindow.SelectedTab != new __Symbol("DETAIL")))
                    _SwitchRoomCoreTab(new __Symbol("DETAIL"), new __Array(oRoom));
                this.Add(oRoom);
                this.RefreshListView();
                this.DeselectAll();
                // The new room is found again after the refresh by its room function number.
                // SelectItem takes the 1-based index i, and every row sharing that number is
                // selected.
                __Array allItems = (__Array)ListView.GetAllItems();
                ListViewItem oItem;
                for (int i = 1; i <= allItems.Length; i++)
                {
                    oItem = (ListViewItem)__Usual.ToObject(allItems.__GetElement(i - 1));
                    if (oItem.GetText(new __Symbol("ROOMFUNCTIONNUMBER")) == oRoom.RoomFunctionNumber)
                        ListView.SelectItem(i);
                }
            }
        }
        else if (IsInstanceOfUsual(oCurrentLevel, "ZONE"))
        {
            this.AddRoomToZone(null, (Zone)oCurrentLevel);
        }
    }
    // </AddRoom>

    // <_GetRoomsFromQuery>
    public virtual __Array _GetRoomsFromQuery(string cQuery, __Array aParams)
    {
        // Both an empty query and a failed query return null rather than an empty array, so
        // callers must check for null.
        if (Empty(cQuery))
            return (null); 

        __Array aReturn = new __Array();
        SQLQuery oRoomsQuery = new SQLQuery(oProject.Connection, cQuery, aParams, false);
        if (!oRoomsQuery.Success)
        {
            oRoomsQuery.Close();
            return null;
        }

        // aExtraColData is reset only after the query succeeded, so a failed query leaves the
        // previous rows in place. On success, its entries line up index for index with the
        // returned rooms.
        aExtraColData = new __Array();
        while (!oRoomsQuery.EOF)
        {
            // The Room is built while the query is still on this row, before Skip(1) moves to the
            // next row.
            Room oRoom = new Room((Int32)oRoomsQuery.FieldGetByName("id"), oProject, oRoomsQuery, true); 
            AAdd(aReturn, __Usual.op_Implicit(oRoom));

            // extra columns data
            __Array aCurrentRowExtraData = this._FillExtraDataForRow(oRoomsQuery);
            AAdd(aExtraColData, aCurrentRowExtraData);

            oRoomsQuery.Skip(1);
        }
        oRoomsQuery.Close();
        return (aReturn);
    }

     #region Code from RoomCoreViewWindow

    // <_SwitchRoomCoreTab>
    public virtual unsafe void _SwitchRoomCoreTab(__Symbol symNameToSelect, __Array aRooms)
    {
        // Window drawing stays locked for the whole switch and is released by
        // LockWindowUpdate(null) at the end.
        LockWindowUpdate(Handle());
        Boolean lNeedToSwitch;

        // Acts as a toggle. If the pane is shown and the requested tab is already selected,
        // lNeedToSwitch is false and the pane is hidden; otherwise the pane is shown on that tab.
        // For example, a request for DETAIL while DETAIL is showing hides the pane.
        if (lShowRoomCore)
        {
            lNeedToSwitch = symNameToSelect != oTabWindow.SelectedTab;
            __InternalSend(oListView.ContextMenu, "CheckItem", 1041);
        }
        else
        {
            lNeedToSwitch = true;
            __InternalSend(oListView.ContextMenu, "UnCheckItem", 1041);
        }

        if (lNeedToSwitch)
        {
            // The tab window is created once and installed as the client of pane 2. Later calls
            // reuse it, including after the pane has been hidden.
            if (Empty(__Usual.op_Implicit(oTabWindow)))
            {
                oTabWindow = new RoomTabWindow(this, oProject, this, this.lShowIfcDataView);

                SetPaneClient(oTabWindow, 2);
            }
            ShowPane(2);
            oTabWindow.SetView(false);
            oTabWindow.SelectTab(symNameToSelect);
            // Several rooms go to LoadMultiple and a single room goes to Load. With no rooms, Load
            // receives NIL and true.
            if (aRooms.Length > 1)
                oTabWindow.LoadMultiple(aRooms);
            else if (aRooms.Length == 1)
                oTabWindow.Load(aRooms.__GetElement(0), false);
            else
                oTabWindow.Load(__Usual._NIL, true);
            oTabWindow.Show();
            oListView.SetFocus();
        }
        else // hide
        {
            oTabWindow.QueryClose();
            HidePane(2);

        }

        // lShowRoomCore now records whether pane 2 is visible, which the next call compares
        // against.
        lShowRoomCore = lNeedToSwitch;
        LockWindowUpdate(null);
    }
    // </_SwitchRoomCoreTab>


    #region RoomListView methods
    // <AddRoomToZoneFromMenu>
    public virtual void AddRoomToZoneFromMenu(params __Usual[] a)
    {
        this.AddRoomToZone(null, null);
    }
    // </AddRoomToZoneFromMenu>

 

    // <ButtonClick>
    public override __Usual ButtonClick(params __Usual[] a)
    {
        __Usual oControlEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oControlEvent = a[0];

        // The base handler runs for every button first; only the deleted-rooms checkbox gets extra
        // handling here.
        base.ButtonClick(oControlEvent);

        if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oControlEvent), "Control"), "CHECKBOX"))
        {
            if (IVarGet(__Usual.ToObject(oControlEvent), "Control") == oShowDeletedRoomsCB)
            {
                // The flag is copied before the refresh so that the rebuilt list uses it. The
                // status bar is then updated from the refreshed Items.
                lShowDeletedRooms = oShowDeletedRoomsCB.Checked;
                this.RefreshListView();
                oRoomViewWindow.UpdateRoomStatusBarInfo(this.Items, false);
            }
        }

        return __Usual._NIL;
    }
    // </ButtonClick>
    #endregion

    #region Room right (datarow-specific) button functions

    // <CreateCopiedRoomSurfaceTreatment>
    public virtual void CreateCopiedRoomSurfaceTreatment(params __Usual[] a)
    {
        // Each creation action follows the same pattern: the manager works on the selected rooms,
        // and the detail view is reloaded only when it returns true.
        if (oManager.CreateCopiedRoomSurfaceTreatment(GetSelectedRooms(), this))
        {
            this.CurrentRoomCoreChanged();
        }
    }

    // <CopyRoom>
    public virtual void CopyRoom(params __Usual[] a)
    {
        // A one-field dialog asks for the number of copies, with 1 as the initial text.
        DynamicGUIDialog oGUIDlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_COPY_ROOM"), new __Array(Language.GetLang("LANG_COUNT")), new __Array("I"), new __Array("1"));
        oGUIDlg.Show(3);
        if (oGUIDlg.Result == 1)
        {
            // A count of 0 or less makes no copies, but the list is still refreshed.
            Int32 nCount = (Int32)oGUIDlg.Values.__GetElement(0);

            Room oRoom = (Room)GetSelectedRoom();

            for (Int32 nIter = 1; nIter <= nCount; nIter++)
            {
                // Every copy is made from the single selected room and placed on that room's
                // level.
                oManager.CopyRoom(oRoom.ID, oRoom.Level, false, "");
            }
            this.RefreshListView();
        }
    }
    // </CopyRoom>

    public virtual void CreateCopiedEquipment(EquipmentListType oListType)
    {
        if (oManager.CopyEquipmentFrom(GetSelectedRooms(), this, oListType))
            this.CurrentRoomCoreChanged();
    }

    // <CreateDerivedRoomSurfaceTreatment>
    public virtual void CreateDerivedRoomSurfaceTreatment(params __Usual[] a)
    {
        if (oManager.CreateDerivedRoomSurfaceTreatment(GetSelectedRooms(), this))
        {
            this.CurrentRoomCoreChanged();
        }
    }
    // </CreateDerivedRoomSurfaceTreatment>

    // <CreateCopiedRFP>
    public virtual void CreateCopiedRFP(params __Usual[] a)
    {
        __Array aRooms = GetSelectedRooms();

        if (oManager.CreateRFPSameAsRoom(aRooms, this))
        {
            CurrentRoomCoreChanged();
        }
    }
    // </CreateCopiedRFP>

    // <CreateDerivedRFP>
    public virtual void CreateDerivedRFP(params __Usual[] a)
    {
        if (oManager.CreateDerivedRFP(GetSelectedRooms(), this))
        {
            this.CurrentRoomCoreChanged();;
        }
    }
    // </CreateDerivedRFP>

    // <GetListItemDesc>
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual oItem = default(__Usual);
        __Usual cDefaultName = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oItem = a[0];
            if (a.Length > 1)
                cDefaultName = a[1];
        }

        // A room, or an IFC space linked to a room, is described from the room itself. An IFC
        // space with no room gets a description without a room, carrying only its room function
        // number and zeros. Any other item falls back to the base class.
        if (IsInstanceOf(__Usual.ToObject(oItem), "ROOM"))
        {
            Room oCurrentRoom = (Room)__Usual.ToObject(oItem);
            return new RoomlistItemDesc(oCurrentRoom, oCurrentRoom.RoomFunctionNumber, oCurrentRoom.RFPType,
                                        oCurrentRoom.HasAnyEquipmentLists ? 1 : 0, oCurrentRoom.RoomSurfaceTreatmentType, 1);
        }
        else if (IsInstanceOf(__Usual.ToObject(oItem), "IFCSPACE"))
        {
            IfcSpace oCurrentIfcSpace = (IfcSpace)__Usual.ToObject(oItem);
            if (!Empty(oCurrentIfcSpace.Room))
            {
                Room oCurrentRoom = oCurrentIfcSpace.Room;
                return new RoomlistItemDesc(oCurrentRoom, oCurrentRoom.RoomFunctionNumber, oCurrentRoom.RFPType,
                                        oCurrentRoom.HasAnyEquipmentLists ? 1 : 0, oCurrentRoom.RoomSurfaceTreatmentType, 1);
            }
            return new RoomlistItemDesc(null, IVarGet(oCurrentIfcSpace, "ROOMFUNCTIONNUMBER"), 0, 0, 0, 0);
        }
        else
        {
            return (base.GetListItemDesc(oItem, cDefaultName));
        }
    }
    #endregion
    



    // <OnKeyDown>
    public override void OnKeyDown(params __Usual[] a)
    {
        __Usual oControl = default(__Usual);
        __Usual wKeyCode = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
                wKeyCode = a[1];
        }

        // With Ctrl held, a number key opens the quantity window for the equipment list type at
        // that position. For example, Ctrl+2 uses index 1. Numbers greater than the count of types
        // are ignored.
        if (GetKeyState(0x11) < 0) // Handling CTRL key events
        {
            if (this.IsNumericKey(wKeyCode))
            {
                __Usual nNumberKey = this.GetNumericKeyValue(wKeyCode);
                if (EquipmentListTypesAreReady() && (__Usual)oProject.RoomPreferencesManager.EquipmentListTypes.Count >= nNumberKey)
                    this.OpenRoomArticleQuantityWindow(this.oProject.RoomPreferencesManager.EquipmentListTypes[(Int32)(nNumberKey - 1)]);
            }
        }
        // F3 moves focus to the quick search box and resets its selection.
        if (wKeyCode == 114) // F3
        {
            this.oQuickSearchSLE.SetFocus();
            this.oQuickSearchSLE.Selection = new Selection(0, -1);
        }
        // Every key, including ones handled above, still goes to the base handler.
        base.OnKeyDown(oControl, wKeyCode);
    }
    // </OnKeyDown>

    #endregion
}
