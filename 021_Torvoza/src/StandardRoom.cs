/*
 * Provides a standard-room list window, a tabbed window for editing one standard room, and a
 * toolbar that builds equipment-list buttons. The selector window handles several jobs: it copies
 * templates through the SQL function copy_standard_room, enables menu items by selection,
 * reselects the room after a refresh, and sends equipment, edit and removal requests to its owner
 * through late-bound Send calls. Each equipment list type is reached in three ways in the same
 * order: a drop-down entry labelled "CTRL + n", the Ctrl+digit keys, and menu commands whose
 * HyperLabel cargo holds the type. The tab window passes the current room to whichever page is
 * showing, and passes change tracking, closing, reload and save to its core page.
 */
using System;
using Vulcan.VO;
using Vulcan;

using Vo.Library;
using Language = Languages.Language;
using System.Windows;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;

using Vo.ProjectLibrary;


/// <summary>
/// List window of standard rooms; the room currently chosen is held in oSelectedStandardRoom, which
/// copying and reselection both depend on.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,
    CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomSelectorWindow : AbstractStandardRoomSelectorWindow
{
    public StandardRoomSelectorWindow() { }
    public StandardRoomSelectorWindow(Vulcan.__Usual oOwner, Project oProject, Vulcan.__Usual uArg) : base(oOwner, oProject, uArg) { }

    /// <summary>
    /// Copies the selected room template a user-chosen number of times; it needs a selection and
    /// Write room rights, and it refreshes the list after a confirmed dialog even when a copy
    /// fails.
    /// </summary>
    public virtual bool CopyRoomTemplate()
    {
        var lSuccess = false;

        // An empty selection or rights other than Write skip everything, including the refresh.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSelectedStandardRoom)) && oProject.User.RoomRights == Domain.PermissionLevel.Write)
        {
            // Equipment rights above Read make the copy refuse with an error naming the room,
            // before any dialog opens.
            if (oProject.User.EquipmentRights > Domain.PermissionLevel.Read)
            {
                MessageBox.Show(
                    String.Format(Language.GetLang("LANG_UNABLE_TO_COPY_ROOM_TEMPLATE_EQUIPMENT_LIST"), ((DBRecord)oSelectedStandardRoom).Name),
                        Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }
            // One-field prompt: the label is the localized count, the field type is "I" and the
            // default is "1".
            var oDlg = new Vo.ProjectLibrary.DynamicGUIDialog(
                this,
                1,
                Language.GetLang("LANG_COPY_ROOM_TEMPLATE"),
                new Vulcan.__Array(new Vulcan.__Usual[] { Language.GetLang("LANG_COUNT") }),
                new Vulcan.__Array(new Vulcan.__Usual[] { "I" }),
                new Vulcan.__Array(new Vulcan.__Usual[] { "1" }));

            oDlg.Show(3);

            // A Result of 1 is taken as confirmation; any other result leaves the list untouched.
            if (oDlg.Result == 1)
            {
                // A count of zero or less makes the loop below run no times, so nothing is copied.
                var nCountToCopy = (int)oDlg.Values.__GetElement(0);

                for (var i = 1; i <= nCountToCopy; i++)
                {
                    // Each pass makes one database copy; the first failure reports and stops, so
                    // later copies are never tried.
                    if (!CopyRoomTemplate(((DBRecord)oSelectedStandardRoom).ID))
                    {
                        // The multi-copy message gets i - 1 as the number already copied, e.g.
                        // asking for 5 and failing on the third reports 2 of 5.
                        if (nCountToCopy == 1)
                            MessageBox.Show(
                                    String.Format(Language.GetLang("LANG_COPY_ROOM_TEMPLATE_FAILED"), ((DBRecord)oSelectedStandardRoom).Name),
                                    Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), MessageBoxButton.OK, MessageBoxImage.Error);
                        else
                            MessageBox.Show(
                                    String.Format(Language.GetLang("LANG_COPY_MULTIPLE_ROOM_TEMPLATE_FAILED"), ((DBRecord)oSelectedStandardRoom).Name, i - 1, nCountToCopy), Language.GetLang("LANG_COPY_ROOM_TEMPLATE"), MessageBoxButton.OK, MessageBoxImage.Error);

                        lSuccess = false;
                        break;
                    }
                }

                // Runs after the loop whatever the outcome, so copies made before a failure still
                // appear.
                RefreshListView();
            }
        }
        return lSuccess;
    }

    /// <summary>
    /// Runs the copy_standard_room SQL function once and reports success from the query's Success
    /// flag.
    /// </summary>
    private bool CopyRoomTemplate(int nFromRoomID)
    {
        // An empty ID returns false without touching the database.
        if (VulcanRTFuncs.Functions.Empty(nFromRoomID))
            return false;

        // The bound parameter is the ID of the currently selected room.
        var oSQL = new Vo.Library.SQLQuery(
            oProject.Connection,
            "SELECT copy_standard_room(?)",
            new Vulcan.__Array(new Vulcan.__Usual[] { ((DBRecord)oSelectedStandardRoom).ID }),
            false
            );
  
        var lSuccess = true;

        if (!oSQL.Success)
        {
            lSuccess = false;
        }

        // The query is closed on both the success and failure paths before the result is returned.
        oSQL.Close();
        return lSuccess;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
    public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oEvent = default;
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        //Detect equipment list type command
        if ((int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") > 2048 && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")))
        {
            // Command IDs above 2048 with a HyperLabel are treated as equipment-list entries: the
            // HyperLabel's Cargo is cast to EquipmentListType and passed to the parent's
            // OpenRoomArticleQuantityWindow.
            VulcanRTFuncs.Functions.Send(oParent, "OpenRoomArticleQuantityWindow", Vulcan.__Usual.op_Implicit((Domain.EquipmentListType)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "Cargo"))));
        }

        // The base handler still receives every command, equipment-list ones included.
        var l = base.MenuCommand(oEvent);
        return l;

    }

    /// <summary>
    /// Always an empty string for this window.
    /// </summary>
    public override string TemplateType
    {
        get
        {
            var l = "";
            return l;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oEvent = default;
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        // The event's Menu is cast to the project menu type before the class check.
        var oM = (Vo.ProjectLibrary._Menu)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "Menu"));

        // Only the standard-room submenu is adjusted; other menus pass through unchanged and the
        // method returns NIL.
        if (VulcanRTFuncs.Functions.IsInstanceOf(oM, "STANDARDROOMSUBMENU"))
        {
            var oSubMenu = (Vo.ProjectLibrary.StandardRoomSubMenu)oM;
            // Items that act on a record are enabled only while a record is selected.
            if (!VulcanRTFuncs.Functions.Empty(GetSelectedDBRecord()))
            {
                oM.EnableItem(1027);
                oM.EnableItem(1095);
                oM.EnableItem(1166);
                oM.EnableItem(1043);
                oM.EnableItem(1377);
                oM.EnableItem(1055);
                oSubMenu.EnableListTypeItems();
                oM.EnableItem(1386);
            }
            else
            {
                oM.DisableItem(1027);
                oM.DisableItem(1095);
                oM.DisableItem(1166);
                oM.DisableItem(1043);
                oM.DisableItem(1377);
                oM.DisableItem(1055);
                // 1055 is disabled and then re-enabled, so it stays enabled whether or not a
                // record is selected.
                oM.EnableItem(1055);
                oM.DisableItem(1386);
                oSubMenu.DisableListTypeItems();
            }
            // 1065 and 1090 are enabled in both cases.
            oM.EnableItem(1065);
            oM.EnableItem(1090);
        }
        return Vulcan.__Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void RefreshListView(params Vulcan.__Usual[] a)
    {
        // The base refresh runs first, so the loop below searches the reloaded aItems.
        base.RefreshListView();

        // Without a prior selection there is nothing to restore.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSelectedStandardRoom)))
            return;

        // The loop is 1-based while __GetElement is 0-based, hence ix - 1; rooms are matched by ID
        // because the reload gives new record objects.
        for (var ix = 1; ix <= aItems.Count; ix++)
        {
            var oRecord = (StandardRoom)Vulcan.__Usual.ToObject(aItems.__GetElement(ix - 1));
            if (oRecord.ID == oSelectedStandardRoom.ID)
            {
                // Stops at the first match; if the room is no longer listed, nothing is
                // reselected.
                SelectDbRecord(oRecord);
                break;
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void Delete(params Vulcan.__Usual[] a)
    {
        // Without Write room rights the call does nothing.
        if (oProject.User.RoomRights == Domain.PermissionLevel.Write)
        {
            // An owner that can remove a standard room from a group gets the selected room for
            // that removal instead of a record delete.
            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "REMOVESTANDARDROOMFROMGROUP"))
            {
                VulcanRTFuncs.Functions.Send(Owner, "RemoveStandardRoomFromGroup", __Usual.op_Implicit((StandardRoom)GetSelectedDBRecord()));
            }
            else
            {
                base.Delete();
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oListViewMouseEvent" })]
    public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
    {
        if (a != null && a.Length > 0)
        {
            var oListViewMouseEvent = a[0];
        }

        // Double-click edits only when a record is selected and the owner exposes EditRFP;
        // otherwise it is ignored.
        if (!VulcanRTFuncs.Functions.Empty(GetSelectedDBRecord()) && VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "EDITRFP"))
        {
            VulcanRTFuncs.Functions.Send(Owner, "EditRFP");
        }

        return Vulcan.__Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oListView" })]
    public override Vulcan.__Usual OnReturnKeyDown(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oListView = default;
        if (a != null && a.Length > 0)
        {
            oListView = a[0];
        }

        // Win32 virtual keys 16 (Shift) and 17 (Control); a negative GetKeyState means the key is
        // held down.
        var lShift = VulcanVOWin32APILibrary.Functions.GetKeyState(16) < 0;
        var lControl = VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0;

        // Ctrl+Shift+Enter sends a surface-treatment edit, Ctrl+Enter opens the first equipment
        // list, and Enter alone or with only Shift goes to the base handler.
        if (lControl && lShift)
        {
            // Send message to handle this
            VulcanRTFuncs.Functions.Send(Owner, "EditRoomSurfaceTreatment");
        }
        else if (lControl)
        {
            // With no equipment list types configured, Ctrl+Enter does nothing.
            if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
                VulcanRTFuncs.Functions.Send(Owner, "OpenRoomArticleQuantityWindow", __Usual.op_Implicit((Domain.EquipmentListType)oProject.RoomPreferencesManager.EquipmentListTypes[0]));
        }
        else
            base.OnReturnKeyDown(oListView);

        return Vulcan.__Usual._NIL;
    }

    public override int GetImageIndex(DBRecord oItem)
    {
        // Returns 0 for non-standard-room items, 2 for rooms with a non-empty Note and 1 for other
        // rooms.
        if (!VulcanRTFuncs.Functions.IsInstanceOf(oItem, "STANDARDROOM"))
            return 0;

        var oRoom = (StandardRoom)oItem;

        if (!VulcanRTFuncs.Functions.Empty(oRoom.Note ))
            return 2;
        
        return
            1;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oCon", "wKeyCode" })]
    public override void OnKeyDown(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oCon = default;
        Vulcan.__Usual keyCodeCharAsInt = default;
        if (a != null && a.Length > 0)
        {
            oCon = a[0];
            if (a.Length > 1)
            {
                keyCodeCharAsInt = a[1];
            }
        }

        // With Ctrl held, key codes 49 ('1') to 58 map to list numbers 1 to 10.
        if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0 && keyCodeCharAsInt >= 49 /*'1'*/ && keyCodeCharAsInt <= 58)
        {
            // Example: Ctrl+3 gives 51 - 48 = 3, which selects EquipmentListTypes[2].
            var eq = (int)(keyCodeCharAsInt - 48); // 48 = '0'
            // A number past the configured count is ignored, e.g. Ctrl+3 with only two types sends
            // nothing.
            if (oProject.RoomPreferencesManager.EquipmentListTypes.Count >= eq)
                VulcanRTFuncs.Functions.Send(Owner, "OpenRoomArticleQuantityWindow", __Usual.op_Implicit((Domain.EquipmentListType)oProject.RoomPreferencesManager.EquipmentListTypes[eq - 1]));
        }

        // The base handler gets every key, shortcut keys included.
        base.OnKeyDown(oCon, keyCodeCharAsInt);
    }
}

/// <summary>
/// Tab window for one standard room; the room is kept in oRoom and passed to whichever tab page is
/// current.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,
    CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomTabWindow : ChildAppWindow
{
    /// <summary>
    /// <para>Type: Object</para>
    /// <para>Type ref: CLASS Project</para>
    /// </summary>
    protected Torvoza.Galtenix.Classes.Project oProject;
    /// <summary>
    /// <para>Type: Object</para>
    /// <para>Type ref: CLASS MyTabControl</para>
    /// </summary>
    protected Vo.Library.MyTabControl oTB;
    /// <summary>
    /// Core page behind HasChanged, QueryClose, Reload and Save; it must be assigned before any of
    /// these is used.
    /// </summary>
    protected StandardRoomCoreWindow oRoomCore;
    protected RoomItemListWindow oDepRFPRoom;
    protected DependentEquipmentListWindow oDepEquipmentRoom;


    /// <summary>
    /// <para>Type: Object</para>
    /// <para>Type ref: CLASS StandardRoom</para>
    /// </summary>
    protected StandardRoom oRoom;


    /// <summary>
    /// Stores the room first, so TabSelect can later resend it to a newly shown page.
    /// </summary>
    public virtual void ChangeRoom(StandardRoom oRoom)
    {
        this.oRoom = oRoom;

        // Blanks the NOROOMS status-bar region, but only when the owner exists and has a status
        // bar.
        if (!VulcanRTFuncs.Functions.Empty(Owner) && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Owner), "StatusBar")))
        {
            VulcanRTFuncs.Functions.Send(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Owner), "StatusBar"), "SetText", " ", new Vulcan.__Symbol("NOROOMS"));
        }

        // Only a non-empty room is forwarded, and only to a current page that has a ChangeRoom
        // method.
        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)) && !VulcanRTFuncs.Functions.Empty(oTB) && VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(((TabControl)oTB).CurrentPage), "CHANGEROOM"))
        {
            VulcanRTFuncs.Functions.Send(((TabControl)oTB).CurrentPage, new Vulcan.__Symbol("CHANGEROOM"), __Usual.op_Implicit(oRoom));
        }

    }

    /// <summary>
    /// Writes the query's row count followed by the localized rooms label into the NOROOMS region,
    /// e.g. 12 rows gives "12 " plus that label.
    /// </summary>
    public virtual void GenerateStatusBarInfo(SQLQuery oQuery, ListWindowCommon oCaller)
    {
        VulcanRTFuncs.Functions.Send(
            VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(Owner), "StatusBar"),
            "SetText",
            VulcanRTFuncs.Functions.AsString( oQuery.RowCount) + " " + Language.GetLang("LANG_ROOMS"),
            new Vulcan.__Symbol("NOROOMS"));
    }

    public virtual bool HasChanged
    {
        get
        {
            return oRoomCore.HasChanged;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oE" })]
    public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual oE = default;
        if (a != null && a.Length > 0)
        {
            oE = a[0];
        }

        // Closing needs both the base and the core page to agree; && skips asking the core page
        // when the base refuses.
        Vulcan.__Usual l = (bool)base.QueryClose( oE) 
            && (bool)oRoomCore.QueryClose(oE);
        return l;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "s", "oRoom" })]
    public override Vulcan.__Usual Notify(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual s = default;
        Vulcan.__Usual oRoom = default;
        if (a != null && a.Length > 0)
        {
            s = a[0];
            if (a.Length > 1)
            {
                oRoom = a[1];
            }
        }

        // The notification goes to the owner unchanged, and NIL is returned.
        VulcanRTFuncs.Functions.Send(Owner, "Notify", s, oRoom);
        return Vulcan.__Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void ReloadRoomCore(params Vulcan.__Usual[] a)
    {
        oRoomCore.Reload();
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oCNE" })]
    public override Vulcan.__Usual TabSelect(params Vulcan.__Usual[] a)
    {
        if (a != null && a.Length > 0)
        {
            var oCNE = a[0];
        }
        // On a tab switch, the stored room is resent so the page just shown gets it.
        ChangeRoom(oRoom);
        return Vulcan.__Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Save(params Vulcan.__Usual[] a)
    {
        oRoomCore.Save();
    }


}

/// <summary>
/// Toolbar whose buttons are linked to oMenu, so button clicks share the menu's command IDs.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto,
    CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class StandardRoomToolBar : Vo.ProjectLibrary._ToolbarWithIcons
{
	public StandardRoomToolBar(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// <para>Type: Object</para>
    /// <para>Type ref: CLASS StandardRoomMenu</para>
    /// </summary>
    private Vo.ProjectLibrary._Menu oMenu;

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void Populate(params Vulcan.__Usual[] a)
    {
        // Add, X and open buttons come first, always in this order.
        AppendItemAID(1065, new Resource_IDT_ADD(), oMenu);
        AppendItemAID(1043, new Resource_IDT_X(), oMenu);
        AppendItemAID(1027, new Resource_IDT_FOLDER_OPEN(), oMenu);

        // Equipment lists - possibly in drop-down menu
        if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 0)
        {
            // Two or more types get a drop-down button, exactly one gets a plain button, and none
            // adds no equipment button.
            if (oProject.RoomPreferencesManager.EquipmentListTypes.Count > 1)
            {
                // Starts at 1 so each entry's "CTRL + n" label matches the Ctrl+digit handling in
                // the selector, which indexes the list in this order.
                var nCounter = 1;

                //Drop-down menu with an item for each type
                var menu = new Vo.ProjectLibrary.ContextMenu(new Vulcan.__Array(new Vulcan.__Usual[0]), __Usual.op_Implicit(oProject), 2, 3);

                var iEquipmentID = AppendItemParams(new Vulcan.__Symbol("OPEN"), Language.GetLang("LANG_EQUIPMENT") + "...", "", new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, oMenu);

                foreach (Domain.EquipmentListType eqType in oProject.RoomPreferencesManager.EquipmentListTypes)
                {
                    // Populate menu
                    var oArticleListItem = menu.AddItemWithCargo(eqType.Name + "\tCTRL + " + nCounter, new Vulcan.__Symbol("OPENEQUIPMENTLIST"), 3, true, __Usual.op_Implicit(eqType));

                    //Register menu item for each type
                    oMenu.RegisterItem(oArticleListItem.AID, oArticleListItem.HyperLabel);

                    // Each type is attached as cargo and registered by AID and HyperLabel in
                    // oMenu, matching the selector's MenuCommand, which casts a HyperLabel's Cargo
                    // to EquipmentListType.
                    nCounter += 1;
                }

                // Attaches the per-type menu as the drop-down of the equipment button added above.
                EnableButtonDropDown(iEquipmentID, menu, true);
            }
            else
            {
                // The single-type button uses its own OPENSINGLEEQUIPMENTLIST command and has no
                // drop-down.
                AppendItemParams(new Vulcan.__Symbol("OPENSINGLEEQUIPMENTLIST"), Language.GetLang("LANG_EQUIPMENT"), "", new Resource_IDT_FOLDER_OPEN(), 3, 2, 0, oMenu);
            }
        }

        AppendItemAID(1166, new Resource_IDT_FOLDER_OPEN(), oMenu);
        AppendItemAID(1055, new Resource_IDT_LOG(), oMenu);
        // This printer button is added with no menu, unlike the other buttons.
        AppendItemAID(1090, new Resource_IDT_PRINTER(), null);



    }
}
