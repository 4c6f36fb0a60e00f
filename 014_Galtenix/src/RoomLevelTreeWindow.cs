using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.ProjectLibrary.IFC;
using System;
using System.Runtime.InteropServices;
using TaskDialogInterop;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using IfcInfoLevelItem = WindowsLib.ProjectWindows.IfcInfoLevelItem;
using MarkRoomDialog = Torvoza.Galtenix.ProjectLibrary.MarkRoomDialog;
using RoomLevelChooseDialog = Desktop.Articles.RoomTreeDialog;


/// <summary>
/// The RoomLevelTreeWindow code
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomLevelTreeWindow : Vo.ProjectLibrary.AbstractLevelItemTreeWindow
{
	public RoomLevelTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

    private const int IDOK = 1;

    private const int PointerHourGlass = 5;

    private const int PointerArrow = 6;

    /// <summary>
    /// Empty while the model's spatial structure is not loaded.
    /// </summary>
    protected Array aIfcProjects;

    protected RoomManager oRoomManager;

    protected RoomItemListWindow oRoomListWindow;

    protected ZoneTreeView oZoneTreeView;

    /// <summary>
    /// ID for the next IfcSpatialStructureElementContainer created in this window.
    /// </summary>
    private int nContainerCounter;

    // The model viewer RoomTreeTab.SetIfcViewer hands to the page (IFCVIEWER), and the window's menu the toolbar
    // items are registered with (VO's oIfcViewer and oMenu ivars, which the built AbstractLevelItemTreeWindow lacks).
    protected IfcViewerWindow oIfcViewer;
    protected _Menu oMenu => this.Menu as _Menu;
    public virtual IfcViewerWindow IfcViewer { set { this.oIfcViewer = value; } }

    /// <summary>The selected tree item when it is a model container, else null.</summary>
    public virtual IfcSpatialStructureElementContainer GetSelectedElementContainer()
    {
        LevelItem oLevelItem = this.GetSelectedLevelItem();
        return oLevelItem as IfcSpatialStructureElementContainer;
    }

    /// <summary>
    /// <para>Description: ROOMLIBRARY Specific _GetRoomsFromArray function that returns rooms if selection contains valid rooms.</para>
    /// <para>Returns: Returns true if rooms are in selection.</para>
    /// <para>Area: ABSTRACT, LevelItemTreeWindow, IFCNODES</para>
    /// </summary>
    /// <param name="aObjects">Selected library objects</param>
    /// <returns>Array of room objects</returns>
#line 45 "IFC\\RoomLevelTreeWindow.prg"
    public virtual Array _GetRoomsFromArray(Array aObjects, bool lOnlyWithoutSpace)
    {
        uint i;
        Array aRooms;
        IfcSpace oIfcSpace;
        Room oRoom;
        DBRecord oLib;

        i = 1;
        aRooms = new __Array(new __Usual[0]);
        // ALen counts from 1 while the array indexer counts from 0, hence i - 1.
        for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aObjects); i = i + 1)
        {
            oLib = (DBRecord)__Usual.ToObject(aObjects[i - 1]);
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLib), "ROOM"))
            {
                oRoom = (Room)oLib;
                // With lOnlyWithoutSpace set, only rooms without a space are returned and spaces
                // are skipped entirely. Otherwise every room is returned plus the room linked to
                // each space, so a room selected together with its own space appears twice.
                if (!lOnlyWithoutSpace || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom.IfcSpace)))
                {
                    VulcanRTFuncs.Functions.AAdd(aRooms, __Usual.op_Implicit(oLib));
                }
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLib), "IFCSPACE"))
                {
                    oIfcSpace = (IfcSpace)oLib;
                    if (!lOnlyWithoutSpace && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oIfcSpace.Room)))
                    {
                        VulcanRTFuncs.Functions.AAdd(aRooms, __Usual.op_Implicit(oIfcSpace.Room));
                    }
                }
            }
        }

        return aRooms;
    }//Eof: _GetRoomsFromArray

    /// <summary>
    /// <para>Description: The TreeViewSelectionChanged method. Method is called when user clicks LeftMouse in the treeview and a item in the treeview is selected.</para>
    /// </summary>
    /// <param name="oTreeViewSelectionEvent">The selected treeviewitem, a ROOMLEVELITEM. Methods inherited from the ABSTRACTLEVELITEM</param>
#line 72 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
    public override Usual TreeViewSelectionChanged(params Usual[] a)
    {
        Usual oTreeViewSelectionEvent = a != null && a.Length > 0 ? a[0] : default(Usual);

        LevelItem oItem;
        base.TreeViewSelectionChanged(oTreeViewSelectionEvent);

        // ToolBar exists only while IFC levels are shown: ShowIFCLevels creates it and
        // HideIFCLevels destroys it.
        if (!VulcanRTFuncs.Functions.Empty(this.ToolBar))
        {
            oItem = this.GetSelectedLevelItem();
            // Toolbar command 1306 is enabled only for a room level or the top item, and disabled
            // for containers and every other item.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL") || VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM") || VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
            {

                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
                {
                    VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "DisableItem", 1306, oMenu);
                }
                else
                {
                    VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "EnableItem", 1306, oMenu);
                }
            }
            else
            {
                VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "DisableItem", 1306, oMenu);
            }
        }

        return __Usual._NIL;
    }//Eof: TreeViewSelectionChanged

    /// <summary>
    /// <para>Description: Method called when pressing the copy button in the topbar.</para>
    /// <para>Returns: Returns if level was copied. If function ends inproperly it returns false</para>
    /// <para>Area: RoomLevelTreeWindow</para>
    /// </summary>
    /// <returns>True or False</returns>
#line 110 "IFC\\RoomLevelTreeWindow.prg"
    public virtual bool CopyLevel()
    {
        return this.CopyOrMoveLevel(true);
    }//eof: CopyLevel

#line 182 "IFC\\RoomLevelTreeWindow.prg"
    public virtual Array IfcProjects
    {
        get
        {
            return this.aIfcProjects;
        }
    }

    /// <summary>
    /// <para>Description: The TreeViewFocusChanged method. Method is called when user clicks LeftMouse in the treeview and a item in the treeview is selected.</para>
    /// </summary>
    /// <param name="oTreeView">The treeview the item is focused in</param>
    /// <param name="oFocusChangeEvent">Focus change event</param>
