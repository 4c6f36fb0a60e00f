/*
 * Collects matching files from a chosen folder and builds an in-memory index of a project's rooms
 * so that imported files can be matched to rooms by name. FileImportDialog walks the folder tree
 * into a caller-supplied array and keeps the start button disabled until a non-empty folder is
 * chosen. RoomImporterDialog draws a folder panel and an options panel, and the options panel's
 * combo box decides which room field becomes the lookup key. Subclasses implement DoActions and
 * must call LoadRoomsMaps after the options are set, because the index is keyed by the option read
 * at load time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using System.IO;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.GUI;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

/// <summary>
/// The FileImportDialog class.
/// </summary>
public abstract class FileImportDialog : DialogWithProgressWindow
{
	public FileImportDialog(params Vulcan.__Usual[] args) : base(args) { }

	protected Project oProject;
	protected GUIElementButton oGEFolderButton;
	protected GUIElementLogical oGEIncludeSubDirs;

	/// <summary>
	/// Returns all files that maches the file extensions
	/// </summary>
	/// <param name="cPath">Path to check for files</param>
	/// <param name="lFollowSubDirs">True if sub directories should be included</param>
	/// <param name="cFileExtentions">A text with file extensions that could be checked for, like ".jpg;.png"</param>
	/// <param name="aFilesRes">Returns an array of found files</param>
	public override void _GetFiles(string cPath, Boolean lFollowSubDirs, string cFileExtentions, Array aFilesRes)
	{
		// aFilesFolders is the Directory() result: column 0 holds the entry name and column 4 the
		// attribute text, where "D" marks a folder.
		Array aFilesFolders;
		uint i, nCount;
		string cFilenameToCheck = "", cExtentionToCheck = "";

		// The path is normalised to end in a backslash so that the name concatenation below yields
		// a valid path; the recursive call already appends one, so it is not doubled.
		if (Functions.Right(cPath, 1) != @"\") cPath += @"\";
		// The 0x10 attribute asks for folders as well as files, which lets the same loop recurse
		// into subdirectories.
		aFilesFolders = Functions.Directory(cPath, 0x10);
		nCount = Functions.ALen(aFilesFolders);
		for (i = 1; i <= nCount; i++)
		{
			// The "." and ".." entries are skipped, or the recursion would revisit the current and
			// parent folders endlessly.
			if (aFilesFolders[(int)i - 1, 0] == "." || aFilesFolders[(int)i - 1, 0] == "..")
				continue;

			cFilenameToCheck = cPath + aFilesFolders[(int)i - 1, 0];

			if (aFilesFolders[(int)i - 1, 4] == "D")
			{
				// This is a folder
				if (lFollowSubDirs)
					_GetFiles(cFilenameToCheck + @"\", lFollowSubDirs, cFileExtentions, aFilesRes);
			}
			else
			{
				// The extension and the list are both upper-cased so matching ignores case,
				// like ".jpg;.png"; it is found by substring search in the list, and an empty list
				// accepts every file.
				cExtentionToCheck = Functions.Upper(System.IO.Path.GetExtension(cFilenameToCheck));
				if (Functions.InStr(cExtentionToCheck, Functions.Upper(cFileExtentions)) || cFileExtentions == "")
				{
					// Results accumulate in the caller's array across every recursion level, so
					// the caller passes an empty array once and reads all matches afterwards.
					Functions.AAdd(aFilesRes, cFilenameToCheck);
				}
			}
		}
	}

	//need to override choosing folder to disable the start button if no folder is choosen
    public override void ChooseFolder(params Usual[] args)
	{
        // If the dialog is cancelled, the previous folder and button state are kept; otherwise the
        // selection is cleared and the start button disabled before the new folder is checked, so
        // an empty selection leaves import blocked.
        StandardFolderDialog oFolder = new StandardFolderDialog(this, "");
        if (oFolder.Show() == false)
		{
			return;
		}
        this.oStartStopButton.Disable();
        oGEFolderButton.SetMethodResult("", "");
        if (Functions.Empty(oFolder.FolderName))
		{
		    return;
		}
        oGEFolderButton.SetMethodResult(oFolder.FolderName, oFolder.FolderName);
        this.oStartStopButton.Enable();
    }
}

public abstract class RoomImporterDialog : FileImportDialog
{
	public enum IdOption
	{
		RoomId,
		RoomFunctionNumber,
		ArchitectNumber,
		UserRoomNumber
	}

	/// <summary>
	/// Each key maps to a list because several rooms can share the same identifier value, and a
	/// matched file is then applied to all of them.
	/// </summary>
	protected Dictionary<string, List<Room>> oAllRooms;
	protected GUIElementText oGEComment;
	protected GUIElementComboBox oOptions;
	protected GUIElementLogical oGEDeleteExisting;
	protected GUIElementText oGESplitChar;

	public abstract override void DoActions();

	public RoomImporterDialog(Window oOwner, Project oProject) : base(oOwner, oProject)
	{
	}

	/// <summary>
	/// The roommap provides a map for checking which rooms that are in the database
	/// because is a lot faster to check a hash map than remote database.
	/// </summary>
    protected override void LoadRoomsMaps()
    {
		SQLQuery oSQLRooms;
		Room oRoom;
		string cRoomId = "";
		// The map is recreated before the query runs, so a failed query leaves an empty map rather
		// than stale entries and every file lookup then fails.
		oAllRooms = new Dictionary<string, List<Room>>();
		// The combo box value is cast to IdOption, which works because each combo item pairs a
		// label with an IdOption value in Initialize.
		IdOption enumOption = (IdOption)(Int32)this.oOptions.Control.Value;

        oSQLRooms = new SQLQuery(oProject.Connection, "SELECT r.*, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE f.project_id = ? AND deleted IS FALSE ORDER BY room_func_no", (Usual)oProject.Number);
		if (!oSQLRooms.Success)
		{
			oSQLRooms.Close();
			return;
		}
		for ( ; !oSQLRooms.EOF ; oSQLRooms.Skip(1))
		{
			oRoom = new Room((Int32)oSQLRooms.FieldGetByName("id"), this.oProject, oSQLRooms, true);
			if (enumOption == IdOption.RoomId)
				cRoomId = oRoom.ID.ToString();
			else if (enumOption == IdOption.RoomFunctionNumber)
				cRoomId = oRoom.RoomFunctionNumber;
			else if (enumOption == IdOption.ArchitectNumber)
				cRoomId = oRoom.ArcitectNumber;
			else if (enumOption == IdOption.UserRoomNumber)
				cRoomId = oRoom.UserRoomNumber;
			// Keys are upper-cased here and lookups upper-case file names too, so matching ignores
			// case, for example "a101" finds "A101".
			cRoomId = cRoomId.ToUpper();
			if (this.oAllRooms.ContainsKey(cRoomId) == true)
			{
				this.oAllRooms[cRoomId].Add(oRoom);
			}
			else
			{
				List<Room> oList = new List<Room>();
				oList.Add(oRoom);
				this.oAllRooms.Add(cRoomId, oList);
			}
		}
		oSQLRooms.Close();
	}

    protected sealed override void Initialize(String cDeleteExistingLabel, String cCommentLabel)
    {
        DynamicGUIDrawer oGUIDrawer;
        DrawerProperties oGUIDrawerProps;
		BoundingBox oBBox;
		Int32 AlgorithmsCanvasWidth = 250;
		// The right column width is what remains of the canvas after the 250-pixel label column
		// and 32 pixels of margins, so a canvas 800 wide gives 518.
		Int32 nRightWitdh = (Int32)(Functions.IVarGet(Usual.ToObject(this.CanvasArea), "width") - AlgorithmsCanvasWidth - 22 -10);
		////////// Folder ////////////
		oGUIDrawerProps = new DrawerProperties();
		oGUIDrawerProps.ColumnWidth = new Array(new Usual[] { AlgorithmsCanvasWidth });
		oGUIDrawerProps.DrawBorder = true;
		oGUIDrawerProps.BorderLabel = Language.GetLang("LANG_FOLDER");
		oGUIDrawer = new DynamicGUIDrawer(oGUIDrawerProps);
		oGUIDrawer.Add(
			(string)Language.GetLang("LANG_SELECT_FOLDER") + ":",
			oGEFolderButton = new GUIElementButton("ChooseFolder", 2, "", "", new Dimension(nRightWitdh,20)));
		oGUIDrawer.Add(
			Language.GetLang("LANG_INCLUDE_SUB_DIRECTORIES") + ":",
			oGEIncludeSubDirs = new GUIElementLogical());
		// The bounding box returned here positions the options panel 10 pixels below the folder
		// panel.
		oBBox = oGUIDrawer.Draw(this, new Point(5, Functions.IVarGet(Usual.ToObject(this.CanvasArea), "Top") - 10));

		////////// Options ////////////
		oGUIDrawerProps.BorderLabel = Language.GetLang("LANG_SELECT_OPTIONS");
		// The same properties object is reused, so the options panel keeps the 250-pixel column
		// and border and only the label changes.
		oGUIDrawer = new DynamicGUIDrawer(oGUIDrawerProps);
		Array aOptions = new Array(new Usual[0]);
		Functions.AAdd(aOptions, new Array(new Usual[] { Language.GetLang("LANG_ROOM_FUNC_NO_LONG"), IdOption.RoomFunctionNumber }));
		Functions.AAdd(aOptions, new Array(new Usual[] { Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), IdOption.ArchitectNumber }));
		Functions.AAdd(aOptions, new Array(new Usual[] { Language.GetLang("LANG_USERROOMNO"), IdOption.UserRoomNumber }));
		Functions.AAdd(aOptions, new Array(new Usual[] { Language.GetLang("LANG_ROOM_ID"), IdOption.RoomId }));
		oOptions = new GUIElementComboBox(aOptions, 4, new Dimension(210, 20), "", false);
		// Room function number is preselected, so LoadRoomsMaps keys rooms by that field unless
		// the user picks another option.
		this.oOptions.DefaultVal = IdOption.RoomFunctionNumber;
		oGUIDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ROOM"),	this.oOptions);
		oGUIDrawer.Add(Language.GetLang("LANG_SPLIT_CHAR"),						this.oGESplitChar = new GUIElementText(new Dimension(20,20)));
		oGUIDrawer.Add(cDeleteExistingLabel,										this.oGEDeleteExisting = new GUIElementLogical());
		oGUIDrawer.Add(cCommentLabel,												this.oGEComment = new GUIElementText(new Dimension(nRightWitdh,20)));
		oGUIDrawer.Draw(this, new Point(oBBox.Left, oBBox.Bottom - 10));

        this.AddButtons(false);
    }
}
