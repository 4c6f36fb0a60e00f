/*
 * Coordinates a split window with a navigation pane, a list pane (pane 2) and a detail tab pane,
 * covering systems, components, standard components and files or folders. The navigation window
 * reports changes through LevelItemChanged and Notify, which pick the list and detail windows for
 * the active navigation tab and fill the list. List selections come back through
 * ListSelectionChanged and ListSelectionChangedMultiple, which swap and load the detail window.
 * The current oListWindow and oTabWindow, together with the flags lSystemTreeSelected,
 * lStandardComponentListSelected and lFileListTabSelected, are shared by every handler, and many
 * commands return early unless the matching flag is set. Drag and drop is started by StartDrag,
 * routed by mouse position in MouseDrag and finished in MouseButtonUp, while searches, contract
 * choice and moving systems between projects go through the project's TdbManager and SQL queries.
 */
using System;
using System.Runtime.InteropServices;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Midafen;
using Vo.Library;
using Vo.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbViewWindow : SplitWinWithDragAndDrop
{
    /// <summary>
    /// A one-shot flag: reading it returns true only once after it has been set to true, because
    /// the getter resets lFakeDragEvent. A second read returns false until the setter is called
    /// again.
    /// </summary>
    public virtual bool FakeDragEvent
    {
        get
        {
            var result = false;
            if (lFakeDragEvent)
            {
                result = true;
                lFakeDragEvent = false;
            }
            return result;
        }
        set { lFakeDragEvent = value; }
    }

    protected Project oProject;
    protected TdbSystemNavigationWindows oNavWindow;
    /// <summary>
    /// Choices for the user-view combobox, filled once by _AddTdbCompSysToolbar from
    /// tdb_user_view_type. When that query succeeds, an empty string comes first, followed by one
    /// entry per type in type order.
    /// </summary>
    protected Vulcan.__Array aViewTypes;
    /// <summary>
    /// Filter text from the latest TREEFILTERCHANGED notification, passed to the manager when
    /// systems and components are fetched by classification.
    /// </summary>
    protected string cSystemFilter;
    protected Vulcan.VO.ComboBox oUserViewsCB;
    /// <summary>
    /// Set before the view-type query runs, so the query is issued at most once per window, even
    /// when it fails.
    /// </summary>
    protected bool lViewTypesLoaded;
    protected bool lFakeDragEvent;
    protected bool lFileListTabSelected;
    protected bool lStandardComponentListSelected;
    protected bool lSystemTreeSelected;
    /// <summary>
    /// Pane index for the detail tab windows. The list windows always go into pane 2.
    /// </summary>
    private int nDetailTabPane;

    public virtual bool IsStandardComponentView
    {
        get
        {
            var result = lStandardComponentListSelected;
            return result;
        }
    }

    protected SearchSingleLineEdit oQuickSearchSLE;
    /// <summary>
    /// The list window shown in pane 2 for the active navigation tab: the component/system list or
    /// the standard component list. Items assigned to it replace the visible list.
    /// </summary>
    protected AbstractTdbListWindow oListWindow;
    protected TdbListWindow oCompSysListWindow;
    /// <summary>
    /// The detail window currently in the detail pane. It is swapped between the system, component,
    /// standard-component and multiple-element tab windows according to what is selected in the
    /// list.
    /// </summary>
    protected TdbTabWindow oTabWindow;
    protected TdbComponentTabWindow oComponentTabWindow;
    protected TdbSystemTabWindow oSystemTabWindow;
    protected TdbMultipleElementsTabWindow oMultipleComponentTabWindow;
    /// <summary>
    /// Detail window to restore when returning to the system tree or search tab. It is recorded
    /// when leaving for another tab.
    /// </summary>
    protected TdbTabWindow oLastCompSysTabWin;
    protected TdbStandardComponentListWindow oStandardComponentList;
    protected TdbStandardComponentTabWindow oStandardComponentTabWindow;
    protected FileRecordListWindow oFileList;
    protected TdbFolderRecordListWindow oFolderList;
    /// <summary>
    /// Whichever of oFileList and oFolderList is currently shown for the folder tab.
    /// LevelItemChanged switches between them, and Notify puts it back into pane 2 when the folder
    /// tab is chosen.
    /// </summary>
    protected Vo.ProjectLibrary.DBRecordListWindow oCurrentFileFolderList;
    /// <summary>
    /// Kept from the last LevelItemChanged, so that menu item 1240 can be re-enabled when the
    /// system tree tab becomes active again.
    /// </summary>
    protected bool lEnableAddSystem;

    /// <summary>
    /// Reacts to a new selection in the navigation tree. It decides the enable state of menu items
    /// 1240 and 1230, swaps the folder or file list for folder nodes, and fills the list pane for
    /// classification and system nodes. A classification with system children enables both items, a
    /// classification with no children at all enables only 1240, and any other classification
    /// enables neither; a system node enables both, and a folder disables both.
    /// </summary>
    public virtual void LevelItemChanged(LevelItem oLI, Vulcan.VO.TreeViewItem oOldTVI, Vulcan.VO.TreeViewItem oNewTVI)
    {
        TdbSystemClassification oClassification = default;
        TdbSystem oSystem;
        Vulcan.__Array aItems;
        bool lEnableAddComponent = false;
        // Both flags start false, so every node type not handled below disables both menu items.
        lEnableAddSystem = lEnableAddComponent;
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oLI), "TDBSYSTEMCLASSIFICATION"))
        {
            oClassification = (TdbSystemClassification)oLI;
            if (oClassification.HasSystemChildren)
            {
                lEnableAddSystem = true;
                lEnableAddComponent = true;
            }
            else if (VulcanRTFuncs.Functions.ALen(oClassification.Children) == 0u) lEnableAddSystem = true;
        }

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oLI), "TDBFOLDER"))
        {
            lEnableAddSystem = false;
            lEnableAddComponent = false;
            // A folder with child folders lists its subfolders, and a folder without children
            // lists its files. Only the list that is not already current gets hidden and is
            // replaced in pane 2.
            if (oLI.HasChildren)
            {
                if ((object)oCurrentFileFolderList != oFolderList)
                {
                    oCurrentFileFolderList.Hide();
                    oCurrentFileFolderList = oFolderList;
                    SetPaneClient(Vulcan.__Usual.op_Implicit((object)oCurrentFileFolderList), 2);
                }

                oFolderList.Load((DBItem)oLI, false);
            }
            else
            {
                if ((object)oCurrentFileFolderList != oFileList)
                {
                    oCurrentFileFolderList.Hide();
                    oCurrentFileFolderList = oFileList;
                    SetPaneClient(Vulcan.__Usual.op_Implicit((object)oCurrentFileFolderList), 2);
                }

                oFileList.Load((DBItem)oLI, false);
            }
        }

        // oClassification was assigned above under the same type test, so it is set whenever this
        // branch runs.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oLI), "TDBSYSTEMCLASSIFICATION"))
        {
            // Leaving any search result: the search level is removed from the tree and the list is
            // marked as no longer filled from a search.
            oNavWindow.RemoveSearchLevelFromSysTree();
            oCompSysListWindow.ListFilledFromSearch = false;
            FillListFromClassification(oClassification, true, false);
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oLI), "TDBSYSTEM"))
        {
            oNavWindow.RemoveSearchLevelFromSysTree();
            oCompSysListWindow.ListFilledFromSearch = false;
            oSystem = (TdbSystem)oLI;
            // Clears the system's component list before Components is read for the list below.
            oSystem.ClearComponents();
            // The list for a system node is the system itself first, followed by its components.
            aItems = new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oSystem) });
            Library.Functions.AAppend(aItems, oSystem.Components);
            lEnableAddSystem = true;
            lEnableAddComponent = true;
            Library.Functions.ShowWaitCursor();
            oListWindow.Items = aItems;
            Library.Functions.ShowNormalCursor();
        }

        // Menu item 1240 follows lEnableAddSystem and item 1230 follows lEnableAddComponent; both
        // are set by the branches above.
        if (lEnableAddSystem)
            VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1240);
        else
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1240);
        if (lEnableAddComponent)
            VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1230);
        else
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1230);
    }

    /// <summary>
    /// Handles a list or combobox selection event. After the base handling, a change in the
    /// user-view combobox passes the selected view type text to both the component tab window and
    /// the list window.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oControlEvent = default;
        if (args != null && args.Length > 0)
            oControlEvent = args[0];
        Vulcan.__Usual uControl;
        // A NIL event yields a NIL control, so the comparison with oUserViewsCB below fails and
        // nothing more happens.
        if (oControlEvent == Vulcan.__Usual.op_Implicit((object)null))
            uControl = Vulcan.__Usual.op_Implicit((object)null);
        else
            uControl = VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control");
        var oControl = (Vulcan.VO.Control)Vulcan.__Usual.ToObject(uControl);
        // The base handler runs first, before the view type is applied.
        base.ListBoxSelect(oControlEvent);
        if ((object)oControl == oUserViewsCB)
        {
            Library.Functions.ShowWaitCursor();
            oComponentTabWindow.UserViewTypeChanged((string)oUserViewsCB.CurrentText);
            oListWindow.UserViewTypeChanged((string)oUserViewsCB.CurrentText);
            Library.Functions.ShowNormalCursor();
        }

        return Vulcan.__Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
    public override Vulcan.__Usual OnKey(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual wKeyCode = default;
        if (args != null && args.Length > 1)
            wKeyCode = args[1];

        // Key code 114 moves focus to the quick-search field on the toolbar; every other key is
        // ignored here.
        if (wKeyCode == (Vulcan.__Usual)114u) oQuickSearchSLE.SetFocus();
        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Replaces the list pane contents, but only while the system tree tab is active. On any other
    /// tab the list is cleared instead and a debug message is written.
    /// </summary>
    public override Vulcan.__Array ListItems
    {
        set
        {
            Library.Functions.ShowWaitCursor();
            if (!lSystemTreeSelected)
            {
                Library.Functions.DebugOutput("ERROR: Assigning components and systems when not in search or tree selected");
                value = new Vulcan.__Array(new Vulcan.__Usual[0]);
            }

            oListWindow.Items = value;
            Library.Functions.ShowNormalCursor();
        }
    }

    /// <summary>
    /// Shows the detail window that fits the selected record and loads the record into it. A
    /// system, component or standard component swaps in the matching tab window if another one is
    /// showing; any other record keeps the current detail window. It then updates menu items 1230
    /// and 1239 and restores focus if the swap or load moved it.
    /// </summary>
    public virtual void ListSelectionChanged(DBRecord oItem)
    {
        // The focused object is captured before any window is hidden or loaded, so it can be
        // refocused at the end.
        object oFocused = VulcanVOGUIClasses.Functions.GetFocusedObject();
        // QueryClose is called on the outgoing detail window before it is replaced or reloaded.
        oTabWindow.QueryClose();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBSYSTEM"))
        {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oTabWindow), "TDBSYSTEMTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oSystemTabWindow;
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oTabWindow), nDetailTabPane);
                oTabWindow.Show();
            }
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBCOMPONENT"))
        {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oTabWindow), "TDBCOMPONENTTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oComponentTabWindow;
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oTabWindow), nDetailTabPane);
                oTabWindow.Show();
            }
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBSTANDARDCOMPONENT"))
        {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oTabWindow), "TDBSTANDARDCOMPONENTTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oStandardComponentTabWindow;
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oTabWindow), nDetailTabPane);
                oTabWindow.Show();
            }
        }

        // The load runs even when no window was swapped, so selecting another record of the same
        // type reloads the same detail window.
        oTabWindow.Load(Vulcan.__Usual.op_Implicit((object)oItem), false);
        // Item 1230 is enabled only for a system or component while the list has items and a
        // non-empty selection. For example, a component record in an empty list leaves 1230
        // disabled.
        if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBSYSTEM") ||
             VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBCOMPONENT")) &&
            (oListWindow.ListView.ItemCount > 0) &&
            (VulcanRTFuncs.Functions.ALen(oListWindow.GetSelectedDBRecords()) != 0u))
            VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1230);
        else
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1230);
        // Item 1239 only depends on whether a record was passed at all.
        if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oItem)))
            VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1239);
        else
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1239);
        // Focus is restored only if it moved and the previously focused object answers SETFOCUS.
        if (oFocused != VulcanVOGUIClasses.Functions.GetFocusedObject() &&
            !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oFocused)) &&
            VulcanRTFuncs.Functions.IsMethod(oFocused, "SETFOCUS"))
            VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit(oFocused), new Vulcan.__Symbol("SETFOCUS"));
    }

    /// <summary>
    /// Switches to the multiple-elements detail window when more than one system or component is
    /// selected in the system tree view. For a single element nothing changes here, and
    /// ListSelectionChanged handles it instead.
    /// </summary>
    public virtual void ListSelectionChangedMultiple(Vulcan.__Array aItems)
    {
        if (!lSystemTreeSelected) return;
        uint i;
        var nItems = VulcanRTFuncs.Functions.ALen(aItems);
        var nElements = 0u;
        i = 1u;
        // Counts only systems and components, so for example two components plus one standard
        // component count as 2, and other records are ignored.
        while (i <= nItems)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((int) i - 1), "TDBCOMPONENT") ||
                VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((int) i - 1), "TDBSYSTEM")) nElements = nElements + 1;
            i = i + 1u;
        }

        // With zero or one element the method ends without touching the detail pane.
        if (nElements > 1u)
        {
            oTabWindow.QueryClose();
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1230);
            // When first switching to the multiple window it is loaded with an empty array before
            // being shown, so it does not show stale content.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oTabWindow), "TDBMULTIPLEELEMENTSTABWINDOW"))
            {
                oTabWindow.Hide();
                oTabWindow = oMultipleComponentTabWindow;
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oTabWindow), nDetailTabPane);
                oMultipleComponentTabWindow.LoadMultiple(new Vulcan.__Array(new Vulcan.__Usual[0]));
                oTabWindow.Show();
            }

            // The single-item system and component windows are loaded with null, so none of them
            // keeps the last single selection while several elements are selected.
            oSystemTabWindow.Load(Vulcan.__Usual.op_Implicit((object)null), false);
            oComponentTabWindow.Load(Vulcan.__Usual.op_Implicit((object)null), false);
            oMultipleComponentTabWindow.LoadMultiple(aItems);
        }
    }

    /// <summary>
    /// Dispatches menu commands after the base handler has run. Saved-search items start an
    /// advanced search from their stored result. Items 1123 and 1124 step the detail tab window
    /// forward or back. Items 1092 and 1091 save and then move the list selection one item to the
    /// next or previous entry.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oEvent = default;
        if (args != null && args.Length > 0)
            oEvent = args[0];
        base.MenuCommand(oEvent);
        // The detail pane client is read before dispatch and cast to DbItemTabWindow for the
        // tab-stepping commands.
        var oDetailTabWindow = (DbItemTabWindow)Vulcan.__Usual.ToObject(GetPaneClient(nDetailTabPane));
        // A saved search is recognised by an item id above 2048 together with a hyper label whose
        // NameSym is SAVEDSEARCH; its Cargo holds the SearchViewWindowResult to run.
        if (!VulcanRTFuncs.Functions.Empty(oEvent) &&
            (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") > 2048) &&
            !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")))
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") ==
                (Vulcan.__Usual)new Vulcan.__Symbol("SAVEDSEARCH"))
            {
                var oHyperLabel =
                    (HyperLabelWithCargo)
                    Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"));
                _SearchAdvanced((SearchViewWindowResult)
                    Vulcan.__Usual.ToObject(oHyperLabel.Cargo));
            }

        if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == 1123) oDetailTabWindow.SelectNextTab(true);
        else if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == 1124) oDetailTabWindow.SelectNextTab(false);
        else if ((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == 1092) ||
                 (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemID") == 1091))
        {
            // Moving the selection only works when pane 2 holds an AbstractTdbListWindow; the
            // folder and file lists are skipped.
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(GetPaneClient(2),
                "ABSTRACTTDBLISTWINDOW")) return Vulcan.__Usual._NIL;
            var oList = (AbstractTdbListWindow) Vulcan.__Usual.ToObject(GetPaneClient(2));
            var oCurrentItem = (Vulcan.VO.ListViewItem)
                Vulcan.__Usual.ToObject(oList.ListView.GetSelectedItem());
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oCurrentItem))) return Vulcan.__Usual._NIL;
            // The direction flag is true for 1091 and false for 1092, and one item is requested,
            // counting from the current item's index.
            var aNextItems = oList.GetNextListItems(
                VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") != 1092, 1, (int) oCurrentItem.ItemIndex);
            // Nothing happens when there is no item beyond the current one.
            if (VulcanRTFuncs.Functions.ALen(aNextItems) == 0u) return Vulcan.__Usual._NIL;
            var oNextDesc = (ListItemDesc)
                Vulcan.__Usual.ToObject(aNextItems.__GetElement(0));
            var oNextItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(oList.ListView.GetItemAttributes(oNextDesc
                .Index));
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oNextItem))) return Vulcan.__Usual._NIL;
            var oFocused = VulcanVOGUIClasses.Functions.GetFocusedObject();
            // Save runs before the selection moves, so the detail window's edits belong to the
            // item being left.
            Save();
            // The current item's attributes are read again after Save, so the deselection is
            // applied to its state as it is after saving.
            oCurrentItem = (Vulcan.VO.ListViewItem)Vulcan.__Usual.ToObject(oList.ListView.GetItemAttributes(oCurrentItem.ItemIndex));
            oCurrentItem.Selected = false;
            oCurrentItem.Focused = false;
            oList.ListView.SetItemAttributes(Vulcan.__Usual.op_Implicit((object)oCurrentItem));
            oNextItem.Selected = true;
            oNextItem.Focused = true;
            oList.ListView.SetItemAttributes(Vulcan.__Usual.op_Implicit((object)oNextItem));
            // The newly selected item is scrolled into view, and focus goes back to where it was
            // before the save.
            oList.ListView.EnsureVisible(oNextItem.ItemIndex, false);
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oFocused)) && VulcanRTFuncs.Functions.IsMethod(oFocused, "SETFOCUS"))
                VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit(oFocused), new Vulcan.__Symbol("SETFOCUS"));
        }
        else
        {
            return Vulcan.__Usual._NIL;
        }

        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Ends a drag. The drag image is stopped, and the dragged objects are dropped on the detail
    /// tab window or passed to the navigation window, depending on where the mouse was released. In
    /// every case the navigation window's drag state is ended and mouse capture released.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
    public override Vulcan.__Usual MouseButtonUp(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oE = default;
        if (args != null && args.Length > 0)
            oE = args[0];
        var uResult = base.MouseButtonUp(oE);
        if ((oDragImageList != null))
            oDragImageList.EndDrag();
        // The tab window is tested first, so a release point inside both boxes goes to the tab
        // window.
        if ((bool)
            new Vulcan.VO.BoundingBox(
                oTabWindow.Origin, oTabWindow.Size).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Position")))
            oTabWindow.DropObjects(aDragObjects);
        else if ((bool)
                 new Vulcan.VO.BoundingBox(oNavWindow.Origin, oNavWindow.Size)
                     .PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Position")))
            oNavWindow.MouseButtonUp(oE, aDragObjects);
        // These run even when the release point is outside both windows, so an aborted drag still
        // gets cleaned up.
        oNavWindow.EndDragDrop();
        VulcanVOWin32APILibrary.Functions.ReleaseCapture();
        return uResult;
    }

    /// <summary>
    /// Runs an advanced search on the system tree tab. A null result first opens the search dialog
    /// modally, and only a dialog result of 1 gives a search to run; otherwise nothing happens. The
    /// search name becomes a level in the system tree, and the manager's results replace the list.
    /// </summary>
    public virtual void _SearchAdvanced(SearchViewWindowResult oRes)
    {
        if (!lSystemTreeSelected) return;
        Vulcan.__Array aResult;
        TdbManager oManager;
        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oRes)))
        {
            var oSearchWindow = new TdbSearchAdvancedViewWindow(Vulcan.__Usual.op_Implicit((object)this), Vulcan.__Usual.op_Implicit((object)oProject));
            oSearchWindow.Show(3);
            if (oSearchWindow.Result == 1)
                oRes = oSearchWindow.SearchBuilderResult;
        }

        if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oRes)))
        {
            oNavWindow.AddSearchLevelToSysTree(oRes.Name);
            oManager = (TdbManager) oProject.TdbManager;
            aResult = oManager.SearchAdvanced(oRes);
            // Marks the list as search-filled; LevelItemChanged and Notify set this back to false.
            oCompSysListWindow.ListFilledFromSearch = true;
            oListWindow.Items = aResult;
            oListWindow.SetFocus();
        }
    }

    public virtual bool SelectLevelItem(LevelItem oLevelItem)
    {
        var result = oNavWindow.SelectLevelItem(oLevelItem);
        return result;
    }

    /// <summary>
    /// Moves the drag image and routes the drag over the detail window, the navigation window or
    /// the list window, tested in that order, using the event position. Without a drag source
    /// window set by StartDrag, the base handler is used.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvt" })]
    public override Vulcan.__Usual MouseDrag(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual uResult, oEvt = default;
        if (args != null && args.Length > 0)
            oEvt = args[0];
        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oDragWindow)))
        {
            uResult = base.MouseDrag(oEvt);
        }
        else
        {
            oDragImageList = (Vulcan.VO.ImageList)Vulcan.__Usual.ToObject(oDragWindow.DragImageList);
            if ((oDragImageList != null))
            {
                // On the first move after StartDrag, the image is taken out and entered again
                // against this window, so that it is drawn in this window's coordinates from then
                // on.
                if (lDragFirst)
                {
                    oDragImageList.DragLeave();
                    oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((object)this));
                    lDragFirst = false;
                }

                oDragImageList.DragMove(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((object)this));
            }

            var oTabBox = new Vulcan.VO.BoundingBox(oTabWindow.Origin, oTabWindow.Size);
            if ((bool) oTabBox.PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
            {
                oTabWindow.MouseDrag(oEvt, aDragObjects);
            }
            else
            {
                var oNavBox = new Vulcan.VO.BoundingBox(oNavWindow.Origin, oNavWindow.Size);
                if ((bool) oNavBox.PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
                {
                    // The drag image is removed while the navigation window handles the move and
                    // is entered again afterwards, so the image is not shown during that window's
                    // handling.
                    if ((oDragImageList != null))
                        oDragImageList.DragLeave();
                    oNavWindow.MouseDrag(oEvt, aDragObjects);
                    if ((oDragImageList != null))
                        oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((object)this));
                }
                else
                {
                    // Positions outside all three windows are not passed on, but the image still
                    // moves.
                    var oListBox = new Vulcan.VO.BoundingBox(oListWindow.Origin, oListWindow.Size);
                    if ((bool) oListBox.PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
                    {
                        oListWindow.MouseDrag(oEvt, aDragObjects);
                    }
                }
            }

            uResult = Vulcan.__Usual._NIL;
        }

        return uResult;
    }

    /// <summary>
    /// Handles notifications from child windows, keyed by the event symbol in the first argument,
    /// with the affected object or value in uExtra. Any unknown symbol is ignored and NIL is
    /// returned.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
    public override unsafe Vulcan.__Usual Notify(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual sEvent = default, uExtra = default;
        if (args != null && args.Length > 0)
        {
            sEvent = args[0];
            if (args.Length > 1)
                uExtra = args[1];
        }

        // A saved item is refreshed in the list, and also in the navigation tree when it is a tree
        // level item.
        if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"))
        {
            ((DynDbRecordListWindow) oListWindow).UpdateItem(
                (DBItem) Vulcan.__Usual.ToObject(uExtra));
            if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(uExtra), "TDBLEVELITEM"))
                oNavWindow.UpdateItem(
                    (TdbLevelItem)
                    Vulcan.__Usual.ToObject(uExtra));
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("ADD"))
        {
            // An added item is only put into the list while the standard component list is
            // showing.
            if (lStandardComponentListSelected)
                ((DynDbRecordListWindow) oListWindow).UpdateItem(
                    (DBItem) Vulcan.__Usual.ToObject(uExtra));
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("NEWSTANDARDCOMPONENTADDED"))
        {
            oStandardComponentTabWindow.NewStandardComponentAdded(
                (DBItem) Vulcan.__Usual.ToObject(uExtra));
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("TREEFILTERCHANGED"))
        {
            // A new tree filter empties the list; it is refilled through the next classification
            // fill, which uses cSystemFilter.
            cSystemFilter = (string)uExtra;
            oListWindow.Clear();
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SPESIFICATIONDATACHANGED"))
        {
            oTabWindow.ReloadSpesification();
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTCHANGED"))
        {
            oTabWindow.ReloadStandardComponentData();
            oTabWindow.ReloadSpesification();
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("LISTVIEWISEMPTY"))
        {
            oTabWindow.Load(Vulcan.__Usual.op_Implicit((object)null), false);
        }
        else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("NAVIGATIONTABCHANGED"))
        {
            // Switching navigation tabs: all tab flags and the search state are reset, and items
            // 1240 and 1292 are disabled. The branches below then turn back on what the new tab
            // needs. uExtra names the tab: SYSTEMTREE, SEARCH, STANDARDCOMPONENTS or FOLDERTREE.
            var lWasStandardComponentList = lStandardComponentListSelected;
            lStandardComponentListSelected = false;
            lSystemTreeSelected = false;
            oCompSysListWindow.ListFilledFromSearch = false;
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1240);
            VulcanRTFuncs.Functions.__InternalSend(Menu, "DisableItem", 1292);
            VulcanRTFuncs.Functions.__InternalSend(ToolBar, "DisableItem", 1292);
            lFileListTabSelected = false;
            if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SYSTEMTREE"))
            {
                lSystemTreeSelected = true;
                // 1240 is re-enabled only if the last tree selection allowed it, as kept in
                // lEnableAddSystem.
                if (lEnableAddSystem)
                    VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1240);
                VulcanRTFuncs.Functions.__InternalSend(Menu, "EnableItem", 1292);
                VulcanRTFuncs.Functions.__InternalSend(ToolBar, "EnableItem", 1292);
            }

            if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SYSTEMTREE") || uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SEARCH"))
            {
                // The component/system list and the remembered detail window are put back only if
                // pane 2 holds something else. Returning from the standard component tab, for
                // example, restores the detail window saved in oLastCompSysTabWin.
                if (GetPaneClient(2) != Vulcan.__Usual.op_Implicit((object)oCompSysListWindow))
                {
                    SetPaneClient(Vulcan.__Usual.op_Implicit((object)oCompSysListWindow), 2);
                    oListWindow = oCompSysListWindow;
                    if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oLastCompSysTabWin)))
                        oTabWindow = oLastCompSysTabWin;
                    SetPaneClient(Vulcan.__Usual.op_Implicit((object)oTabWindow), nDetailTabPane);
                }
            }
            else
            {
                // On leaving for another tab the current detail window is remembered, so that it
                // can be restored on return; the standard-component tab is not one of them.
                if ((object)oTabWindow != (object)oStandardComponentTabWindow)
                    oLastCompSysTabWin = oTabWindow;
            }

            // The standard component tab replaces both panes and the toolbar. LockWindowUpdate
            // brackets the toolbar swap, so the window is not redrawn until both are in place.
            if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTS"))
            {
                lStandardComponentListSelected = true;
                oListWindow = oStandardComponentList;
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oStandardComponentList), 2);
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oStandardComponentTabWindow), nDetailTabPane);
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());
                ToolBar = VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(Menu), "Toolbar",
                    Vulcan.__Usual.op_Implicit((object)new TdbViewWindowStdComponentToolbar(Vulcan.__Usual.op_Implicit((object)oProject), 6)));
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            }
            else if (lWasStandardComponentList)
            {
                // Leaving the standard component tab rebuilds the component/system toolbar, with
                // lShowIfcButtons set to false.
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());
                _AddTdbCompSysToolbar((_Menu)
                    Vulcan.__Usual.ToObject(Menu), false);
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            }

            // The folder tab hides toolbar bands 1 and 2 and the detail pane and shows the current
            // file or folder list; every other tab shows the bands and the detail pane again.
            if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("FOLDERTREE"))
            {
                VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowBand", 1, false);
                VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowBand", 2, false);
                lFileListTabSelected = true;
                HidePane(nDetailTabPane);
                SetPaneClient(Vulcan.__Usual.op_Implicit((object)oCurrentFileFolderList), 2);
                oFileList.RefreshListView();
            }
            else
            {
                VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowBand", 1, true);
                VulcanRTFuncs.Functions.__InternalSend(ToolBar, "ShowBand", 2, true);
                lFileListTabSelected = false;
                ShowPane(nDetailTabPane);
            }
        }

        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Opens the default-contract dialog, owned by the project's shell window when there is one and
    /// by this window's owner otherwise. The success result is not used.
    /// </summary>
    public virtual void ChooseDefaultContractNo()
    {
        object oOwner;
        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow)))
            oOwner = Vulcan.__Usual.ToObject(Owner);
        else
            oOwner = oProject.ShellWindow;
        ChooseDefaultContractNo(oProject, oOwner);
    }

    /// <summary>
    /// Lets the user pick a default contract for the current project and stores it as a per-user
    /// preference. It returns false only when the SQL statement fails, in which case the manager's
    /// default is left unchanged. Cancelling, or keeping the same contract, returns true without
    /// touching the database.
    /// </summary>
    private static bool ChooseDefaultContractNo(Project oCurrentProject, object oCurrentOwner)
    {
        var oManager = (TdbManager) oCurrentProject.TdbManager;
        DynamicGUIDialog oDialog;
        var cNewContractNo = "";
        var cOldContractNo = "";
        var aContracts = oManager.Contracts;
        cOldContractNo = oManager.DefaultContractNo;
        var oDrawer = new DrawerProperties();
        oDrawer.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 400 });
        var oDynamicDrawer = new DynamicGUIDrawer(Vulcan.__Usual.op_Implicit((object)oDrawer));
        oDynamicDrawer.Add(Language.GetLang("LANG_CHOOSE_CONTRACT_DESC"));
        // The manager's contract list feeds the combobox, with the current default preselected.
        var oContractCB = new GUIElementComboBox(aContracts, 4);
        oContractCB.DefaultVal = cOldContractNo;
        oDynamicDrawer.Add(Language.GetLang("LANG_CONTRACT"), Vulcan.__Usual.op_Implicit((object)oContractCB));
        oDialog = new DynamicGUIDialog(Vulcan.__Usual.op_Implicit(oCurrentOwner), 1, Language.GetLang("LANG_CHOOSE_CONTRACT"),
            Vulcan.__Usual.op_Implicit((object)oDynamicDrawer));
        oDialog.Size = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(450, 300));
        oDialog.ElementAlignment = new Vulcan.__Array(new Vulcan.__Usual[] { 1 });
        oDialog.Show(3);
        if (oDialog.Result == 1)
        {
            cNewContractNo = (string) oDialog.Values.__GetElement(0);
            // The SQL statement depends on old and new value: clearing a set value deletes the
            // row, replacing a set value updates it, and setting a value where none existed
            // inserts one. For example, an old value of empty and a chosen contract inserts a row.
            if (cNewContractNo != cOldContractNo)
            {
                //store it as a user preference for the project
                SQLQuery oQuery;
                if (VulcanRTFuncs.Functions.Empty(cNewContractNo) && !VulcanRTFuncs.Functions.Empty(cOldContractNo))
                {
                    //delete the old one
                    oQuery = new SQLQuery(oCurrentProject.Connection,
                        "DELETE FROM user_preference WHERE project_id=? and key=? and username=CURRENT_USER",
                        new Vulcan.__Array(new Vulcan.__Usual[] { oCurrentProject.Number, "midafen-default-contract-no" }), false);
                }
                else if (!VulcanRTFuncs.Functions.Empty(cNewContractNo) && !VulcanRTFuncs.Functions.Empty(cOldContractNo))
                {
                    oQuery = new SQLQuery(oCurrentProject.Connection,
                        "UPDATE user_preference SET value = ? WHERE project_id=? and key =? and username=CURRENT_USER",
                        new Vulcan.__Array(new Vulcan.__Usual[] { cNewContractNo, oCurrentProject.Number, "midafen-default-contract-no" }), false);
                }
                else
                {
                    oQuery = new SQLQuery(oCurrentProject.Connection,
                        "INSERT INTO user_preference(project_id, key, value, username) VALUES (?,?,?, CURRENT_USER)",
                        new Vulcan.__Array(new Vulcan.__Usual[] { oCurrentProject.Number, "midafen-default-contract-no", cNewContractNo }), false);
                }

                if (!oQuery.Success)
                {
                    oQuery.Close();
                    return false;
                }

                // The manager's default is changed only after the database statement succeeded.
                oManager.DefaultContractNo = cNewContractNo;
            }
        }

        return true;
    }

    /// <summary>
    /// Fills the list for a classification node. With lIncludeComponents the list interleaves each
    /// system with its own components; otherwise it holds just the systems. A non-recursive call
    /// for a classification without system children gives an empty list and skips the manager
    /// entirely.
    /// </summary>
    public virtual void FillListFromClassification(TdbSystemClassification oClassification,
        bool lIncludeComponents, bool lRecursive)
    {
        Vulcan.__Array aSystems = new Vulcan.__Array(new Vulcan.__Usual[0]);
        Vulcan.__Array aCombined = new Vulcan.__Array(new Vulcan.__Usual[0]);
        Vulcan.__Array aComps = new Vulcan.__Array(new Vulcan.__Usual[0]);
        // A wrong type still assigns an empty list, so the pane is cleared rather than left with
        // stale items.
        if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oClassification), "TDBSYSTEMCLASSIFICATION"))
        {
            Library.Functions.DebugOutput("ERROR: Object must be of type tdbSystemClassification");
            oListWindow.Items = aCombined;
            Library.Functions.ShowNormalCursor();
            return;
        }

        Library.Functions.ShowWaitCursor();
        if (!oClassification.HasSystemChildren && lRecursive == false)
        {
            oListWindow.Items = aCombined;
            Library.Functions.ShowNormalCursor();
            return;
        }

        var oManager = (TdbManager) oProject.TdbManager;
        // cSystemFilter and the recursion flag go to both manager queries, so systems and
        // components are filtered the same way.
        aSystems = oManager.GetSystemsByClassification(oClassification.ID, cSystemFilter, lRecursive);
        if (lIncludeComponents && VulcanRTFuncs.Functions.ALen(aSystems) != 0u)
        {
            //både systemer og komponenter
            aComps = (Vulcan.__Array) oManager.GetComponentsByClassification(oClassification.ID, cSystemFilter, lRecursive);
            uint j;
            var nSystems = VulcanRTFuncs.Functions.ALen(aSystems);
            for (j = 1u; j <= nSystems; j = j + 1u)
            {
                var oSystem = (TdbSystem) Vulcan.__Usual.ToObject(aSystems.__GetElement((int) j - 1));
                oSystem.ClearComponents();
                VulcanRTFuncs.Functions.AAdd(aCombined, Vulcan.__Usual.op_Implicit((object)oSystem));
                uint p;
                var nComps = VulcanRTFuncs.Functions.ALen(aComps);
                // aComps is walked backwards because matched entries are deleted and shrunk out of
                // it. ADel at p only shifts the entries after p, which have already been visited.
                // For example, with components A(system 1), B(system 2), C(system 1), system 1
                // takes C at p=3 and then A at p=1, giving S1, C, A, and only B is left for later
                // systems.
                for (p = nComps; p >= 1u; p = p - 1u)
                {
                    var uComp = aComps.__GetElement((int) p - 1);
                    // A component whose SystemID matches none of the returned systems stays in
                    // aComps and never reaches the list.
                    if ((Vulcan.__Usual) oSystem.ID == VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uComp), "SystemID"))
                    {
                        oSystem.AddComponent((TdbComponent) Vulcan.__Usual.ToObject(uComp));
                        VulcanRTFuncs.Functions.AAdd(aCombined, uComp);
                        VulcanRTFuncs.Functions.ADel(aComps, p);
                        VulcanRTFuncs.Functions.ASize(aComps, VulcanRTFuncs.Functions.ALen(aComps) - 1u);
                    }
                }
            }
        }
        else
        {
            // Without components, or when no systems were found, the list is just the system
            // array.
            aCombined = aSystems;
        }

        // The classification is handed to a TdbListWindow before Items are assigned.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oListWindow), "TDBLISTWINDOW"))
        {
            var oTdbListWindow = (TdbListWindow) oListWindow;
            oTdbListWindow.Classification = oClassification;
        }

        oListWindow.Items = aCombined;
        Library.Functions.ShowNormalCursor();
    }

    /// <summary>
    /// Removes a deleted system from the navigation tree. If the list has become empty, the detail
    /// window is loaded with null.
    /// </summary>
    public virtual void RemoveLevelItem(DBItem oItem)
    {
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oItem), "TDBSYSTEM"))
            oNavWindow.DeleteLevelItem((TdbLevelItem) oItem);
        if (oListWindow.ListView.ItemCount == 0) oTabWindow.Load(Vulcan.__Usual.op_Implicit((object)null), true);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void AddStandardComponent(params Vulcan.__Usual[] args)
    {
        // Adding and deleting standard components work only while the standard component list is
        // showing.
        if (!lStandardComponentListSelected) return;
        oStandardComponentList.AddStandardComponent();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void AddSystem(params Vulcan.__Usual[] args)
    {
        oNavWindow.AddSystem();
    }

    /// <summary>
    /// Decides whether the window may open for this user. Users without limited contracts, or with
    /// a contract number already set, pass at once. Otherwise the contract dialog is shown, and the
    /// check fails with a message if a contract number is still empty afterwards.
    /// </summary>
    public static bool CanShowMidafenWindow(Project oCurrentProject, object oCurrentOwner)
    {
        bool result;
        var oManager = (TdbManager) oCurrentProject.TdbManager;
        if ((!oManager.UserHasLimitedContracts))
            result = true;
        else if ((!VulcanRTFuncs.Functions.Empty(oManager.GetContractNo(""))))
            result = true;
        else
        {
            ChooseDefaultContractNo(oCurrentProject, oCurrentOwner);
            if ((VulcanRTFuncs.Functions.Empty(oManager.GetContractNo(""))))
            {
                System.Windows.MessageBox.Show(
                    Language.GetLang(
                        "LANG_MUST_CHOOSE_DEFAULT_CONTRACT_WHEN_LIMITED_USER_WORKING_IN_MIDAFEN"),
                    Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                result = false;
            }
            else
            {
                result = true;
            }
        }

        return result;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void OpenSupplierWindow(params Vulcan.__Usual[] args)
    {
        new SupplierViewWindowStarter().Start(oProject);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void OpenTdbMaintenanceWindow(params Vulcan.__Usual[] args)
    {
        new TdbMaintenanceViewStarter().Start(oProject);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void Delete(params Vulcan.__Usual[] args)
    {
        if (!lStandardComponentListSelected) return;
        oStandardComponentList.Delete();
    }

    /// <summary>
    /// Quick search on the system tree tab. The same text is passed as both of the first two
    /// criteria, with an empty third criterion, and the results replace the list.
    /// </summary>
    public virtual void Search(string cSearch)
    {
        if (!lSystemTreeSelected) return;
        oNavWindow.AddSearchLevelToSysTree(cSearch);
        Vulcan.__Array aSystems;
        var oManager = (TdbManager) oProject.TdbManager;
        var cArtNo = "";
        aSystems = oManager.SearchComponentsAndSystems(cSearch, cSearch, cArtNo, "", 0u, false, true);
        oCompSysListWindow.ListFilledFromSearch = true;
        oListWindow.Items = aSystems;
        // Focus goes to the results when there are any, and otherwise back to the search field, so
        // the text can be changed.
        if (VulcanRTFuncs.Functions.ALen(aSystems) != 0u)
            oListWindow.SetFocus();
        else
            oQuickSearchSLE.SetFocus();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void MoveSystemsToOtherProject(params Vulcan.__Usual[] args)
    {
        DoMoveSystemToAnotherProject(true);
    }

    /// <summary>
    /// After the import dialog returns, the manager's system cache is cleared and the tree rebuilt,
    /// so the imported systems show up.
    /// </summary>
    public virtual void ImportSystemsAndComponentsFromExcel()
    {
        new StartSystemAndComponentImporterDialog().Start(oProject);
        var oManager = (TdbManager) oProject.TdbManager;
        oManager.ClearSystemCache();
        oNavWindow.RebuildSystemTree();
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void GetSystemsFromOtherProject(params Vulcan.__Usual[] args)
    {
        DoMoveSystemToAnotherProject(false);
    }

    /// <summary>
    /// Lets the user choose another open project from a modal dialog. The current project is
    /// excluded by number. Fewer than two projects, a cancelled dialog or an empty choice all give
    /// null.
    /// </summary>
    private Project GetProjectToMoveToOrFrom()
    {
        Project oProjectMoveTo = default;
        Project oResult;
        Vulcan.__Array aProjects = oProject.VOAppData.Projects;
        var nProjects = VulcanRTFuncs.Functions.Len(aProjects);
        if (!(nProjects < 2u))
        {
            Vulcan.__Array aProjectsForGUI = new Vulcan.__Array(new Vulcan.__Usual[0]);
            uint i;
            for (i = 1u; i <= nProjects; i = i + 1u)
            {
                var oProj = (Project) Vulcan.__Usual.ToObject(aProjects.__GetElement((int) i - 1));
                // Each combobox entry is a pair of project name and project object; the chosen
                // value is read back as the project object.
                if ((oProj.Number != oProject.Number))
                    VulcanRTFuncs.Functions.AAdd(aProjectsForGUI,
                        new Vulcan.__Array(new Vulcan.__Usual[] { oProj.Name, Vulcan.__Usual.op_Implicit((object)oProj) }));
            }

            var oDynamicDrawer = new DynamicGUIDrawer();
            var oProjectCB = new GUIElementComboBox(aProjectsForGUI, 4);
            // The first listed other project is preselected.
            oProjectCB.DefaultVal = aProjectsForGUI.__GetElement(0, 1);
            oDynamicDrawer.Add(Language.GetLang("LANG_PROJECT"), Vulcan.__Usual.op_Implicit((object)oProjectCB));
            var oDialog = new DynamicGUIDialog(Vulcan.__Usual.op_Implicit((object)this), 1, Language.GetLang("LANG_CHOOSE_PROJECT"),
                Vulcan.__Usual.op_Implicit((object)oDynamicDrawer));
            oDialog.Show(3);
            if (oDialog.Result != 1 ||
                VulcanRTFuncs.Functions.Empty(oDialog.Values.__GetElement(0)))
            {
                oResult = null;
                return oResult;
            }

            oProjectMoveTo = (Project) Vulcan.__Usual.ToObject(oDialog.Values.__GetElement(0));
        }

        oResult = oProjectMoveTo;
        return oResult;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void SearchAdvanced(params Vulcan.__Usual[] args)
    {
        _SearchAdvanced(null);
    }

    /// <summary>
    /// Shows the system picker for the given project, with its name added to the caption. It
    /// returns the selected systems, or null when the dialog is not confirmed.
    /// </summary>
    private Vulcan.__Array GetSystemsToMove(Project oFromProject)
    {
        Vulcan.__Array oResult;
        var oDialog = new TdbChooseSystemDialog(Vulcan.__Usual.op_Implicit((object)this), Vulcan.__Usual.op_Implicit((object)oFromProject));
        oDialog.Caption = oDialog.Caption + " (" + oFromProject.Name + ")";
        oDialog.Show(3);
        if (oDialog.Result != 1)
            return null;

        var aResult = oDialog.SelectedItems;
        oResult = aResult;
        return oResult;
    }

    /// <summary>
    /// Moves systems between the current project and another one. With lFromCurrent, systems are
    /// chosen from the current project and the target project afterwards. Without it, a source
    /// project is chosen first, its systems next, and the current project is the target. A contract
    /// is then chosen from the target project's manager, and move_system runs once per system.
    /// </summary>
    private void DoMoveSystemToAnotherProject(bool lFromCurrent)
    {
        Project oToOrFromProject;
        DynamicGUIDialog oDialog;
        uint i, nSystems;
        TdbManager oToOrFromManager;
        Vulcan.__Array aSystemsToMove;
        Project oSystemInProject;
        if (lFromCurrent)
        {
            aSystemsToMove = GetSystemsToMove(oProject);
            if (VulcanRTFuncs.Functions.Empty(aSystemsToMove))
                return;
            oToOrFromProject = GetProjectToMoveToOrFrom();
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oToOrFromProject)))
                return;
            // A separate TdbManager for the target project supplies that project's contracts and
            // default contract for the dialog below.
            oToOrFromManager = new TdbManager(Vulcan.__Usual.op_Implicit((object)oToOrFromProject));
        }
        else
        {
            oSystemInProject = GetProjectToMoveToOrFrom();
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSystemInProject)))
                return;
            aSystemsToMove = GetSystemsToMove(oSystemInProject);
            if (VulcanRTFuncs.Functions.Empty(aSystemsToMove))
                return;
            oToOrFromManager = (TdbManager) oProject.TdbManager;
            oToOrFromProject = oProject;
        }

        //velg kontrakt for systemets komponenter.
        var aContracts = oToOrFromManager.Contracts;
        var cContractNo = oToOrFromManager.DefaultContractNo;
        var oDrawer = new DrawerProperties();
        oDrawer.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 300 });
        var oDynamicDrawer = new DynamicGUIDrawer(Vulcan.__Usual.op_Implicit((object)oDrawer));
        oDynamicDrawer.Add(
            "Velg hvilken kontrakt systemet og dets komponenter som flyttes skal få. Alle som flyttes får denne uavhengig av tidligere kontrakt.");
        var oContractCB = new GUIElementComboBox(aContracts, 4);
        oContractCB.DefaultVal = cContractNo;
        oDynamicDrawer.Add(Language.GetLang("LANG_CONTRACT"), Vulcan.__Usual.op_Implicit((object)oContractCB));
        oDialog = new DynamicGUIDialog(Vulcan.__Usual.op_Implicit((object)this), 1, Language.GetLang("LANG_CHOOSE_CONTRACT"),
            Vulcan.__Usual.op_Implicit((object)oDynamicDrawer));
        oDialog.ElementAlignment = new Vulcan.__Array(new Vulcan.__Usual[] { 1 });
        oDialog.Show(3);
        // A cancelled dialog or empty values stop before any system is moved.
        if (oDialog.Result != 1 ||
            VulcanRTFuncs.Functions.Empty(oDialog.Values))
            return;

        var cNewContractNo = (string) oDialog.Values.__GetElement(0);
        nSystems = VulcanRTFuncs.Functions.ALen(aSystemsToMove);
        var oProgressDialog = new ProgressBarDialog(Vulcan.__Usual.op_Implicit((object)oProject.ShellWindow));
        oProgressDialog.Icon = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Icon(
            Vulcan.__Usual.op_Implicit((object)new Resource_IDT_HOUR_GLASS()), Vulcan.__Usual._NIL, 16, 16));
        oProgressDialog.Show(3);
        // Progress runs from 0 to the number of systems in steps of one, labelled with each system
        // number.
        oProgressDialog.Range = new Vulcan.VO.Range(0, nSystems);
        oProgressDialog.UnitSize = 1;
        for (i = 1u; i <= nSystems; i = i + 1u)
        {
            var oSystem = (TdbSystem) Vulcan.__Usual.ToObject(aSystemsToMove.__GetElement((int) i - 1));
            oProgressDialog.AppendProgress(oSystem.Number);
            // Each call passes the system id, the target project number and the chosen contract,
            // using the current project's connection.
            var oQuery = new SQLQuery(oProject.Connection, "SELECT move_system(?,?,?) ",
                new Vulcan.__Array(new Vulcan.__Usual[] { oSystem.ID, oToOrFromProject.Number, cNewContractNo }),
                new Vulcan.__Array(new Vulcan.__Usual[] { false, false, true }));
            // The first failed move stops the loop; systems already moved stay moved.
            if (!oQuery.Success)
            {
                oQuery.Close();
                break;
            }
            else
                oQuery.Close();
        }

        // The tree is refreshed even when the loop stopped early, so it shows whatever was moved.
        oProgressDialog.EndDialog(1);
        oNavWindow.RefreshSystemTree();
    }

    /// <summary>
    /// Builds the component/system toolbar with its buttons, the quick-search field and the
    /// user-view combobox, and installs it as the menu's toolbar. The view types are loaded from
    /// the database only on the first call.
    /// </summary>
    public virtual void _AddTdbCompSysToolbar(_Menu oMenu, bool lShowIfcButtons)
    {
        if (!lViewTypesLoaded)
        {
            lViewTypesLoaded = true;
            var oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM tdb_user_view_type ORDER BY type ",
                new Vulcan.__Array(new Vulcan.__Usual[0]), false);
            if (oQuery.Success)
            {
                // The leading empty string becomes the first combobox entry, which is selected
                // below.
                aViewTypes = new Vulcan.__Array(new Vulcan.__Usual[] { "" });
                while (!oQuery.EOF)
                {
                    VulcanRTFuncs.Functions.AAdd(aViewTypes, Library.Functions.FromDBToString(oQuery.FieldGetByName("type")));
                    oQuery.Skip(1);
                }
            }
            else
            {
                Library.Functions.DebugOutput("ERROR: Unable to build userviews combobox");
            }

            oQuery.Close();
        }

        var oToolbar = new _ToolbarWithIcons(Vulcan.__Usual.op_Implicit((object)oProject), 6);
        oToolbar.AppendItemAID(1230, new Resource_IDT_COMPONENT(), oMenu);
        oToolbar.AppendItemAID(1240, new Resource_IDT_SYSTEM(), oMenu);
        oToolbar.AppendItemAID(1239, new Resource_IDT_DISC_BLUE(), oMenu);
        var oManager = (TdbManager) oProject.TdbManager;
        // Items 1301 and 1154 are only added when the manager's EnableDV is set, and 1301 only if
        // the project also shows maintenance routines.
        if (oManager.EnableDV)
        {
            if (oProject.IsShowMaintenanceRoutinesForMidafen)
                oToolbar.AppendItemAID(1301, new Resource_IDT_DOCUMENT(), oMenu);
            oToolbar.AppendItemAID(1154, new Resource_IDT_SUPPLIER(), oMenu);
        }

        oToolbar.AppendItemAID(1292, new Resource_IDT_FIND(), oMenu);
        oToolbar.AppendItemAID(1263, new Resource_IDT_DOCUMENT(), oMenu);
        oToolbar.AppendItemAID(1390, new Resource_IDT_DOCUMENT(), oMenu);
        // The toolbar is set through the menu's Toolbar property, and the value returned is kept
        // in ToolBar.
        ToolBar = VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(Menu), "Toolbar", Vulcan.__Usual.op_Implicit((object)oToolbar));
        // Item 1292 gets a dropdown menu built from the project, the manager and the menu.
        oToolbar.EnableButtonDropDown(1292,
            new SearchDropDownMenu(Vulcan.__Usual.op_Implicit((object)oProject), 3,
                Vulcan.__Usual.op_Implicit((object)oManager), Vulcan.__Usual.op_Implicit((object)oMenu)), false);

        // The quick-search field is created fresh on every call, so oQuickSearchSLE always refers
        // to the one on the current toolbar.
        oQuickSearchSLE = new SearchSingleLineEdit(Vulcan.__Usual.op_Implicit((object)this), -1,
            Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point(0, 0)),
            Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(20, 150)));
        oQuickSearchSLE.SetStyle(8388608u, false);
        oQuickSearchSLE.SetStyle(4096u, false);
        oQuickSearchSLE.SetStyle(128u, true);
        oQuickSearchSLE.ToolTipText = Language.GetLang("LANG_PRESS_ENTER_TO_SEARCH") + "\r\n" +
                                      Language.GetLang("LANG_SEARCH_IN_NAME_OR_NUMBER");
        oQuickSearchSLE.SetCueBanner(Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
        oToolbar.AddBand(new Vulcan.__Symbol("SEARCHBAND"), Vulcan.__Usual.op_Implicit((object)oQuickSearchSLE), -1, 80, 20,
            Language.GetLang("LANG_QUICK_SEARCH"));

        oUserViewsCB = new Vulcan.VO.ComboBox(Vulcan.__Usual.op_Implicit((object)this), -1,
            Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Point()),
            Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(200, 20)), 2);
        oToolbar.AddBand(new Vulcan.__Symbol("USERVIEWSFILTER"), Vulcan.__Usual.op_Implicit((object)oUserViewsCB), -1, 100, 20,
            Language.GetLang("LANG_VIEW_FILTER"));
        // The view-type array is filled in before the first entry is selected.
        oUserViewsCB.FillUsing(aViewTypes);
        oUserViewsCB.CurrentItemNo = 1;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual void AddComponent(params Vulcan.__Usual[] args)
    {
        _AddComponent(null);
    }

    /// <summary>
    /// Opens the add-component dialog for a system on the system tree tab and adds the chosen
    /// records to the list. Without an explicit system, the selected list record decides: a system
    /// is used itself, and a component gives its System; any other selection does nothing.
    /// </summary>
    public virtual void _AddComponent(TdbAbstractSystem oSystem)
    {
        if (!lSystemTreeSelected) return;
        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSystem)))
        {
            oListWindow.SetFocus();
            DBRecord oRecord = oListWindow.GetSelectedDBRecord();
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oRecord))) return;
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oRecord), "TDBSYSTEM"))
                oSystem = (TdbAbstractSystem) oRecord;
            else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((object)oRecord), "TDBCOMPONENT"))
                oSystem = ((TdbComponent) oRecord).System;
            else
                return;
        }

        // A component whose System is empty ends here with a debug message.
        if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oSystem)))
        {
            Library.Functions.DebugOutput("ERROR: empty system - not adding component");
            return;
        }

        var oDialog = new TdbAddComponentDialog(Vulcan.__Usual.op_Implicit((object)this),
            Vulcan.__Usual.op_Implicit((object)oProject), Vulcan.__Usual.op_Implicit((object)oSystem));
        oDialog.Show(3);
        // Only a confirmed dialog adds items, one list Add per selected record.
        if (oDialog.Result == 1)
        {
            Vulcan.__Array aItems = oDialog.SelectedItems;
            var nItems = VulcanRTFuncs.Functions.ALen(aItems);
            for (var i = 1u; i <= nItems; i = i + 1u)
                oListWindow.Add((DBRecord) Vulcan.__Usual.ToObject(aItems.__GetElement((int) i - 1)));
        }
    }

    public virtual void AddLevelItem(TdbLevelItem oLevelItem)
    {
        oNavWindow.AddLevelItem(oLevelItem);
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "lNext" })]
    public override Vulcan.__Usual OnTabKey(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oControl = default;
        if (args != null && args.Length > 0)
            oControl = args[0];

        // Tab cycles focus between the list and the navigation window; other controls are ignored.
        if (oControl == Vulcan.__Usual.op_Implicit((object)oListWindow))
            oNavWindow.SetFocus();
        else if (oControl == Vulcan.__Usual.op_Implicit((object)oNavWindow))
            oListWindow.SetFocus();
        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// The manager is cleared only when the base class allows the window to close.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oEvent = default;
        if (args != null && args.Length > 0)
            oEvent = args[0];

        var lClose = (bool) base.QueryClose(oEvent);
        if (lClose)
        {
            var oManager = (TdbManager) oProject.TdbManager;
            oManager.Clear();
        }

        return lClose;
    }

    /// <summary>
    /// Saves through the current detail window's SaveAll; with no detail window it returns false.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual bool Save(params Vulcan.__Usual[] args)
    {
        if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oTabWindow)))
            return oTabWindow.SaveAll();
        return false;
    }

    /// <summary>
    /// When the navigation window finds the standard component, the list is reduced to that single
    /// item and focused; otherwise nothing changes.
    /// </summary>
    public virtual bool SelectStandardComponent(TdbStandardComponent oStdComp)
    {
        if (oNavWindow.SelectStandardComponent(oStdComp))
        {
            oStandardComponentList.Items = new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((object)oStdComp) });
            oStandardComponentList.SetFocus();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Accepts a drag only from a TDBLISTWINDOW or TDBSYSTEMTREEWINDOW. It stores the source window
    /// and dragged objects for MouseDrag and MouseButtonUp, and returns this window; any other
    /// source gets null.
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWin", "aObjects" })]
    public override Vulcan.__Usual StartDrag(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual oWin = default, aObjects = default;
        if (args != null && args.Length > 0)
        {
            oWin = args[0];
            if (args.Length > 1)
                aObjects = args[1];
        }

        if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oWin), "TDBLISTWINDOW") ||
            VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oWin), "TDBSYSTEMTREEWINDOW"))
        {
            // lDragFirst makes the first MouseDrag enter the drag image against this window.
            lDragFirst = true;
            oDragWindow = (Vulcan.VO.Window) Vulcan.__Usual.ToObject(oWin);
            aDragObjects = (Vulcan.__Array) aObjects;
            return Vulcan.__Usual.op_Implicit((object)this);
        }

        return Vulcan.__Usual.op_Implicit((object)null);
    }

    /// <summary>
    /// Replaces the list contents with standard components, but only while the standard component
    /// list is showing; otherwise the list is cleared and a debug message is written.
    /// </summary>
    public virtual Vulcan.__Array StdListItems
    {
        set
        {
            Library.Functions.ShowWaitCursor();
            if (!lStandardComponentListSelected)
            {
                Library.Functions.DebugOutput("ERROR: Trying to assign standard components, but std list is not selected");
                value = new Vulcan.__Array(new Vulcan.__Usual[0]);
            }

            oListWindow.Items = value;
            Library.Functions.ShowNormalCursor();
        }
    }
}