#line 222 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { "oTreeView", "oFocusChangeEvent" })]
    public virtual Usual TreeViewFocusChanged(params Usual[] a)
    {
        Usual oTreeView = a != null && a.Length > 0 ? a[0] : default(Usual);
        Usual oFocusChangeEvent = a != null && a.Length > 1 ? a[1] : default(Usual);

        // Acts only when focus is gained, and tells the owner only if it implements CHILDGOTFOCUS.
        if (!VulcanRTFuncs.Functions.Empty(oFocusChangeEvent) && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus"))
        {

            if (!VulcanRTFuncs.Functions.Empty(this.Owner) && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "CHILDGOTFOCUS"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("CHILDGOTFOCUS"), new __Symbol("TREE"), __Usual.op_Implicit(this.GetSelectedLevelItem()));
            }
        }

        return __Usual._NIL;
    }//eof: TreeViewFocusChanged

    /// <summary>
    /// <para>Description: ROOMLibrary Specific. Copies the rooms in the selection to a level, using the choices made in the mark room dialog.</para>
    /// <para>Area: RoomLevelTreeWindow</para>
    /// </summary>
    /// <param name="aObjects">The objects to be copied</param>
    /// <param name="nLevelID">The id of the level to copy the rooms to</param>
#line 253 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void _CopyMoveRoom(Array aObjects, int nLevelID)
    {
        Room oRoom;
        RoomManager oRoomManager;
        Array aRooms;
        MarkRoomDialog oDlg;
        Array aValues;
        uint i;

        oRoomManager = (RoomManager)this.oProject.RoomManager;

        oDlg = new MarkRoomDialog(this, __Usual.op_Implicit(this.oProject));
        oDlg.Show(3);
        // Cancelling the dialog copies nothing.
        if (oDlg.Result == (Usual)IDOK)
        {
            aValues = oDlg.Values;
            aRooms = _GetRoomsFromArray(aObjects, false);
            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aRooms); i = i + 1)
            {

                oRoom = (Room)__Usual.ToObject(aRooms[i - 1]);
                // Empty entries are skipped.
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
                {
                    oRoomManager.CopyRoom(oRoom.ID, nLevelID, (bool)aValues[0], (string)aValues[1]);
                }
            }
        }
    }//eof: _CopyMoveRoom

    /// <summary>
    /// <para>Description: Method for adding a levelitem with ifc enabled.</para>
    /// </summary>
#line 327 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void AddLevel(params Usual[] a)
    {
        LevelItem oItem;
        IfcSpatialStructureElementContainer oContainer = null;

        oItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            oContainer = (IfcSpatialStructureElementContainer)oItem;
            // A container node holds model elements; its first child decides which type of level
            // is added.
            oItem = (LevelItem)__Usual.ToObject(oContainer.ChildElements[0]);
        }

        // Each type adds the one below it: project to site, site to building, building to storey.
        // A storey or any other item adds nothing, and room levels use the base behaviour.
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCPROJECT"))
        {
            this.IfcAddLevel(oContainer, (IfcSpatialStructureElement)oItem, "IFCSITE");
        }
        else
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSITE"))
            {
                this.IfcAddLevel(oContainer, (IfcSpatialStructureElement)oItem, "IFCBUILDING");
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCBUILDING"))
                {
                    this.IfcAddLevel(oContainer, (IfcSpatialStructureElement)oItem, "IFCBUILDINGSTOREY");
                }
                else
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ABSTRACTROOMLEVEL"))
                    {
                        base.AddLevel();
                    }
                }
            }
        }
    }//eof: AddLevel

    /// <summary>
    /// <para>Description: Method for creating rooms from spaces.</para>
    /// <para>Returns: Returns true if rooms was created.</para>
    /// <para>Area: ABSTRACT, LevelItemTreeWindow</para>
    /// </summary>
    /// <returns>True or False</returns>
#line 366 "IFC\\RoomLevelTreeWindow.prg"
    public virtual bool _CreateRoomsFromSelectedSpaces(Array aObjects, RoomLevel oLevel)
    {
        Array aSpaces;
        IfcSpace oSpace;
        Room oRoom;
        ProgressBarDialog oProgressBarDialog;
        uint i;
        uint iCount;
        IFCRoomWriter oIfcRoomWriter;

        aSpaces = this._GetIfcSpacesFromArray(aObjects, true);
        iCount = VulcanRTFuncs.Functions.ALen(aSpaces);
        // With nothing to convert, it returns false before any prompt.
        if (iCount == 0)
        {
            return false;
        }

        if (Library.Functions.YesNoBox(Language.GetLang("LANG_IFC_CREATE_ROOM"), Language.GetLang("LANG_IFC_CREATE_ROOM_LONG"), this) == false)
        {
            return false;
        }

        // Create the file writer
        oIfcRoomWriter = new IFCRoomWriter(this.oProject);

        //Create progress bar
        oProgressBarDialog = new ProgressBarDialog(__Usual.op_Implicit(this));
        // Range 0 to count with Position set to i, so the bar fills on the last space. Example: 4
        // spaces give positions 1 to 4 on a range of 0 to 4.
        oProgressBarDialog.Range = new Range(0, iCount);
        oProgressBarDialog.Show(3);

        // Create rooms from spaces which are not associated with a room
        for (i = 1; i <= iCount; i = i + 1)
        {

            oSpace = (IfcSpace)__Usual.ToObject(aSpaces[i - 1]);

            oProgressBarDialog.AppendProgress(oSpace.Name);
            oProgressBarDialog.Position = (int)i;

            // Create room
            oRoom = Room.Create(oLevel);
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
            {
                // Stops at the first room that can't be created; rooms already created and linked
                // stay. The progress dialog is closed on every exit.
                oProgressBarDialog.EndDialog(IDOK);
                return false;
            }

            oIfcRoomWriter.LinkSpaceAndRoom(oSpace, oRoom, true, true, true);
        }

        oProgressBarDialog.EndDialog(IDOK);
        return true;
    }//eof: _CreateRoomsFromSelectedSpaces

    /// <summary>
    /// <para>Description: Method for copying and moving a level to another level.</para>
    /// <para>Area: RoomLevelTreeWindow</para>
    /// </summary>
