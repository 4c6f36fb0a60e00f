/*
 * Presents a project's root node in the room-level tree, reading the project's level names from
 * its RoomManager to label the child type and to build the context menu. Files, element notes and
 * images are not held in memory: each call runs a parameterised SQL query on the project's
 * connection, keyed by the project number, and wraps every returned row in a record object. Rows
 * are read with an EOF/Skip loop, and the query is closed once they are read. The node never loads
 * or saves a row of its own. Remove deletes the project's top-level room levels after a permission
 * check and a confirmation prompt.
 */
using System;

namespace Torvoza.Galtenix.Classes
{
    public class RoomLevelTopItem : AbstractRoomLevel
    {
        public RoomLevelTopItem(int nId, String cName, Project oProject):
            base(nId, cName, oProject)
        {
            // Sets the inherited colour string for this node to a fixed value; the base
            // constructor has already stored the id, name and project.
            cColor = "#FFFFFFFF";
        }

        #region Virtuals

        public override string ChildType
        {
            get 
            {
                // LevelNames is fetched by name from the RoomManager on every read, so changes to
                // the level list show up without rebuilding this node. The first entry names the
                // level directly below the root, e.g. {"Building", "Floor"} gives "building"; with
                // no entries the result is an empty string.
                Vulcan.__Array aParts = (Vulcan.__Array)VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames");
                if (VulcanRTFuncs.Functions.ALen(aParts)>0)
                {
                    String cChildType = (String)aParts.__GetElement(0);
                    return VulcanRTFuncs.Functions.Lower(cChildType); 
                }
                return "";
            }
        }

        /// <summary>
        /// Always returns false and writes nothing to the database.
        /// </summary>
        public override bool Save()
        {
            return false;
        }

        #endregion

        #region Methods / Functions

        /// <summary>
        /// The project number, used as the parameter that ties the GetFiles query to this project.
        /// </summary>
        public virtual string Number
        {
            get
            {
                return oProject.Number;
            }
        }

        #endregion

        #region Overrrides

        public override Vulcan.__Array ContextMenuAIDs
        {
            get
            {
                // The menu starts empty and gets its two entries only when at least one level name
                // exists; each entry is an array of an action id, a localized label and true.
                Vulcan.__Array aContextMenuAIDs = new Vulcan.__Array(new Vulcan.__Usual[0]);

                Vulcan.__Array aPieces = (Vulcan.__Array)VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames"); 
                
                if(VulcanRTFuncs.Functions.ALen(aPieces)>0)
                {
                    // The label joins the localized "new" text with the lowercased first level
                    // name, so with "Floor" first it reads "<new text> floor".
                    VulcanRTFuncs.Functions.AAdd(aContextMenuAIDs, new Vulcan.__Array(new Vulcan.__Usual[] { 1032, Languages.Language.GetLang("LANG_NEW") + " " +
                        VulcanRTFuncs.Functions.Lower((String)aPieces.__GetElement(0)), true }));
                
                    VulcanRTFuncs.Functions.AAdd(aContextMenuAIDs, new Vulcan.__Array(new Vulcan.__Usual[] { 1352, Languages.Language.GetLang("LANG_DELETE_ALL"),
                        true }));
                }
                else
                {
                    // With no level names defined, reading this property shows an information box
                    // and returns the empty array, so the menu has no entries.
                    global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"),
                        Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
                }

                return aContextMenuAIDs;
            }
        }

        #endregion

        #region Context Menu Related

        public override String TypeText
        {
            get { return Languages.Language.GetLang("LANG_PROJECT"); }
        }

        public override DBItemPicture NewImageObject
        {
            get
            {
                // A blank picture for this project, with id 0, position 0 and empty strings for
                // every text field.
                return new FunctionProgramProjectPicture(oProject, 0, "", "", "", 0, "", "", "");
            }
        }

        #endregion

        #region all to virtualize...

        public override string StrId
        {
            // Prefixes the project number, e.g. number 4711 gives "RoomRootItem4711", so each
            // project has its own root id.
            get { return "RoomRootItem" + this.oProject.Number; }
        }

        public override string Label
        {
            get { return cName; }
        }

        public override bool Load(Vo.Library.SQLQuery oQuery)
        {
            // Returns false without reading the query; the node takes its data from the project,
            // not from a row.
            return false; 
        }

