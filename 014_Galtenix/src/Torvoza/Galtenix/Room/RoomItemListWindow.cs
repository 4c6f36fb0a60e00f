/*
 * Drives the room list of a window that pairs a room list view with a tab window and a room view
 * window. Load fills the list from a level, zone, saved search result or IFC object, and the Items
 * setter then selects and focuses the first row. When the selection changes, the room view's
 * status bar is updated, the tab window loads one room or several, and the room view is told which
 * rooms and IFC spaces are selected. Menu commands carry their target in a HyperLabel's NameSym
 * and cargo and are routed to zone, report, equipment and search actions before the base handler
 * also runs. The lSuspendSelectionChanged and lShowRoomCore flags and the oLastChangedItem field
 * decide how much of that selection path runs.
 */
using System;
using System.Drawing;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanVOGUIClasses;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;
using AnotherJiraRestClient;
using Vo;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain;
using RoomLevel = Torvoza.Galtenix.Classes.RoomLevel;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using Torvoza.Galtenix.Main;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
namespace Torvoza.Galtenix.Room
{
	public partial class RoomItemListWindow : RoomListAndTabWindow
	{
        /// <summary>
        /// The base setter stores the rows first, so the list view already holds them when the
        /// first row is selected below.
        /// </summary>
        public override Array Items
        {
            set
            {
                base.Items = value;

                // The selection step is skipped when an empty array is assigned.
                if (VulcanRTFuncs.Functions.ALen(value) > 0)
                {
                    if (this.oListView.ItemCount > 0)
                    {
                        // The list view is addressed from 1, so index 1 is the top row; the item
                        // is changed and then written back, because its Selected and Focused
                        // settings only apply once SetItemAttributes is called.
                        ListViewItem oItem = (ListViewItem)Usual.ToObject(this.oListView.GetItemAttributes(1));
                        oItem.Selected = true;
                        oItem.Focused = true;
                        this.oListView.SetItemAttributes(oItem);
                    }
                }
            }
        }
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override Usual ListViewItemDrag(params Usual[] __Usual)
        {
            Usual result = __Usual._NIL;
            Usual oEvent = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            // Dragging is ignored while a tab window exists and its LastQueryCloseDialogFired flag
            // is set; in that case the method returns NIL and the room view never receives a drag.
            if (!(!oTabWindow.Empty() && oTabWindow.LastQueryCloseDialogFired))
            {
                Usual uTemp = (Usual)base.ListViewItemDrag(oEvent)!;
                // The room view window starts the actual drag with the selected records, after the
                // base class has handled the event.
                oRoomViewWindow.DoStartDrag(this, GetSelectedDBRecords());
                // ShowCursor(true) raises the Win32 cursor display counter so that the cursor is
                // shown during the drag.
                VulcanVOWin32APILibrary.Functions.ShowCursor(true);
                result = uTemp!;
            }
            return result!;
        }
        [ClipperCallingConvention(new string[] { "oE" })]
        public override Usual ListViewSelectionChanged(params Usual[] __Usual)
        {
            Usual result = __Usual._NIL;
            Usual oE = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            // When lSuspendSelectionChanged is set, the whole event is ignored, including the
            // status bar, the tab window and the room view.
            if (!(lSuspendSelectionChanged))
            {
                if (!oRoomViewWindow.Empty())
                {
                    // With several rows selected, the status bar gets only the selected records
                    // and true; otherwise it gets the whole Items array and false.
                    if (SelectedCount > 1)
                        oRoomViewWindow.UpdateRoomStatusBarInfo(GetSelectedDBRecords(), true);
                    else
                        oRoomViewWindow.UpdateRoomStatusBarInfo(Items, false);
                }//if
                if (lShowRoomCore)
                {
                    // The tab window is asked to close its current content before it loads another
                    // room or set of rooms.
                    oTabWindow.QueryClose();

                    if (SelectedCount > 1)
                    {
                        // With several rooms selected, oLastChangedItem is cleared so that a later
                        // single selection of the same room reloads it. The early return also
                        // skips the SelectedObjectsChanged notification below.
                        oTabWindow.LoadMultiple(GetSelectedRooms());
                        oLastChangedItem = null;
                        return result!;
                    }
                    else
                    {
                        DBRecord oRoom = GetSelectedRoom();
                        // Reselecting the room that is already shown while the tab window is in
                        // single view does no reload and, because of the early return, sends no
                        // room view notification.
                        if (oLastChangedItem == oRoom && oTabWindow.IsSingleView)
                            return result!;
                        oLastChangedItem = oRoom;
                        // The window pointer is switched before the tab window loads the room and
                        // switched again afterwards; the false argument is passed as Load's second
                        // parameter.
                        Pointer = new Pointer(5);
                        oTabWindow.Load(__Usual.op_Implicit(oRoom)!, false);
                        Pointer = new Pointer(6);
                    }
                }//if
				
                // Runs whether or not lShowRoomCore is set, so the room view hears about the
                // selection even without the tab window, unless an early return above has left the
                // method.
                Array aIfcSpaces = GetSelectedIfcSpaces(false);
                if (!oRoomViewWindow.Empty())
                    oRoomViewWindow.SelectedObjectsChanged(GetSelectedRooms(), aIfcSpaces, this);
                result = __Usual._NIL;
            }//if
            return result!;
        }