#line 437 "IFC\\RoomLevelTreeWindow.prg"
    public virtual bool CopyOrMoveLevel(bool lCopy)
    {
        RoomLevel oLevel;

        RoomLevel oNewLevel = null;

        RoomLevelChooseDialog oDlg;
        Array aValues;
        uint aLen;

        AbstractRoomLevel oRLItem;

        SQLQuery oSql;

        oLevel = (RoomLevel)this.GetSelectedLevelItem();

        //make a dialog for chosing a new location for this level

        oDlg = new RoomLevelChooseDialog(this, __Usual.op_Implicit(this.oProject), true, Language.GetLang("LANG_CHOOSE_LEVEL_TO_MOVE_TO"));


        oDlg.Show(3);
        aValues = oDlg.SelectedLevels;
        aLen = VulcanRTFuncs.Functions.ALen(aValues);

        // Exactly one chosen level with OK is required; anything else returns false.
        if (oDlg.Result == IDOK && aLen == 1)
        {

            oRLItem = (AbstractRoomLevel)__Usual.ToObject(aValues[0]);

            // The chosen room level must not contain rooms
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oRLItem), "ROOMLEVEL"))
            {
                // The query returns the target's ID only when no room row points at it, so no row
                // (EOF) means the target already holds rooms. The top item skips this check.
                oSql = new SQLQuery(this.oProject.Connection, "SELECT id FROM room_function_structure f WHERE f.id = ? AND id NOT IN (SELECT level FROM room WHERE level = f.id)", new __Array(new __Usual[] { oRLItem.ID }), new __Array(new __Usual[] { false }));
                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                if (oSql.EOF)
                {
                    oSql.Close();
                    Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_SELECTED_ROOM_LEVEL_HAS_ROOMS"), this);
                    return false;
                }

                oSql.Close();
            }

            // Copying or moving a level onto itself is refused.
            if (oLevel.ID == oRLItem.ID)
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CANT_COPY_ROOMLEVEL_TO_ITSELF"), this);
                return false;
            }
        }
        else
        {
            return false;
        }

        if (lCopy)
        {
            // For a copy the selected level is swapped for an in-memory duplicate with the same
            // ID. A number or name changed in the Properties dialog below then lands on the
            // duplicate, not on the level shown in the tree, while copy_room_level still receives
            // the source ID.
            oLevel = new RoomLevel(oLevel.ID, oLevel.Name, oLevel.Project, oLevel.Number, oLevel.ParentID);
        }

        //check that there is no room function with the same number at the new location
        while (true)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oRLItem), "RoomLevelTopItem"))
            {

                // Top-level rows have a NULL parent, so clashes there are found by project number
                // and level number instead of by parent ID.
                oSql = new SQLQuery(this.oProject.Connection, "SELECT * FROM room_function_structure WHERE parent IS NULL AND project_id=? AND no=?", new __Array(((ProjectBase)oRLItem.Project).Number, oLevel.Number), new __Array(false, false));
            }
            else
            {

                //check no
                oSql = new SQLQuery(this.oProject.Connection, "SELECT * FROM room_function_structure WHERE parent=? AND no=?", new __Array(oRLItem.ID, oLevel.Number), new __Array(false, false));
            }

            if (oSql.Success && oSql.RowCount > 0)
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_ENTER_FUNCTION_NUMBER_CAPTION"), Language.GetLang("LANG_ENTER_FUNCTION_NUMBER"), this);

                if (!this.Properties(oLevel, false))
                {
                    oSql.Close();
                    return false;
                }
            }
            else
            {
                break;
            }
        }

        oSql.Close();

        //if its copy call the proximity copy function
        if (lCopy)
        {

            oSql = new SQLQuery(this.oProject.Connection, "SELECT copy_room_level(?,?,?,?) as id", new __Array(oLevel.ID, oRLItem.ID, ((ProjectBase)oRLItem.Project).Number, oLevel.Number), new __Array(false, true, false, true));

            if (oSql.Success)
            {
                var lid = oSql.FieldGetIntByName("id");

                // only add the copy to the tree when it was made in this project
                if (((ProjectBase)oProject).Number == ((ProjectBase)oRLItem.Project).Number)
                {
                    oNewLevel = new RoomLevel(lid, "", this.oProject, "", 0);

                    oNewLevel.Load(null);

                    // copy_room_level is given the new number but not the name, so a name edited
                    // in the Properties loop is applied here to the loaded copy and saved.
                    oNewLevel.Name = oLevel.Name;

                    oNewLevel.Save();
                    this._AddLevelItem(oNewLevel);

                }
            }
            else
            {
                oSql.Close();
                return false;
            }

            oSql.Close();
            //rebuild the tree and scroll to the copied level
            this.oTreeView.DeleteAll();

            // The tree is cleared and rebuilt from a new top item with ID 0, whichever project
            // received the copy.
            this.oTopLevelItem = new RoomLevelTopItem(0, this.oProject.Name, this.oProject);

            this.BuildTreeView();

            // only when the copy was made in this project
            if (((ProjectBase)oProject).Number == ((ProjectBase)oRLItem.Project).Number)
            {
                this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(oRLItem.StrId));
                this.oTreeView.EnsureVisible(VulcanRTFuncs.Functions.String2Symbol(oNewLevel.StrId));
                this.oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(oNewLevel.StrId));
            }
        }
        else
        {
            //else move

            //set the olevel's parentid to the returned level's id
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oRLItem), "RoomLevelTopItem"))
            {

                // ParentID 0 places the level at the top of the target project.
                oLevel.ParentID = 0;
            }
            else
            {

                oLevel.ParentID = oRLItem.ID;
            }

            // HasChanged is set so Save writes the new parent and project.
            oLevel.HasChanged = true;

            oLevel.Project = oRLItem.Project;

            if (oLevel.Save())
            {
                this._DeleteLevelItem((TreeViewItem)oTreeView.GetSelectedItem());
                this.oTreeView.SetFocus();

                // A level moved to another project is only removed from this tree.
                if (((ProjectBase)oProject).Number == ((ProjectBase)oRLItem.Project).Number)
                {
                    //rebuild the tree and scroll to the moved level
                    this.oTreeView.DeleteAll();

                    this.oTopLevelItem = new RoomLevelTopItem(0, this.oProject.Name, this.oProject);

                    this.BuildTreeView();
                    this.oTreeView.Expand(VulcanRTFuncs.Functions.String2Symbol(oRLItem.StrId));
                    this.oTreeView.EnsureVisible(VulcanRTFuncs.Functions.String2Symbol(oLevel.StrId));
                    this.oTreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol(oLevel.StrId));
                }
            }
        }

        return true;
    }//eof: CopyOrMoveLevel

    /// <summary>
    /// <para>Description: Method for gettinf the IfcSpaces from an array of objects.</para>
    /// <para>Returns: Array of spaces</para>
    /// <para>Area: ABSTRACT, LevelItemTreeWindow</para>
    /// </summary>
    /// <param name="aObjects">Variable list of library objects</param>
    /// <returns>Array of library objects</returns>
#line 586 "IFC\\RoomLevelTreeWindow.prg"
    public virtual Array _GetIfcSpacesFromArray(Array aObjects, bool lOnlyModelObjects)
    {
        uint i;
        Array aSpaces;
        Room oRoom;
        IfcSpace oSpace;
        aSpaces = new __Array(new __Usual[0]);
        for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aObjects); i = i + 1)
        {

            // With lOnlyModelObjects set, rooms are skipped and only spaces without a room are
            // returned, which are the spaces that can become new rooms. Otherwise each room's
            // linked space and every space are returned, duplicates included.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects[i - 1], "ROOM") && !lOnlyModelObjects)
            {

                oRoom = (Room)__Usual.ToObject(aObjects[i - 1]);
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom.IfcSpace)))
                {
                    VulcanRTFuncs.Functions.AAdd(aSpaces, __Usual.op_Implicit(oRoom.IfcSpace));
                }
            }
            else
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aObjects[i - 1], "IFCSPACE"))
                {
                    oSpace = (IfcSpace)__Usual.ToObject(aObjects[i - 1]);
                    if (!lOnlyModelObjects || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSpace.Room)))
                    {
                        VulcanRTFuncs.Functions.AAdd(aSpaces, __Usual.op_Implicit(oSpace));
                    }
                }
            }
        }

        return aSpaces;
    }//eof: _GetIfcSpacesFromArray

    /// <summary>
    /// <para>Description: Method for opening the ifcrulewindow.</para>
    /// </summary>
