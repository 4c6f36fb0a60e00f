/*
 * Serves as the shared base for room import dialogs. Initialize draws two bordered groups, first
 * the folder picker with a subdirectory checkbox, then the room identification option, split
 * character, delete-existing checkbox and comment field. LoadRoomsMaps reads the project's
 * non-deleted rooms and indexes them by the identifier selected in the combo box. Because
 * LoadRoomsMaps reads oOptions, Initialize must run first. Subclasses call Initialize from their
 * constructor and LoadRoomsMaps inside DoActions.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Library;

public abstract class RoomImporterDialog : FileImportDialog
{
    /// <summary>
    /// The combo box stores these members' int values (0 to 3), so LoadRoomsMaps can cast its value
    /// straight back to this enum.
    /// </summary>
    public enum IdOption
    {
        RoomId,
        RoomFunctionNumber,
        ArchitectNumber,
        UserRoomNumber
    }

    /// <summary>
    /// Several rooms can share one identifier value, so each key holds a list, kept in the query's
    /// room_func_no order.
    /// </summary>
    protected Dictionary<string, List<Room>> oAllRooms;
    protected GUIElementText oGEComment;
    protected GUIElementComboBox oOptions;
    protected GUIElementLogical oGEDeleteExisting;
    protected GUIElementText oGESplitChar;

    public abstract override void DoActions();

    public RoomImporterDialog(IntPtr oOwner, Project oProject)
        : base(oOwner, oProject)
    {
    }

    protected virtual void LoadRoomsMaps()
    {
        SQLQuery qRooms;
        Room oRoom;
        string cId = "";

        oAllRooms = new Dictionary<string, List<Room>>();
        // The selected combo value is cast to IdOption. A value that matches no branch below would
        // leave every key at "".
        IdOption nOption = (IdOption)__Usual.ToObject(oOptions.Control.Value);
        var qConn = this.oProject.Connection;
        // The single parameter is the project number. Deleted rooms and rooms whose level belongs
        // to another project are excluded.
        string Sql =
            @"SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists " +
            @" FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE f.project_id = ? AND deleted IS FALSE ORDER BY room_func_no";

        qRooms = new SQLQuery(qConn, Sql, new __Array(new __Usual[] { this.oProject.Number }));

        // On a failed query the map stays empty, so every file in the import is reported as room
        // not found.
        if (qRooms.Success == false)
        {
            qRooms.Close();
            return;
        }
        while (!qRooms.EOF)
        {
            oRoom = new Room((int)qRooms.FieldGetByName("id"), this.oProject, qRooms, true);
            if (nOption == IdOption.RoomId)
            {
                cId = oRoom.ID.ToString();
            }
            else if (nOption == IdOption.RoomFunctionNumber)
            {
                cId = oRoom.RoomFunctionNumber;
            }
            else if (nOption == IdOption.ArchitectNumber)
            {
                cId = oRoom.ArcitectNumber;
            }
            else if (nOption == IdOption.UserRoomNumber)
            {
                cId = oRoom.UserRoomNumber;
            }
            // A null identifier becomes the key "", which puts all rooms without that number in
            // one list.
            cId = (cId??"").ToUpper();
            if (oAllRooms.ContainsKey(cId))
            {
                oAllRooms[cId].Add(oRoom);
            }
            else
            {
                List<Room> aList = new List<Room>();

                aList.Add(oRoom);
                oAllRooms.Add(cId, aList);
            }
            // Moves to the next row; the loop ends when EOF is reached.
            qRooms.Skip(1);
        }
        qRooms.Close();
    }

    protected void Initialize(string cDeleteExistingLabel, string cCommentLabel)
    {
        DynamicGUIDrawer oDrawer;
        DrawerProperties oDP;
        BoundingBox oBox;
        int nWidth1 = 250;
        // The text fields span the remaining canvas width. For example, a canvas 600 wide gives
        // 600 - 250 - 22 - 10 = 318.
        int nWidth2 = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "width") - nWidth1 - 22 - 10);

        oDP = new DrawerProperties();
        oDP.ColumnWidth = new __Array(new __Usual[1] { nWidth1 });
        oDP.DrawBorder = true;
        oDP.BorderLabel = Languages.Language.GetLang("LANG_FOLDER");
        oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDP));

        oDrawer.Add(
            Languages.Language.GetLang("LANG_SELECT_FOLDER") + ":",
            oGEFolderButton = new GUIElementButton("ChooseFolder", 2, "", "", new Dimension(nWidth2, 20)));
        oDrawer.Add(
            Languages.Language.GetLang("LANG_INCLUDE_SUB_DIRECTORIES") + ":",
            oGEIncludeSubDirs = new GUIElementLogical());

        // The returned bounding box of the folder group is used to place the options group
        // directly below it.
        oBox = oDrawer.Draw(this, new Point(5, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Top") - 10));

        oDP.BorderLabel = Languages.Language.GetLang("LANG_SELECT_OPTIONS");
        oDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDP));
        __Array OptionsArray = new __Array(new __Usual[0]);
        // The options are listed in a different order from the enum. Each entry pairs a label with
        // the enum's int value, and RoomFunctionNumber is the default.
        VulcanRTFuncs.Functions.AAdd(OptionsArray, new __Array(new __Usual[] { Languages.Language.GetLang("LANG_ROOM_FUNC_NO_LONG"), (int)IdOption.RoomFunctionNumber }));
        VulcanRTFuncs.Functions.AAdd(OptionsArray, new __Array(new __Usual[] { Languages.Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), (int)IdOption.ArchitectNumber }));
        VulcanRTFuncs.Functions.AAdd(OptionsArray, new __Array(new __Usual[] { Languages.Language.GetLang("LANG_USERROOMNO"), (int)IdOption.UserRoomNumber }));
        VulcanRTFuncs.Functions.AAdd(OptionsArray, new __Array(new __Usual[] { Languages.Language.GetLang("LANG_ROOM_ID"), (int)IdOption.RoomId }));

        oOptions = new GUIElementComboBox(OptionsArray, 4, new Dimension(210, 20), "", false);
        oOptions.DefaultVal = (int)IdOption.RoomFunctionNumber;
        oDrawer.Add(Languages.Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"), oOptions);
        oDrawer.Add(Languages.Language.GetLang("LANG_SPLIT_CHAR"), oGESplitChar 
            = new GUIElementText(new Dimension(20, 20)));
        oDrawer.Add(cDeleteExistingLabel, oGEDeleteExisting=new GUIElementLogical());
        oDrawer.Add(cCommentLabel, oGEComment = new GUIElementText(new Dimension(nWidth2, 20)));

        // Starts at the folder group's left edge, 10 units above its bottom, so the two borders
        // line up.
        oDrawer.Draw(this, new Point(oBox.Left, oBox.Bottom - 10));
        AddButtons(false);
    }
}