        public override FileRecord NewFile(params Vulcan.__Usual[] parameters)
        {
            // Id 0 marks a file that is not yet stored; the file is bound to this node and shares
            // the project's FileServiceManager.
            ProjectFile oRecord = new ProjectFile(0, this, oProject);
            oRecord.FileServiceManager = oProject.FileServiceManager;
            return oRecord;
        }

        public override string Name
        {
            get { return oProject.Name; }
        }

        public override Vulcan.__Array GetFiles(params Vulcan.__Usual[] parameters)
        {
            ProjectFile oRecord;
            Vo.Library.SQLQuery qS;

            // The service manager is read once and assigned to every loaded record.
            FileServiceManager oServiceManager = oProject.FileServiceManager;
            Vulcan.__Array aFiles = new Vulcan.__Array(new Vulcan.__Usual[0]);

            // Files are reached through project_file_map, and the LEFT JOIN on users keeps files
            // whose uploaded_by has no matching user; rows come back sorted by document_name.
            qS = new Vo.Library.SQLQuery(oProject.Connection, "SELECT * FROM project_file JOIN project_file_map USING (fileid) LEFT JOIN users u ON (uploaded_by=u.username) WHERE project_id = ? ORDER BY document_name", 
                new Vulcan.__Array(new Vulcan.__Usual[] { Number }), false);

            if (!qS.Success)
            {
                qS.Close();
                // A failed query yields null, whereas a project with no files yields an empty
                // array, so callers must tell the two apart.
                return null;
            }

            while (!qS.EOF)
            {
                oRecord = new ProjectFile((int)qS.FieldGetIntByName("fileid"), this, oProject);
                // The record fills its own fields from the current row before Skip moves the
                // cursor on.
                oRecord.Load(qS);
                oRecord.FileServiceManager = oServiceManager;

                VulcanRTFuncs.Functions.AAdd(aFiles, Vulcan.__Usual.op_Implicit(oRecord));

                qS.Skip();
            }

            qS.Close();

            return aFiles;
        }

        public sealed override Vulcan.__Array GetAllFunctionProgramElementNotes()
        {
            // Notes are sorted by flag, group and group element numbers, and each note is built
            // from those three keys plus its id before it loads the rest of the row.
            Vo.Library.SQLQuery qS = new Vo.Library.SQLQuery(oProject.Connection,
                "SELECT * FROM function_program_project_element_note WHERE project_no = ? ORDER BY flag_no, group_no, group_element_no",
                new Vulcan.__Array(new Vulcan.__Usual[] { this.oProject.Number }), false);

            if (!qS.Success)
            {
                // Unlike GetFiles, a failed query here returns an empty array rather than null.
                return new Vulcan.__Array(new Vulcan.__Usual[0]);
            }

            Vulcan.__Array aFunctionProgramElementNotes = new Vulcan.__Array(new Vulcan.__Usual[0]);
            while (!qS.EOF)
            {
                FunctionProgramProjectElementNote oNote = new FunctionProgramProjectElementNote(
                    qS.FieldGetIntByName("id"), this.oProject,
                    qS.FieldGetStringByName("flag_no"), qS.FieldGetStringByName("group_no"), qS.FieldGetStringByName("group_element_no"));
                oNote.Load(qS);

                VulcanRTFuncs.Functions.AAdd(aFunctionProgramElementNotes, Vulcan.__Usual.op_Implicit(oNote));

                qS.Skip();
            }
            qS.Close();

            return aFunctionProgramElementNotes;
        }

        public sealed override FunctionProgramElementNote NewFunctionProgramElementNote(Domain.DynGui.GroupElementCache oNoteForGEC)
        {
            // A null cache is logged through DebugOutput and yields null instead of a note.
            if (oNoteForGEC == null)
            {
                global::Library.Functions.DebugOutput("ERROR - Unable to create note for empty group element cache!");
                return null;
            }
            // Id 0 marks an unsaved note; the flag, group and element numbers are taken from the
            // cache's group chain.
            return new FunctionProgramProjectElementNote(0, this.oProject, 
                oNoteForGEC.Group.Flag.FlagNo, oNoteForGEC.Group.GroupNo, oNoteForGEC.GroupElementNo);
        }