#line 632 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void IfcOpenRuleWindow(params Usual[] a)
    {
        IfcRuleCheckerWindow oRuleWindow = new IfcRuleCheckerWindow(this.oProject.ShellWindow, __Usual.op_Implicit(this.oProject));
        // Owned by the shell window and centred before it is shown.
        Library.Functions.CenterWin(oRuleWindow);
        oRuleWindow.Show();
    }

    /// <summary>
    /// <para>Description: Method for moving a list of spaces and/or rooms to a new ifc location.</para>
    /// <para>Returns: Returns true if operation was suscessful.</para>
    /// <para>Area: RoomLevelTreeWindow</para>
    /// </summary>
    /// <param name="aObjects">The objects to be moved</param>
    /// <param name="oLevel">The ifc level to move them to</param>
#line 650 "IFC\\RoomLevelTreeWindow.prg"
    public virtual bool _MoveSelectedItemsToSpatialStructure(Array aObjects, IfcSpatialStructureElement oLevel)
    {
        Array aSpaces;

        Array aRooms;

        EDMIConnection lEDM;

        bool lMoved = false;
        IFCRoomWriter oIfcRoomWriter;

        lEDM = this.oProject.EDM;
        // A read-only model returns false before the user is asked.
        if (lEDM.ReadOnly)
        {
            return false;
        }

        if (Library.Functions.YesNoBox(Language.GetLang("LANG_MOVE_IN_BIM"), Language.GetLang("LANG_MOVE_SELECTED_ROOMS_TO") + " " + oLevel.Label, this) == false)
        {
            return false;
        }

        // The hourglass is set after the question and reset on both return paths below.
        this.Pointer = new Vulcan.VO.Pointer(PointerHourGlass);

        // Rooms without a space get one before the move
        aRooms = this._GetRoomsFromArray(aObjects, true);
        if (VulcanRTFuncs.Functions.ALen(aRooms) != 0)
        {

            // Create spaces corresponding to the rooms that don't have spaces
            oIfcRoomWriter = new IFCRoomWriter(this.oProject);
            if (!oIfcRoomWriter.CreateSpacesFromRooms(aRooms, null))
            {
                this.Pointer = new Vulcan.VO.Pointer(PointerArrow);
                return false;
            }
        }

        aSpaces = this._GetIfcSpacesFromArray(aObjects, false);

        lMoved = oLevel.MoveSpaces(aSpaces);

        this.Pointer = new Vulcan.VO.Pointer(PointerArrow);

        return lMoved;
    }//eof: _MoveSelectedItemsToSpatialStructure

    /// <summary>
    /// <para>Description: ROOMLibrary Specific DoMove virtual method. This method check what kind of object we are trying to move and what tlevel it is</para>
    /// <para>it is to be moved to and calls the appropriate internal methods.</para>
    /// <para>Returns: Returns true if operation was succesfull, false otherwise.</para>
    /// </summary>
    /// <param name="aObjects">The objects being moved, rooms or ifc spaces</param>
    /// <param name="oToLevelItem">The level item being moved to</param>
#line 716 "IFC\\RoomLevelTreeWindow.prg"
    public override bool DoMove(Array aObjects, LevelItem oToLevelItem)
    {
        RoomLevel oRoomLevel;

        bool lMoved = false;

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oToLevelItem), "ROOMLEVEL"))
        {
            oRoomLevel = (RoomLevel)oToLevelItem;
            // Levels with ID 0 or less and an empty selection fall through and return false.
            if (oRoomLevel.ID > 0 && VulcanRTFuncs.Functions.ALen(aObjects) != 0)
            {
                // Only the first object's type picks the action; the filters in the called methods
                // drop other types from a mixed selection.
                if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(aObjects[0]), "ROOM"))
                {
                    return this._MoveSelectedRoomsToFunctionStructure(aObjects, oRoomLevel);
                }
                else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(aObjects[0]), "IFCSPACE"))
                {
                    lMoved = this._CreateRoomsFromSelectedSpaces(aObjects, oRoomLevel);
                    return lMoved;
                }
            }
        }
        else
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oToLevelItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
            {
                IfcSpatialStructureElementContainer oIfcSSECContainer = (IfcSpatialStructureElementContainer)oToLevelItem;
                // The container's first child element is the target of the move.
                return this._MoveSelectedItemsToSpatialStructure(aObjects, (IfcSpatialStructureElement)__Usual.ToObject(oIfcSSECContainer.ChildElements[0]));
            }
        }

        return lMoved;
    }//eof: DoMove

    /// <summary>
    /// <para>Description: Method for moving or copying rooms to a room level. Administrators choose between copy and move, others copy.</para>
    /// <para>Returns: Returns false if the user cancelled, true otherwise.</para>
    /// <para>Area: RoomLevelTreeWindow</para>
    /// </summary>
    /// <param name="aObjects">The rooms to be moved or copied</param>
    /// <param name="oLevel">The room level to move or copy them to</param>
    public virtual bool _MoveSelectedRoomsToFunctionStructure(Array aObjects, RoomLevel oLevel)
    {
        Array aRooms;
        Room oRoom;
        int nLevelID = oLevel.ID;

        if ((int)this.oProject.User.AdmRights == 1)
        {
            uint i;
            uint iCount;
            RoomManager oRoomManager = (RoomManager)this.oProject.RoomManager;
            TaskDialogOptions oOptions;

            oOptions = default(TaskDialogOptions);
            oOptions.MainInstruction = Language.GetLang("LANG_MOVE_COPY_ROOM") + " " + oLevel.Label;
            oOptions.Title = Language.GetLang("LANG_COPY");
            // The task dialog is parented to the handle of the owner's owner.
            oOptions.OwnerHandle = (IntPtr)VulcanRTFuncs.Functions.__InternalSend(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.Owner), "Owner"), "Handle");
            oOptions.CommandButtons = new string[]
            {
                Language.GetLang("LANG_COPY") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD1"),
                Language.GetLang("LANG_MOVE") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD2"),
                Language.GetLang("LANG_CANCEL")
            };

            TaskDialogResult oResult = TaskDialog.Show(oOptions);

            // The result is an index into CommandButtons: 0 copies, 1 moves, and Cancel (2) or
            // closing the dialog returns false.
            if (oResult.CommandButtonResult == 1)
            {
                // Move
                aRooms = _GetRoomsFromArray(aObjects, false);
                iCount = VulcanRTFuncs.Functions.ALen(aRooms);
                for (i = 1; i <= iCount; i = i + 1)
                {
                    oRoom = (Room)__Usual.ToObject(aRooms[i - 1]);
                    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
                    {
                        // A move goes straight to MoveRoom, without the MarkRoomDialog that a copy
                        // shows.
                        oRoomManager.MoveRoom(oRoom.ID, nLevelID);
                    }
                }
            }
            else if (oResult.CommandButtonResult == 0)
            {
                // Copy
                _CopyMoveRoom(aObjects, nLevelID);
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Users without admin rights always copy. If MarkRoomDialog is cancelled there,
            // nothing is copied but the method still returns true.
            _CopyMoveRoom(aObjects, nLevelID);
        }

        return true;
    }//eof: _MoveSelectedRoomsToFunctionStructure



