/*
 * Provides a tree window over room function-structure levels, with commands for moving or copying
 * rooms into a level and for copying, moving, renaming and deleting whole levels. A room drop goes
 * DoMove → _MoveSelectedRoomsToFunctionStructure, which either calls MoveRoom for each room or
 * goes through _CopyMoveRoom, where a MarkRoomDialog supplies the values for CopyRoom. CopyLevel
 * and MoveLevel both run CopyOrMoveLevel. That method checks the target in the database, makes the
 * user resolve any level-number clash, then saves the level or calls a stored copy function. It
 * then rebuilds the tree from a new RoomLevelTopItem. The methods share oProject, oTreeView and
 * oTopLevelItem, and they gate edits on the user's AdmRights or RoomRights.
 */
using System;
using Vulcan;
using Vo.Library;
using Vo.ProjectLibrary;
using Domain;
using Languages;
using TaskDialogInterop;
using Torvoza.Galtenix.Classes;
using VoFunctions = VulcanRTFuncs.Functions;
using Library_Functions = Library.Functions;

public class RoomLevelTreeWindow : AbstractLevelItemTreeWindow
{

    /// <summary>
    /// Array returned read-only through the IfcProjects property.
    /// </summary>
    protected __Array aIfcProjects;
    protected RoomManager oRoomManager;
    protected RoomItemListWindow oRoomListWindow;
    /// <summary>
    /// Assigned only through the write-only ZoneTreeView property.
    /// </summary>
    protected ZoneTreeView oZoneTreeView;

    private int nContainerCounter = 0;

    /// <summary>
    /// Builds a new array holding the elements of aObjects whose class is ROOM, kept in input
    /// order; for example [room A, level B, room C] gives [A, C]. Every element is cast to DBRecord
    /// first, so an element of another type throws InvalidCastException. With lOnlyWithoutSpace
    /// true no element is added, so the result is empty.
    /// </summary>
    public override __Array _GetRoomsFromArray(__Array aObjects, bool lOnlyWithoutSpace = false)
    {
        __Array aReturn = new __Array(new __Usual[0]);
        DBRecord oItem;
        uint nLen = VoFunctions.ALen(aObjects);

        // The VO-style loop counts from 1 to ALen, so element i is read at zero-based index i - 1.
        for (uint i = 1u; i <= nLen; i++)
        {
            oItem = (DBRecord)__Usual.ToObject(aObjects.__GetElement((int)i - 1));

            if (VoFunctions.IsInstanceOfUsual(oItem, "ROOM"))
            {
                if (!lOnlyWithoutSpace)
                {
                    VoFunctions.AAdd(aReturn, oItem);
                }
            }
        }

        return aReturn;
    }

    /// <summary>
    /// Takes the selection event from the first argument, or a default value when none is passed,
    /// and hands only that to the base handler.
    /// </summary>
    public override __Usual TreeViewSelectionChanged(params __Usual[] args)
    {
        __Usual oTreeViewSelectionEvent = default;
        if (args != null && args.Length > 0)
        {
            oTreeViewSelectionEvent = args[0];
        }

        base.TreeViewSelectionChanged(new __Usual[] { oTreeViewSelectionEvent });

        return __Usual._NIL;
    }

    public override void AddLevel2(params __Usual[] args)
    {
    }

    public override bool CopyLevel()
    {
        return this.CopyOrMoveLevel(true);
    }

    public override __Array IfcProjects
    {
        get { return aIfcProjects; }
    }

