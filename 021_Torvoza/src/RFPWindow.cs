/*
 * Shows and edits one room's RFP data on dynamic tabs, with a toolbar for navigation, saving,
 * copying, printing, view filters, logs, notes and equipment, plus a date picker that switches to
 * logged history. The constructor builds the menu, then the toolbar (DrawToolbar), then the tabs,
 * and adds the date picker last because it is placed on that toolbar. Load resolves the room,
 * picks a current or history field-data manager from dDate, sets read-only and menu state, and
 * limits the date picker to the logged range. DateTimeSelectionChanged sets dDate only around its
 * own Load call. Save asks before writing over another user's changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Domain;
using AbstractRoom = Torvoza.Galtenix.Classes.AbstractRoom;
using Domain.Services.DynGUI;
using Desktop.Common.OverwrittenData.Views;
using Desktop.Common.OverwrittenData.ViewModels;
using Frontend.WPF.Dialogs;
using static VulcanRTFuncs.Functions;

public class RFPWindow : RoomDynamicTabWindow
{
    /// <summary>
    /// Fixed menu item ids shared by the menu and toolbar; Load enables or disables MENU_SAVE and
    /// MENU_PRINT for each room, and MenuInit toggles the copy-from ids.
    /// </summary>
    private const int MENU_SAVE = 1053;
    private const int MENU_PRINT = 1090;
    private const int MENU_VIEW_LOG_BOOK = 1040;
    private const int MENU_GOTO_PREVIOUS_ROOM = 1092;
    private const int MENU_GOTO_NEXT_ROOM = 1091;
    private const int MENU_OPEN_YELLOW_NOTE = 1125;
    private const int MENU_COPY_PART_OF_RFP_FROM_SAME_OCCURRENCE_TYPE = 1131;
    private const int MENU_COPY_PART_OF_RFP_FROM = 1093;
    private const int MENU_VIEW_TEXT_BOOK = 1379;
    private const int ROOMITEM_IN_LISTTYPE_RFP_WINDOW = 1;
    private const int OT_ROOM = 4;
    private const int TOOLBAR_GRANT_RIGHTS_2 = 2;
    private const int CTRL_TOOLBAR_ID_DATETIMEPICKER = 4711;
    private const int EQUIPMENT_IN_ROOM_NO_EQUIPMENT = 0;
    private const int TYPE_TABLE = 2;
    private const int TYPE_GRID = 3;
    private const int MENU_TYPE_CONTEXT = 2;
    private const int MENU_TYPE_SUBMENU = 3;
    /// <summary>
    /// Style bits for the date picker control, combined as WS_CHILD | DTS_LONGDATEFORMAT =
    /// 0x40000004.
    /// </summary>
    private const int WS_CHILD = 0x40000000;
    private const int DTS_LONGDATEFORMAT = 0x0004;

    ///<summary>
    ///Datepicker
    ///</summary>
    protected Vulcan.VO.DateTimePicker oDateTimePicker;

    /// <summary>
    /// Non-empty only while DateTimeSelectionChanged runs its Load; it is reset to an empty date
    /// right after, so every other Load treats the data as current.
    /// </summary>
    protected __VODate dDate;
    /// <summary>
    /// Id returned when the "copy part of RFP from" item is registered; MenuInit needs it because
    /// this item has no fixed constant.
    /// </summary>
    private int nCopyPartOfRFPFromMenuId;
    /// <summary>
    /// Id of the equipment toolbar button. It stays 0 when the project has no equipment list types,
    /// and SetToolbarEquipmentRights enables or disables it by this id.
    /// </summary>
    private int nOpenEquipmentId;

    /// <summary>
    /// Created only when more than one equipment list type exists; SetToolbarEquipmentRights uses
    /// its emptiness to choose between per-type menu items and the single button.
    /// </summary>
    protected RoomEquipmentMenu oEqCM;

    public static RFPWindow CurrentWindow;

    /// <summary>
    /// Takes the event from the first argument if one is given; otherwise a default value is passed
    /// on to the base Close.
    /// </summary>
    public override __Usual Close(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        // Resets the static reference before the base close runs.
        CurrentWindow = null;
        return base.Close(oEvent);
    }

    /// <summary>
    /// Keeps only list item descriptions flagged for this window type.
    /// </summary>
    public override bool CheckListItemDesc(ListItemDesc oLID)
    {
        return oLID.IncludeItem(ROOMITEM_IN_LISTTYPE_RFP_WINDOW);
    }

    public virtual void CopyPartOfRFPFrom()
    {
        // The cast to the concrete Room throws if oRoom holds any other AbstractRoom subtype.
        oRoomManager.CopyPartOfRFPFrom((Torvoza.Galtenix.Classes.Room)oRoom);

        // refresh the current Window with new date
        // -> Otherwise we see the old data until we change the date manually in database
        Load(oRoom, false, true);
    }

    /// <summary>
    /// Copies this room's data to other rooms; unlike the copy-from methods, it does not reload
    /// this window afterwards.
    /// </summary>
    public virtual void CopyRFP(params __Usual[] args)
    {
        oRoomManager.CopyRFPTo((Torvoza.Galtenix.Classes.Room)oRoom);
    }

    /// <summary>
    /// Builds the concrete Room for an id within this window's project.
    /// </summary>
    public override DBItem CreateDbItemFromId(int nId)
    {
        return new Torvoza.Galtenix.Classes.Room(nId, oProject);
    }

    public virtual void CopyRFPFrom(params __Usual[] args)
    {
        oRoomManager.CopyRFPFromUnique(oRoom);

        // refresh the current Window with new date
        // -> Otherwise we see the old data until we change the date manually in database
        Load(oRoom, false, true);
    }

    public virtual void CopyPartOfRFPTo()
    {
        oRoomManager.CopyPartOfRFPTo((Torvoza.Galtenix.Classes.Room)oRoom);
    }

    /// <summary>
    /// Reads SelectedDate from the event and reloads with saving first. Example: picking a past day
    /// makes dDate differ from Today(), so Load uses the history manager and makes the window
    /// read-only. Picking today loads current data.
    /// </summary>
    public override __Usual DateTimeSelectionChanged(params __Usual[] args)
    {
        __Usual oDE = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oDE = args[0];
        }
        base.DateTimeSelectionChanged(oDE);
        dDate = (__VODate)IVarGet(__Usual.ToObject(oDE), "SelectedDate");
        Load(oRoom, true, true);
        // Resets dDate to the empty date, so the next Load from navigation or saving shows current
        // data again.
        dDate = new __VODate(0L);
        return __Usual._NIL;
    }

    /// <summary>
    /// Accepts an AbstractRoom, or a RoomArticleOccurrence whose Room is used; any other item
    /// throws. Returns false if the base load or the log query fails.
    /// </summary>
    public override bool Load(DBItem oItem, bool lSavingFirst, bool lForceReload)
    {
        bool lIsOld;
        Torvoza.Galtenix.Classes.Room oRoom;

        Vo.Library.SQLQuery oQuery;
        bool lOK;

        if (IsInstanceOf(oItem, "ABSTRACTROOM"))
        {
            this.oRoom = (AbstractRoom)oItem;
        }
        else if (IsInstanceOf(oItem, "ROOMARTICLEOCCURRENCE"))
        {
            RoomArticleOccurrence oRAO;
            oRAO = (RoomArticleOccurrence)oItem;

            this.oRoom = oRAO.Room;
        }
        else
        {
            throw new ApplicationException("ERROR: Wrong class: " + AsString(__Usual.op_Implicit(oItem)));
        }

        // This local shadows the field, so the calls below work on the concrete Room type.
        oRoom = (Torvoza.Galtenix.Classes.Room)this.oRoom;
        lIsOld = false;
        // History mode needs a non-empty date that is not today; the empty date set outside
        // DateTimeSelectionChanged never qualifies.
        if (dDate != Today() && !Empty((__Usual)dDate))
        {
            lIsOld = true;
        }

        if (lIsOld)
        {
            // History data comes from a separate manager, so the same tabs can show values as they
            // were on the chosen date.
            oFieldDataManager = new RFPFieldHistoryDataManager(oProject);
        }
        else
        {
            oFieldDataManager = new RFPFieldDataManager(oProject);
        }

        // Elements are marked for history views and when RFPType is 3.
        if (lIsOld || Room.RFPType == 3)
        {
            oTabDialog.MarkElements = true;
        }
        else
        {
            oTabDialog.MarkElements = false;
        }

        if (!base.Load(oRoom, lSavingFirst, lForceReload))
        {
            lOK = false;
        }
        else
        {
            // Example: function number 1.01, architect number A-7, name Office gives "<LANG_RFP>:
            // 1.01 (A-7) - Office (<type text>)". The parenthesised architect number is left out
            // when it is empty.
            Caption = (__Usual)(Languages.Language.GetLang("LANG_RFP") + ": " + oRoom.RoomFunctionNumber + (!Empty((__Usual)oRoom.ArcitectNumber) ? " (" + oRoom.ArcitectNumber + ")" : "") + " - " + oRoom.FullName + " (" + oRoom.RFPTypeText + ")");
            UpdateInfo(oRoom);

            // The note window still holds the note loaded before, so it is saved before Load
            // replaces it. The room-changed message is published only when that save succeeds.
            if ((bool)oNoteWindow.Save()) // the current room is saved
            {
                Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish<CurrentRoomCoreChanged>(new CurrentRoomCoreChanged(oRoom));
            }

            oNoteWindow.Load(oRoom, false);
            // The window is read-only when RFPType is 2, when the user's room rights are above
            // Limited, when the room is marked, or when viewing history. In every other case it is
            // editable and the save button and menu item are restored.
            if (Room.RFPType == 2 || Project.User.RoomRights > Domain.PermissionLevel.Limited || oRoom.IsMarked || lIsOld)
            {
                oTabDialog.HideSaveButton();
                SetReadOnly(true);
                ((Vulcan.VO.Menu)__Usual.ToObject(Menu)).DisableItem((__Usual)MENU_SAVE);
            }
            else
            {
                SetReadOnly(false);
                oTabDialog.ShowSaveButton();
                ((Vulcan.VO.Menu)__Usual.ToObject(Menu)).EnableItem((__Usual)MENU_SAVE);
            }

            // Printing is disabled for history. For current data the picker is set back to today,
            // so it matches what is shown.
            if (lIsOld)
            {
                ((Vulcan.VO.Menu)__Usual.ToObject(Menu)).DisableItem((__Usual)MENU_PRINT);
            }
            else
            {
                ((Vulcan.VO.Menu)__Usual.ToObject(Menu)).EnableItem((__Usual)MENU_PRINT);

                oDateTimePicker.SelectedDate = (__Usual)Today();
            }

            // Finds the earliest logged change for this room as a YYYYMMDD string. The aggregate
            // always returns one row, and it is NIL when the log has no rows for the room.
            oQuery = new Vo.Library.SQLQuery(oProject.Connection, "SELECT min(to_char(time, 'YYYYMMDD')) FROM log_rfp_data_room WHERE room=?", new __Array(new __Usual[] { (__Usual)oRoom.ID }), (__Usual)false);
            if (!oQuery.Success)
            {
                oQuery.Close();
                lOK = false;
            }
            else
            {
                // With no logged change there is no history to browse, so the picker is disabled.
                if (__Usual.__InexactNotEquals(oQuery.FieldGet(1), __Usual._NIL))
                {
                    // commit date found
                    oDateTimePicker.Enable();
                    // If the earliest logged day is D, the selectable range runs from D minus one
                    // day to today.
                    oDateTimePicker.DateRange = new Vulcan.VO.DateRange((__Usual)(SToD((string)oQuery.FieldGet(1)) - 1), (__Usual)Today()); // Error if this is DateTime class
                }
                else
                {
                    oDateTimePicker.Disable();
                }

                oQuery.Close();

                // OpenYellowNote is called only when the note window's visibility does not match
                // whether the room has a note; when they agree, nothing is done.
                if (!Empty((__Usual)oRoom.Note) && !(bool)oNoteWindow.IsVisible())
                {
                    this.OpenYellowNote();
                }
                else if (Empty((__Usual)oRoom.Note) && (bool)oNoteWindow.IsVisible())
                {
                    this.OpenYellowNote();
                }

                // Clears the edited flag so freshly loaded values do not count as unsaved changes,
                // then applies equipment rights for this room.
                lEdited = false;
                SetToolbarEquipmentRights();

                lOK = true;
            }
        }

        return lOK;
    }

    public virtual void CreateRFPSameAsRoom()
    {
        // Reloads only when the manager reports that the RFP was changed.
        if (oRoomManager.CreateRFPSameAsRoom(new __Array(new __Usual[] { __Usual.op_Implicit(oRoom) }), this))
        {
            Load(oRoom, false, true);
        }
    }

    /// <summary>
    /// The equipment tab is added only when EquipmentRights compares below None and the
    /// "show-equipment-in-rfp" preference is on. The relation requirements tab is always added, and
    /// both are appended before the base tabs are drawn.
    /// </summary>
    public override void DrawDynamicTabDialog(params __Usual[] args)
    {
        if (oProject.User.EquipmentRights < Domain.PermissionLevel.None && oProject.AppData.GetPreferenceValueAsLogic("show-equipment-in-rfp"))
        {
            oTabDialog.AppendTab(new RoomEquipmentInRFPListWindow(oTabDialog, __Usual.op_Implicit(oProject), (__Usual)false), Languages.Language.GetLang("LANG_EQUIPMENT"));
        }
        oTabDialog.AppendTab(new RelationRequirementsInRFPListWindow(oTabDialog, __Usual.op_Implicit(oProject)), Languages.Language.GetLang("LANG_RELATION_REQUIREMENTS"));

        base.DrawDynamicTabDialog();

        // The note strip sits 5 px from the left and 70 px above the canvas bottom, and is canvas
        // width minus 10 wide and 60 high. Example: an 800x600 canvas gives point (5,530) and size
        // 790x60.
        oNoteWindow = new RoomYellowNoteWindow(oTabDialog, new Vulcan.VO.Point((__Usual)5, IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Height") - (__Usual)70), new Vulcan.VO.Dimension(IVarGet(__Usual.ToObject(oTabDialog.CanvasArea), "Width") - (__Usual)10, (__Usual)60));
        oNoteWindow.OwnerAlignment = (__Usual)1152u;
        // Starts hidden; Load shows it when the room has a note.
        oNoteWindow.Hide();
        // Clears the edited flag after building the tabs.
        lEdited = false;
    }

    /// <summary>
    /// Order matters: DrawToolbar stores the toolbar in Menu and reads ToolBar back from it, and
    /// the date picker below needs ToolBar as its owner.
    /// </summary>
    public RFPWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, __Usual.op_Implicit(oProject), true, true)
    {
        Menu = new _Menu(__Usual.op_Implicit(oProject), (__Usual)TYPE_TABLE);
        DrawToolbar(oProject, (_Menu)__Usual.ToObject(Menu));

        DrawDynamicTabDialog();

        // The picker is created 30x30 and then added as a toolbar band 90 wide and 25 high.
        oDateTimePicker = new Vulcan.VO.DateTimePicker(ToolBar, (__Usual)CTRL_TOOLBAR_ID_DATETIMEPICKER, new Vulcan.VO.Point((__Usual)0, (__Usual)0), new Vulcan.VO.Dimension((__Usual)30, (__Usual)30), (__Usual)(WS_CHILD | DTS_LONGDATEFORMAT));
        oDateTimePicker.Format = (__Usual)Library.Functions.DateTimePickerPattern();
        ((Vulcan.VO.ToolBar)__Usual.ToObject(ToolBar)).AddBand((__Usual)new __Symbol("FFIND"), oDateTimePicker, (__Usual)(-1), (__Usual)90, (__Usual)25, (__Usual)"");
    }

    private void DrawToolbar(Torvoza.Galtenix.Classes.Project oProject, _Menu oMenu)
    {
        _ToolbarWithIcons oTB;
        oTB = new _ToolbarWithIcons(__Usual.op_Implicit(oProject), (__Usual)TYPE_TABLE);
        // The toolbar is attached to the menu and read back into ToolBar, so both refer to the
        // same object.
        IVarPut(__Usual.ToObject(Menu), "Toolbar", oTB);
        ToolBar = (Vulcan.VO.ToolBar)IVarGet(__Usual.ToObject(Menu), "Toolbar");

        oTB.AppendItemAID(MENU_GOTO_PREVIOUS_ROOM, "", new Resource_IDT_NAV_LEFT_GREEN(), oMenu);
        oTB.AppendItemAID(MENU_GOTO_NEXT_ROOM, "", new Resource_IDT_NAV_RIGHT_GREEN(), oMenu);
        oTB.AppendSeperator();
        oTB.AppendItemAID(MENU_SAVE, new Resource_IDT_DISC_BLUE(), oMenu);
        // The returned button id is used below to attach the copy drop-down menu.
        int nCopyButtonId = oTB.AppendItemParams(new __Symbol("NA"), Languages.Language.GetLang("LANG_COPY") + "...", "", new Resource_IDT_COPY(), TYPE_TABLE, MENU_TYPE_CONTEXT, 0, oMenu);
        oTB.AppendSeperator();

        oTB.AppendItemAID(MENU_PRINT, new Resource_IDT_PRINTER(), null);

        int nViewOptionsButtonId = oTB.AppendItemParams(new __Symbol("NA"), Languages.Language.GetLang("LANG_VIEW_OPTIONS"), "", new Resource_IDT_ROW(), TYPE_GRID, MENU_TYPE_CONTEXT, 0, oMenu);
        oTB.AppendItemAID(MENU_VIEW_LOG_BOOK, new Resource_IDT_LOG(), oMenu);

        oTB.AppendItemAID(MENU_OPEN_YELLOW_NOTE, new Resource_IDT_DOCUMENT_NOTE_16(), oMenu);

        // Copy button
        Vo.ProjectLibrary.ContextMenu oCopyMenu = new Vo.ProjectLibrary.ContextMenu((__Usual)new __Array(new __Usual[0]), __Usual.op_Implicit(oProject), (__Usual)TYPE_TABLE, (__Usual)MENU_TYPE_CONTEXT);
        oCopyMenu.AddAIDAndRegister(MENU_COPY_PART_OF_RFP_FROM_SAME_OCCURRENCE_TYPE, oMenu);
        // Keeps the returned id so MenuInit can disable this entry for RFPType 2.
        nCopyPartOfRFPFromMenuId = oCopyMenu.AddItemAndRegister(Languages.Language.GetLang("LANG_COPY_PART_OF_RFP_FROM"), new __Symbol("COPYPARTOFRFPFROM"), TYPE_TABLE, true, oMenu);
        oCopyMenu.AddAIDAndRegister(MENU_COPY_PART_OF_RFP_FROM, oMenu);

        oCopyMenu.AddItemAndRegister(Languages.Language.GetLang("LANG_COPY_PART_OF_RFP_TO"), new __Symbol("COPYPARTOFRFPTO"), TYPE_TABLE, true, oMenu);

        oCopyMenu.AddSeperator();
        oCopyMenu.AddItemAndRegister(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM"), new __Symbol("CREATERFPSAMEASROOM"), TYPE_TABLE, true, oMenu);
        oTB.EnableButtonDropDown(nCopyButtonId, oCopyMenu, true);

        // Print button
        List<JrxmlReportInfo> aReportTemplates;
        // Three fixed report templates, each with its own parameter string, plus a "more options"
        // entry that opens an options dialog; custom RDS reports are appended when the print
        // drop-down is built.
        aReportTemplates = new List<JrxmlReportInfo>();
        string csItemName = "";
        csItemName = Languages.Language.GetLang("LANG_RFP_REPORT0");
        aReportTemplates.Add(new JrxmlReportInfo(OT_ROOM, csItemName, "&pictures=TRUE"));

        csItemName = Languages.Language.GetLang("LANG_RFP_REPORT1");
        aReportTemplates.Add(new JrxmlReportInfo(OT_ROOM, csItemName, "&rds-not-all-data=TRUE&occurrences=TRUE&subarticle=true&note=TRUE"));

        csItemName = Languages.Language.GetLang("LANG_RFP_REPORT2");
        aReportTemplates.Add(new JrxmlReportInfo(OT_ROOM, csItemName, "&rds-not-all-data=TRUE&pictures=TRUE&subarticle=true&xsl=item-picture"));

        csItemName = Languages.Language.GetLang("LANG_MORE_OPTIONS");
        JrxmlReportInfo moreOptionsReport = new JrxmlReportInfo(OT_ROOM, csItemName);
        moreOptionsReport.ShowOptionsDialog = true;
        aReportTemplates.Add(moreOptionsReport);

        // prepare context menu for custom RDS reports
        oTB.EnablePrintDropDown(MENU_PRINT, oMenu, aReportTemplates, JrxmlReportInfo.GetCustomRDSReports(this.oProject), true);

        // Filter button
        oTB.EnableButtonDropDown(nViewOptionsButtonId, new Vo.ProjectLibrary.ContextMenu(new RfpViewFilterMenu(oProject, (__Usual)TYPE_TABLE), __Usual.op_Implicit(oProject), (__Usual)TYPE_TABLE, (__Usual)MENU_TYPE_SUBMENU), true);

        // More than one list type gives a drop-down with one entry per type, and exactly one gives
        // a plain button that MenuCommand maps to that type. With none, no button is added.
        if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
        {
            if (this.oProject.RoomPreferencesManager.EquipmentListTypes.Count > 1)
            {
                nOpenEquipmentId = oTB.AppendItemParams(new __Symbol("EQUIPMENTINROOMBUTTON"), Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), TYPE_TABLE, MENU_TYPE_CONTEXT, 0, oMenu);
                this.oEqCM = new RoomEquipmentMenu(oProject, (__Usual)TYPE_TABLE);
                oEqCM.Rebuild(this, oMenu);
                oTB.EnableButtonDropDown(nOpenEquipmentId, new Vo.ProjectLibrary.ContextMenu(this.oEqCM, __Usual.op_Implicit(oProject), (__Usual)TYPE_TABLE, (__Usual)MENU_TYPE_SUBMENU), true);
            }
            else
            {
                nOpenEquipmentId = oTB.AppendItemParams(new __Symbol("EQUIPMENTINROOMBUTTON"), Languages.Language.GetLang("LANG_EQUIPMENT_IN_ROOM"), "", new Resource_IDT_CUBES_YELLOW(), TYPE_TABLE, MENU_TYPE_CONTEXT, 0, oMenu);
            }
        }

        oTB.AppendItemAID(MENU_VIEW_TEXT_BOOK, new Resource_IDT_TEXT_RICH_MARKED(), oMenu);

        this._DrawNextPrevMenus(TOOLBAR_GRANT_RIGHTS_2);
    }

    public override void EnableAccelerators(params __Usual[] args)
    {
        Accelerator = new _Accelerator((__Usual)4);
    }

    /// <summary>
    /// Pending edits must be saved first; if _QuerySave fails, nothing happens. The reload makes
    /// the derived values reflect what was just saved.
    /// </summary>
    public virtual void EditDerivedData()
    {
        // first save old values
        if (!_QuerySave())
        {
            return;
        }
        Load(oRoom, true, true);

        // then let the user look at the derived values
        __Array aDerivedData = oFieldDataManager.GetAllDerivedDataImpl();
        if (ALen(aDerivedData) == 0)
        {
            System.Windows.MessageBox.Show(Languages.Language.GetLang("LANG_NO_DERIVED_VALUES"));
        }
        else
        {
            OverwrittenDataView oOD = new OverwrittenDataView();
            oOD.Title = Languages.Language.GetLang("LANG_DERIVED_VALUES");
            // The last argument is true only when the user's room rights are at most Limited.
            OverwrittenDataViewModel oODvModel = new OverwrittenDataViewModel(Infrastructure.Utils.ObjectArrayToList<IDerivedFieldData>((object[])Library.Functions.ToDotNetArray(aDerivedData)), oProject.RFPWindowCache, false, oProject.User.RoomRights <= Domain.PermissionLevel.Limited);

            DialogHelper.StaticShowModalDialog(oOD, oODvModel);

            // then refresh marked changes which we may have removed
            oRoom.GetLastChangedRFP();
            Load(oRoom, true, true);
        }
    }

    public virtual __Usual EnableEquipmentForListType(AbstractRoom oAbstractRoom, EquipmentListType oListType)
    {
        // True when the room has no equipment for this list type, or when the user has Edit
        // permission on every responsibility of the type. A type with no responsibilities is
        // therefore always enabled.
        return (__Usual)((oAbstractRoom.EquipmentTypeFor(oListType) == EQUIPMENT_IN_ROOM_NO_EQUIPMENT) || oListType.Responsibilities.All(r => oProject.User.HasResponsibilityPermission(r, Domain.PermissionLevel.Edit)));
    }

    public virtual void SetToolbarEquipmentRights(params __Usual[] args)
    {
        // With a dropdown menu (more than one list type) each type is switched separately; with a
        // single list type the plain toolbar button is enabled or disabled the same way.
        if (!Empty(oEqCM))
        {
            // Each list type is switched on or off separately in the drop-down menu.
            foreach (EquipmentListType oListType in oProject.RoomPreferencesManager.EquipmentListTypes)
            {
                if ((bool)EnableEquipmentForListType(this.Room, oListType))
                {
                    oEqCM.EnableEquipmentType(oListType);
                }
                else
                {
                    oEqCM.DisableEquipmentType(oListType);
                }
            }
        }
        else if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
        {
            EquipmentListType oListType;
            // Only the first list type counts here, because it is the only one when no drop-down
            // exists.
            oListType = oProject.RoomPreferencesManager.EquipmentListTypes[0];
            _ToolbarWithIcons oTB = (_ToolbarWithIcons)__Usual.ToObject(ToolBar);
            if (!(bool)EnableEquipmentForListType(this.Room, oListType))
            {
                oTB.DisableItem((__Usual)nOpenEquipmentId);
            }
            else
            {
                oTB.EnableItem((__Usual)nOpenEquipmentId);
            }
        }
    }

    public override __Usual MenuCommand(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        if (!Empty(oEvent))
        {
            // Only item ids above 2048 are checked here; the event is always passed to the base
            // handler afterwards.
            if (IVarGet(__Usual.ToObject(oEvent), "ItemId") > (__Usual)2048)
            {
                // Clicked on dynamic menu?
                if (IsInstanceOfUsual(IVarGet(__Usual.ToObject(oEvent), "HyperLabel"), "HYPERLABELWITHCARGO"))
                {
                    HyperLabelWithCargo oHL;
                    oHL = (HyperLabelWithCargo)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "HyperLabel"));
                    // Dynamic drop-down items carry their EquipmentListType as cargo and open that
                    // list.
                    if (IsInstanceOfUsual(oHL.Cargo, "EQUIPMENTLISTTYPE"))
                    {
                        EquipmentListType oListType;
                        oListType = (EquipmentListType)__Usual.ToObject(oHL.Cargo);
                        this.OpenRoomArticleQuantityWindow(oListType);
                    }
                }
                else
                {
                    if (IVarGet(__Usual.ToObject(oEvent), "NameSym") == (__Usual)new __Symbol("EQUIPMENTINROOMBUTTON"))
                    {
                        // The single equipment button always opens the first list type.
                        this.OpenRoomArticleQuantityWindow(oProject.RoomPreferencesManager.EquipmentListTypes[0]);
                    }
                }
            }
        }
        return base.MenuCommand(oEvent);
    }

    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oEvent = default(__Usual);
        if (args != null && args.Length > 0)
        {
            oEvent = args[0];
        }
        base.MenuInit(oEvent);

        // Does nothing more unless the event carries a _Menu.
        if (Empty(oEvent) || !IsInstanceOfUsual(IVarGet(__Usual.ToObject(oEvent), "Menu"), "_MENU"))
        {
            return __Usual._NIL;
        }

        _Menu oMenu = (_Menu)__Usual.ToObject(IVarGet(__Usual.ToObject(oEvent), "Menu"));
        // Copy-from entries are disabled for RFPType 2, the same type Load makes read-only.
        if (Room.RFPType == 2)
        {
            oMenu.DisableItem((__Usual)MENU_COPY_PART_OF_RFP_FROM_SAME_OCCURRENCE_TYPE);
            oMenu.DisableItem((__Usual)nCopyPartOfRFPFromMenuId);
        }
        else
        {
            oMenu.EnableItem((__Usual)MENU_COPY_PART_OF_RFP_FROM_SAME_OCCURRENCE_TYPE);
            oMenu.EnableItem((__Usual)nCopyPartOfRFPFromMenuId);
        }
        return __Usual._NIL;
    }

    public virtual void MarkRoom(params __Usual[] args)
    {
        // Marks the room and then closes the window.
        oRoomManager.MarkRooms(new __Array(new __Usual[] { __Usual.op_Implicit(oRoom) }));
        this.EndWindow();
    }

    public virtual void OpenRoomArticleQuantityWindow(EquipmentListType oListType)
    {
        oRoomManager.OpenRoomArticleQuantityWindow(oRoom, this.ListWindow, oListType, false);
    }

    public override AbstractRoom Room
    {
        get
        {
            return oRoom;
        }
    }

    public override bool Save(params __Usual[] args)
    {
        // Read-only windows report failure without saving.
        if (lIsReadOnly)
        {
            return false;
        }

        string cOtherUserWithSameWindowOpen = "";
        bool lChoice = true;
        bool lNeedToReload = false;
        // A non-empty result holds the other user's name and triggers a Yes/No prompt.
        cOtherUserWithSameWindowOpen = oRoom.TabWindowUpdatedByOtherUser();
        if (!Empty((__Usual)cOtherUserWithSameWindowOpen))
        {
            lChoice = Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_1") + " " + cOtherUserWithSameWindowOpen + " " + Languages.Language.GetLang("LANG_DATA_CHANGED_OTHER_USER_DESC_2"), this);
            lNeedToReload = true;
        }

        if (lNeedToReload)
        {
            // Yes saves and then reloads; No reloads without saving, so the edits in the window
            // are replaced by the stored data. Both paths return true.
            if (lChoice)
            {
                base.Save();
            }
            Load(oRoom, false, true);
        }
        else
        {
            base.Save();
        }

        // Refreshes the last-change data so the info panel shows the new change time and user.
        this.Room.GetLastChangedRFP();
        UpdateInfo((Torvoza.Galtenix.Classes.Room)this.Room);
        return true;
    }

    public virtual void ShowRFPLogWindow(params __Usual[] args)
    {
        oRoomManager.ShowRFPLog(oRoom);
    }

    public override void ShowRoomLogWindow(params __Usual[] args)
    {
        oRoomManager.ShowRoomLog(oRoom);
    }

    public virtual void UpdateInfo(Torvoza.Galtenix.Classes.Room oRoom)
    {
        // The check uses the field this.oRoom, but the values shown come from the parameter oRoom.
        if (Empty(oInfoWindow) || Empty(__Usual.op_Implicit(this.oRoom)))
        {
            // silent fail
            return;
        }

        oInfoWindow.CreatedBy = oRoom.RFPCreatedBy;
        oInfoWindow.Created = oRoom.RFPCreated;
        oInfoWindow.ChangedBy = oRoom.RFPChangedBy;
        oInfoWindow.Changed = oRoom.RFPChanged;
        oInfoWindow.Description = oRoom.RoomFunctionNumber + " - " + oRoom.FullName + " : " + oRoom.RFPTypeText;
    }
}