#line 796 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void _UpdateIfcStatusForLevels(Array aRoomLevels, Array aZones)
    {
        RoomLevel oLevel;
        IfcZone oZone;
        uint i;
        uint j;
        uint aZonesLen;
        uint aRoomLevelsLen;
        IfcRoomReader oReader;

        aZonesLen = VulcanRTFuncs.Functions.ALen(aZones);
        aRoomLevelsLen = VulcanRTFuncs.Functions.ALen(aRoomLevels);

        // The model's spatial structure is loaded only while aIfcProjects is empty and a model
        // connection exists. HideIFCLevels empties it, so the next show reloads it and adds its
        // tree items again.
        if (VulcanRTFuncs.Functions.Empty(aIfcProjects) && !VulcanRTFuncs.Functions.Empty(this.oProject.EDM))
        {
            oReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));
            aIfcProjects = oReader.GetSpatialStructure();

            if (!VulcanRTFuncs.Functions.Empty(aIfcProjects))
            {
                // IfcAddLevel numbers new containers from this counter, so it starts where the
                // loaded structure's own numbering ends.
                nContainerCounter = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aIfcProjects[0]), "ContainerCounter");
            }

            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aIfcProjects); i = i + 1)
            {
                this.AddTopItemWithChilds((LevelItem)__Usual.ToObject(aIfcProjects[i - 1]));
            }
        }

        for (i = 1; i <= aRoomLevelsLen; i = i + 1)
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aRoomLevels[i - 1], "ROOMLEVEL"))
            {
                oLevel = (RoomLevel)__Usual.ToObject(aRoomLevels[i - 1]);
                // Cleared first so a level whose zone has gone loses its link; passing an empty
                // zone array unlinks every room level. A level matches a zone when its FullNo
                // equals the zone name; if several match, the last one is kept.
                oLevel.IfcObject = null;

                for (j = 1; j <= aZonesLen; j = j + 1)
                {
                    oZone = (IfcZone)__Usual.ToObject(aZones[j - 1]);
                    if (oLevel.FullNo == oZone.Name)
                    {
                        oLevel.IfcObject = oZone;
                    }
                }
                // Refreshed once, with the final link, whether a zone matched or not.
                this.UpdateLevelItem(oLevel);
            }
        }

        //Update the root level's symbol to indicate connection
        if (VulcanRTFuncs.Functions.ALen(aIfcProjects) == 1)
        {
            UpdateLevelItem(this.oTopLevelItem);
        }


    }//eof: _UpdateIfcStatusForLevels



#line 921 "IFC\\RoomLevelTreeWindow.prg"
    public virtual bool MoveLevel()
    {
        return this.CopyOrMoveLevel(false);
    }//eof: MoveLevel

    /// <summary>
    /// <para>Description: Method for adding a levelitem with ifc enabled. For when using alt and right click.</para>
    /// </summary>
#line 934 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void AddLevel2(params Usual[] a)
    {
        LevelItem oItem;
        IfcSpatialStructureElementContainer oContainer = null;

        oItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            oContainer = (IfcSpatialStructureElementContainer)oItem;
            oItem = (LevelItem)__Usual.ToObject(oContainer.ChildElements[0]);
        }

        // Passes the selected element's own class name, so unlike AddLevel the new element has the
        // same IFC type as the element it is created under.
        this.IfcAddLevel(oContainer, (IfcSpatialStructureElement)oItem, VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(oItem)));

    }//eof: AddLevel2


    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method DeleteAllLevels</para>
    /// </summary>
#line 968 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteAllLevels(params Usual[] a)
    {
        // Requires AdmRights of 1, and the tree is rebuilt only when Remove succeeds.
        if ((int)this.oProject.User.AdmRights == 1)
        {
            if (this.oTopLevelItem.Remove())
            {
                this.oTreeView.DeleteAll();
                this.BuildTreeView();
            }
        }
    }//eof: DeleteAllLevels

    /// <summary>
    /// <para>Description: IFCROOMLibrary specific method DeleteLevelItem</para>
    /// </summary>
#line 986 "IFC\\RoomLevelTreeWindow.prg"
    public override void DeleteLevelItem()
    {
        LevelItem oItem;
        oItem = this.GetSelectedLevelItem();

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            this.IfcDeleteObject();
        }
        else
        {
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL"))
            {
                // Deleting a room level requires RoomRights of 1; other item types are not
                // deleted.
                if ((int)this.oProject.User.RoomRights == 1)
                {
                    base.DeleteLevelItem();
                }
            }
        }

    }//eof: DeleteLevelItem

    /// <summary>
    /// <para>Description: Method for Hiding the different IFC model levels.</para>
    /// </summary>
#line 1020 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void HideIFCLevels(params Usual[] a)
    {
        TreeViewItem oParent;
        TreeViewItem oItem;

        Array aRoomLevels;

        // reset the ifc status of the room levels
        aRoomLevels = this.GetLevelItems();
        this._UpdateIfcStatusForLevels(aRoomLevels, new Array(new __Usual[0]));

        // delete all ifclevels - ifccontainerlevels (type IFCSPATIALSTRUCTUREELEMENTCONTAINER in tree)
        oItem = (TreeViewItem)this.oTreeView.GetRootItem();
        while (!VulcanRTFuncs.Functions.Empty(oParent = oItem))
        {

            // The next sibling is read before the current item may be deleted, so the walk can go
            // on. Only top-level items are examined.
            oItem = (TreeViewItem)oParent.NextSibling;
            if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oParent.Value), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
            {
                this.oTreeView.DeleteItem(oParent.NameSym);
            }
        }

        this.oTreeView.DeleteItem(new __Symbol("IFCCOMPARELEVELITEM"));

        // Emptied so that the next _UpdateIfcStatusForLevels call reloads the spatial structure.
        this.aIfcProjects = new Array(new __Usual[0]);

        if (!VulcanRTFuncs.Functions.Empty(this.ToolBar))
        {
            VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "Hide");
            VulcanRTFuncs.Functions.__InternalSend(this.ToolBar, "Destroy");

            // Both references are cleared. Code that checks ToolBar for empty then leaves the
            // toolbar alone while IFC levels are hidden, and the split view is resized to take
            // back the toolbar's space.
            this.ToolBar = null;
            this.oImp.ToolBar = null;

            this.__ResizeSplitView();
        }

        base.HideIFCLevels();
    }//eof: HideIFCLevels

    /// <summary>
    /// <para>Description: Method for Fixing equipment member containment.</para>
    /// </summary>
