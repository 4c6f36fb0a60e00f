/*
 * Lets users edit a project's room names and their descriptions, pick a name and description for
 * rooms, and gather files for import. RoomNameListEditorWindowName loads one RoomNameRecordName
 * per row of a single aggregate query into aItems. Add saves a record before listing it, and
 * clears the preferences manager's cached names and descriptions only when that save succeeds. The
 * record classes keep the value as loaded in cOrgVal, because renames match on the old text. Their
 * Save picks insert, delete or rename from the DBRecord flags lNew, lDeleted and lHasChanged, then
 * brings room_drawing_name into line with cDrawingName. SelectRoomNameDialog refills its
 * description list whenever the name combo changes, and FileImportDialog walks a chosen folder for
 * files to import.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System;
using System.IO;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Vo.ProjectLibrary;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;

/// <summary>
/// List editor over the room_name table, where each row is a RoomNameRecordName built by
/// RefreshListView.
/// </summary>
public class RoomNameListEditorWindowName : RoomNameListEditorWindowCommon
{
    /// <summary>
    /// (oViewWin, oProject): the project's room names with their drawing name and the counts RefreshListView reads
    /// (rooms, descriptions), filled as it opens.
    /// </summary>
    public RoomNameListEditorWindowName(params Usual[] args) : base(args)
    {
        // The column symbols match the record properties Val, DrawingName, NoOccurrences and
        // NoDescs; NoSimular is loaded into each record but has no column.
        AddSimpleColumnCON(Languages.Language.GetLang("LANG_NAME"), new __Symbol("VAL"), 20);
        AddSimpleColumnCON(Languages.Language.GetLang("LANG_DRAWING_NAME"), new __Symbol("DRAWINGNAME"), 15);
        AddSimpleColumnCON(Languages.Language.GetLang("LANG_ROOMS"), new __Symbol("NOOCCURRENCES"), 6);
        AddSimpleColumnCON(Languages.Language.GetLang("LANG_DESCRIPTION"), new __Symbol("NODESCS"), 6);
        // Columns are registered before BuildListView builds the view, and rows arrive only from
        // RefreshListView, which runs last.
        BuildListView();
        PostInit();
        RefreshListView();
    }

    public virtual void AddMenuCommand()
    {
        // Passing null sends Add down its prompt path, which asks the user for a new name instead
        // of taking a ready record.
        this.Add(null);
    }

    public override void Add(DBRecord oRecord)
    {
        RoomNameRecordName roomNameRecordName;
        // With no record, _GetName supplies element 0 as the name and element 1 as the drawing
        // name; a cancelled prompt or a blank name returns before anything is saved.
        if (Functions.Empty(__Usual.op_Implicit(oRecord)))
        {
            Array array = _GetName("", "");
            if (!Functions.Empty((Usual)array) && !Functions.Empty(array.__GetElement(0)))
            {
                // A name that has just been typed in has no rooms and no descriptions yet, so both
                // counts start at zero.
                roomNameRecordName = new RoomNameRecordName(oProject, array.__GetElement(0), array.__GetElement(1), 0)
                {
                    NoDescs = 0
                };
            }
            else
            {
                return;
            }
        }
        else
        {
            // A record that is not a RoomNameRecordName makes this cast throw
            // InvalidCastException.
            roomNameRecordName = (RoomNameRecordName)oRecord;
        }

        // The list gains the record only after a successful Save; if the insert fails, neither the
        // list nor the preferences cache changes.
        if (roomNameRecordName.Save())
        {
            oProject.RoomPreferencesManager.InvalidateRoomNamesAndDescriptions();
            base.Add(roomNameRecordName);
        }
    }

    public override void RefreshListView(params Usual[] a)
    {
        // Returns one row per name and drawing name. count(r.id) ignores the NULLs from the LEFT
        // JOIN, so a name with no rooms counts 0. Only drawing names with a NULL description are
        // joined. no_descs counts the name's description rows. no_simular counts other names that
        // differ in raw text but match after trimming and lowercasing, so "Office" and " office"
        // each get 1.
        string query = "SELECT n.name, rd.drawing_name, count(r.id) as no_occurrences, " +
            "(select count(*) FROM room_name_description WHERE name=n.name) as no_descs, " +
            "(select count(*) from room_name n2 where lower(trim(both from n.name)) = " +
            "lower(trim(both from n2.name)) and n.name<>n2.name) as no_simular FROM room_name n " +
            "LEFT JOIN room r using (name) LEFT JOIN room_drawing_name rd ON(n.name=rd.name " +
            "AND rd.description IS NULL) GROUP BY 1,2 ORDER BY 1,2";
        SQLQuery oQuery = new SQLQuery(oProject.Connection, query, null);

        // On failure the method returns before aItems is replaced or the base refresh runs, so the
        // list keeps showing its previous rows.
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }

        Array array = new Array(new Usual[0]);
        while (!oQuery.EOF)
        {
            // The constructor takes its fields in the order name, drawing name and room count; the
            // two extra counts and IsNew = false are set afterwards.
            Functions.AAdd(array, new RoomNameRecordName(oProject,
                    Library.Functions.FromDBToString(oQuery.FieldGetByName("name")),
                    Library.Functions.FromDBToString(oQuery.FieldGetByName("drawing_name")),
                    Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_occurrences"))
            )
            {
                NoDescs = Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_descs")),
                NoSimular = Library.Functions.FromDBToInt(oQuery.FieldGetByName("no_simular")),
                IsNew = false,
            });
            // Skip(1) moves to the next row; without it the loop would never reach EOF.
            oQuery.Skip(1);
        }

        oQuery.Close();
        // The whole item array is swapped in at once, and then the base class redraws from it.
        aItems = array;
        base.RefreshListView(new Usual[0]);
    }

    public virtual void Edit(params Usual[] a)
    {
        _DoEdit(true);
        // The view window's descriptions are refreshed after every edit, whether or not the edit
        // changed anything.
        oViewWin.RefreshDescriptions();
    }

    public override Usual ListViewMouseButtonDown(params Usual[] a)
    {
        Usual result;
        Usual oListViewMouseEvent = default(Usual);
        
        // The event argument is optional; when it is missing, a default Usual goes to the base
        // handler.
        if (a != null && a.Length > 0)
        {
            oListViewMouseEvent = a[0];
        }
        
        base.ListViewMouseButtonDown(oListViewMouseEvent);
        // Runs after the base handler, so the record passed to the view window is the one the
        // click just selected.
        oViewWin.RoomNameChanged((RoomNameRecordCommon)GetSelectedDBRecord(), true);
        result = Usual._NIL;
        return result;
    }
}

/// <summary>
/// Shared state for names and descriptions. Load and Save here always return false, and Occurrences
/// returns an empty array; the subclasses override Save and Occurrences.
/// </summary>
public class RoomNameRecordCommon : DBRecord
{
    protected string cVal;

    /// <summary>
    /// The value as loaded or as last saved. Subclass renames use it as the WHERE key and then set
    /// it to cVal.
    /// </summary>
    protected string cOrgVal;

    /// <summary>
    /// The room count handed in by the constructor; nothing in these classes changes it afterwards.
    /// </summary>
    protected int nNoOccurrences;

    protected string cDrawingName;

    /// <summary>
    /// A name or description as listed (value, drawing name, room count); the value as loaded is
    /// kept apart, since a rename's UPDATE matches on it.
    /// </summary>
    public RoomNameRecordCommon(Project oProject, string cVal, string cDrawingName, int nNoOccurrences) : base(0, oProject)
    {
        this.cVal = cVal;
        this.cOrgVal = cVal;
        this.cDrawingName = cDrawingName;
        this.nNoOccurrences = nNoOccurrences;
    }
    
    public virtual int NoOccurrences
    {
        get
        {
            int result;
            result = nNoOccurrences;
            return result;
        }
    }
    
    public override bool Load(SQLQuery oQuery)
    {
        // Records are built directly from query rows by their constructors, so loading from a
        // query is not supported here.
        bool result;
        result = false;
        return result;
    }

    public override bool Save()
    {
        bool result;
        result = false;
        return result;
    }

    /// <summary>
    /// Fetches the rooms that use cName and, when cDesc is not empty, only those with that
    /// description; a failed query gives an empty array. With ("Office", "") the filter is
    /// "r.name=? " bound to [Office]; with ("Office", "North") it adds " AND r.description=? " and
    /// binds [Office, North] in the same order.
    /// </summary>
    public virtual Array _getOccurrences(string cName, string cDesc)
    {
        string cSQL = "";
        Array result;
        Array array = new Array(new Usual[0]);
        SQLQuery oQuery;
        string cPostfix = "r.name=? ";
        Array aValues = new Array(new Usual[] { cName });
        if (!Functions.Empty((Usual)cDesc))
        {
            cPostfix = cPostfix + " AND r.description=? ";
            Functions.AAdd(aValues, cDesc);
        }
        // The inner joins to room_function_structure and project keep only rooms whose level has a
        // structure row, and each room carries its project's name.
        cSQL = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, " +
            "r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, " +
            "r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, " +
            "r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, " +
            "r.room_surface_treatment_created, r.room_surface_treatment_created_by, " +
            "r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), " +
            "room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT " +
            "room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = " +
            "r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as " +
            "hasanyequipmentlists , p.name as project_name FROM room r JOIN room_function_structure fs ON r.level=fs.id " +
            "JOIN project p ON fs.project_id=p.id WHERE " + cPostfix + "ORDER BY room_func_no";
        oQuery = new SQLQuery(oProject.Connection, cSQL, aValues, false);
        if (!oQuery.Success)
        {
            oQuery.Close();
            result = new Array(new Usual[0]);
            return result;
        }

        while (!oQuery.EOF)
        {
            // Each Room is built from the current row of the query, and its id comes from the same
            // row.
            Room room = new Room((int)oQuery.FieldGetByName("id"), oProject, oQuery, true);
            room.ProjectName = Library.Functions.FromDBToString(oQuery.FieldGetByName("project_name"));
            Functions.AAdd(array, __Usual.op_Implicit(room));
            oQuery.Skip(1);
        }
        
        oQuery.Close();
        result = array;
        return result;
    }
    
    public virtual string Val
    {
        get
        {
            string result;
            result = cVal;
            return result;
        }

        set
        {
            // lHasChanged is set only when the value really differs, so assigning the same text
            // leaves the record clean and Save skips the UPDATE.
            if (value != cVal)
            {
                lHasChanged = true;
                cVal = value;
            }
        }
    }
    
    public virtual string DrawingName
    {
        get
        {
            string result;
            result = cDrawingName;
            return result;
        }

        set
        {
            // Works like Val: only a real change marks the record dirty, although Save compares
            // drawing names with the database on every call anyway.
            if (value != cDrawingName)
            {
                lHasChanged = true;
                cDrawingName = value;
            }
        }
    }
    
    public virtual Array Occurrences
    {
        get
        {
            Array result;
            // The base version only logs a message and returns an empty array, so subclasses must
            // supply the real lookup.
            Library.Functions.DebugOutput("ERROR: Must be overwritten");
            result = new Array(new Usual[0]);
            return result;
        }
    }
}

/// <summary>
/// A description belonging to the room name held in cName, with the description text kept in cVal.
/// </summary>
public class RoomNameRecordDesc : RoomNameRecordCommon
{
    public RoomNameRecordDesc(Project oProject, string cVal, string cDrawingName, int nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences) { }

    public override Array Occurrences
    {
        get
        {
            Array result;
            // Finds the rooms that have both this record's name and this description.
            result = _getOccurrences(cName, cVal);
            return result;
        }
    }
    
    public override bool Save()
    {
        bool lOK = false;
        bool result;
        SQLQuery oQuery;
        // A new record inserts its (name, description) pair. A deleted one removes the pair,
        // clears the description on matching rooms and returns early, which skips the drawing-name
        // sync. A changed one renames the row and the rooms that use it.
        if (lNew)
        {
            oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_name_description(name, description) VALUES(?,?)", new Array(new Usual[] { cName, cVal }), false);
            lOK = oQuery.Success;
            oQuery.Close();
            // The flags are cleared whether or not the insert succeeded, and lOK carries the
            // result back to the caller.
            lHasChanged = false;
            lNew = false;
        }
        else
        {
            if (lDeleted)
            {
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_name_description WHERE name = ? AND description = ?", new Array(new Usual[] { cName, cVal }), false);
                lOK = oQuery.Success;
                oQuery.Close();
                if (lOK)
                {
                    // Rooms lose this description only after its row has been deleted
                    // successfully.
                    oQuery = new SQLQuery(oProject.Connection, "UPDATE room SET description = NULL WHERE name = ? AND description = ?", new Array(new Usual[] { cName, cVal }), false);
                    lOK = oQuery.Success;
                    oQuery.Close();
                }

                result = lOK;
                return result;
            }
            if (lHasChanged)
            {
                // Renaming "North" to "South" under "Office" binds [South, Office, North], so both
                // the table row and the rooms are matched on the old text.
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_name_description SET description =? WHERE name = ? AND description = ?", new Array(new Usual[] { cVal, cName, cOrgVal }), false);
                lOK = oQuery.Success;
                oQuery.Close();
                if (lOK)
                {
                    oQuery = new SQLQuery(oProject.Connection, "UPDATE room SET description = ? WHERE name = ? AND description = ?", new Array(new Usual[] { cVal, cName, cOrgVal }), false);
                    lOK = oQuery.Success;
                    oQuery.Close();
                }
                // cOrgVal takes the new text and the flag is cleared whatever lOK holds, so a
                // later Save matches on the new value.
                cOrgVal = cVal;
                lHasChanged = false;
            }
        }
        
        // The drawing-name sync runs for new, renamed and unchanged records alike, and a failed
        // lookup makes Save return false. The method returns lOK from the step above; the
        // drawing-name statements themselves do not change the result.
        oQuery = new SQLQuery(oProject.Connection, "SELECT room_drawing_name FROM room_drawing_name WHERE name = ? AND description = ?", new Array(new Usual[] { cName, cVal }));
        if (!oQuery.Success)
        {
            oQuery.Close();
            result = false;
            return result;
        }
        
        if (oQuery.RowCount > 0)
        {
            // An existing drawing-name row combined with an empty cDrawingName means the user
            // cleared it, so the row is deleted.
            if (Functions.Empty((Usual)cDrawingName))
            {
                oQuery.Close();
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_drawing_name WHERE name = ? AND description = ?", new Array(new Usual[] { cName, cVal }));
                oQuery.Close();
            }
            else if (!Library.Functions.StrEquals(cDrawingName, Library.Functions.FromDBToString(oQuery.FieldGet(1))))
            {
                oQuery.Close();
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_drawing_name SET drawing_name=? WHERE name = ? AND description = ?", new Array(new Usual[] { cDrawingName, cName, cVal }));
                oQuery.Close();
            }
            else
            {
                oQuery.Close();
            }
        }
        else if (!Functions.Empty((Usual)cDrawingName))
        {
            oQuery.Close();
            oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_drawing_name (drawing_name, name, description) VALUES (?,?,?)", new Array(new Usual[] { cDrawingName, cName, cVal }));
            oQuery.Close();
        }

        result = lOK;
        return result;
    }
}

/// <summary>
/// A room name that also carries its description count and its count of similar-looking names, both
/// filled only by RefreshListView.
/// </summary>
public class RoomNameRecordName : RoomNameRecordCommon
{
    public RoomNameRecordName(Project oProject, string cVal, string cDrawingName, int nNoOccurrences) : base(oProject, cVal, cDrawingName, nNoOccurrences) { }

    protected int nNoDescs;

    /// <summary>
    /// The number of other names that match this one after trimming and lowercasing.
    /// </summary>
    protected int nNoSimular;
    
    public virtual int NoDescs
    {
        get
        {
            int result;
            result = nNoDescs;
            return result;
        }

        set
        {
            nNoDescs = value;
        }
    }
    
    public virtual int NoSimular
    {
        get
        {
            int result;
            result = nNoSimular;
            return result;
        }

        set
        {
            nNoSimular = value;
        }
    }
    
    public override Array Occurrences
    {
        get
        {
            Array result;
            // An empty description makes _getOccurrences return every room with this name,
            // whatever its description.
            result = _getOccurrences(cVal, "");
            return result;
        }
    }
    
    public override bool Save()
    {
        bool lOK = false;
        bool result;
        SQLQuery oQuery;
        if (lNew)
        {

            oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_name(name) VALUES(?)", new Array(new Usual[] { cVal }), false);
            lOK = oQuery.Success;
            oQuery.Close();
            lHasChanged = false;
            lNew = false;
        }
        else
        {
            if (lDeleted)
            {
                // Deleting a name removes only its room_name row; unlike RoomNameRecordDesc, no
                // room or description rows are touched here.
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_name WHERE name = ?", new Array(new Usual[] { cVal }), false);
                lOK = oQuery.Success;
                oQuery.Close();
                result = lOK;
                return result;
            }
            if (lHasChanged)
            {
                // Renaming "Office" to "Offices" binds [Offices, Office]; cOrgVal then takes the
                // new name so later saves match on it.
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_name SET name=? WHERE name=?", new Array(new Usual[] { cVal, cOrgVal }), false);
                lOK = oQuery.Success;
                cOrgVal = cVal;
                oQuery.Close();
                lHasChanged = false;
            }
        }
        
        // Matches drawing-name rows with a NULL description, the same rows RefreshListView joins
        // in as a name's drawing name.
        oQuery = new SQLQuery(oProject.Connection, "SELECT room_drawing_name FROM room_drawing_name WHERE name = ? AND description IS NULL", new Array(new Usual[] { cVal }));
        if (!oQuery.Success)
        {
            oQuery.Close();
            result = false;
            return result;
        }
        
        if (oQuery.RowCount > 0)
        {
            if (Functions.Empty((Usual)cDrawingName))
            {
                oQuery.Close();
                oQuery = new SQLQuery(oProject.Connection, "DELETE FROM room_drawing_name WHERE name = ? AND description IS NULL", new Array(new Usual[] { cVal }));
                oQuery.Close();
            }
            else if (!Library.Functions.StrEquals(cDrawingName, Library.Functions.FromDBToString(oQuery.FieldGet(1))))
            {
                oQuery.Close();
                oQuery = new SQLQuery(oProject.Connection, "UPDATE room_drawing_name SET drawing_name=? WHERE name = ? AND description IS NULL", new Array(new Usual[] { cDrawingName, cVal }));
                oQuery.Close();
            }
            else
            {
                oQuery.Close();
            }
        }
        else if (!Functions.Empty((Usual)cDrawingName))
        {
            oQuery.Close();
            // The description column is not given here, unlike the insert in RoomNameRecordDesc.
            oQuery = new SQLQuery(oProject.Connection, "INSERT INTO room_drawing_name (drawing_name, name) VALUES (?,?)", new Array(new Usual[] { cDrawingName, cVal }));
            oQuery.Close();
        }

        result = lOK;
        return result;
    }
}

/// <summary>
/// Dialog for choosing a name and description; SelectedName and SelectedDescription stay null until
/// OK is pressed.
/// </summary>
public class SelectRoomNameDialog : DynamicGUIDialog
{
	/// <summary>
	/// VO's Init(oOwner, oProject, aRooms), as the room name editor's EditRoomNames makes it: the room name and its
	/// description, each a box taking a typed value or one of the project's (the descriptions the chosen name
	/// allows: ListBoxSelect refills them), starting at the first selected room's; OKButton keeps both.
	/// </summary>
	public SelectRoomNameDialog(params Vulcan.__Usual[] args) : base(args)
	{
		// args[1] must be the project and args[2] an array of rooms; only its first room is read,
		// and it supplies the starting values.
		oProject = (Project)Usual.ToObject(args[1]);
		Room oRoom = (Room)Usual.ToObject(((Array)args[2]).__GetElement(0));
		this.Caption = Languages.Language.GetLang("LANG_EDIT");
		lShowCancelButton = true;
		lDefaultEnableOkButton = true;
		oGERoomName = new GUIElementComboBox(oProject.RoomPreferencesManager.RoomNames, 7, new Dimension(250, 20));
		oGERoomName.DefaultVal = oRoom.Name;
		// The description list starts with the descriptions allowed for the first room's name.
		oGEDescription = new GUIElementComboBox(oProject.RoomPreferencesManager.PossibleDescriptions(oRoom.Name), 7, new Dimension(250, 20));
		oGEDescription.DefaultVal = oRoom.Description;
		oDrawer = new DynamicGUIDrawer();
		oDrawer.Add(Languages.Language.GetLang("LANG_NAME"), oGERoomName);
		oDrawer.Add(Languages.Language.GetLang("LANG_DESCRIPTION"), oGEDescription);
		aValues = new Array(new Usual[0]);
	}

    protected GUIElementComboBox oGEDescription;

    protected GUIElementComboBox oGERoomName;
    
    protected string cSelectedName;
    
    protected string cSelectedDescription;

    protected Project oProject;

    protected RoomManager oRoomManager;
    
    public override Usual ListBoxSelect(params Usual[] a)
    {
        Usual oCE = default(Usual);
        if (a != null && a.Length > 0)
        {
            oCE = a[0];
        }
        Usual result;
        base.ListBoxSelect(oCE);
        
        // Events that carry no control are passed to the base handler and otherwise ignored.
        if (Functions.Empty(oCE) || Functions.Empty(Functions.IVarGet(Usual.ToObject(oCE), "Control")))
        {
            result = Usual._NIL;
        }
        else
        {
            // Only a change in the name combo refills the descriptions, using its current text, so
            // a typed-in name gets its own list of descriptions.
            if (Functions.IVarGet(Usual.ToObject(oCE), "Control") == (Usual)oGERoomName.Control)
            {
                ComboBox comboBox;
                comboBox = (ComboBox)oGEDescription.Control;
                comboBox.FillUsing(oProject.RoomPreferencesManager.PossibleDescriptions((string)((ComboBox)oGERoomName.Control).CurrentText));
                
            }
            result = Usual._NIL;
        }

        return result;
    }
    
    public override Usual OKButton(params Usual[] a)
    {
        // Both values are read from the combos' current text, so typed entries count as well as
        // picked ones; they are stored before the base OK handling runs.
        cSelectedName = (string)((ComboBox)oGERoomName.Control).CurrentText;
        cSelectedDescription = (string)((ComboBox)oGEDescription.Control).CurrentText;
        return base.OKButton();
    }
    
    public virtual string SelectedDescription
    {
        get
        {
            string result;
            result = cSelectedDescription;
            return result;
        }
    }
    
    public virtual string SelectedName
    {
        get
        {
            string result;
            result = cSelectedName;
            return result;
        }
    }
}

/// <summary>
/// Shared base for import dialogs: it holds the project and a folder button, and lists the files
/// inside the chosen folder.
/// </summary>
public abstract class FileImportDialog : DialogWithProgressWindow
{
    protected Project oProject;

    protected GUIElementButton oGEFolderButton;

    protected GUIElementLogical oGEIncludeSubDirs;

    // The form its subclasses (the room and article importer dialogs) create it in: the owner's handle
    // and the project the import reads and writes.
    public FileImportDialog(IntPtr oOwner, Project oProject) : base(oOwner)
    {
        this.oProject = oProject;
    }

    /// <summary>
    /// Adds to aFilesRes the path of every file under cPath whose uppercased extension appears
    /// inside cFileExtentions, searching subfolders only when lFollowSubDirs is set. For example,
    /// ".DWG" matches the list ".DWG.DXF", and an empty list accepts every file.
    /// </summary>
    public virtual void _GetFiles(string cPath, bool lFollowSubDirs, string cFileExtentions, Array aFilesRes)
    {
        Array aEntries;
        uint nEntry;
        string cFilePath = "";
        string cExtension = "";
        if (Functions.Right(cPath, 1u) != "\\")
        {
            cPath += "\\";
        }

        aEntries = Functions.Directory(cPath, 16u);
        uint nEntries = Functions.ALen(aEntries);
        // The loop counts from 1, so each index is reduced by one for the 0-based __GetElement;
        // column 0 holds the entry name and column 4 its attributes.
        for (nEntry = 1u; nEntry <= nEntries; nEntry += 1u)
        {
            // The "." and ".." entries are skipped so the recursion never climbs back into the
            // current or parent folder.
            if (aEntries.__GetElement(new int[] { (int)nEntry - 1, 0 }) != "." && aEntries.__GetElement(new int[] { (int)nEntry - 1, 0 }) != "..")
            {
                cFilePath = (string)((Usual)cPath + aEntries.__GetElement(new int[] { (int)nEntry - 1, 0 }));
                if (aEntries.__GetElement(new int[] { (int)nEntry - 1, 4 }) == "D")
                {
                    if (lFollowSubDirs)
                    {
                        // The path passed down already ends in a backslash, so the recursive call
                        // does not add a second one.
                        _GetFiles(cFilePath + "\\", lFollowSubDirs, cFileExtentions, aFilesRes);
                    }
                }
                else
                {
                    cExtension = Functions.Upper(Path.GetExtension(cFilePath));
                    if (Functions.InStr(cExtension, cFileExtentions) || cFileExtentions == "")
                    {
                        Functions.AAdd(aFilesRes, cFilePath);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Cancelling the folder picker changes nothing. Otherwise the start button is disabled and the
    /// chosen folder cleared first, and the button comes back only when the picker returned a
    /// non-empty folder name.
    /// </summary>
    public virtual void ChooseFolder(params Usual[] a)
    {
        StandardFolderDialog folderDialog = new StandardFolderDialog(__Usual.op_Implicit(this), "");
        if (!folderDialog.Show())
        {
            return;
        }

        oStartStopButton.Disable();
        oGEFolderButton.SetMethodResult("", "");
        if (!Functions.Empty(folderDialog.FolderName))
        {
            oGEFolderButton.SetMethodResult((string)folderDialog.FolderName, Usual.ToObject(folderDialog.FolderName));
            oStartStopButton.Enable();
        }
    }
}