        public override bool Remove()
        {
            // Deletion needs ReadWrite admin rights and a confirmed yes/no box. The rights check
            // comes first, so a user without those rights never sees the prompt.
            if(oProject.User.AdmRights==Domain.PermissionLevel.ReadWrite && 
                global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_DELETE"), 
                Languages.Language.GetLang("LANG_DELETE_ALL_LEVELS"), null))
            {
                // Calls delete_room_level once for each room_function_structure row of this
                // project that has no parent, i.e. for each top-level level.
                Vo.Library.SQLQuery qR = new Vo.Library.SQLQuery(oProject.Connection,
                    "SELECT delete_room_level(id) FROM room_function_structure WHERE project_id=? AND parent IS NULL", 
                    new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number }), false);

                if (qR.Success)
                {
                    qR.Close();
                    return true;
                }
            }
            // False covers missing rights, a declined prompt and a failed query alike.
            return false;
        }

        protected sealed override Vulcan.__Array GetImages(Boolean lAssignedToGroupElement, 
            Domain.DynGui.GroupElementCache oLimitToGroupElementCache)
        {
            #region Variables

            Vulcan.__Array aImages = new Vulcan.__Array(new Vulcan.__Usual[0]);
            FunctionProgramProjectPicture oPicture;
            FunctionProgramDiagramPicture oDPicture;

            String cQuery = "";
            Vo.Library.SQLQuery qS;
            Vulcan.__Array aValues;

            String cDatabaseDescription = "";

            #endregion

            // The same values array is given to GetImagesQuery and then to the query, so the
            // placeholders in the built SQL are bound from it.
            aValues = new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number });
            cQuery = GetImagesQuery("function_program_project_image", "project_no = ? ",
                aValues, lAssignedToGroupElement, oLimitToGroupElementCache);
            qS = new Vo.Library.SQLQuery(oProject.Connection, cQuery,
                aValues, false);

            if (!qS.Success)
            {
                qS.Close();
                return null;
            }

            while (!qS.EOF)
            {
                // Each row becomes a project picture that carries its formatted time, the
                // uploader's full name, the note, the position, and the flag, group and element
                // numbers that link it to a group element.
                oPicture = new FunctionProgramProjectPicture(this.oProject, qS.FieldGetIntByName("id"),
                    global::Library.Functions.FormatDateTimeString(qS.FieldGetDateTimeByName("time")),
                    qS.FieldGetStringByName("full_name"), qS.FieldGetStringByName("note"),
                    qS.FieldGetIntByName("position"), qS.FieldGetStringByName("flag_no"), qS.FieldGetStringByName("group_no"),
                    qS.FieldGetStringByName("group_element_no"));

                VulcanRTFuncs.Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(oPicture));

                qS.Skip();
            }
            qS.Close();

            // Diagrams are added only when the images are not limited to one group element cache.
            if (oLimitToGroupElementCache == null)
            {
                // für Diagram

                cQuery = "SELECT id, name, description FROM diagram WHERE project_id=?"; aValues = new Vulcan.__Array(new Vulcan.__Usual[] { oProject.Number });
                qS = new Vo.Library.SQLQuery(this.oProject.Connection, cQuery, aValues, false);

                if (!qS.Success)
                {
                    qS.Close();
                    // A failure here returns null even though project pictures were already
                    // collected, so the caller receives no images at all.
                    return null;
                }

                while (!qS.EOF)
                {
                    cDatabaseDescription = qS.FieldGetStringByName("description");
                    // An empty description stays empty; otherwise the diagram name is prefixed,
                    // e.g. name "Plan A" and description "Ground" give "Plan A - Ground".
                    if (VulcanRTFuncs.Functions.Empty(cDatabaseDescription))
                    {
                        cDatabaseDescription = "";
                    }
                    else
                    {
                        cDatabaseDescription = qS.FieldGetStringByName("name") + " - " +
                            cDatabaseDescription;
                    }

                    // Diagram pictures get a formatted default DateTime, an empty name and
                    // position 0, since the diagram query selects no such columns.
                    oDPicture = new FunctionProgramDiagramPicture(this.oProject, qS.FieldGetIntByName("id"),
                        global::Library.Functions.FormatDateTimeString(new DateTime()), "", cDatabaseDescription, 0);

                    VulcanRTFuncs.Functions.AAdd(aImages, Vulcan.__Usual.op_Implicit(oDPicture));

                    qS.Skip();
                }
                qS.Close();
            }

            return aImages;
        }

        #endregion

    }
}