#line 1079 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void FixEquipment()
    {
        LevelItem oItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            return;
        }
        else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            this.Pointer = new Vulcan.VO.Pointer(PointerHourGlass);
            IfcSpatialStructureElementContainer oIfcSSEC = (IfcSpatialStructureElementContainer)oItem;

            try
            {
                // Update the equipment containment
                for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(oIfcSSEC.ChildElements); i++)
                {
                    IfcSpatialStructureElement oIfcSpatialStructureElement = (IfcSpatialStructureElement)__Usual.ToObject(oIfcSSEC.ChildElements[i - 1]);
                    // One procedure call per element in the container, each followed by Success().
                    oProject.EDM.ExecuteQuerySimpleWithSession("galtenix", "fix_equipment_containment", new Array(new __Usual[] { oIfcSpatialStructureElement.ID }), false);
                    oProject.EDM.Success();
                }

                // Also update any open 3D views
                EDMConnectionManager oEDMConnectionManager = EDMConnectionManager.CreateWithExistingProjectConnection(oProject);
                oEDMConnectionManager.UpdateViewerModel(true);
            }
            catch (ApplicationException ex) when (ex.GetType() == typeof(EdmException) || ex.GetType() == typeof(EdmManagerException))
            {
                // Handle internal errors from EDM and managed code
                Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), ex.Message, this);
            }
            finally
            {
                this.Pointer = new Vulcan.VO.Pointer(PointerArrow);
            }
        }
        else
        {
            //Function is intended to be used with spatial structure element container and not it's children.
            Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), "Invalid selection", this);
        }
    }//eof: FixEquipment

    /// <summary>
    /// <para>Description: IFCRoomLibrary Specific IFCAddLevel Method</para>
    /// </summary>
#line 1143 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void IfcAddLevel(IfcSpatialStructureElementContainer oContainer, IfcSpatialStructureElement oParent, string cType)
    {
        IfcSpatialStructureElement oNew;

        string cName;
        string cInfo;

        DynamicGUIDialog oDlg;
        Array aValues;

        IfcSpatialStructureElementContainer oNewContainer;

        // Get the name and description of new site/building/building storey through a dialog.
        oDlg = new DynamicGUIDialog(this, 1, Language.GetLang("LANG_NEW") + " " + cType, new Array(Language.GetLang("LANG_NAME"), Language.GetLang("LANG_DESCRIPTION")), new Array("C", "C"), new Array("", ""), true, new Array(250, 250));
        oDlg.Show(3);

        //Set the icon
        oDlg.Icon = new Vulcan.VO.Icon(new Resource_IDT_IFC());

        // A cancelled dialog adds nothing.
        if (oDlg.Result == IDOK)
        {
            aValues = oDlg.Values;
            // Name and description are trimmed before the element is created.
            cName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aValues[0]));
            cInfo = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aValues[1]));
        }
        else
        {
            // User cancelled - just break
            return;
        }

        // IfcObject
        oNew = oParent.CreateChild(cType, cName, cInfo);

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNew)))
        {
            // A container with the same label is reused, so elements with equal labels share one
            // tree node. Only a new label gets a container, numbered from nContainerCounter and
            // placed under the selected container.
            oNewContainer = oContainer.FindChildContainer(oNew.Label);
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewContainer)))
            {
                oNewContainer = new IfcSpatialStructureElementContainer(nContainerCounter++, oContainer.GetChildClassName(), oNew.Label, this.oProject);
                // The parent StrId is set before AddLevelItem, so the node lands under the
                // selected container.
                oNewContainer.ParentStrId = oContainer.StrId;
                this.AddLevelItem(oNewContainer);
            }
            oNewContainer.AddChildElement(oNew);
        }
    }//eof: IfcAddLevel

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method IFCCheckEquipment</para>
    /// </summary>
#line 1202 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void IFCCheckEquipment(params Usual[] a)
    {
        VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("IFCCHECKEQUIPMENT"));
    }//eof: IFCCheckEquipment

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method IFCDeleteObject</para>
    /// </summary>
#line 1217 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void IfcDeleteObject(params Usual[] a)
    {
        IfcSpatialStructureElementContainer oContainer = this.GetSelectedElementContainer();

        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContainer)))
        {
            return;
        }
        IfcSpatialStructureElement oIfcElement = (IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements[0]);
        if (Library.Functions.YesNoBox(Language.GetLang("LANG_DELETE"), Language.GetLang("LANG_CONFIRM_DELETE") + " " + oIfcElement.Name, this) == false)
        {
            return;
        }

        IFCWriter oIfcW;
        TreeViewItem oParent = null;
        oIfcW = new IFCWriter(this.oProject);

        while (!VulcanRTFuncs.Functions.Empty(oContainer.ChildElements))
        {
            // Always index 0, because each successful delete removes that element from
            // ChildElements. The first failed delete ends the loop and leaves that element, the
            // rest, and the container node in place.
            oIfcElement = (IfcSpatialStructureElement)__Usual.ToObject(oContainer.ChildElements[0]);

            //Delete the object from ifc model
            if (oIfcW.DeleteIfcObject(oIfcElement))
            {
                //remove the element from array childelemnts in the container
                oContainer.RemoveChildElement(oIfcElement);

                //if all the children are removed the container should be removed from tree
                if (VulcanRTFuncs.Functions.Empty(oContainer.ChildElements))
                {
                    // The parent is read while the container node is still in the tree, before it
                    // is deleted.
                    oParent = (TreeViewItem)oTreeView.GetParentItem(VulcanRTFuncs.Functions.String2Symbol(oContainer.StrId));
                    oTreeView.DeleteItem(VulcanRTFuncs.Functions.String2Symbol(oContainer.StrId));
                    if (!VulcanRTFuncs.Functions.Empty(oParent))
                    {
                        oTreeView.EnsureVisible(oParent);
                    }
                    else
                    {
                        this.UpdateLevelItem(this.GetSelectedLevelItem());
                    }
                }
            }
            else
            {
                break;
            }
        }

        // The viewer is refreshed after the loop whether or not every delete succeeded.
        EDMConnectionManager lEDM = EDMConnectionManager.CreateWithExistingConnection(this.oProject, oProject.EDM);
        lEDM.UpdateViewerModel(true);
    }//eof: IfcDeleteObject

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method IFCEditObject</para>
    /// </summary>