        /// <summary>
        /// Only forwards the call, and only when a tab window is present.
        /// </summary>
        public virtual void ChangeSelectionToArticle(IfcRoot oIfcArticle)
        {
            if (!oTabWindow.Empty())
                oTabWindow.ChangeSelectionToArticle(oIfcArticle);
        }
        [ClipperCallingConvention(new string[] { "keyPressed" })]
        public virtual bool IsNumericKey(params Usual[] __Usual)
        {
            bool result = false;
            Usual keyPressed = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            // The test is inclusive at both ends, so codes 49 through 58 pass; for example 48
            // gives false and 50 gives true.
            result = keyPressed >= 49 && keyPressed <= 58;
            return result!;
        }

        public virtual void SelectIfcArticles(Array oIfcArticles)
        {
            // The call is sent by name to the owner window, so it resolves at run time against
            // whatever Owner holds.
            this.Owner.Send("SelectIfcArticles", (Usual)oIfcArticles);
        }

        public virtual bool Load(DBRecord oObject, bool lForceReload)
        {
            // The reader is created only when ShowIfcDataView is set, and each use below is
            // guarded by the same flag.
            IfcRoomReader oIfcRoomReader = null;
            bool result = false;

            if (ShowIfcDataView)
                oIfcRoomReader = new IfcRoomReader(this.oProject!);

            // Both fields are cleared so that only the branch taken below records a level or a
            // search result; the other kinds of object leave both null.
            oCurrentLevel = null;
            oCurrentoAdvancedSearch = null;

            if (oObject.IsInstanceOf(ClassName.RoomLevel) || oObject.IsInstanceOf(ClassName.Zone) || oObject.IsInstanceOf(ClassName.SearchViewWindowResult))
            {
                // Levels, zones and search results share a path: they show the extra columns, and
                // their rooms come from a built query.
                ShowExtraCols();
                Array aRooms = new Array();
                String cQuery = "";
                if (oObject.IsInstanceOf(ClassName.SearchViewWindowResult))
                {
                    SearchViewWindowResult oSearchViewWindowResult = (SearchViewWindowResult)oObject;
                    // aRooms is passed to both _BuildQuery and _GetRoomsFromQuery, and the
                    // returned array replaces it.
                    cQuery = _BuildQuery(null, null, oSearchViewWindowResult, aRooms);
                    aRooms = _GetRoomsFromQuery(cQuery, aRooms);
                    if (ShowIfcDataView)
                        oIfcRoomReader.ReadAndAssignSpacesToRooms(aRooms);
                    this.Items = aRooms;
                    oCurrentoAdvancedSearch = oSearchViewWindowResult;
                }
                else
                {
                    // Every object in this branch that is not a search result is cast to
                    // LevelItem, including zones.
                    LevelItem oLevel = (LevelItem)oObject;
                    cQuery = _BuildQuery(oLevel, null, null, aRooms);
                    aRooms = _GetRoomsFromQuery(cQuery, aRooms);
                    if (ShowIfcDataView)
                    {
                        // The depth limit comes from the project preference
                        // func_no_room_level_depth and defaults to "2" through Val. For example,
                        // with the default, a RoomLevel of depth 2 uses the per-level reader,
                        // which returns a new room array, while depth 3 or a non-RoomLevel uses
                        // the general reader, which assigns spaces to the existing array.
                        int nFuncNoRoomLevelDepth = (int)VulcanRTFuncs.Functions.Val(oProject!.AppData!.GetPreferenceValue("func_no_room_level_depth", "2"));
                        if (oLevel.IsInstanceOf(ClassName.RoomLevel) && oLevel.Depth <= nFuncNoRoomLevelDepth)
                            aRooms = oIfcRoomReader.ReadAndAssignSpacesToRoomsForLevel((RoomLevel)oLevel, aRooms);
                        else
                            oIfcRoomReader.ReadAndAssignSpacesToRooms(aRooms);
                    }
                    this.Items = aRooms;
                    oCurrentLevel = oLevel;
                }
            }
            else if (oObject.IsInstanceOf(ClassName.IfcObject))
            {
                // IFC-based content hides the extra columns and shows the object's spaces
                // directly, without a query.
                ShowExtraCols(false);
                IfcObject oIfcObject = (IfcObject)oObject;
                this.Items = oIfcObject.Spaces!;
            }
            else if (oObject.IsInstanceOf(ClassName.IfcSpatialStructureElementContainer))
            {
                Array aRooms = new Array();
                IfcSpatialStructureElementContainer oIfcSpatialStructureElementContainer = (IfcSpatialStructureElementContainer)oObject;
                // ChildElements is walked with a 1-based counter, while the indexer is read with
                // nI - 1. Only children whose Spaces array is non-empty are appended.
                for (int nI = 1; nI <= VulcanRTFuncs.Functions.ALen(oIfcSpatialStructureElementContainer.ChildElements); nI++)
                {
                    IfcObject oIfcObject = (IfcObject)Usual.ToObject(oIfcSpatialStructureElementContainer.ChildElements[nI - 1]);
                    if (!oIfcObject.Spaces!.Empty())
                        global::Library.Functions.ArrayAdd(aRooms, oIfcObject.Spaces!);
                }//for
                ShowExtraCols(false);
                this.Items = aRooms;
            }
            else if (oObject.IsInstanceOf(ClassName.IfcCompareLevelItem))
            {
                ShowExtraCols(false);
                IfcCompareLevelItem oIfcCompareLevelItem = (IfcCompareLevelItem)oObject;
                this.Items = oIfcCompareLevelItem.Items!;
            }
            else
            {
                ShowExtraCols();
                this.Items = new Array();
            }
            // aItems is checked after the Items setter runs. If the list ended up empty and
            // lShowRoomCore is set, the tab window is closed and loaded with NIL and true, so it
            // no longer shows a room from the previous content.
            if (VulcanRTFuncs.Functions.ALen(aItems) == 0)
                if (lShowRoomCore)
                {
                    oTabWindow.QueryClose();
                    oTabWindow.Load(__Usual._NIL, true);
                }
            _EnableDisableToolbarItems();
            // Every path ends here, so Load always returns true.
            result = true;
            return result!;
        }
        [ClipperCallingConvention(new string[] { })]
        public virtual void MarkRoom(params Usual[] ___arguments)
        {
            Array aRooms = GetSelectedRooms();
            // The list changes only when MarkRooms reports success.
            if (oManager.MarkRooms(aRooms))
            {
                if (!lShowDeletedRooms)
                {
                    // When lShowDeletedRooms is false, each room that is now marked is removed
                    // from the list through _UpdateItem with the REMOVE symbol. Otherwise
                    // CurrentRoomCoreChanged runs once instead.
                    for (uint i = 1; i <= aRooms.ALen(); i++)
                    {
                        Classes.Room oRoom = (Classes.Room)Usual.ToObject(aRooms[(int)i - 1]);
                        if (oRoom.IsMarked)
                            this._UpdateItem(oRoom, new Vulcan.__Symbol("REMOVE"));
                    }//for
                }
                else
                    CurrentRoomCoreChanged();
            }//if
        }
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override Usual MenuCommand(params Usual[] __Usual)
        {
            Usual result = __Usual._NIL;
            Usual oEvent = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            // Only item ids above 2048 that carry a non-empty HyperLabel are dispatched. The
            // branches are tested in order and the first match wins.
            if ((Usual)oEvent.IVarGet("ItemId") > 2048 && !((Usual)oEvent.IVarGet("HyperLabel")).Empty())
            {
                if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.Zone)
                {
                    HyperLabelWithCargo oHyperLabelWithCargo = (HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")!;
                    // For a zone entry, the cargo holds the target zone, and all selected rooms
                    // are added to it.
                    Zone oZone = (Zone)__Usual.ToObject(oHyperLabelWithCargo.Cargo!);
                    AddRoomToZone(GetSelectedRooms(), oZone!);
                }//if
                else if (oEvent.IVarGet("HyperLabel").IsInstanceOf(ClassName.HyperLabelWithCargo) && ((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo").IsInstanceOf("JRxmlReportInfo"))
                    DoPrintReport((JrxmlReportInfo)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.OpenRoomArticleQuantityWindowListType || ((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.OpenEquipmentList)
                    OpenRoomArticleQuantityWindow((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.OpenRoomArticleQuantityWindowNewWindowListType)
                    OpenRoomArticleQuantityWindowNewWindow((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.OpenStdRoomArticleQuantityWindowListType)
                    OpenStdRoomArticleQuantityWindow((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.OpenPurchaseSummaryOccurrenceWindowListType)
                    this.OpenPurchaseSummaryOccurrenceWindow((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.CreateUniqueEquipmentListType)
                    CreateUniqueEquipment((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.CreateStandardEquipmentListType)
                    CreateStandardEquipment((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.CreateDerivedEquipmentListType)
                    CreateDerivedEquipment((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.CreateCopiedEquipmentListType)
                    CreateCopiedEquipment((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.DeleteEquipmentListType)
                    DeleteEquipment((EquipmentListType)((HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")).IVarGet("Cargo")!);
                else if (((HyperLabel)oEvent.IVarGet("HyperLabel")).IVarGet("NameSym") == ClassName.SavedSearch)
                {
                    HyperLabelWithCargo oHyperLabelWithCargo = (HyperLabelWithCargo)oEvent.IVarGet("HyperLabel")!;
                    _SearchAdvanced((SearchViewWindowResult)__Usual.ToObject(oHyperLabelWithCargo.Cargo!));
                }//if
            }//if
            // base.MenuCommand runs for every event, including those already dispatched above.
            result = base.MenuCommand(oEvent);
            return result!;
        }
        [ClipperCallingConvention(new string[] { "oMenuEvent" })]
        public override Usual MenuInit(params Usual[] __Usual)
        {
            Usual result = __Usual._NIL;
            Usual oMenuEvent = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            DynamicMenu oMenu;

            // RoomMenu is tested first and then cast to DynamicMenu, so a RoomMenu is cleared and
            // rebuilt by this window's _DoBuildMenu rather than by its own BuildMenu.
            if (oMenuEvent.IVarGet("Menu").IsInstanceOf(ClassName.RoomMenu))
            {
                oMenu = (DynamicMenu)oMenuEvent.IVarGet("Menu")!;
                oMenu.ClearMenu();
                this._DoBuildMenu(oMenu);
            }//if
            else if (oMenuEvent.IVarGet("Menu").IsInstanceOf(ClassName.DynamicMenu))
            {
                oMenu = (DynamicMenu)oMenuEvent.IVarGet("Menu")!;
                oMenu.ClearMenu();
                oMenu.BuildMenu();
            }//if

            // Enabling and disabling runs for every menu, including menus that matched neither
            // branch above.
            this._EnableDisableMenu((_Menu)oMenuEvent.IVarGet("Menu")!);
            result = __Usual._NIL;
            return result!;
        }
        [ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
        public override unsafe Usual MouseDrag(params Usual[] __Usual)
        {
            Usual result = __Usual._NIL;
            Usual oMouseEvent = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            Usual aObjects = __Usual.Length >= 2 ? __Usual[1] : __Usual._NIL;
            base.MouseDrag(oMouseEvent);
            // LoadCursor with no module handle loads a predefined system cursor by its id. It
            // replaces the cursor that the base handler left after it processed the event.
            VulcanVOWin32APILibrary.Functions.SetCursor(VulcanVOWin32APILibrary.Functions.LoadCursor(null, (Vulcan.__Psz)(void*)32648));
            result = __Usual._NIL;
            return result!;
        }
        [ClipperCallingConvention(new string[] { "keyPressed" })]
        public virtual int GetNumericKeyValue(params Usual[] __Usual)
        {
            int result = 0;
            Usual keyPressed = __Usual.Length >= 1 ? __Usual[0] : __Usual._NIL;
            // Subtracts 48 from the key code; for example 53 gives 5.
            result = (int)(keyPressed - 48);
            return result!;
        }
        [ClipperCallingConvention(new string[] { })]
        public virtual bool EquipmentListTypesAreReady(params Usual[] ___arguments)
        {
            // The checks short-circuit left to right, so RoomPreferencesManager and
            // EquipmentListTypes are read only after the level above them is known to be
            // non-empty.
            bool result = (!(this.oProject.Empty()) && !(this.oProject!.RoomPreferencesManager.Empty()) && !(this.oProject!.RoomPreferencesManager!.EquipmentListTypes.Empty()));
            return result!;
        }
        [ClipperCallingConvention(new string[] { })]
        public virtual void OpenPurchaseSummaryOccurrenceWindow(params Usual[] ___arguments)
        {
            PurchaseRoomSummaryOccurrenceWindow oPurchaseRoomSummaryOccurrenceWindow;
            Classes.Room oRoom = GetSelectedRoom();

            // With no selected room, nothing opens.
            if (!(oRoom.Empty()))
            {
                this.Pointer = new Pointer(5);
                // The new window is owned by the project's shell window. It is sized to 920 by 400
                // before the room is loaded with false and the window is shown, and the window
                // pointer is switched around this work.
                oPurchaseRoomSummaryOccurrenceWindow = new PurchaseRoomSummaryOccurrenceWindow(oProject!.ShellWindow!, this.oProject!);
                oPurchaseRoomSummaryOccurrenceWindow.Size = new Dimension(920, 400);
                oPurchaseRoomSummaryOccurrenceWindow.Load(oRoom, false);
                oPurchaseRoomSummaryOccurrenceWindow.Show();
                this.Pointer = new Pointer(6);
            }//if
        }
	}
}
