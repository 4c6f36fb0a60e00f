/*
 * Shows a project's rooms in a list view, loaded from a room level, a zone or a search result, and
 * drives the toolbar, menus, keyboard shortcuts and side tab pane that act on the selected rooms.
 * Load picks the source, _BuildQuery composes parameterized SQL, _GetRoomsFromQuery turns rows
 * into Room objects, and the Items setter fills the list and selects its first row. Most actions
 * take the rooms from GetSelectedRooms, pass them to oManager, and call CurrentRoomCoreChanged
 * when it reports success so the selection and tab pane refresh. oCurrentLevel and
 * oCurrentoAdvancedSearch record the current source, which RefreshListView reloads from, while
 * lShowRoomCore tracks the tab pane that _SwitchRoomCoreTab shows and hides. Context menus are
 * rebuilt by _DoBuildMenu each time MenuInit runs, then given their enabled state by
 * _EnableDisableMenu.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using CurrentRoomCoreChanged = Vo.ProjectLibrary.CurrentRoomCoreChanged;
using RoomListAndTabWindow = Vo.ProjectLibrary.RoomListAndTabWindow;
using RoomChooseDialog = Vo.ProjectLibrary.RoomChooseDialog;
using ZoneTypeSelectMenu = renraVo.ZoneTypeSelectMenu;

public partial class RoomItemListWindow : RoomListAndTabWindow
{
    /// <summary>
    /// Registry root handle passed to FabRegistry in AddRoom, so the skip-confirmation flag is kept
    /// per user.
    /// </summary>
    private const uint HKEY_CURRENT_USER = 0x80000001u;
    /// <summary>
    /// Cursor resource id that MouseDrag loads to replace the cursor while dragging over this
    /// window.
    /// </summary>
    private const int IDC_NO = 32648;
    /// <summary>
    /// Virtual-key codes read with GetKeyState, where a negative result means the key is currently
    /// held down.
    /// </summary>
    private const int VK_SHIFT = 16;
    private const int VK_CONTROL = 17;
    /// <summary>
    /// F3 moves the focus into the quick-search box in OnKeyDown, as the cue banner set in
    /// _AddToolBar tells the user.
    /// </summary>
    private const uint VK_F3 = 114u;

    /// <summary>
    /// Performs the room operations (create, copy, mark, delete of RFP, equipment and surface
    /// treatment data); the actions here check its bool result before refreshing.
    /// </summary>
    protected RoomManager oManager;
    /// <summary>
    /// Parent view that receives status-bar updates, searches to load (LoadSearch) and drag starts;
    /// several handlers test it for empty first, while ButtonClick, ListViewItemDrag and
    /// _SearchAdvanced call it directly.
    /// </summary>
    protected RoomViewWindow oRoomViewWindow;
    /// <summary>
    /// Toolbar check box whose state ButtonClick copies into lShowDeletedRooms.
    /// </summary>
    protected Vulcan.VO.CheckBox oShowDeletedRoomsCB;
    protected Vulcan.VO.CheckBox oShowIFCDataCB;
    /// <summary>
    /// Quick-search edit on the toolbar; F3 focuses it and selects all its text.
    /// </summary>
    protected Vulcan.VO.SingleLineEdit oQuickSearchSLE;
    /// <summary>
    /// Set by Highlight around programmatic selection so ListViewSelectionChanged returns at once
    /// and does not reload the tab pane.
    /// </summary>
    protected bool lSuspendSelectionChanged;
    /// <summary>
    /// Room level or zone the list was last loaded from; Load clears this and
    /// oCurrentoAdvancedSearch first and then sets at most one of them, and RefreshListView,
    /// DoPrintReport and the zone actions branch on which is set.
    /// </summary>
    protected Torvoza.Galtenix.Classes.LevelItem oCurrentLevel;
    /// <summary>
    /// Search result the list was last loaded from; set by Load instead of oCurrentLevel.
    /// </summary>
    protected Torvoza.Galtenix.Classes.SearchViewWindowResult oCurrentoAdvancedSearch;
    /// <summary>
    /// While false, _BuildQuery appends "deleted=FALSE" so marked rooms are left out of the list,
    /// and MarkRoom removes newly marked rows at once.
    /// </summary>
    protected bool lShowDeletedRooms;
    protected Desktop.Common.Wcf.IDbToModelWcfClient oArchiCadLink;
    protected Desktop.Common.Wcf.IDbToModelWcfClient oRevitLink;

    // VO's Init part every room list shares (its subclasses set owner and project): the links to a running ArchiCAD and
    // Revit that the context menu (_DoBuildMenu) offers and ShowRoomInArchiCAD/ShowInRevit use, as RoomArticleQuantityWindow's.
    public RoomItemListWindow()
    {
        oArchiCadLink = new Desktop.Common.Wcf.DbToArchiCadWcfClient();
        oRevitLink = new Desktop.Common.Wcf.DbToRevitWcfClient();
    }

    /// <summary>
    /// Wraps any object in a VO usual so it can be passed to the late-bound VO APIs and the RT
    /// helpers.
    /// </summary>
    private static __Usual ToUsual(object value)
    {
        return __Usual.op_Implicit(value);
    }

    /// <summary>
    /// Reads a VO array with the 1-based index the loops here use; nIndex 1 reads element 0. The
    /// checked block makes a uint too large for int throw instead of wrapping.
    /// </summary>
    private static object ElementAt(__Array aArray, uint nIndex)
    {
        return __Usual.ToObject(aArray.__GetElement(checked((int)nIndex - 1)));
    }

    /// <summary>
    /// Builds the window menu and then the toolbar; the menu must exist first because the buttons
    /// and drop-downs are attached to it. The toolbar gets an add button, an open button whose
    /// drop-down holds three fixed room items and one entry per equipment list type, the
    /// deleted-rooms check box and quick-search bands, a search drop-down and a print drop-down.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void _AddToolBar(params __Usual[] a)
    {
        Vo.ProjectLibrary._Menu oMenu;
        Vo.ProjectLibrary._ToolbarWithIcons oToolBar;
        Vo.ProjectLibrary.ContextMenu oFromMenu;
        Torvoza.Galtenix.Classes.Action oAction;
        int nSubMenuIndex;
        int i;
        string sTabHelp;
        // The same menu object becomes Menu and is passed to the toolbar calls below, so buttons
        // and menu share item ids.
        oMenu = new Vo.ProjectLibrary._Menu(ToUsual(oProject), 888);
        Menu = ToUsual(oMenu);
        oToolBar = new Vo.ProjectLibrary._ToolbarWithIcons(ToUsual(oProject), 2);
        oToolBar.AppendItemAID(1059, new Resource_IDT_ADD(), oMenu);
        // Stays disabled here; _EnableDisableToolbarItems enables it once the list shows a room
        // level without children or a zone.
        oToolBar.DisableItem(1059);
        // nSubMenuIndex keeps the position AppendItemParams returns, so EnableButtonDropDown can
        // attach the context menu to this OPEN button further down.
        nSubMenuIndex = oToolBar.AppendItemParams(new __Symbol("OPEN"), Languages.Language.GetLang("LANG_OPEN") + "...", "", new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, oMenu);
        oToolBar.AppendItemAID(1090, new Resource_IDT_PRINTER(), (Vo.ProjectLibrary._Menu)null);
        ToolBar = oToolBar;
        oShowDeletedRoomsCB = new Vulcan.VO.CheckBox(ToUsual(this), 988, ToUsual(new Vulcan.VO.Point(0, 0)), ToUsual(new Vulcan.VO.Dimension(20, 10)));
        oToolBar.AddBand((__Usual)new __Symbol("DELETEDROOMBAND"), ToUsual(oShowDeletedRoomsCB), -1, 20, 20, Languages.Language.GetLang("LANG_SHOW_MARKED_ROOMS"));
        oQuickSearchSLE = new Vo.ProjectLibrary.SearchSingleLineEdit(ToUsual(this), 777, ToUsual(new Vulcan.VO.Point(0, 0)), ToUsual(new Vulcan.VO.Dimension(20, 150)));
        oQuickSearchSLE.SetStyle(0x00800000u, false);
        oQuickSearchSLE.SetStyle(0x00001000u, false);
        oQuickSearchSLE.ToolTipText = Languages.Language.GetLang("LANG_ENTER_SEARCH_QUERY_PRESS_ENTER_ROOM");
        oQuickSearchSLE.SetCueBanner(Languages.Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
        oToolBar.AddBand((__Usual)new __Symbol("SEARCHBAND"), ToUsual(oQuickSearchSLE), -1, 120, 20, Languages.Language.GetLang("LANG_QUICK_SEARCH"));
        // Drop-down for the OPEN button starts with the three fixed room items; the loop adds the
        // equipment list types after them.
        oFromMenu = new Vo.ProjectLibrary.ContextMenu((__Usual)new __Array(new __Usual[] { MENU_SHOW_ROOM, MENU_OPEN_RFP_ROOM, MENU_ROOM_SURFACE_TREATMENT_OVERVIEW }), ToUsual(oProject), 2, 3);
        // i counts the list types from 1 so the shortcut hint matches OnKeyDown, where Control
        // plus digit n opens EquipmentListTypes[n-1].
        i = 1;
        foreach (Domain.EquipmentListType oType in oProject.RoomPreferencesManager.EquipmentListTypes)
        {
            // Only the first type also names CTRL+RETURN, matching DoOpen, which opens type 0
            // while Control is held; a third type shows "\tCTRL+3". The tab puts the hint in the
            // menu's shortcut column.
            if (i == 1)
                sTabHelp = "\tCTRL+1, CTRL+RETURN";
            else
                sTabHelp = "\tCTRL+" + RT.AsString(i);
            // Each item carries its EquipmentListType as cargo under #OPENEQUIPMENTLIST, which
            // MenuCommand reads back to open that list.
            oAction = oFromMenu.AddItemWithCargo(oType.Name + sTabHelp, new __Symbol("OPENEQUIPMENTLIST"), 3, true, ToUsual(oType));
            // Registered in the window menu under the action's AID with its hyperlabel, so the
            // menu can resolve the dynamic item.
            oMenu.RegisterItem(oAction.AID, ToUsual(oAction.HyperLabel));
            i++;
        }
        // The three fixed items are registered by AID after the dynamic ones.
        oMenu.RegisterItemByAID(MENU_SHOW_ROOM);
        oMenu.RegisterItemByAID(MENU_OPEN_RFP_ROOM);
        oMenu.RegisterItemByAID(MENU_ROOM_SURFACE_TREATMENT_OVERVIEW);
        oToolBar.EnableButtonDropDown(nSubMenuIndex, oFromMenu, true);
        oToolBar.AppendItemAID(1292, new Resource_IDT_FIND(), oMenu);
        oToolBar.EnableButtonDropDown(1292, new Vo.ProjectLibrary.SearchDropDownMenu(ToUsual(oProject), 2, ToUsual(oManager), ToUsual(oMenu)), false);

        // A single report is offered, ID 2 with the localized room-list title plus " (pdf)";
        // choosing it reaches MenuCommand with a JrxmlReportInfo cargo, which calls DoPrintReport.
        List<Torvoza.Galtenix.Classes.JrxmlReportInfo> oFRReports = new List<Torvoza.Galtenix.Classes.JrxmlReportInfo>();
        oFRReports.Add(new Torvoza.Galtenix.Classes.JrxmlReportInfo(2, Languages.Language.GetLang("LANG_REPORT_ROOM_LIST") + " (pdf)"));

        oToolBar.EnablePrintDropDown(1090, oMenu, oFRReports, null, true);
    }

    /// <summary>
    /// Filters the list's selected records down to ROOM instances, keeping their order; a room is
    /// added only when lOnlyWithoutSpace is false, which is what GetSelectedRooms passes. Returns a
    /// new empty array when nothing matches.
    /// </summary>
    public virtual __Array _DoGetSelectedRooms(bool lOnlyWithoutSpace)
    {
        __Array aRecords = GetSelectedDBRecords();
        __Array aRooms = new __Array(new __Usual[0]);
        uint nCount = RT.ALen(aRecords);
        for (uint i = 1; i <= nCount; i++)
        {
            Torvoza.Galtenix.Classes.DBRecord oRoom = (Torvoza.Galtenix.Classes.DBRecord)ElementAt(aRecords, i);
            if (RT.IsInstanceOfUsual(ToUsual(oRoom), "ROOM") && !lOnlyWithoutSpace)
                RT.AAdd(aRooms, ToUsual(oRoom));
        }
        return aRooms;
    }

    /// <summary>
    /// Hard-deletes every selected room after a single yes/no confirmation, and asks nothing when
    /// no room is selected. A row leaves the list only if the room reports IsDeleted after Delete,
    /// so a room whose deletion does not take stays visible. Delete reaches this only for manager
    /// room rights with Shift held and manager admin rights.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRoom(params __Usual[] a)
    {
        __Array aRooms = GetSelectedRooms();
        Torvoza.Galtenix.Classes.Room oRoom;
        uint nCount = RT.ALen(aRooms);
        if (nCount > 0 && Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_DELETE_ROOM"), Languages.Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), this))
        {
            for (uint i = 1; i <= nCount; i++)
            {
                oRoom = (Torvoza.Galtenix.Classes.Room)ElementAt(aRooms, i);
                oRoom.Delete();
                if (oRoom.IsDeleted)
                    _UpdateItem(oRoom, new __Symbol("REMOVE"));
            }
        }
    }

    /// <summary>
    /// Called when the list's focus changes; only on gaining focus, it sends a late-bound
    /// CHILDGOTFOCUS message to the owner with #LIST and the selected record, and only if the owner
    /// is set and has that method. Always returns NIL.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
    public virtual __Usual ListViewFocusChanged(params __Usual[] a)
    {
        __Usual oFocusChangeEvent = default(__Usual);
        // The event arrives as the second usual argument, matching the declared names oTreeView
        // and oFocusChangeEvent.
        if (a != null && a.Length > 1)
            oFocusChangeEvent = a[1];
        if (!RT.Empty(oFocusChangeEvent) && (bool)RT.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus"))
        {
            if (!RT.Empty(Owner) && RT.IsMethod(__Usual.ToObject(Owner), "CHILDGOTFOCUS"))
                RT.Send(Owner, (__Usual)new __Symbol("CHILDGOTFOCUS"), (__Usual)new __Symbol("LIST"), ToUsual(GetSelectedDBRecord()));
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Handles the dynamic menu items, those with an id above 2048 and a HyperLabel, by the label's
    /// NameSym, with the target object in the cargo. Zone items add the selected rooms to that
    /// zone, report cargo prints, the equipment list symbols act on the EquipmentListType cargo,
    /// and saved searches reload the list. base.MenuCommand runs afterwards in every case, so fixed
    /// items are handled there.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual MenuCommand(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oEvent = a[0];
        if (RT.IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048 && !RT.Empty(RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel")))
        {
            __Usual oHyperLabel = RT.IVarGet(__Usual.ToObject(oEvent), "HyperLabel");
            // The cargo is fetched lazily, so branches that do not need it never read or cast it.
            Func<object> cargo = () => __Usual.ToObject(RT.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo"));
            Vo.Library.HyperLabelWithCargo oHyper;
            __Usual symName = RT.IVarGet(__Usual.ToObject(oHyperLabel), "NameSym");
            // Tested before the report check, so a zone item never reaches DoPrintReport.
            if (symName == (__Usual)new __Symbol("ZONE"))
            {
                oHyper = (Vo.Library.HyperLabelWithCargo)__Usual.ToObject(oHyperLabel);
                Torvoza.Galtenix.Classes.Zone zone = (Torvoza.Galtenix.Classes.Zone)__Usual.ToObject(oHyper.Cargo);
                AddRoomToZone(GetSelectedRooms(), zone);
            }
            else if (RT.IsInstanceOfUsual(oHyperLabel, "HYPERLABELWITHCARGO") && RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oHyperLabel), "Cargo"), "JRXMLREPORTINFO"))
                DoPrintReport((Torvoza.Galtenix.Classes.JrxmlReportInfo)cargo());
            else if (symName == (__Usual)new __Symbol("OPENROOMARTICLEQUANTITYWINDOWLISTTYPE") || symName == (__Usual)new __Symbol("OPENEQUIPMENTLIST"))
                OpenRoomArticleQuantityWindow((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("OPENROOMARTICLEQUANTITYWINDOWNEWWINDOWLISTTYPE"))
                OpenRoomArticleQuantityWindowNewWindow((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("OPENSTDROOMARTICLEQUANTITYWINDOWLISTTYPE"))
                OpenStdRoomArticleQuantityWindow((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("OPENPURCHASESUMMARYOCCURRENCEWINDOWLISTTYPE"))
                OpenPurchaseSummaryOccurrenceWindow(ToUsual((Domain.EquipmentListType)cargo()));
            else if (symName == (__Usual)new __Symbol("CREATEUNIQUEEQUIPMENTLISTTYPE"))
                CreateUniqueEquipment((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("CREATESTANDARDEQUIPMENTLISTTYPE"))
                CreateStandardEquipment((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("CREATEDERIVEDEQUIPMENTLISTTYPE"))
                CreateDerivedEquipment((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("CREATECOPIEDEQUIPMENTLISTTYPE"))
                CreateCopiedEquipment((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("DELETEEQUIPMENTLISTTYPE"))
                DeleteEquipment((Domain.EquipmentListType)cargo());
            else if (symName == (__Usual)new __Symbol("SAVEDSEARCH"))
            {
                oHyper = (Vo.Library.HyperLabelWithCargo)__Usual.ToObject(oHyperLabel);
                _SearchAdvanced((Torvoza.Galtenix.Classes.SearchViewWindowResult)__Usual.ToObject(oHyper.Cargo));
            }
        }
        return base.MenuCommand(oEvent);
    }

    /// <summary>
    /// Sets check and enabled state for a just-built menu from the current selection; MenuInit
    /// calls it after every rebuild. Single-room items need exactly one selected room; the zone,
    /// RFP, equipment and treatment submenus need at least one unmarked room, and IFC data at least
    /// one marked room. The RFP and surface treatment creation menus get extra handling by type
    /// through EnableRFPMenuSection and EnableFinishesMenuSelection.
    /// </summary>
    public virtual void _EnableDisableMenu(Vo.ProjectLibrary._Menu oMenu)
    {
        bool lMarked = false, lNotMarked = false;
        // null when the selected record is not a ROOM, which turns off the whole room block below.
        Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
        // The show-room item reflects only whether the tab pane is shown, whatever the selection.
        if (lShowRoomCore)
            oMenu.CheckItem(MENU_SHOW_ROOM);
        else
            oMenu.UncheckItem(MENU_SHOW_ROOM);
        if (!RT.Empty(ToUsual(oRoom)))
        {
            oMenu.EnableItem(MENU_PROGRAM_ACTIVITY);
            oMenu.EnableItem(MENU_SHOW_ROOM);
            if (SelectedCount == 1)
            {
                oMenu.EnableItem(MENU_COPY_ROOM);
                // Open and remove RFP need an RFPType above zero, and the treatment overview a
                // RoomSurfaceTreatmentType above zero.
                if (oRoom.RFPType > 0)
                {
                    oMenu.EnableItem(MENU_OPEN_RFP_ROOM);
                    oMenu.EnableItem(MENU_RFP_REMOVE);
                }
                if (oRoom.RoomSurfaceTreatmentType > 0)
                    oMenu.EnableItem(MENU_ROOM_SURFACE_TREATMENT_OVERVIEW);
                // Delete/undelete is enabled here only for a single unmarked room.
                if (!oRoom.IsMarked)
                    oMenu.EnableItem(MENU_DELETE_UNDELETE);
            }

            oMenu.EnableItem(MENU_REDO_REPROGRAMMING);
            __Array aRooms = GetSelectedRooms();
            Torvoza.Galtenix.Classes.Room oRoomC;
            uint nCount = RT.ALen(aRooms);
            // Stops once both a marked and an unmarked room have been seen, since neither flag can
            // change after that.
            for (uint i = 1; i <= nCount; i++)
            {
                oRoomC = (Torvoza.Galtenix.Classes.Room)ElementAt(aRooms, i);
                if (oRoomC.IsMarked)
                    lMarked = true;
                else
                    lNotMarked = true;
                if (lMarked && lNotMarked)
                    break;
            }
            // Submenus are found by caption: the localized texts and the list type names must
            // match those _DoBuildMenu used when appending them.
            if (lNotMarked)
            {
                // uten merking
                oMenu.EnableItem(MENU_ADD_TO_ZONE);
                oMenu.EnableSubMenu(Languages.Language.GetLang("LANG_ADD_TO_ZONE"), true);
                oMenu.EnableSubMenu(Languages.Language.GetLang("LANG_RFP"), true);
                foreach (Domain.EquipmentListType oType in oProject.RoomPreferencesManager.EquipmentListTypes)
                    oMenu.EnableSubMenu(oType.Name, true);
                oMenu.EnableSubMenu(Languages.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"), true);
                oMenu.EnableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT_OCCURRENCE);
            }
            if (lMarked)
                oMenu.EnableItem(MENU_ASSIGN_IFC_DATA);
        }
        // The same method also runs for the RFP creation submenu itself, recognised by its class.
        if (RT.IsInstanceOf(oMenu, "RFPCREATIONMENU"))
        {
            if (SelectedCount == 1)
            {
                if (!RT.Empty(ToUsual(oRoom)))
                {
                    // Request-from-provider needs an RFPType above 1: type 2 enables it, type 1
                    // does not.
                    if (oRoom.RFPType > 1)
                        oMenu.EnableItem(MENU_REQFROMPROV);
                    EnableRFPMenuSection(oMenu, oRoom.RFPType);
                }
                // Create is enabled for any single selection, even when the selected record is not
                // a room.
                oMenu.EnableItem(MENU_CREATE_RFP_ROOM);
            }
            else if (SelectedCount > 1)
            {
                // lSame starts true and turns false at the first room whose RFPType differs from
                // the previous one; lNotZero records any room with a type. Types 2,2,2 keep lSame
                // and enable the section for type 2; types 0,2 clear lSame and set lNotZero.
                bool lSame = true;
                bool lNotZero = false;
                int nLastRFPType;
                __Array aRooms = GetSelectedRooms();
                Torvoza.Galtenix.Classes.Room oRoomC;
                uint nCount = RT.ALen(aRooms);
                // Seeded from the first room, so the loop first compares that room with itself and
                // only later rooms can clear lSame.
                nLastRFPType = (int)RT.IVarGet(ElementAt(aRooms, 1), "RFPType");
                for (uint i = 1; i <= nCount; i++)
                {
                    oRoomC = (Torvoza.Galtenix.Classes.Room)ElementAt(aRooms, i);
                    if (oRoomC.RFPType > 0)
                        lNotZero = true;
                    if (oRoomC.RFPType != nLastRFPType)
                        lSame = false;
                    nLastRFPType = oRoomC.RFPType;
                }
                // Update is enabled when any selected room has an RFP type.
                if (lNotZero)
                    oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
                else
                    oMenu.DisableItem(MENU_CREATE_RFP_UPDATE_ROOM);
                if (lSame)
                    EnableRFPMenuSection(oMenu, nLastRFPType);
                else
                {
                    // With mixed types the create, request, build and cancel items are turned off
                    // together.
                    oMenu.DisableItem(MENU_CREATE_RFP_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_REQ_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_CREATE_ROOM);
                    oMenu.DisableItem(MENU_CREATE_RFP_CANCEL_ROOM);
                }
            }
        }
        else if (RT.IsInstanceOf(oMenu, "ROOMSURFACETREATMENTCREATIONMENU"))
        {
            // Mirrors the RFP branch for the surface treatment menu, using
            // RoomSurfaceTreatmentType.
            if (SelectedCount == 1)
            {
                if (!RT.Empty(ToUsual(oRoom)))
                {
                    if (oRoom.RoomSurfaceTreatmentType > 1)
                        oMenu.EnableItem(MENU_SURFACE_TREATMENT_REQFROMPROV);
                    EnableFinishesMenuSelection(oMenu, oRoom.RoomSurfaceTreatmentType);
                }
            }
            else if (SelectedCount > 1)
            {
                // Same comparison as the RFP branch: lSame holds only if every room has the first
                // room's treatment type, lNotZero if any room has one.
                bool lSame = true;
                bool lNotZero = false;
                int nLastFinishesType;
                __Array aRooms = GetSelectedRooms();
                Torvoza.Galtenix.Classes.Room oRoomC;
                uint nCount = RT.ALen(aRooms);
                nLastFinishesType = (int)RT.IVarGet(ElementAt(aRooms, 1), "RoomSurfaceTreatmentType");
                for (uint i = 1; i <= nCount; i++)
                {
                    oRoomC = (Torvoza.Galtenix.Classes.Room)ElementAt(aRooms, i);
                    if (oRoomC.RoomSurfaceTreatmentType > 0)
                        lNotZero = true;
                    if (oRoomC.RoomSurfaceTreatmentType != nLastFinishesType)
                        lSame = false;
                    nLastFinishesType = oRoomC.RoomSurfaceTreatmentType;
                }
                // Request-from-provider is off for any multiple selection.
                oMenu.DisableItem(MENU_SURFACE_TREATMENT_REQFROMPROV);
                if (lNotZero)
                    oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
                else
                    oMenu.DisableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
                if (lSame)
                    EnableFinishesMenuSelection(oMenu, oRoom.RoomSurfaceTreatmentType);
                else
                {
                    oMenu.DisableItem(MENU_BY_PROVIDER);
                    oMenu.DisableItem(MENU_LIST_REQUEST);
                    oMenu.DisableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT);
                    oMenu.DisableItem(MENU_CANCEL_ROOM_SURFACE_TREATMENT);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the selected items and the parent's status bar and, when the tab pane is shown,
    /// reloads it for the selected room with forced reload; most actions call this after oManager
    /// reports success.
    /// </summary>
    public virtual void CurrentRoomCoreChanged()
    {
        UpdateSelectedItems();
        if (lShowRoomCore)
            oTabWindow.Load(ToUsual(GetSelectedRoom()), true);
    }

    /// <summary>
    /// After a yes/no confirmation, opens the article quantity window on the standard room the
    /// selected room uses for this list type, not on the room itself, and with no owning list
    /// window.
    /// </summary>
    public virtual void OpenStdRoomArticleQuantityWindow(Domain.EquipmentListType oListType)
    {
        Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
        System.Windows.MessageBoxResult msgResult = System.Windows.MessageBox.Show(Languages.Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_ARTICLE_OCCURRENCE_WINDOW"), string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
        if (msgResult == System.Windows.MessageBoxResult.Yes)
            oManager.OpenRoomArticleQuantityWindow(new Torvoza.Galtenix.Classes.StandardRoom(oRoom.EquipmentStandardRoomFor(oListType), oProject), (Vo.Library.ListWindowCommon)null, oListType, false);
    }

    /// <summary>
    /// Enables RFP creation items by type: 1 enables only update; 2 update, request and cancel; 3
    /// update, request and create; 4 update and request. Any other value, including 0, enables
    /// request, create and cancel but not update.
    /// </summary>
    public virtual void EnableRFPMenuSection(Vo.ProjectLibrary._Menu oMenu, int nRFPType)
    {
        if (nRFPType == 1)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
        }
        else if (nRFPType == 2)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CANCEL_ROOM);
        }
        else if (nRFPType == 3)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CREATE_ROOM);
        }
        else if (nRFPType == 4)
        {
            oMenu.EnableItem(MENU_CREATE_RFP_UPDATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
        }
        else
        {
            oMenu.EnableItem(MENU_CREATE_RFP_REQ_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CREATE_ROOM);
            oMenu.EnableItem(MENU_CREATE_RFP_CANCEL_ROOM);
        }
    }

    /// <summary>
    /// Returns the 1-based position in aItems of the record whose ID equals the query's current
    /// "id" field, or 0 when none matches, as AScan does.
    /// </summary>
    public override int GetItemIndexByQueryResult(Vo.Library.SQLQuery oQuery)
    {
        return checked((int)RT.AScan((__Usual)aItems, (__Usual)(Vulcan.Codeblock)new QueryIdMatchBlock(oQuery)));
    }

    /// <summary>
    /// Builds the SELECT for the list and appends its parameters to aParams in the order of the ?
    /// placeholders in the text. The FROM/WHERE base depends on the source: a search joins the
    /// project's level structure, a room subset uses an IN list, a zone joins rooms_in_zone, and
    /// any other level uses get_room_below_level. Columns and joins from _BuildQueryParts and the
    /// search are added, and deleted rooms are filtered unless lShowDeletedRooms.
    /// </summary>
    public override string _BuildQuery(Torvoza.Galtenix.Classes.LevelItem oLevel, __Array aOnlyRooms, Torvoza.Galtenix.Classes.SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
    {
        string cQuery, cColumns, cFrom = "", cWhere = "";
        __Array aWhereParams;
        Torvoza.Galtenix.Classes.Zone oZone;
        __Array oFromParams;
        bool lSearch;
        Torvoza.Galtenix.Classes.QueryPartsResult oQueryPartsResult;
        // FROM and WHERE parameters are collected apart and joined only at the end, because joins
        // appended later add FROM placeholders that come before every WHERE placeholder in the
        // text.
        oFromParams = new __Array(new __Usual[0]);
        aWhereParams = new __Array(new __Usual[0]);
        oQueryPartsResult = _BuildQueryParts(oAdvancedSearchRes);
        // A search takes precedence: oLevel and aOnlyRooms are ignored whenever oAdvancedSearchRes
        // is set.
        lSearch = !RT.Empty(ToUsual(oAdvancedSearchRes));
        // Columns from _BuildQueryParts, when present, follow the fixed ones; the two subselects
        // give the level's gross_net_factor and whether the room has any equipment list.
        cColumns = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, " +
            "r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note, " +
            " r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, " +
            "r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, " +
            "(SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, " +
            "(SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
            (RT.Empty(ToUsual(oQueryPartsResult)) ? "" : oQueryPartsResult.SelectPart);

        if (lSearch)
        {
            // Search results are limited to the current project by joining each room's level and
            // matching its project_id.
            cFrom = " FROM room_function_structure f, room r ";
            cWhere = " WHERE f.project_id = ? AND r.level=f.id ";
            RT.AAdd(aWhereParams, oProject.Number);
        }
        else
        {
            if (!RT.Empty((__Usual)aOnlyRooms))
            {
                cFrom = " FROM room r ";
                // One placeholder per room: for 3 rooms Replicate gives ",?,?" and the clause
                // reads "r.id IN (? ,?,?)"; AddRoomIdBlock then appends each room's ID to
                // aWhereParams in array order.
                cWhere = " WHERE r.id IN (? " + RT.Replicate(",?", RT.ALen(aOnlyRooms) - 1) + ")";
                RT.AEval(aOnlyRooms, new AddRoomIdBlock(aWhereParams));
            }
            else if (RT.IsInstanceOf(oLevel, "ZONE"))
            {
                // The zone type name, zone name and project number fill the three rooms_in_zone
                // placeholders in that order; "WHERE TRUE" lets later conditions start with AND.
                cFrom = " FROM room r JOIN rooms_in_zone(?,?,?) ON (r.id=rooms_in_zone)";
                cWhere = " WHERE TRUE ";
                oZone = (Torvoza.Galtenix.Classes.Zone)(object)oLevel;
                RT.AAdd(oFromParams, oZone.ZoneType.Name);
                RT.AAdd(oFromParams, oZone.Name);
                RT.AAdd(oFromParams, oProject.Number);
            }
            else
            {
                // Rooms below the level come from get_room_below_level and are matched to r by id.
                cFrom = " FROM get_room_below_level(?) rid(rid int4), room r ";
                cWhere = " WHERE rid.rid = r.id ";
                RT.AAdd(oFromParams, oLevel.ID);
            }
        }

        if (!RT.Empty(ToUsual(oQueryPartsResult)))
        {
            cFrom += oQueryPartsResult.FromPart;
            Library.Functions.AAppend(oFromParams, oQueryPartsResult.FromParams);
        }

        if (lSearch)
        {
            // Skips the search's join when its text is already in cFrom, for example added by
            // _BuildQueryParts, so a table is not joined twice; its parameters are skipped with
            // it.
            if (!cFrom.Contains(oAdvancedSearchRes.FromPart))
            {
                cFrom += oAdvancedSearchRes.FromPart;
                Library.Functions.AAppend(oFromParams, oAdvancedSearchRes.FromParams);
            }
        }

        if (!RT.Empty(ToUsual(oQueryPartsResult)))
        {
            // Left joins come after all inner joins, so query-part and search left joins are added
            // in a second round in the same order.
            cFrom += oQueryPartsResult.LeftFromPart;
            Library.Functions.AAppend(oFromParams, oQueryPartsResult.LeftFromParams);
        }

        if (lSearch)
        {
            if (!cFrom.Contains(oAdvancedSearchRes.LeftFromPart))
            {
                cFrom += oAdvancedSearchRes.LeftFromPart;
                Library.Functions.AAppend(oFromParams, oAdvancedSearchRes.LeftFromParams);
            }
        }

        // Every WHERE variant starts with a condition of its own, so this AND always follows one.
        if (!lShowDeletedRooms)
            cWhere += " AND deleted=FALSE ";

        cQuery = cColumns + cFrom + cWhere;
        // Final order is FROM parameters, WHERE parameters, then the search's own WHERE
        // parameters, matching their position in the text; aParams is appended to, so Load passes
        // a fresh empty array.
        Library.Functions.AAppend(aParams, oFromParams);
        Library.Functions.AAppend(aParams, aWhereParams);
        if (lSearch)
        {
            // The search condition goes after the deleted filter; both branches order by room
            // function number.
            cQuery += " AND ";
            cQuery += oAdvancedSearchRes.WherePart;
            Library.Functions.AAppend(aParams, oAdvancedSearchRes.WhereParams);
            cQuery += " ORDER BY r.room_func_no ";
        }
        else
        {
            cQuery += " ORDER BY r.room_func_no ";
        }
        return cQuery;
    }

    /// <summary>
    /// Refreshes only when oManager reports that derived equipment was created for the selected
    /// rooms.
    /// </summary>
    public virtual void CreateDerivedEquipment(Domain.EquipmentListType oListType)
    {
        if (oManager.CreateDerivedEquipment((__Usual)GetSelectedRooms(), oListType))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Surface treatment counterpart of EnableRFPMenuSection: 1 enables only reset; 2 reset, list
    /// request and cancel; 3 reset, list request and create; 4 reset and list request; any other
    /// value enables by-provider, list request, create and cancel.
    /// </summary>
    public virtual void EnableFinishesMenuSelection(Vo.ProjectLibrary._Menu oMenu, int nFinishesType)
    {
        if (nFinishesType == 1)
        {
            oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
        }
        else if (nFinishesType == 2)
        {
            oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
            oMenu.EnableItem(MENU_LIST_REQUEST);
            oMenu.EnableItem(MENU_CANCEL_ROOM_SURFACE_TREATMENT);
        }
        else if (nFinishesType == 3)
        {
            oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
            oMenu.EnableItem(MENU_LIST_REQUEST);
            oMenu.EnableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT);
        }
        else if (nFinishesType == 4)
        {
            oMenu.EnableItem(MENU_RESET_ROOM_SURFACE_TREATMENT);
            oMenu.EnableItem(MENU_LIST_REQUEST);
        }
        else
        {
            oMenu.EnableItem(MENU_BY_PROVIDER);
            oMenu.EnableItem(MENU_LIST_REQUEST);
            oMenu.EnableItem(MENU_CREATE_ROOM_SURFACE_TREATMENT);
            oMenu.EnableItem(MENU_CANCEL_ROOM_SURFACE_TREATMENT);
        }
    }

    /// <summary>
    /// Fills a cleared DynamicMenu as the room list's context menu. Room submenus and items appear
    /// only with a selection; the CAD items only for one selected room with a running instance;
    /// add-room and add-to-zone only for a room level or a search; zone items only in a zone. Two
    /// search-related items always appear, and the default item follows the user's rights.
    /// </summary>
    public virtual void _DoBuildMenu(Vo.ProjectLibrary.DynamicMenu oMenu)
    {
        ZoneTypeSelectMenu oZoneTypeMenu;
        bool lSelectedRooms = !RT.Empty((__Usual)GetSelectedRooms());
        // lOpenSearch is true for a room level or a loaded search and false for a zone.
        bool lOpenSearch = RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ROOMLEVEL") || !RT.Empty(ToUsual(oCurrentoAdvancedSearch));
        bool lInZone = RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE");
        Domain.User oUser;
        __Array oRooms;
        bool lUniqueValid = false;
        if (lSelectedRooms)
        {
            oMenu.AppendItem(ToUsual(new Vo.ProjectLibrary.RFPCreationMenu(ToUsual(oProject), 2)), 3, Languages.Language.GetLang("LANG_RFP"));
            Torvoza.Galtenix.Classes.Room oRoom;
            // The equipment submenus, one per list type, appear only when EquipmentRights compares
            // below ReadPermission.
            if (oProject.User.EquipmentRights < Domain.PermissionLevel.ReadPermission)
            {
                foreach (Domain.EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
                    oMenu.AppendItem(ToUsual(new Vo.ProjectLibrary.EquipmentCreationMenu(oProject, 3, oEquipmentListType, GetSelectedRooms())), 3, oEquipmentListType.Name);
            }
            oMenu.AppendItem(1238);
            oMenu.EnableItem(1238);
            oMenu.AppendItem(ToUsual(new Vo.ProjectLibrary.RoomSurfaceTreatmentCreationMenu(ToUsual(oProject), 5)), 3, Languages.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT"));
            oUser = oProject.User;
            oRooms = GetSelectedRooms();
            // The unique-creation item is considered only when the user's room, treatment or
            // equipment rights compare at or below SecretaryPermission.
            if (RT.ALen(oRooms) != 0 &&
                (oUser.RoomRights <= Domain.PermissionLevel.SecretaryPermission ||
                 oUser.RoomSurfaceTreatmentRights <= Domain.PermissionLevel.SecretaryPermission ||
                 oUser.EquipmentRights <= Domain.PermissionLevel.SecretaryPermission))
            {
                // Several rooms always qualify; a single room qualifies when it lacks an RFP type
                // or a treatment type, or when any equipment list type gives EquipmentTypeFor 0. A
                // room with RFP type 2, treatment type 1 and a list for every type gets no item.
                if (RT.ALen(oRooms) > 1)
                {
                    lUniqueValid = true;
                }
                else
                {
                    oRoom = (Torvoza.Galtenix.Classes.Room)ElementAt(oRooms, 1);
                    if (oRoom.RFPType == 0 || oRoom.RoomSurfaceTreatmentType == 0)
                    {
                        lUniqueValid = true;
                    }
                    else
                    {
                        foreach (Domain.EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
                        {
                            if (oRoom.EquipmentTypeFor(oEquipmentListType) == 0)
                            {
                                lUniqueValid = true;
                                break;
                            }
                        }
                    }
                }
                if (lUniqueValid)
                {
                    oMenu.AppendItem(1119);
                    oMenu.EnableItem(1119);
                }
            }
            oMenu.AppendItem(MENU_SHOW_ROOM);
            oMenu.AppendItem(MENU_PROGRAM_ACTIVITY);
            oMenu.AppendItem(-1);
        }
        if (lSelectedRooms)
        {
            oMenu.AppendItem(-1, 3);
            // Show-in-CAD items need exactly one selected room and a link reporting a running
            // instance; CadInstanceIsRunning is asked each time the menu opens.
            if (!RT.Empty(ToUsual(oArchiCadLink)) && SelectedCount == 1 && oArchiCadLink.CadInstanceIsRunning())
            {
                oMenu.AppendItem(1376);
                oMenu.EnableItem(1376);
                oMenu.AppendItem(-1);
            }
            if (!RT.Empty(ToUsual(oRevitLink)) && SelectedCount == 1 && oRevitLink.CadInstanceIsRunning())
            {
                oMenu.AppendItem(1385);
                oMenu.EnableItem(1385);
                oMenu.AppendItem(-1);
            }
        }

        if (lOpenSearch)
        {
            oMenu.AppendItem(1059);
            // Add-room is enabled only for a level without children; in a search oCurrentLevel is
            // empty, so it stays disabled.
            if (!RT.Empty(ToUsual(oCurrentLevel)) && !oCurrentLevel.HasChildren)
                oMenu.EnableItem(1059);
            if (lSelectedRooms)
            {
                oZoneTypeMenu = new ZoneTypeSelectMenu(ToUsual(oProject), 2);
                // MenuCommand handles the resulting items named #ZONE by adding the selected rooms
                // to the Zone in their cargo.
                oZoneTypeMenu.oRoomListWindow = this;
                oMenu.AppendItem(ToUsual(oZoneTypeMenu), 1, Languages.Language.GetLang("LANG_ADD_TO_ZONE"));
            }
        }
        if (lInZone)
        {
            oMenu.Add(Languages.Language.GetLang("LANG_ADD_ROOM_TO_ZONE"), new __Symbol("ADDROOMTOZONEFROMMENU"), 1, true, 2);
            // Remove is always listed in a zone but enabled only with a selection; add stays
            // enabled because AddRoomToZone lets the user choose rooms when given none.
            oMenu.Add(Languages.Language.GetLang("LANG_REMOVE_ROOM_FROM_ZONE"), new __Symbol("REMOVEROOMFROMZONE"), 1, lSelectedRooms, 2);
        }
        if (lSelectedRooms)
        {
            oMenu.AppendItem(MENU_ADD_TO_ZONE);
            oMenu.AppendItem(MENU_ASSIGN_IFC_DATA);
            // Redo-reprogramming is listed only for manager room rights.
            if (oProject.User.RoomRights == Domain.PermissionLevel.ManagerPermission)
                oMenu.AppendItem(MENU_REDO_REPROGRAMMING);
            oMenu.AppendItem(MENU_COPY_ROOM);
            oMenu.AppendItem(MENU_DELETE_UNDELETE);
        }
        oMenu.AppendItem(1292);
        oMenu.EnableItem(1292);
        oMenu.AppendItem(1320);
        oMenu.EnableItem(1320);
        // Default item is 1076 when EquipmentRights is strictly below both other rights, else 1166
        // when treatment rights are below room rights, else 1027; with equal equipment and room
        // rights the first test fails and the later ones decide.
        if (oProject.User.EquipmentRights < oProject.User.RoomRights && oProject.User.EquipmentRights < oProject.User.RoomSurfaceTreatmentRights)
            oMenu.SetDefault(1076u);
        else if (oProject.User.RoomSurfaceTreatmentRights < oProject.User.RoomRights)
            oMenu.SetDefault(1166u);
        else
            oMenu.SetDefault(1027u);
    }

    /// <summary>
    /// Adds rooms to a zone, defaulting to the current zone view when oZone is empty and returning
    /// when there is still none. With no rooms given, the user chooses them in a dialog. Rooms
    /// already in another zone of the same type are listed in a confirmation and moved by an
    /// UPDATE; the rest are added one by one with AddRoom, then the list or tab pane refreshes.
    /// </summary>
    public virtual void AddRoomToZone(__Array aRooms, Torvoza.Galtenix.Classes.Zone oZone)
    {
        string cMsg = "", cFilter = "", cExistingRooms = "";
        uint nRloc, nCount;
        Vo.Library.SQLQuery oSQLQuery;
        if (RT.Empty(ToUsual(oZone)) && RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
            oZone = (Torvoza.Galtenix.Classes.Zone)(object)oCurrentLevel;
        if (RT.Empty(ToUsual(oZone)))
            return;
        // The dialog's filter leaves out rooms mapped to this zone and rooms whose standard room
        // is mapped to it when their rfp_type is '2' or '3'; the four parameters are zone name and
        // type name, twice, in placeholder order.
        if (RT.Empty((__Usual)aRooms))
        {
            //Velg rom
            RoomChooseDialog oRoomChooseDialog = new RoomChooseDialog((Vulcan.VO.Window)oProject.ShellWindow, oProject, true, "r.id NOT IN ((SELECT room FROM zone_room_map m WHERE m.zone=? and m.zone_type=?) UNION ALL (SELECT r.id FROM zone_std_room_map m, room r WHERE m.zone=? and m.zone_type=? AND m.room=r.rfp_standard_room AND (r.rfp_type='2' OR r.rfp_type='3')))", false,
                new __Array(new __Usual[] { oZone.Name, oZone.ZoneTypeName, oZone.Name, oZone.ZoneTypeName }));
            oRoomChooseDialog.Show(3);
            // Any result other than 1 leaves without changes.
            if (oRoomChooseDialog.Result != (__Usual)1)
                return;
            aRooms = oRoomChooseDialog.ChoosenItems;
        }
        if (RT.ALen(aRooms) < 1)
            return;
        // cFilter is built from a clone and keeps the IDs of all rooms passed in, including those
        // removed from aRooms below.
        __Array aRoomsC = RT.AClone(aRooms);
        cFilter = " (" + Library.Functions.Array2String2(RT.AEvalA(aRoomsC, new RecordIdBlock())) + ")";
        // Finds which of the rooms already belong to a zone of the same zone type.
        oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT r.id, room_func_no, r.name, zone FROM room r JOIN zone_room_map m ON (r.id=m.room) WHERE id IN " + cFilter + " AND zone_type=?", new __Array(new __Usual[] { oZone.ZoneTypeName }), false);
        if (oSQLQuery.Success && oSQLQuery.RowCount > 0)
        {
            //Flytting fra en ZONE til en annen ZONE
            cExistingRooms = "";
            // Each such room goes into the message and out of aRooms, so AddRoom below only sees
            // rooms without a zone of this type; 4 rooms with 1 already zoned leave 3.
            while (!oSQLQuery.EOF)
            {
                cExistingRooms += string.Concat(Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("room_func_no")), " - ", Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("name")), " (", Library.Functions.FromDBToString(oSQLQuery.FieldGetByName("zone")), ")", "\r\n");
                nRloc = RT.AScan((__Usual)aRooms, (__Usual)(Vulcan.Codeblock)new ExistingRoomMatchBlock(oSQLQuery));
                // ADel shifts later elements left and leaves NIL in the last slot, which ASize
                // then drops.
                RT.ADel(aRooms, nRloc);
                RT.ASize(aRooms, RT.ALen(aRooms) - 1);
                oSQLQuery.Skip(1);
            }
            cMsg = Languages.Language.GetLang("LANG_ZONE_CHANGE_ZONE_SAME_TYPE_WARNING");
            // The message template is filled with the count of such rooms, the zone type name,
            // their lines and the target zone name.
            cMsg = Library.Functions.StringMergeArray(cMsg, new __Array(new __Usual[] { oSQLQuery.RowCount, oZone.ZoneTypeName, cExistingRooms, oZone.Name }));
            // Declining cancels the whole operation, including rooms that were in no zone of this
            // type.
            if (!Library.Functions.YesNoBox(oZone.ZoneTypeName, cMsg, this))
                return;
            oSQLQuery.Close();
            // The existing zone_room_map rows are re-pointed to this zone, which moves those rooms
            // without adding rows.
            oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection, "UPDATE zone_room_map SET zone=? WHERE zone_type=? AND room IN " + cFilter, new __Array(new __Usual[] { oZone.Name, oZone.ZoneTypeName }), false);
        }
        oSQLQuery.Close();
        Library.Functions.ShowWaitCursor();
        nCount = RT.ALen(aRooms);
        for (uint i = 1; i <= nCount; i++)
            oZone.AddRoom((Torvoza.Galtenix.Classes.AbstractRoom)ElementAt(aRooms, i));
        // In a zone view the list reloads from that zone; elsewhere only the selection and tab
        // pane refresh.
        if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
            Load(oCurrentLevel, true);
        else
            CurrentRoomCoreChanged();
        Library.Functions.ShowNormalCursor();
    }

    /// <summary>
    /// Hides the tab pane by asking _SwitchRoomCoreTab for the tab already selected, which that
    /// method treats as hiding; does nothing when the pane is hidden or was never created.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void HideRoomCoreTab(params __Usual[] a)
    {
        if (RT.Empty(ToUsual(oTabWindow)) || !lShowRoomCore)
            return;
        _SwitchRoomCoreTab(oTabWindow.SelectedTab, (__Array)null);
    }

    /// <summary>
    /// Enables toolbar item 1059 only while the list shows a room level without children or a zone;
    /// any other source, including a search, disables it. Load calls this after every load.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void _EnableDisableToolbarItems(params __Usual[] a)
    {
        if (!RT.Empty(ToolBar))
        {
            if ((RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ROOMLEVEL") && RT.ALen(oCurrentLevel.Children) == 0) || RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
                RT.Send(ToolBar, (__Usual)new __Symbol("EnableItem"), 1059);
            else
                RT.Send(ToolBar, (__Usual)new __Symbol("DisableItem"), 1059);
        }
    }

    /// <summary>
    /// Changes drag and drop only for manager room rights and when the parent view is set;
    /// otherwise the call has no effect.
    /// </summary>
    public virtual void _EnableDragDrop(bool l)
    {
        if (oProject.User.RoomRights == Domain.PermissionLevel.ManagerPermission && !RT.Empty(ToUsual(oRoomViewWindow)))
            oListView.EnableDragDrop(l);
    }

    /// <summary>
    /// In a room level without children, creates a room there; in a zone view, lets the user choose
    /// rooms for the zone instead. Room creation is confirmed first unless the per-user registry
    /// value SkipAddRoomVerification is nonzero; ticking the dialog's check box stores 1 even when
    /// the user then answers No. A created room is shown in the detail tab and selected in the
    /// list.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual unsafe void AddRoom(params __Usual[] a)
    {
        if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ROOMLEVEL") && RT.ALen(oCurrentLevel.Children) == 0)
        {
            Torvoza.Galtenix.Classes.Room oRoom;
            Vo.Library.FabRegistry oRegistry = new Vo.Library.FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);
            if (oRegistry.GetInt("", "SkipAddRoomVerification", 0) == 0)
            {
                TaskDialogInterop.TaskDialogOptions TaskDlgButton = default(TaskDialogInterop.TaskDialogOptions);
                TaskDlgButton.MainInstruction = Languages.Language.GetLang("LANG_CONFIRM_ADD_ROOM");
                TaskDlgButton.Title = Languages.Language.GetLang("LANG_ADD_ROOM");
                TaskDlgButton.VerificationText = Languages.Language.GetLang("LANG_DO_NOT_SHOW_MESSAGE");
                TaskDlgButton.CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.YesNo;
                TaskDlgButton.MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Information;
                TaskDlgButton.OwnerHandle = new IntPtr(Handle());
                TaskDialogInterop.TaskDialogResult result = TaskDialogInterop.TaskDialog.Show(TaskDlgButton);
                if (result.VerificationChecked == true)
                    oRegistry.WriteInt("", "SkipAddRoomVerification", 1);
                if (result.Result == TaskDialogInterop.TaskDialogSimpleResult.No)
                    return;
            }

            oRoom = Torvoza.Galtenix.Classes.Room.Create((Torvoza.Galtenix.Classes.RoomLevel)(object)oCurrentLevel);
            if (!RT.Empty(ToUsual(oRoom)))
            {
                // Switches to DETAIL when the pane is hidden or shows another tab; when DETAIL is
                // already shown, calling _SwitchRoomCoreTab would hide it, so it is left alone.
                if (!lShowRoomCore || (!RT.Empty(ToUsual(oTabWindow)) && oTabWindow.SelectedTab != new __Symbol("DETAIL")))
                    _SwitchRoomCoreTab(new __Symbol("DETAIL"), new __Array(new __Usual[] { ToUsual(oRoom) }));
                // After adding and reloading, the new row is found by comparing its
                // ROOMFUNCTIONNUMBER column with the room's function number, and every match is
                // selected.
                Add(oRoom);
                RefreshListView();
                DeselectAll();
                __Array aListItems = (__Array)ListView.GetAllItems();
                Vulcan.VO.ListViewItem oItem;
                int nCount = checked((int)RT.ALen(aListItems));
                for (int i = 1; i <= nCount; i++)
                {
                    oItem = (Vulcan.VO.ListViewItem)ElementAt(aListItems, (uint)i);
                    if (oItem.GetText(new __Symbol("ROOMFUNCTIONNUMBER")) == (__Usual)oRoom.RoomFunctionNumber)
                        ListView.SelectItem(i);
                }
            }
        }
        else if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
        {
            AddRoomToZone((__Array)null, (Torvoza.Galtenix.Classes.Zone)(object)oCurrentLevel);
        }
    }

    /// <summary>
    /// Runs the query, builds one Room per row in query order, and resets aExtraColData to one row
    /// of extra column values per room, so index i in both arrays belongs to the same room. Returns
    /// null for an empty query or, after closing it, a failed one.
    /// </summary>
    public virtual __Array _GetRoomsFromQuery(string cQuery, __Array aParams)
    {
        Torvoza.Galtenix.Classes.Room oRoom;
        Vo.Library.SQLQuery oQuery;
        __Array aCol;
        __Array aRes = new __Array(new __Usual[0]);
        if (RT.Empty(cQuery))
            return null;
        oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, aParams, false);
        if (!oQuery.Success)
        {
            oQuery.Close();
            return null;
        }
        aExtraColData = new __Array(new __Usual[0]);
        while (!oQuery.EOF)
        {
            oRoom = new Torvoza.Galtenix.Classes.Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
            RT.AAdd(aRes, ToUsual(oRoom));
            aCol = _FillExtraDataForRow(oQuery);
            RT.AAdd(aExtraColData, (__Usual)aCol);
            oQuery.Skip(1);
        }
        oQuery.Close();
        return aRes;
    }

    /// <summary>
    /// Shows the tab pane with symNameToSelect selected and aRooms loaded, or hides it when it is
    /// already shown on that same tab, storing the outcome in lShowRoomCore. The tab window is
    /// created and placed in pane 2 on first show. Several rooms load together, one loads alone,
    /// none clears the tab. Window drawing is locked for the whole switch.
    /// </summary>
    public virtual unsafe void _SwitchRoomCoreTab(__Symbol symNameToSelect, __Array aRooms)
    {
        Win32.LockWindowUpdate(Handle());
        bool lSwitchToShow = false;
        if (lShowRoomCore)
        {
            // Shown on DETAIL and asked for NOTE, the pane switches; asked for DETAIL again, it
            // hides.
            lSwitchToShow = symNameToSelect != oTabWindow.SelectedTab;
            RT.Send(oListView.ContextMenu, (__Usual)new __Symbol("CheckItem"), MENU_SHOW_ROOM);
        }
        else
        {
            lSwitchToShow = true;
            RT.Send(oListView.ContextMenu, (__Usual)new __Symbol("UnCheckItem"), MENU_SHOW_ROOM);
        }
        if (lSwitchToShow)
        {
            if (RT.Empty(ToUsual(oTabWindow)))
            {
                oTabWindow = new RoomTabWindow(ToUsual(this), ToUsual(oProject), ToUsual(this), lShowIfcDataView);
                SetPaneClient(ToUsual(oTabWindow), 2);
            }
            ShowPane(2);
            oTabWindow.SetView(false);
            oTabWindow.SelectTab(symNameToSelect);
            if (RT.ALen(aRooms) > 1)
                oTabWindow.LoadMultiple(aRooms);
            else if (RT.ALen(aRooms) == 1)
                oTabWindow.Load(aRooms.__GetElement(0), false);
            else
                oTabWindow.Load(ToUsual(null), true);
            oTabWindow.Show();
            oListView.SetFocus();
        }
        else
        {
            oTabWindow.QueryClose();
            HidePane(2);
        }
        lShowRoomCore = lSwitchToShow;
        // Null releases the update lock taken at the start so the window repaints.
        Win32.LockWindowUpdate(null);
    }

    /// <summary>
    /// Both arguments are empty, so AddRoomToZone uses the current zone view and lets the user
    /// choose the rooms.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void AddRoomToZoneFromMenu(params __Usual[] a)
    {
        AddRoomToZone((__Array)null, (Torvoza.Galtenix.Classes.Zone)null);
    }

    /// <summary>
    /// After base handling, reacts only to the deleted-rooms check box: stores its state, reloads
    /// through RefreshListView so _BuildQuery sees the new flag, and refreshes the parent's status
    /// bar for all items.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override __Usual ButtonClick(params __Usual[] a)
    {
        __Usual oControlEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oControlEvent = a[0];
        base.ButtonClick(oControlEvent);
        if (RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control"), "CHECKBOX"))
        {
            if (RT.IVarGet(__Usual.ToObject(oControlEvent), "Control") == ToUsual(oShowDeletedRoomsCB))
            {
                lShowDeletedRooms = (bool)oShowDeletedRoomsCB.Checked;
                RefreshListView();
                oRoomViewWindow.UpdateRoomStatusBarInfo(Items, false);
            }
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Like the other create and delete wrappers, passes the selected rooms to oManager and
    /// refreshes only when it reports success.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateCopiedRoomSurfaceTreatment(params __Usual[] a)
    {
        if (oManager.CreateCopiedRoomSurfaceTreatment((__Usual)GetSelectedRooms(), this))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Lets the base handle the drag, then sets the IDC_NO cursor.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMouseEvent", "aObjects" })]
    public override unsafe __Usual MouseDrag(params __Usual[] a)
    {
        __Usual oMouseEvent = default(__Usual);
        if (a != null && a.Length > 0)
            oMouseEvent = a[0];
        base.MouseDrag(oMouseEvent);
        Win32.SetCursor(Win32.LoadCursor(null, (__Psz)(void*)IDC_NO));
        return __Usual._NIL;
    }

    /// <summary>
    /// Asks for a count in a dialog with one integer field defaulting to "1" and, on result 1,
    /// copies the selected room that many times into its own level; a count of 0 or less copies
    /// nothing. The list reloads once at the end.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CopyRoom(params __Usual[] a)
    {
        Vo.ProjectLibrary.DynamicGUIDialog oPromptForm = new Vo.ProjectLibrary.DynamicGUIDialog(
            ToUsual(this), 1, Languages.Language.GetLang("LANG_COPY_ROOM"),
            (__Usual)new __Array(new __Usual[] { Languages.Language.GetLang("LANG_COUNT") }),
            (__Usual)new __Array(new __Usual[] { "I" }),
            (__Usual)new __Array(new __Usual[] { "1" }));
        int nCount;
        oPromptForm.Show(3);
        if (oPromptForm.Result == (__Usual)1)
        {
            nCount = (int)oPromptForm.Values.__GetElement(0);
            Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
            for (int i = 1; i <= nCount; i++)
                oManager.CopyRoom(oRoom.ID, oRoom.Level, false, "");
            RefreshListView();
        }
    }

    public virtual void CreateCopiedEquipment(Domain.EquipmentListType oListType)
    {
        if (oManager.CopyEquipmentFrom(GetSelectedRooms(), this, oListType))
            CurrentRoomCoreChanged();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateDerivedRoomSurfaceTreatment(params __Usual[] a)
    {
        if (oManager.CreateDerivedRoomSurfaceTreatment((__Usual)GetSelectedRooms(), this))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Takes the CurrentRoomCoreChanged argument only to fit that signature; it is ignored and the
    /// parameterless refresh runs.
    /// </summary>
    public virtual void CurrentRoomCoreChanged2(CurrentRoomCoreChanged o)
    {
        CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Opens the selected room's article quantity window for a list type, returning quietly when
    /// either is missing. If the user lacks SecretaryPermission-level rights for any of the type's
    /// responsibilities, it refuses only when the room has no list of that type yet
    /// (EquipmentTypeFor 0), so an existing list still opens.
    /// </summary>
    public virtual void OpenRoomArticleQuantityWindowCommon(Domain.EquipmentListType oListType, bool lNewWindow)
    {
        bool response = true;
        if (RT.Empty(ToUsual(oListType)) || RT.Empty(ToUsual(GetSelectedRoom())))
            return;
        // With responsibilities A and B and rights only for A, response ends false.
        foreach (string r in oListType.Responsibilities)
        {
            if (!oProject.User.HasResponsibilityPermission(r, (int)Domain.PermissionLevel.SecretaryPermission))
                response = false;
        }
        if (!response && GetSelectedRoom().EquipmentTypeFor(oListType) == 0)
        {
            Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_CANNOT_CREATE_EQUIPMENT_LIST"), this);
            return;
        }
        oManager.OpenRoomArticleQuantityWindow(GetSelectedRoom(), this, oListType, lNewWindow);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateCopiedRFP(params __Usual[] a)
    {
        __Array aRooms;
        aRooms = GetSelectedRooms();
        if (oManager.CreateRFPSameAsRoom(aRooms, this))
            CurrentRoomCoreChanged();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateDerivedRFP(params __Usual[] a)
    {
        if (oManager.CreateDerivedRFP((__Usual)GetSelectedRooms(), this))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// For a room, builds a RoomlistItemDesc from its function number, RFP type, a 1/0 flag for
    /// existing equipment lists and treatment type; anything else goes to the base.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
    public override __Usual GetListItemDesc(params __Usual[] a)
    {
        __Usual oItem = default(__Usual), cDefaultName = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oItem = a[0];
            if (a.Length > 1)
                cDefaultName = a[1];
        }
        if (RT.IsInstanceOf(__Usual.ToObject(oItem), "ROOM"))
        {
            Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)__Usual.ToObject(oItem);
            return ToUsual(new Torvoza.Galtenix.Classes.RoomlistItemDesc(ToUsual(oRoom), oRoom.RoomFunctionNumber, oRoom.RFPType, oRoom.HasAnyEquipmentLists ? 1 : 0, oRoom.RoomSurfaceTreatmentType, 1));
        }
        return base.GetListItemDesc(oItem, cDefaultName);
    }

    /// <summary>
    /// Control plus a digit key n opens EquipmentListTypes[n-1] when that many types exist; F3
    /// focuses the quick search with all its text selected. Every key is passed on to the base
    /// afterwards.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
    public override void OnKeyDown(params __Usual[] a)
    {
        __Usual oControl = default(__Usual), wKeyCode = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oControl = a[0];
            if (a.Length > 1)
                wKeyCode = a[1];
        }
        if (Win32.GetKeyState(VK_CONTROL) < 0)
        {
            if (IsNumericKey(wKeyCode))
            {
                int nKeyCode = GetNumericKeyValue(wKeyCode);
                // Control+3 with two list types does nothing; EquipmentListTypesAreReady covers a
                // missing project, manager or type list.
                if (EquipmentListTypesAreReady() && oProject.RoomPreferencesManager.EquipmentListTypes.Count >= nKeyCode)
                    OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[nKeyCode - 1]);
            }
        }
        if (wKeyCode == (__Usual)VK_F3)
        {
            oQuickSearchSLE.SetFocus();
            // Selection(0, -1) selects from the start to the end of the text.
            oQuickSearchSLE.Selection = ToUsual(new Vulcan.VO.Selection(0, -1));
        }
        base.OnKeyDown(oControl, wKeyCode);
    }

    /// <summary>
    /// The wait cursor covers the oManager call and is reset whether or not anything was created.
    /// </summary>
    public virtual void CreateStandardAll()
    {
        Library.Functions.ShowWaitCursor();
        if (oManager.CreateStandardAll((__Usual)GetSelectedRooms()))
            CurrentRoomCoreChanged();
        Library.Functions.ShowNormalCursor();
    }

    /// <summary>
    /// Same call as EditRFP except for the true flag.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void EditRFPNewWindow(params __Usual[] a)
    {
        oManager.EditRFP(GetSelectedRoom(), this, true);
    }

    public virtual void CreateStandardEquipment(Domain.EquipmentListType oListType)
    {
        Library.Functions.ShowWaitCursor();
        if (oManager.CreateStandardEquipment((__Usual)GetSelectedRooms(), oListType))
            CurrentRoomCoreChanged();
        Library.Functions.ShowNormalCursor();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateStandardRFP(params __Usual[] a)
    {
        if (oManager.CreateStandardRFP((__Usual)GetSelectedRooms(), this))
            CurrentRoomCoreChanged();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateStandardRoomSurfaceTreatment(params __Usual[] a)
    {
        if (oManager.CreateStandardRoomSurfaceTreatment((__Usual)GetSelectedRooms(), this))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Like OpenStdRoomArticleQuantityWindow for the RFP: after confirmation opens the standard
    /// room named by the selected room's RFPStandardRoom.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void EditStdRFP(params __Usual[] a)
    {
        Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
        System.Windows.MessageBoxResult msgResult = System.Windows.MessageBox.Show(Languages.Language.GetLang("LANG_CONFIRM_OPEN_STANDARD_RDS_WINDOW"), string.Empty, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
        if (msgResult == System.Windows.MessageBoxResult.Yes)
            oManager.EditRFP(new Torvoza.Galtenix.Classes.StandardRoom(oRoom.RFPStandardRoom, oProject), (Vo.Library.ListWindowCommon)null, false);
    }

    /// <summary>
    /// For a single selected room a successful creation also opens its new list; with several rooms
    /// only the refresh happens.
    /// </summary>
    public virtual void CreateUniqueEquipment(Domain.EquipmentListType oListType)
    {
        __Array aRooms = GetSelectedRooms();
        bool bRet = oManager.CreateUniqueEquipment((__Usual)aRooms, this, oListType);
        if (bRet)
            CurrentRoomCoreChanged();
        if (RT.ALen(aRooms) == 1 && bRet)
            OpenRoomArticleQuantityWindow(oListType);
    }

    /// <summary>
    /// For a single selected room a successful creation also opens the RFP editor on it.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void CreateUniqueRFP(params __Usual[] a)
    {
        __Array aRooms = GetSelectedRooms();
        bool bRet = oManager.CreateUniqueRFP((__Usual)aRooms, this);
        if (bRet)
            CurrentRoomCoreChanged();
        if (RT.ALen(aRooms) == 1 && bRet)
            EditRFP();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRFP(params __Usual[] a)
    {
        if (oManager.DeleteRFP((__Usual)GetSelectedRooms()))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Loads the list from a room level, zone or search result and always returns true. It clears
    /// both source fields first and sets the one matching the argument, which RefreshListView later
    /// reloads from; any other argument, null included, empties the list. An empty list also clears
    /// a shown tab pane, and the toolbar is updated last.
    /// </summary>
    public virtual bool Load(Torvoza.Galtenix.Classes.DBRecord oObject, bool lForceReload)
    {
        string cQuery = "";
        Torvoza.Galtenix.Classes.LevelItem oLevel;
        Torvoza.Galtenix.Classes.SearchViewWindowResult oSVWResult;

        oCurrentLevel = null;
        oCurrentoAdvancedSearch = null;
        if (RT.IsInstanceOfUsual(ToUsual(oObject), "ROOMLEVEL") || RT.IsInstanceOfUsual(ToUsual(oObject), "SEARCHVIEWWINDOWRESULT") || RT.IsInstanceOfUsual(ToUsual(oObject), "ZONE"))
        {
            ShowExtraCols(true);
            __Array aParams = new __Array(new __Usual[0]);
            __Array aRooms;
            if (RT.IsInstanceOfUsual(ToUsual(oObject), "SEARCHVIEWWINDOWRESULT"))
            {
                oSVWResult = (Torvoza.Galtenix.Classes.SearchViewWindowResult)(object)oObject;
                cQuery = _BuildQuery(null, null, oSVWResult, aParams);
                aRooms = _GetRoomsFromQuery(cQuery, aParams);
                Items = aRooms;
                oCurrentoAdvancedSearch = oSVWResult;
            }
            else
            {
                // Zones take this path too, as LevelItem; _BuildQuery tells them apart.
                oLevel = (Torvoza.Galtenix.Classes.LevelItem)(object)oObject;
                cQuery = _BuildQuery(oLevel, null, null, aParams);
                aRooms = _GetRoomsFromQuery(cQuery, aParams);
                Items = aRooms;
                oCurrentLevel = oLevel;
            }
        }
        else
        {
            ShowExtraCols(true);
            Items = new __Array(new __Usual[0]);
        }
        // aItems was just filled by the Items setter.
        if (RT.ALen(aItems) == 0)
        {
            if (lShowRoomCore)
            {
                oTabWindow.QueryClose();
                oTabWindow.Load(ToUsual(null), true);
            }
        }
        _EnableDisableToolbarItems();
        return true;
    }

    /// <summary>
    /// Does nothing without manager room rights; Shift with manager admin rights deletes the
    /// selected rooms for good, otherwise they are only marked.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void Delete(params __Usual[] a)
    {
        if (oProject.User.RoomRights == Domain.PermissionLevel.ManagerPermission)
        {
            if (Win32.GetKeyState(VK_SHIFT) < 0 && oProject.User.AdmRights == Domain.PermissionLevel.ManagerPermission)
                DeleteRoom();
            else
                MarkRoom();
        }
    }

    /// <summary>
    /// Control opens the first equipment list type if one exists; Shift with room rights below
    /// ReadPermission opens the room detail; otherwise the RFP editor opens.
    /// </summary>
    public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
    {
        if (Win32.GetKeyState(VK_CONTROL) < 0)
        {
            if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
                OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
        }
        else if (Win32.GetKeyState(VK_SHIFT) < 0 && oProject.User.RoomRights < Domain.PermissionLevel.ReadPermission)
        {
            EditRoom();
        }
        else
        {
            EditRFP();
        }
    }

    public virtual void DeleteEquipment(Domain.EquipmentListType oListType)
    {
        if (oManager.DeleteEquipment((__Usual)GetSelectedRooms(), oListType))
            CurrentRoomCoreChanged();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRoomSurfaceTreatment(params __Usual[] a)
    {
        if (oManager.DeleteRoomSurfaceTreatment((__Usual)GetSelectedRooms()))
            CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Runs the report with parameters naming what the list shows. Without a current level, as
    /// after a search, it lists the function numbers of all rooms in the list and does nothing for
    /// an empty list. A room level passes its ID and a zone its type name and quoted name; any
    /// other level kind returns without printing.
    /// </summary>
    public virtual void DoPrintReport(Torvoza.Galtenix.Classes.JrxmlReportInfo oReport)
    {
        string cParams = oReport.ExtraOption;
        JrxmlReportManager oReportManager;
        if (RT.Empty(ToUsual(oCurrentLevel)))
        {
            __Array aList = aItems;
            Torvoza.Galtenix.Classes.Room oRoom;
            uint nCount = RT.ALen(aList);
            if (nCount == 0)
                return;
            // Rooms 1.01 and 1.02 add "&room-number=1.01,1.02" to the report's ExtraOption.
            cParams += "&room-number=";
            bool lFirstRoom = true;
            for (uint i = 1; i <= nCount; i++)
            {
                if (RT.IsInstanceOfUsual(aList.__GetElement(checked((int)i - 1)), "ROOM"))
                {
                    oRoom = (Torvoza.Galtenix.Classes.Room)ElementAt(aList, i);
                    cParams += (lFirstRoom ? "" : ",") + oRoom.RoomFunctionNumber;
                    lFirstRoom = false;
                }
            }
        }
        else if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ROOMLEVEL"))
        {
            cParams += "&room-level-id=" + RT.AsString(oCurrentLevel.ID);
        }
        else if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
        {
            Torvoza.Galtenix.Classes.Zone oZone = (Torvoza.Galtenix.Classes.Zone)(object)oCurrentLevel;
            cParams += "&zone-type-selection=" + RT.AsString(oZone.ZoneTypeName) + "&zone-selection=\"" + RT.AsString(oZone.Name) + "\"";
        }
        else
        {
            return;
        }
        oReportManager = (JrxmlReportManager)(object)oProject.ReportManager;
        oReportManager.RunReport(oReport.ReportID, cParams);
    }

    /// <summary>
    /// Returns the selected record as a Room, or null when it is not a ROOM.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual Torvoza.Galtenix.Classes.Room GetSelectedRoom(params __Usual[] a)
    {
        Torvoza.Galtenix.Classes.Room oRoom;
        Torvoza.Galtenix.Classes.DBRecord oItem = GetSelectedDBRecord();
        if (RT.IsInstanceOfUsual(ToUsual(oItem), "ROOM"))
            oRoom = (Torvoza.Galtenix.Classes.Room)(object)oItem;
        else
            oRoom = null;
        return oRoom;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void EditRFP(params __Usual[] a)
    {
        oManager.EditRFP(GetSelectedRoom(), this, false);
    }

    /// <summary>
    /// Shows the detail tab for all selected rooms, or hides the pane if it already shows DETAIL.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void EditRoom(params __Usual[] a)
    {
        _SwitchRoomCoreTab(new __Symbol("DETAIL"), GetSelectedRooms());
    }

    /// <summary>
    /// Image index: a marked room gets 6, else a room with a note 9, else RFPType + 1 (type 0 gives
    /// 1, type 3 gives 4); non-rooms get 0.
    /// </summary>
    public override int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
    {
        if (RT.IsInstanceOf(oItem, "ROOM"))
        {
            Torvoza.Galtenix.Classes.Room oRoom = (Torvoza.Galtenix.Classes.Room)(object)oItem;
            if (oRoom.IsMarked)
                return 6;
            else if (!RT.Empty((__Usual)oRoom.Note))
                return 9;
            else
                return checked(oRoom.RFPType + 1);
        }
        return 0; // Fra bildelisten
    }

    /// <summary>
    /// Used by nearly every action here to get the selected rooms.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Array GetSelectedRooms(params __Usual[] a)
    {
        __Array aRooms;
        aRooms = _DoGetSelectedRooms(false);
        return aRooms;
    }

    /// <summary>
    /// Selects oItem alone and scrolls it into view, with selection events suppressed so the tab
    /// pane is not reloaded; an empty item just clears the selection. Returns false only when the
    /// item is not in the list, leaving the selection untouched.
    /// </summary>
    public virtual bool Highlight(Torvoza.Galtenix.Classes.DBItem oItem)
    {
        bool lRetval;
        Vulcan.VO.ListViewItem oListViewItem;
        if (RT.Empty(ToUsual(oItem)))
        {
            lSuspendSelectionChanged = true;
            DeselectAll();
            lSuspendSelectionChanged = false;
            lRetval = true;
        }
        else
        {
            oListViewItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(oListView.Seek(ToUsual(oItem), 1));
            if (RT.Empty(ToUsual(oListViewItem)))
            {
                lRetval = false;
            }
            else
            {
                lSuspendSelectionChanged = true;
                DeselectAll();
                oListViewItem.Selected = true;
                oListView.SetItemAttributes(ToUsual(oListViewItem));
                oListView.EnsureVisible(oListViewItem.ItemIndex, false);
                lSuspendSelectionChanged = false;
                lRetval = true;
            }
        }
        return lRetval;
    }

    /// <summary>
    /// After the base fills the list, a non-empty list gets its first row selected and focused.
    /// </summary>
    public override __Array Items
    {
        set
        {
            base.Items = value;
            if (RT.ALen(value) != 0)
            {
                if (oListView.ItemCount > (__Usual)0)
                {
                    Vulcan.VO.ListViewItem oListViewItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(1));
                    oListViewItem.Selected = true;
                    oListViewItem.Focused = true;
                    oListView.SetItemAttributes(ToUsual(oListViewItem));
                }
            }
        }
    }

    /// <summary>
    /// Refuses to start a drag while the tab window's last close query dialog is open; otherwise
    /// runs the base handling, hands the selected records to the parent view's DoStartDrag, then
    /// shows the cursor.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual ListViewItemDrag(params __Usual[] a)
    {
        __Usual oEvent = default(__Usual);
        __Usual lRetVal;
        if (a != null && a.Length > 0)
            oEvent = a[0];
        if (!RT.Empty(ToUsual(oTabWindow)) && oTabWindow.LastQueryCloseDialogFired)
        {
            //Ikke drag mens det sitter en dialog i vinduet med en lsle.
            return __Usual._NIL;
        }
        lRetVal = base.ListViewItemDrag(oEvent);
        oRoomViewWindow.DoStartDrag(this, GetSelectedDBRecords());
        Win32.ShowCursor(true);
        return lRetVal;
    }

    /// <summary>
    /// Marks the selected rooms through oManager. On success, with marked rooms hidden, each room
    /// now marked is removed from the list without a reload; with them shown, selection and tab
    /// pane refresh instead.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void MarkRoom(params __Usual[] a)
    {
        __Array aRooms;
        Torvoza.Galtenix.Classes.Room oRoom;
        aRooms = GetSelectedRooms();
        if (oManager.MarkRooms(aRooms))
        {
            if (!lShowDeletedRooms)
            {
                uint nCount = RT.ALen(aRooms);
                for (uint i = 1; i <= nCount; i++)
                {
                    oRoom = (Torvoza.Galtenix.Classes.Room)ElementAt(aRooms, i);
                    if (oRoom.IsMarked)
                        _UpdateItem(oRoom, new __Symbol("REMOVE"));
                }
            }
            else
            {
                CurrentRoomCoreChanged();
            }
        }
    }

    /// <summary>
    /// Ignored while Highlight sets lSuspendSelectionChanged. Updates the parent's status bar, with
    /// selection totals for several rooms and the whole list otherwise, and reloads a shown tab
    /// pane: several rooms load together, one room loads unless it is the one loaded last and the
    /// tab is in single view.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
    public override __Usual ListViewSelectionChanged(params __Usual[] a)
    {
        if (lSuspendSelectionChanged)
            return __Usual._NIL;
        if (!RT.Empty(ToUsual(oRoomViewWindow)))
        {
            if (SelectedCount > 1)
                oRoomViewWindow.UpdateRoomStatusBarInfo(GetSelectedDBRecords(), true);
            else
                oRoomViewWindow.UpdateRoomStatusBarInfo(Items, false);
        }
        if (lShowRoomCore)
        {
            oTabWindow.QueryClose();
            if (SelectedCount > 1)
            {
                oTabWindow.LoadMultiple(GetSelectedRooms());
                // Clearing oLastChangedItem makes the next single selection reload even if it is
                // the same room.
                oLastChangedItem = null;
                return __Usual._NIL;
            }
            Torvoza.Galtenix.Classes.DBRecord oItem = GetSelectedRoom();
            // Compares references; Load builds new Room objects, so after a reload the same room
            // counts as changed.
            if ((object)oLastChangedItem == (object)oItem && oTabWindow.IsSingleView)
                return __Usual._NIL;
            oLastChangedItem = oItem;
            Library.Functions.ShowWaitCursor();
            oTabWindow.Load(ToUsual(oItem), false);
            Library.Functions.ShowNormalCursor();
        }
        return __Usual._NIL;
    }

    /// <summary>
    /// Before a menu opens, clears and rebuilds it, room menus with _DoBuildMenu and other dynamic
    /// menus with BuildMenu, then sets enabled states for whatever menu it is. The ROOMMENU test
    /// comes first, so room menus are built by _DoBuildMenu rather than BuildMenu.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oMenuEvent" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oMenuEvent = default(__Usual);
        Vo.ProjectLibrary.DynamicMenu oMenu;
        if (a != null && a.Length > 0)
            oMenuEvent = a[0];
        if (RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "ROOMMENU"))
        {
            oMenu = (Vo.ProjectLibrary.DynamicMenu)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
            oMenu.ClearMenu();
            _DoBuildMenu(oMenu);
        }
        else if (RT.IsInstanceOfUsual(RT.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"), "DYNAMICMENU"))
        {
            oMenu = (Vo.ProjectLibrary.DynamicMenu)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMenuEvent), "Menu"));
            oMenu.ClearMenu();
            oMenu.BuildMenu((__Array)null);
        }
        _EnableDisableMenu((Vo.ProjectLibrary._Menu)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oMenuEvent), "Menu")));
        return __Usual._NIL;
    }

    /// <summary>
    /// Subtracts 48 from the key code, so 51 gives 3; OnKeyDown checks IsNumericKey first.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "keyPressed" })]
    public virtual int GetNumericKeyValue(params __Usual[] a)
    {
        __Usual keyPressed = default(__Usual);
        if (a != null && a.Length > 0)
            keyPressed = a[0];
        return (int)(keyPressed - (__Usual)48);
    }

    /// <summary>
    /// Accepts codes 49 through 58 inclusive, so 49 maps to 1 and 48 is not accepted.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "keyPressed" })]
    public virtual bool IsNumericKey(params __Usual[] a)
    {
        __Usual keyPressed = default(__Usual);
        if (a != null && a.Length > 0)
            keyPressed = a[0];
        return keyPressed >= (__Usual)49 && keyPressed <= (__Usual)58;
    }

    /// <summary>
    /// True only when the project, its RoomPreferencesManager and the list types all exist and
    /// RT.Empty finds the list non-empty.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual bool EquipmentListTypesAreReady(params __Usual[] a)
    {
        return !RT.Empty(ToUsual(oProject)) && !RT.Empty(ToUsual(oProject.RoomPreferencesManager)) && !RT.Empty(ToUsual(oProject.RoomPreferencesManager.EquipmentListTypes));
    }

    /// <summary>
    /// Opens a new 920 by 400 purchase summary window for the selected room, with the wait cursor
    /// while it loads, and does nothing without a room; any argument, such as the list type
    /// MenuCommand passes, is ignored.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void OpenPurchaseSummaryOccurrenceWindow(params __Usual[] a)
    {
        global::Galtenix.General.Windows.List.PurchaseRoomSummaryOccurrenceWindow oWindow;
        Torvoza.Galtenix.Classes.Room oRoom = GetSelectedRoom();
        if (!RT.Empty(ToUsual(oRoom)))
        {
            Library.Functions.ShowWaitCursor();
            oWindow = new global::Galtenix.General.Windows.List.PurchaseRoomSummaryOccurrenceWindow(ToUsual(oProject.ShellWindow), ToUsual(oProject));
            oWindow.Size = ToUsual(new Vulcan.VO.Dimension(920, 400));
            oWindow.Load(oRoom, false);
            oWindow.Show();
            Library.Functions.ShowNormalCursor();
        }
    }

    public virtual void OpenRoomArticleQuantityWindow(Domain.EquipmentListType oListType)
    {
        OpenRoomArticleQuantityWindowCommon(oListType, false);
    }

    public virtual void OpenRoomArticleQuantityWindowNewWindow(Domain.EquipmentListType oListType)
    {
        OpenRoomArticleQuantityWindowCommon(oListType, true);
    }

    /// <summary>
    /// Shows the NOTE tab for the selected room, or hides the pane if NOTE is already shown.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void OpenYellowNote(params __Usual[] a)
    {
        _SwitchRoomCoreTab(new __Symbol("NOTE"), new __Array(new __Usual[] { ToUsual(GetSelectedRoom()) }));
    }

    /// <summary>
    /// With a current level or search, reloads from it through Load with forced reload; otherwise
    /// the base refreshes. The level wins if both were set.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void RefreshListView(params __Usual[] a)
    {
        if (RT.Empty(ToUsual(oCurrentLevel)) && RT.Empty(ToUsual(oCurrentoAdvancedSearch)))
        {
            base.RefreshListView();
        }
        else
        {
            Torvoza.Galtenix.Classes.DBRecord oCurrent;
            if (!RT.Empty(ToUsual(oCurrentLevel)))
                oCurrent = oCurrentLevel;
            else
                oCurrent = oCurrentoAdvancedSearch;
            Load(oCurrent, true);
        }
    }

    /// <summary>
    /// Works only in a zone view: removes each selected room from the zone and drops from the list
    /// only those RemoveRoom reports as removed.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void RemoveRoomFromZone(params __Usual[] a)
    {
        __Array aRooms;
        Torvoza.Galtenix.Classes.Zone oZone;
        if (RT.IsInstanceOfUsual(ToUsual(oCurrentLevel), "ZONE"))
            oZone = (Torvoza.Galtenix.Classes.Zone)(object)oCurrentLevel;
        else
            return;
        aRooms = GetSelectedRooms();
        uint nCount = RT.ALen(aRooms);
        for (uint i = 1; i <= nCount; i++)
        {
            if (oZone.RemoveRoom((Torvoza.Galtenix.Classes.AbstractRoom)ElementAt(aRooms, i)))
                _UpdateItem((Torvoza.Galtenix.Classes.DBRecord)ElementAt(aRooms, i), new __Symbol("REMOVE"));
        }
    }

    /// <summary>
    /// Builds a quick search with one OR condition over names, numbers, descriptions and room
    /// description values, matched case-insensitively by ILIKE, and hands it to the parent view to
    /// load. "*" becomes the SQL wildcard "%" and the text is wrapped in "%", so "A*1" becomes
    /// "%A%1%". The seven-element array gives that pattern to each of the seven placeholders.
    /// </summary>
    public virtual void Search(string cSearch)
    {
        Torvoza.Galtenix.Classes.SearchViewWindowResult oSVWResult;
        string cSearchOrg = "";
        oSVWResult = new Torvoza.Galtenix.Classes.SearchViewWindowResult(0, oProject);
        cSearchOrg = cSearch;
        cSearch = RT.StrTran(cSearch, "*", "%");
        __Array aArray = RT.ArrayCreate(7u);
        RT.AFill((__Usual)aArray, "%" + cSearch + "%");
        // The unchanged text goes along as the condition's display value with the localized
        // labels.
        oSVWResult.AddWhereCondition("AND", "r.name ILIKE ? OR r.room_func_no ILIKE ? OR r.description ILIKE ? OR r.user_room_no  ILIKE ? OR r.arcitect_no ILIKE ? OR room_func_no ILIKE ? "
            + "OR EXISTS (SELECT rd.room FROM room_description rd WHERE r.id = rd.room and rd.value ILIKE ?) ", aArray, Languages.Language.GetLang("LANG_QUICK_SEARCH"), Languages.Language.GetLang("LANG_CONTAINS"), cSearchOrg);
        if (!RT.Empty(ToUsual(oRoomViewWindow)))
            oRoomViewWindow.LoadSearch(oSVWResult);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void SearchAdvanced(params __Usual[] a)
    {
        _SearchAdvanced((Torvoza.Galtenix.Classes.SearchViewWindowResult)null);
    }

    /// <summary>
    /// With no result given, opens the search dialog and takes its result only when the dialog ends
    /// with 1; a result is then loaded by the parent view.
    /// </summary>
    public virtual void _SearchAdvanced(Torvoza.Galtenix.Classes.SearchViewWindowResult oRes)
    {
        if (RT.Empty(ToUsual(oRes)))
        {
            RoomSearchViewWindow oRoomSearchViewWindow = new RoomSearchViewWindow(ToUsual(this), ToUsual(oProject));
            oRoomSearchViewWindow.Show(3);
            if (oRoomSearchViewWindow.Result == (__Usual)1)
                oRes = oRoomSearchViewWindow.SearchBuilderResult;
        }
        if (!RT.Empty(ToUsual(oRes)))
            oRoomViewWindow.LoadSearch(oRes);
    }

    /// <summary>
    /// Asks the link to select the selected room's ID in the running model; _DoBuildMenu offers
    /// this only for one selected room and a running instance.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ShowRoomInArchiCAD(params __Usual[] a)
    {
        oArchiCadLink.SelectRoomById(GetSelectedRoom().ID);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ShowInRevit(params __Usual[] a)
    {
        oRevitLink.SelectRoomById(GetSelectedRoom().ID);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ShowRFPLogWindow(params __Usual[] a)
    {
        oManager.ShowRFPLog(GetSelectedRoom());
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void ShowRoomLogWindow(params __Usual[] a)
    {
        oManager.ShowRoomLog(GetSelectedRoom());
    }

    /// <summary>
    /// Refreshes after every call, without checking the manager's result as MarkRoom does.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void UnmarkRoom(params __Usual[] a)
    {
        oManager.UnmarkRooms(GetSelectedRooms());
        CurrentRoomCoreChanged();
    }

    /// <summary>
    /// Refreshes the parent's status bar the same way ListViewSelectionChanged does, then runs the
    /// base update.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public override void UpdateSelectedItems(params __Usual[] a)
    {
        if (!RT.Empty(ToUsual(oRoomViewWindow)))
        {
            if (SelectedCount > 1)
                oRoomViewWindow.UpdateRoomStatusBarInfo(GetSelectedDBRecords(), true);
            else
                oRoomViewWindow.UpdateRoomStatusBarInfo(Items, false);
        }
        base.UpdateSelectedItems();
    }

    /// <summary>
    /// AScan block: true when the element's ID equals the query's current "id" field.
    /// </summary>
    private sealed class QueryIdMatchBlock : Vulcan.Codeblock
    {
        private readonly Vo.Library.SQLQuery oQuery;

        internal QueryIdMatchBlock(Vo.Library.SQLQuery query) : base(1)
        {
            oQuery = query;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Vulcan.Codeblock._BlockArg(a, 0);
            return (__Usual)(RT.IVarGet(__Usual.ToObject(x), "ID") == oQuery.FieldGetByName("id"));
        }
    }

    /// <summary>
    /// AEval block that appends each element's ID to the captured array, so _BuildQuery's
    /// aWhereParams receives the room IDs.
    /// </summary>
    private sealed class AddRoomIdBlock : Vulcan.Codeblock
    {
        private readonly __Array aWhereParams;

        internal AddRoomIdBlock(__Array whereParams) : base(1)
        {
            aWhereParams = whereParams;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual r = Vulcan.Codeblock._BlockArg(a, 0);
            return RT.AAdd(aWhereParams, RT.IVarGet(__Usual.ToObject(r), "ID"));
        }
    }

    /// <summary>
    /// AEvalA block mapping each record to its ID for the zone filter string.
    /// </summary>
    private sealed class RecordIdBlock : Vulcan.Codeblock
    {
        internal RecordIdBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Vulcan.Codeblock._BlockArg(a, 0);
            return RT.IVarGet(__Usual.ToObject(x), "ID");
        }
    }

    /// <summary>
    /// Like QueryIdMatchBlock but converts the "id" field with FromDBToInt before comparing with
    /// the element's ID.
    /// </summary>
    private sealed class ExistingRoomMatchBlock : Vulcan.Codeblock
    {
        private readonly Vo.Library.SQLQuery oQuery;

        internal ExistingRoomMatchBlock(Vo.Library.SQLQuery query) : base(1)
        {
            oQuery = query;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = Vulcan.Codeblock._BlockArg(a, 0);
            return (__Usual)(RT.IVarGet(__Usual.ToObject(x), "ID") == (__Usual)Library.Functions.FromDBToInt(oQuery.FieldGetByName("id")));
        }
    }
}