#line 1310 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void IfcEditObject()
    {
        LevelItem oItem;
        IFCWriter oIfcW;
        IfcSpatialStructureElementContainer oContainer;
        TreeViewItem oViewItem;

        // update item in model,
        // update corresponding level item
        oItem = this.GetSelectedLevelItem();

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)) && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {

            oContainer = (IfcSpatialStructureElementContainer)oItem;
            if (!VulcanRTFuncs.Functions.Empty(oContainer.ChildElements))
            {
                oIfcW = new IFCWriter(this.oProject);
                // All child elements of the container are edited in one call.
                oIfcW.EditIfcObjects(oContainer.ChildElements);

                //check labels, maybe info have been changed so label must be "refreshed"
                if (oContainer.CheckIfUpdateLabel())
                {
                    // The tree text is refreshed only when CheckIfUpdateLabel reports a changed
                    // label.
                    oViewItem = this.GetSelectedItem();
                    oViewItem.TextValue = oContainer.Label;
                    this.oTreeView.SetItemAttributes(oViewItem);
                }
            }
        }
    }//eof: IfcEditObject

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method IFCSync</para>
    /// </summary>
#line 1365 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void IfcSync(params Usual[] a)
    {
        LevelItem oItem;
        AbstractRoomLevel oRLevel;
        Array aRoomLevels = new __Array(new __Usual[0]);

        oItem = this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ABSTRACTROOMLEVEL") == false)
        {
            Library.Functions.DebugOutput("ERROR: Not a room level - not adding");
            return;
        }
        else
        {
            IFCRoomWriter oIfcRoomWriter;
            IfcRoomReader oIfcRoomReader;

            oIfcRoomWriter = new IFCRoomWriter(this.oProject);
            oIfcRoomReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));

            oRLevel = (AbstractRoomLevel)oItem;

            // If we are selecting the room library we want to sync the whole project
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVELTOPITEM"))
            {
                // For the top item the whole project is synced and every level's icon is
                // refreshed.
                oIfcRoomWriter.IfcSyncProject();
                aRoomLevels = this.GetLevelItems();
            }
            else
            {
                // Setup level list
                VulcanRTFuncs.Functions.AAdd(aRoomLevels, __Usual.op_Implicit(oRLevel));

                // Get parent levels
                oItem = oItem.Parent;

                // The walk stops at the first ancestor that isn't a ROOMLEVEL, so the top item is
                // left out. UpdateIfcStatusForSelectedAndParentLevels walks ABSTRACTROOMLEVEL
                // instead.
                while (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMLEVEL"))
                {

                    VulcanRTFuncs.Functions.AAdd(aRoomLevels, __Usual.op_Implicit(oItem));
                    oItem = oItem.Parent;
                }

                // Add all child levels
                oRLevel.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));

                // Sync the selected room level recursively
                oIfcRoomWriter.IfcSyncLevels(aRoomLevels);
            }

            // Get all zones and update ifc icons
            Array aZones = oIfcRoomReader.GetFunctionalZones();
            // Zones are read after the sync, so the icons show what was just written.
            this._UpdateIfcStatusForLevels(aRoomLevels, aZones);

            // Update zone tree
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oZoneTreeView)))
            {
                // The zone tree is refreshed only when one was set through the ZoneTreeView
                // property.
                this.oZoneTreeView.UpdateIfcStatusForLevels();
            }

            // Update project window's status bar
            if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LEVELITEMCHANGED"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LEVELITEMCHANGED"), __Usual.op_Implicit(oRLevel));
            }

        }
    }//eof: IfcSync

    /// <summary>
    /// <para>Description: Adds the ifc items to the context menu of the tree.</para>
    /// </summary>
#line 1467 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { "oME" })]
    public override Usual MenuInit(params Usual[] a)
    {
        Usual oME = a != null && a.Length > 0 ? a[0] : default(Usual);

        Vo.ProjectLibrary._Menu oMenu;
        LevelItem oItem;

        // Base items come first; the IFC items below are appended after them.
        base.MenuInit(oME);

        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU"))
        {
            oMenu = (Vo.ProjectLibrary._Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oME), "Menu"));
            // -1 appends a separator. Item 1210 is always appended and enabled, and checked while
            // IFC levels are shown.
            oMenu.AppendItem(-1);
            oMenu.AppendItem(1210);
            oMenu.EnableItem(1210);
            oItem = this.GetSelectedLevelItem();
            if (this.lShowIfcLevels)
            {
                oMenu.CheckItem(1210);
            }
            if (this.lShowIfcLevels)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
                {
                    oMenu.AppendItem(1188);
                    oMenu.EnableItem(1188);
                    oMenu.EnableItem(1354);
                }
                else
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ABSTRACTROOMLEVEL"))
                    {
                        oMenu.AppendItem(1306);
                        oMenu.EnableItem(1306);
                        oMenu.AppendItem(1188);
                        oMenu.EnableItem(1188);
                    }
                }
            }

            // Item 1186 is added, checked, only while a viewer is open.
            if (!VulcanRTFuncs.Functions.Empty(this.oIfcViewer))
            {
                oMenu.AppendItem(-1);
                oMenu.AppendItem(1186);
                oMenu.CheckItem(1186);
                oMenu.EnableItem(1186);
            }
        }

        return __Usual._NIL;
    }//eof: MenuInit

    /// <summary>
    /// <para>Description: RoomLibrary Specific RenameLevel.</para>
    /// </summary>
#line 1529 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void RenameLevel(params Usual[] a)
    {
        RoomLevel oLevel;
        Array aLevels;
        int i;
        int iLen;
        string cNumber;
        LevelItem oItem;
        bool lChild;
        int nFuncNoAutoLevel;

        oItem = this.GetSelectedLevelItem();
        cNumber = "";
        if (VulcanRTFuncs.Functions.IsInstanceOf(oItem, "ROOMLEVEL"))
        {
            oLevel = (RoomLevel)oItem;
            nFuncNoAutoLevel = Library.Functions.FromDBToInt(((IUserPreferenceService)this.oProject.AppData).GetPreferenceValue("func_no_room_level_depth"));
            lChild = false;

            aLevels = new __Array(new __Usual[] { __Usual.op_Implicit(oLevel) });
            oLevel.RecursiveGetChildrenLevelsOfType(aLevels, new __Symbol("ROOMLEVEL"));

            iLen = (int)VulcanRTFuncs.Functions.ALen(aLevels);
            for (i = 1; i <= iLen; i = i + 1)
            {
                // Stops at the first level, the selected one or any descendant, with NoMembers
                // above 0.
                if ((lChild = VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aLevels[i - 1]), "NoMembers") > 0) == true)
                {
                    break;
                }
            }

            // Example: with the preference at 2, a level at depth 2 that has members below gets
            // the warning and its number is remembered; at depth 3 there is no warning.
            bool kMoreThenDepth = lChild && oLevel.Depth <= nFuncNoAutoLevel;
            if (kMoreThenDepth)
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_RENAME_LEVEL"), Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL"), this);
                cNumber = oLevel.Number;
            }
            base.RenameLevel();

            // cNumber is set only when the warning was shown, so descendants are reloaded only
            // then and only if the number really changed. This time the level itself is left out
            // of the array.
            if (!VulcanRTFuncs.Functions.Empty(cNumber) && !Library.Functions.StrEquals(cNumber, oLevel.Number))
            {
                // Number change - update children
                aLevels = new __Array(new __Usual[0]);
                oLevel.RecursiveGetChildrenLevelsOfType(aLevels, new __Symbol("ROOMLEVEL"));
                iLen = (int)VulcanRTFuncs.Functions.ALen(aLevels);
                for (i = 1; i <= iLen; i = i + 1)
                {
                    VulcanRTFuncs.Functions.__InternalSend(aLevels[i - 1], "Load", (Usual)(object)null);
                    this.UpdateLevelItem((LevelItem)__Usual.ToObject(aLevels[i - 1]));
                }
            }
        }
    }//eof: RenameLevel

    /// <summary>
    /// <para>Description: ABSTRACT Specific EditInline method, this method is called when you choose "Edit" from the levelitem context menu.</para>
    /// </summary>