    /// <summary>
    /// args[0] is taken as the tree view and args[1] as the focus-change event; either may be
    /// missing, and then it stays default.
    /// </summary>
    public override __Usual TreeViewFocusChanged(params __Usual[] args)
    {
        __Usual oTreeView = default;
        __Usual oFocusChangeEvent = default;
        if (args != null && args.Length > 0)
        {
            oTreeView = args[0];
            if (args.Length > 1)
            {
                oFocusChangeEvent = args[1];
            }
        }

        // If the treeview gets focus, the owner (window) should get the same focus
        // So we can send to the window, to show the right toolbar (Section_Space_Window)
        if (!VoFunctions.Empty(oFocusChangeEvent) && (bool)VoFunctions.IVarGet(__Usual.ToObject(oFocusChangeEvent), "GotFocus"))
        {
            // The owner is notified only if it has a CHILDGOTFOCUS method, so owners without that
            // method are left alone. It receives the #TREE symbol and the currently selected level
            // item.
            if (!VoFunctions.Empty(this.Owner) && VoFunctions.IsMethod(__Usual.ToObject(this.Owner), "CHILDGOTFOCUS"))
            {
                VoFunctions.Send(this.Owner, (__Usual)new __Symbol("CHILDGOTFOCUS"), (__Usual)new __Symbol("TREE"), this.GetSelectedLevelItem());
            }
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Shows MarkRoomDialog and copies rooms only when the dialog result is 1. For each ROOM in
    /// aObjects it calls CopyRoom into nLevelID, passing the dialog's first value as it is and its
    /// second value cast to string. On any other result nothing is copied.
    /// </summary>
    public override void _CopyMoveRoom(__Array aObjects, int nLevelID)
    {
        RoomManager oRoomLevel = (RoomManager)oProject.RoomManager;

        MarkRoomDialog oDialog = new MarkRoomDialog(this, oProject);

        oDialog.Show((__Usual)3);

        if (((Vulcan.VO.DialogWindow)oDialog).Result == (__Usual)1)
        {
            __Array aValues = oDialog.Values;
            __Array aRooms = this._GetRoomsFromArray(aObjects, false);

            for (int i = 1; i <= (int)VoFunctions.ALen(aRooms); i++)
            {
                Room oRoom = (Room)__Usual.ToObject(aRooms.__GetElement(i - 1));

                if (!VoFunctions.Empty(oRoom))
                {
                    oRoomLevel.CopyRoom(oRoom.ID, nLevelID, aValues.__GetElement(0), (string)aValues.__GetElement(1));
                }
            }
        }
    }

    /// <summary>
    /// Adds a level only when the selected item is an ABSTRACTROOMLEVEL; for any other selection it
    /// does nothing.
    /// </summary>
    public override void AddLevel(params __Usual[] args)
    {
        LevelItem oAbstractLevelItem = this.GetSelectedLevelItem();

        if (VoFunctions.IsInstanceOfUsual(oAbstractLevelItem, "ABSTRACTROOMLEVEL"))
        {
            base.AddLevel();
        }
    }

    /// <summary>
    /// Users with Edit admin rights pick an action from a three-button task dialog. Other users go
    /// straight to the copy dialog. Returns false only when the task dialog ends on a button other
    /// than copy or move. It returns true even if the later MarkRoomDialog is cancelled.
    /// </summary>
    public override bool _MoveSelectedRoomsToFunctionStructure(__Array aObjects, RoomLevel oLevel)
    {
        bool lReturn;

        int nToLevelId = oLevel.ID;
        bool lSamePermissions = oProject.User.AdmRights == PermissionLevel.Edit;

        if (lSamePermissions)
        {
            RoomManager oRoomLevel = (RoomManager)oProject.RoomManager;
            TaskDialogOptions oOptions = new TaskDialogOptions();
            oOptions.MainInstruction = Language.GetLang("LANG_MOVE_COPY_ROOM") + " " + oLevel.Label;
            oOptions.Title = Language.GetLang("LANG_COPY");
            // The dialog is owned by the window handle of this window's owner's own Owner, one
            // level above the direct owner.
            oOptions.OwnerHandle = (IntPtr)VoFunctions.Send(VoFunctions.IVarGet(__Usual.ToObject(this.Owner), "Owner"), (__Usual)new __Symbol("Handle"));
            oOptions.CommandButtons = new string[] { Language.GetLang("LANG_COPY") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD1"),
                Language.GetLang("LANG_MOVE") + " - " + Language.GetLang("LANG_MOVE_COPY_ROOM_CMD2"),
                Language.GetLang("LANG_CANCEL") };

            TaskDialogResult oResult = TaskDialog.Show(oOptions);

            // CommandButtonResult is the zero-based index into CommandButtons: 0 is the copy
            // button, 1 the move button, and any other value, including Cancel at index 2, ends
            // the method with false.
            if (oResult.CommandButtonResult == 1)
            {
                __Array aRooms = this._GetRoomsFromArray(aObjects, false);
                uint nLen = VoFunctions.ALen(aRooms);

                for (uint i = 1u; i <= nLen; i++)
                {
                    Room oItem = (Room)__Usual.ToObject(aRooms.__GetElement((int)i - 1));

                    if (!VoFunctions.Empty(oItem))
                    {
                        // Each room is moved directly by ID with no further dialog.
                        oRoomLevel.MoveRoom(oItem.ID, nToLevelId);
                    }
                }
            }
            else if (oResult.CommandButtonResult == 0)
            {
                // Copying still needs the MarkRoomDialog confirmation inside _CopyMoveRoom.
                this._CopyMoveRoom(aObjects, nToLevelId);
            }
            else
            {
                lReturn = false;
                return lReturn;
            }

            lReturn = true;
        }
        else
        {
            // eg : functionstructure of other user (sharing mode)
            this._CopyMoveRoom(aObjects, nToLevelId);

            lReturn = true;
        }

        return lReturn;
    }

    /// <summary>
    /// A true result from CopyOrMoveLevel means the move went through, despite the variable name.
    /// </summary>
    public override bool MoveLevel()
    {
        bool lError = this.CopyOrMoveLevel(false);
        return lError;
    }

    /// <summary>
    /// Returns false when the chooser is cancelled, when it returns anything but exactly one level,
    /// or when a SQL query fails. It also returns false when a ROOMLEVEL target already has rooms,
    /// when the target is the source itself, or when the user cancels the number prompt. On success
    /// it rebuilds the tree and selects the copied or moved level.
    /// </summary>
    public override bool CopyOrMoveLevel(bool lCopy)
    {
        SQLQuery oSQLSelect;
        RoomLevel oFromLevel = (RoomLevel)this.GetSelectedLevelItem();
        AbstractRoomLevel oToLevelItem;
        RoomLevel oCopyLevel = null;

        // which roomlevel
        RoomLevelChooseDialog oRLCDialog = new RoomLevelChooseDialog(this, oProject, true, Language.GetLang("LANG_CHOOSE_LEVEL_TO_MOVE_TO"));
        ((Vulcan.VO.DialogWindow)oRLCDialog).Show((__Usual)3);

        __Array aLevels = oRLCDialog.SelectedLevels;
        uint nLen = VoFunctions.ALen(aLevels);

        // Both conditions are needed: a confirmed dialog with two levels chosen still aborts.
        if (((Vulcan.VO.DialogWindow)oRLCDialog).Result == (__Usual)1 && nLen == 1u)
        {
            oToLevelItem = (AbstractRoomLevel)__Usual.ToObject(aLevels.__GetElement(0));

            // The query returns the target's id only when no room row has level equal to it. So
            // EOF means the target holds rooms, and the copy or move is refused.
            if (VoFunctions.IsInstanceOfUsual(oToLevelItem, "ROOMLEVEL")) // check if no rooms in destination room level
            {
                SQLQuery oSql = new SQLQuery(oProject.Connection,
                    "SELECT id FROM room_function_structure f WHERE f.id = ? AND id NOT IN (SELECT level FROM room WHERE level = f.id)",
                    new __Array(new __Usual[] { oToLevelItem.ID }),
                    (__Usual)new __Array(new __Usual[] { false }));

                if (!oSql.Success)
                {
                    oSql.Close();
                    return false;
                }

                if (oSql.EOF)
                {
                    oSql.Close();
                    Library_Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_SELECTED_ROOM_LEVEL_HAS_ROOMS"), (Vulcan.VO.Window)this);
                    return false;
                }
                oSql.Close();
            }

            // The ID check stops a level being placed under itself.
            if (oFromLevel.ID == oToLevelItem.ID)
            {
                Library_Functions.InformationBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_CANT_COPY_ROOMLEVEL_TO_ITSELF"), (Vulcan.VO.Window)this);
                return false;
            }
        }
        else
        {
            return false;
        }

        if (lCopy)
        {
            // For a copy, a separate RoomLevel object is built from the source's fields. Number
            // edits made in the clash loop below then land on this object and not on the instance
            // held by the selected tree item.
            oFromLevel = new RoomLevel(oFromLevel.ID, oFromLevel.Name, oFromLevel.Project, oFromLevel.Number, oFromLevel.ParentID);
        }

        // Loops until no sibling under the target has the same number. At the top level siblings
        // are rows with a NULL parent in the target project; otherwise they are rows whose parent
        // is the target's ID. Each clash opens the Properties dialog so the user can change the
        // number, and cancelling ends the whole operation with false.
        while (true)
        {
            if (VoFunctions.IsInstanceOfUsual(oToLevelItem, "RoomLevelTopItem"))
            {
                oSQLSelect = new SQLQuery(oProject.Connection, "SELECT * FROM room_function_structure WHERE parent IS NULL AND project_id=? AND no=?",
                    new __Array(new __Usual[] { oToLevelItem.Project.Number, oFromLevel.Number }),
                    (__Usual)new __Array(new __Usual[] { false, false }));
            }
            else
            {
                oSQLSelect = new SQLQuery(oProject.Connection, "SELECT * FROM room_function_structure WHERE parent=? AND no=?",
                    new __Array(new __Usual[] { oToLevelItem.ID, oFromLevel.Number }),
                    (__Usual)new __Array(new __Usual[] { false, false }));
            }

            // When the query itself fails, Success is false and the loop also exits, so the
            // operation goes on without a uniqueness check.
            if (oSQLSelect.Success && oSQLSelect.RowCount > 0) // if there is another level with the current level number
            {
                Library_Functions.InformationBox(Language.GetLang("LANG_ENTER_FUNCTION_NUMBER_CAPTION"), Language.GetLang("LANG_ENTER_FUNCTION_NUMBER"), (Vulcan.VO.Window)this);
                if (!this.Properties(oFromLevel, false)) // doParent = false
                {
                    oSQLSelect.Close();
                    return false;
                }
            }
            else
            {
                break;
            }
        }

        oSQLSelect.Close();

        if (lCopy)
        {
            // The stored function copy_room_level receives the source ID, the target ID, the
            // target's project number and the possibly edited number, and returns the new level's
            // id.
            SQLQuery oSQL = new SQLQuery(oProject.Connection, "SELECT copy_room_level(?,?,?,?) as id",
                new __Array(new __Usual[] { oFromLevel.ID, oToLevelItem.ID, oToLevelItem.Project.Number, oFromLevel.Number }),
                (__Usual)new __Array(new __Usual[] { false, true, false, true }));

            if (!oSQL.Success)
            {
                oSQL.Close();
                return false;
            }

            int nCopyId = oSQL.FieldGetIntByName("id");

            // Only add, when items are on the same level
            if (oProject.Number == oToLevelItem.Project.Number)
            {
                // The new RoomLevel is loaded from the database by its id, then given the source's
                // name and saved again.
                oCopyLevel = new RoomLevel(nCopyId, "", oProject, "", 0);
                oCopyLevel.Load((SQLQuery)null);
                oCopyLevel.Name = oFromLevel.Name;
                oCopyLevel.Save();
                this._AddLevelItem(oCopyLevel);
            }

            oSQL.Close();

            // The tree is cleared and rebuilt from a new top item, so every node reflects the
            // database after the copy.
            oTreeView.DeleteAll();
            oTopLevelItem = new RoomLevelTopItem(0, oProject.Name, oProject);
            this.BuildTreeView();

            // Only add, when items are on the same level
            if (oProject.Number == oToLevelItem.Project.Number)
            {
                // oCopyLevel is only non-null inside this same-project branch, which is why the
                // expand and select steps repeat that check.
                oTreeView.Expand((__Usual)VoFunctions.String2Symbol(oToLevelItem.StrId));
                oTreeView.EnsureVisible((__Usual)VoFunctions.String2Symbol(oCopyLevel.StrId));
                oTreeView.SelectItem((__Usual)VoFunctions.String2Symbol(oCopyLevel.StrId));
            }
        }
        else
        {
            // Moving to the top item stores ParentID 0; otherwise the target's ID becomes the
            // parent. HasChanged is set so that Save writes the row, and the level takes on the
            // target's project.
            if (VoFunctions.IsInstanceOfUsual(oToLevelItem, "RoomLevelTopItem"))
            {
                oFromLevel.ParentID = 0;
            }
            else
            {
                oFromLevel.ParentID = oToLevelItem.ID;
            }

            oFromLevel.HasChanged = true;
            oFromLevel.Project = oToLevelItem.Project;

            if (oFromLevel.Save())
            {
                // The old tree node is removed only after Save succeeds; if Save fails the tree is
                // left unchanged.
                this._DeleteLevelItem((Vulcan.VO.TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem()));

                // ensure, that the whole treeview would be displayed / the focus
                // would be on the right item (bugfixing)
                ((Vulcan.VO.Control)oTreeView).SetFocus();

                // Only add, when items are on the same level
                if (oProject.Number == oToLevelItem.Project.Number)
                {
                    oTreeView.DeleteAll();

                    oTopLevelItem = new RoomLevelTopItem(0, oProject.Name, oProject);
                    this.BuildTreeView();

                    oTreeView.Expand((__Usual)VoFunctions.String2Symbol(oToLevelItem.StrId));

                    oTreeView.EnsureVisible((__Usual)VoFunctions.String2Symbol(oFromLevel.StrId));
                    oTreeView.SelectItem((__Usual)VoFunctions.String2Symbol(oFromLevel.StrId));
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Requires Edit admin rights. The tree is cleared and rebuilt from the existing top item only
    /// when its Remove succeeds.
    /// </summary>
    public override void DeleteAllLevels(params __Usual[] args)
    {
        if (oProject.User.AdmRights == PermissionLevel.Edit)
        {
            if (oTopLevelItem.Remove())
            {
                oTreeView.DeleteAll();
                this.BuildTreeView();
            }
        }
    }

    /// <summary>
    /// Only ROOMLEVEL items can be deleted, and only by users whose RoomRights, not AdmRights, are
    /// Edit.
    /// </summary>
    public override void DeleteLevelItem()
    {
        LevelItem oAbstractLevelItem = this.GetSelectedLevelItem();

        if (VoFunctions.IsInstanceOfUsual(oAbstractLevelItem, "ROOMLEVEL"))
        {
            if (oProject.User.RoomRights == PermissionLevel.Edit)
            {
                base.DeleteLevelItem();
            }
        }
    }

    /// <summary>
    /// Accepts a drop only onto a ROOMLEVEL with a positive ID and only when the first dropped
    /// object is a ROOM. Only that first element is checked; later non-room elements are filtered
    /// out by _GetRoomsFromArray. Any other drop returns false.
    /// </summary>
    public override bool DoMove(__Array aObjects, LevelItem oToLevelItem)
    {
        RoomLevel oRoomLevel;
        bool lReturn = false;

        if (VoFunctions.IsInstanceOfUsual(oToLevelItem, "ROOMLEVEL"))
        {
            oRoomLevel = (RoomLevel)oToLevelItem;

            if (oRoomLevel.ID > 0)
            {
                if (VoFunctions.ALen(aObjects) != 0u)
                {
                    if (VoFunctions.IsInstanceOf(__Usual.ToObject(aObjects.__GetElement(0)), "ROOM"))
                    {
                        lReturn = this._MoveSelectedRoomsToFunctionStructure(aObjects, oRoomLevel);
                    }
                }
            }
        }

        return lReturn;
    }

    public override __Usual MenuInit(params __Usual[] args)
    {
        __Usual oME = default;
        if (args != null && args.Length > 0)
        {
            oME = args[0];
        }

        base.MenuInit(new __Usual[] { oME });

        // The extra item is appended only when the event's Menu is a _MENU instance.
        if (VoFunctions.IsInstanceOfUsual(VoFunctions.IVarGet(__Usual.ToObject(oME), "Menu"), "_MENU"))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(VoFunctions.IVarGet(__Usual.ToObject(oME), "Menu"));

            oMenu.AppendItem((__Usual)(-1));
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Warns before renaming a level that contains rooms, itself or through any ROOMLEVEL below it,
    /// when its depth is within the func_no_room_level_depth preference. If the number then
    /// changes, every descendant level is reloaded and redrawn. For example, with the preference at
    /// 2, a depth-1 level whose child holds 3 rooms is warned about, and changing its number from
    /// 01 to 02 refreshes that child.
    /// </summary>
    public override void RenameLevel(params __Usual[] args)
    {
        LevelItem oAbstractLevelItem = this.GetSelectedLevelItem();
        RoomLevel oItem;
        string cOldNumber = "";

        if (VoFunctions.IsInstanceOf(oAbstractLevelItem, "ROOMLEVEL"))
        {
            oItem = (RoomLevel)oAbstractLevelItem;

            // The preference value is read through the project's AppData and converted with
            // FromDBToInt.
            int nDepth = Library_Functions.FromDBToInt((__Usual)Infrastructure.Preferences.UserPreferenceServiceExtensions.GetPreferenceValue((Infrastructure.Preferences.IUserPreferenceService)oProject.AppData, "func_no_room_level_depth"));

            // The array starts with the item itself, so its own rooms count; the recursive call
            // adds the descendants.
            __Array oLevels = new __Array(new __Usual[] { oItem });
            bool lHasRooms = false;
            oItem.RecursiveGetChildrenLevelsOfType(oLevels, new __Symbol("ROOMLEVEL"));
            int n = (int)VoFunctions.ALen(oLevels);

            for (int i = 1; i <= n; i++)
            {
                // Stops at the first level with NoMembers above zero.
                lHasRooms = VoFunctions.IVarGet(__Usual.ToObject(oLevels.__GetElement(i - 1)), "NoMembers") > (__Usual)0;
                if (lHasRooms)
                {
                    break;
                }
            }

            if (lHasRooms && oItem.Depth <= nDepth)
            {
                Library_Functions.InformationBox(Language.GetLang("LANG_RENAME_LEVEL"), Language.GetLang("LANG_CONFIRM_RENAME_ROOM_LEVEL"), (Vulcan.VO.Window)this);
                cOldNumber = oItem.Number;
            }

            base.RenameLevel();

            // cOldNumber is set only when the warning was shown, so children are refreshed only in
            // that case and only if the number really changed.
            if (!VoFunctions.Empty((__Usual)cOldNumber) && !Library_Functions.StrEquals(cOldNumber, oItem.Number))
            {
                // This second collection starts empty, so only the descendants are reloaded, not
                // the renamed item.
                oLevels = new __Array(new __Usual[0]);
                oItem.RecursiveGetChildrenLevelsOfType(oLevels, new __Symbol("ROOMLEVEL"));
                n = (int)VoFunctions.ALen(oLevels);

                for (int i = 1; i <= n; i++)
                {
                    RoomLevel oLevel = (RoomLevel)__Usual.ToObject(oLevels.__GetElement(i - 1));
                    oLevel.Load((SQLQuery)null);
                    this.UpdateLevelItem(oLevel);
                }
            }
        }
    }

    /// <summary>
    /// Inline edits go through RenameLevel, so they get the same warning and child refresh.
    /// </summary>
    public override void EditInline(params __Usual[] args)
    {
        this.RenameLevel();
    }

    public override void PrintReport()
    {
        // The cast assumes the project's report manager is a JrxmlReportManager; any other type
        // throws InvalidCastException.
        JrxmlReportManager oReportManager = (JrxmlReportManager)oProject.ReportManager;

        oReportManager.RunReportShowDialog(3);
    }

    /// <summary>
    /// Write-only property; the value is stored in oZoneTreeView.
    /// </summary>
    public override ZoneTreeView ZoneTreeView
    {
        set { oZoneTreeView = value; }
    }
}