#line 1642 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void EditInline(params Usual[] a)
    {
        LevelItem oItem = (LevelItem)this.GetSelectedLevelItem();
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "IFCSPATIALSTRUCTUREELEMENTCONTAINER"))
        {
            this.IfcEditObject();
        }
        else
        {
            // RenameLevel acts only on ROOMLEVEL items, so other non-container items do nothing
            // here.
            this.RenameLevel();
        }
    }//eof: Editinline

    /// <summary>
    /// <para>Description:  Method for printing the report from the toplevel</para>
    /// </summary>
#line 1666 "IFC\\RoomLevelTreeWindow.prg"
    public virtual void PrintReport()
    {
        JrxmlReportManager oReportManager = (JrxmlReportManager)this.oProject.ReportManager;
        oReportManager.RunReportShowDialog(3);

    }//eof: PrintReport

    /// <summary>
    /// <para>Description: Asks the shell window to save the ifc model.</para>
    /// </summary>
#line 1679 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void SaveIfcModel(params Usual[] a)
    {
        VulcanRTFuncs.Functions.Send(this.oProject.ShellWindow, new __Symbol("SAVEIFCMODEL"));
    }//eof:SaveIfcModel

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method ShowIFCLevels</para>
    /// </summary>
#line 1693 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public override void ShowIFCLevels(params Usual[] a)
    {
        Array aRoomLevels, aZones;
        LevelItem oIfcLevel;

        // Runs only with a model connection and when IFC levels aren't shown yet, so a second call
        // adds no second toolbar or compare node.
        if (!VulcanRTFuncs.Functions.Empty(this.oProject.EDM) && this.lShowIfcLevels == false)
        {
            this.ToolBar = new RoomLevelTreeWindowIfcToolbar(this, __Usual.op_Implicit(this.oProject), this.oProject.ShellWindow.Menu);
            aZones = ((IfcRoomReader)new IfcRoomReader(__Usual.op_Implicit(this.oProject))).GetFunctionalZones();
            aRoomLevels = this.GetLevelItems();
            // This call also loads the spatial structure, since aIfcProjects is empty at this
            // point.
            _UpdateIfcStatusForLevels(aRoomLevels, aZones);

            oIfcLevel = new IfcInfoLevelItem(Language.GetLang("LANG_IFC_COMPARE_DB_AND_MODEL"), __Usual.op_Implicit(this.oProject), "IfcCompareLevelItem");

            oIfcLevel.AppendChild(new RoomsInDbNotInModel(Language.GetLang("LANG_ROOMS_ONLY_IN_DB"), __Usual.op_Implicit(this.oProject), "RoomsInDbNotInModel"));
            oIfcLevel.AppendChild(new SpacesInModelNotInDb(Language.GetLang("LANG_ROOMS_ONLY_IN_MODEL"), __Usual.op_Implicit(this.oProject), "SpacesInModelNotInDb"));
            oIfcLevel.AppendChild(new SpacesInModelWithDupicateNames(Language.GetLang("LANG_DUPLICATE_SPACE_NUMBERS"), __Usual.op_Implicit(this.oProject), "SpacesInModelWithDupicateNames"));

            this.AddTopItemWithChilds(oIfcLevel);

            base.ShowIFCLevels();
        }
    }//eof: ShowIFCLevels

    /// <summary>
    /// <para>Description: IFCRoomLibrary specific method UpdateIfcStatusForSelectedAndParentLevels.</para>
    /// </summary>
#line 1723 "IFC\\RoomLevelTreeWindow.prg"
    [ClipperCallingConvention(new string[] { })]
    public virtual void UpdateIfcStatusForSelectedAndParentLevels(params Usual[] a)
    {
        LevelItem oSelectedItem = this.GetSelectedLevelItem();

        // Check selected nodes parents for type AbstractRoomLevel
        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oSelectedItem), "ABSTRACTROOMLEVEL") == false)
        {
            return;
        }
        else
        {
            AbstractRoomLevel oRLevel;
            Array aRoomLevels = new __Array(new __Usual[0]);
            oRLevel = (AbstractRoomLevel)oSelectedItem;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRLevel)))
            {
                return;
            }

            VulcanRTFuncs.Functions.AAdd(aRoomLevels, __Usual.op_Implicit(oRLevel));

            // Get parent levels
            oSelectedItem = oRLevel.Parent;

            // ABSTRACTROOMLEVEL includes the top item, unlike the walk in IfcSync.
            while (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oSelectedItem), "ABSTRACTROOMLEVEL"))
            {
                VulcanRTFuncs.Functions.AAdd(aRoomLevels, __Usual.op_Implicit(oSelectedItem));
                oSelectedItem = oSelectedItem.Parent;
            }

            // Add all child levels
            oRLevel.RecursiveGetChildrenLevelsOfType(aRoomLevels, new __Symbol("ROOMLEVEL"));

            // Update IFC Status
            IfcRoomReader oIfcRoomReader;

            Array aZones;

            oIfcRoomReader = new IfcRoomReader(__Usual.op_Implicit(this.oProject));

            // Get current status on all zones and update ifc icons
            aZones = oIfcRoomReader.GetFunctionalZones();
            this._UpdateIfcStatusForLevels(aRoomLevels, aZones);
        }
    }//eof: UpdateIfcStatusForSelectedAndParentLevels



#line 1822 "IFC\\RoomLevelTreeWindow.prg"
    public virtual ZoneTreeView ZoneTreeView
    {
        set
        {
            // Write-only; IfcSync reads the field to refresh the zone tree.
            this.oZoneTreeView = value;
        }
    }//eof: ZoneTreeView

}
