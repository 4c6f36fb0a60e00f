/*
 * v is the base for IFC objects identified by an id, a parent id, a GUID and a description, which
 * can list the IfcSpace objects below them. Spaces queries EDM for IfcSpace instances matching a
 * where condition supplied by a subclass and loads each row into an IfcSpace. It then loads this
 * project's rooms with the same room function numbers from the SQL database and links each space
 * to its room. Labels and type text are built from the name, the description and the class name.
 */
using Library;
namespace Torvoza.Galtenix.Classes
{
    using System;
    using Vulcan;
    using Vulcan.VO;
    using Functions = VulcanRTFuncs.Functions;
    using Usual = Vulcan.__Usual;
    using Array = Vulcan.__Array;
    using Symbol = Vulcan.__Symbol;

    public class v : IfcRoot
    {
        protected string cObjectType = "";

        /// <summary>
        /// Subclasses override this to restrict the EDM query. The base version logs a warning and
        /// returns an empty string, which makes Spaces return an empty array.
        /// </summary>
        public virtual string _GetSpacesWhereCondition
        {
            get
            {
                global::Library.Functions.DebugOutput("WARNING - should be overwritten");
                string result = "";
                 
                return result;
            }
        }

        /// <summary>
        /// The label is the name, or the type text when the name is empty, extended by the
        /// description when one is set and not INDETERMINATE. For example, name "A1" with
        /// description "A1 Lobby" gives "A1 Lobby" because the description starts with the name,
        /// while description "Lobby" gives "A1 - Lobby".
        /// </summary>
        public override string Label
        {
            get
            {
                string result;
                string cLabel = "";
                 
                cLabel = this.cName;
                if (Functions.Empty(cLabel))
                {
                    cLabel = this.TypeText;
                }
                if (Functions.AllTrim(this.cDescription) != "" && Functions.Upper(this.cDescription) != "INDETERMINATE")
                {
                    // With an empty name, Left takes zero characters, so the description alone
                    // becomes the label.
                    if (this.cName == Functions.Left(this.cDescription, (uint)(this.cName.Length)))
                    {
                        cLabel = this.cDescription;
                    }
                    else
                    {
                        cLabel = cLabel + " - " + this.cDescription;
                    }
                }
                result = cLabel;
                 
                return result;
            }
        }

        public virtual string ObjectType
        {
            get
            {
                string result = this.cObjectType;
                 
                return result;
            }
            set
            {
                this.cObjectType = value;
                 

            }
        }

        /// <summary>
        /// The IfcRoot constructor takes only the id, name and project, so the GUID, parent id and
        /// description are assigned here.
        /// </summary>
        public v(int nID, string cGUID, int nParentId, string cName, string cDescription, Project oProject)
            :base (nID, cName, oProject)
        {

             
            this.cGUID = cGUID;
            base.nParentID = nParentId;
            this.cDescription = cDescription;
        }

        /// <summary>
        /// Returns the object itself, typed as v.
        /// </summary>
        public override v IfcObject
        {
            get
            {
                v result = (v)this;
                 
                return result;
            }
        }

        /// <summary>
        /// Returns null when EDM, its query or its configuration is missing, when
        /// RoomFunctionNumber has no configuration entry, or when the EDM query fails or finds no
        /// rows. Returns an empty array when no where condition is given. Every read runs both
        /// queries again and builds new IfcSpace and Room objects.
        /// </summary>
        virtual public Array Spaces
        {
            get
            {
                Array result;
                IfcSpace oSpace = null;
                Room oRoom;
                Array aResult = new Array();
                Array aRoomFuncNo = null;
                Array aRooms = new Array();
                uint i;
                uint nSpaces;
                uint nRoom;
                Vo.Library.SQLQuery oQuerySpaces;
                Vo.Library.EDMIConnection oEdmi = oProject.EDM;
                string cSelect = "";
                string cWhere = "";
                Vo.Library.IfcConfigurationAttribute oConfigAttribute;
                string cConditions = "";

                if (oEdmi == null)
                {
                    result = null;
                     
                    return result;
                }
                else
                {
                    if (oEdmi.Query == null || oEdmi.Configuration == null)
                    {
                        result = null;
                         
                        return result;
                    }
                }
                cConditions = _GetSpacesWhereCondition;
                if (Functions.Empty(cConditions))
                {
                    global::Library.Functions.DebugOutput("ERROR - no where condition given - unable to get spaces ", __Usual.op_Implicit(this));
                    result = new Array();
                     
                    return result;
                }
                oConfigAttribute = oEdmi.Configuration.GetAttribute("IfcSpace", "RoomFunctionNumber");
                if (Functions.Empty(__Usual.op_Implicit(oConfigAttribute)))
                {
                    // The missing type, the attribute and the configuration name are merged into
                    // the localized message.
                    new ErrorBox(Usual._NIL, global::Library.Functions.StringMergeArray(Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Array(new Usual[] { "IfcSpace", "RoomFunctionNumber", oEdmi.Configuration.Name }))).Show();
                    result = null;
                     
                    return result;
                }
                // Spaces come back ordered by the column that RoomFunctionNumber is selected as.
                oEdmi.Query.OrderBy = oConfigAttribute.SelectAs;
                // GlobalID feeds LoadAttribute's GUID handling, and parentID is read below to set
                // each space's parent. The rest is the configured select list for IfcSpace.
                cSelect = "GlobalID, Decomposes[1].RelatingObject->parentID, " + oEdmi.Configuration.GetEdmiSelectByType("IfcSpace");
                soltaDex.edmiCOM.QueryResult oResult = oEdmi.Query.SelectInstances("IfcSpace", cSelect, cConditions, 0L, 0L, "", "", "", 0L);
                if (!oEdmi.Success() || oResult.NumberOfRows == 0)
                {
                    result = null;

                    return result;
                }
                // The first SQL parameter is the project number, for f.project_id. One room
                // function number is then appended per space, matching each ? in cWhere in order.
                aRoomFuncNo = new Array(new Usual[] { oProject.Number });
                i = 0;
                while (i <= (uint)(oResult.NumberOfRows - 1))
                {
                    oSpace = new IfcSpace(oResult.RowInstanceId((int)i), (int)Functions.Val(oResult.CellTextByName((long)i, "parentID")), oProject);
                    oSpace.LoadFromEDM(oResult, i);
                    Functions.AAdd(aResult, __Usual.op_Implicit(oSpace));
                    // For three spaces, cWhere becomes " r.room_func_no = ?  OR r.room_func_no = ?
                    // OR r.room_func_no = ? ", with three values following the project number in
                    // aRoomFuncNo.
                    if (i == 0)
                    {
                        cWhere = cWhere + " r.room_func_no = ? ";
                    }
                    else
                    {
                        cWhere = cWhere + " OR r.room_func_no = ? ";
                    }
                    Functions.AAdd(aRoomFuncNo, oResult.CellTextByName((long)i, "RoomFunctionNumber"));
                  

                    ++i;
                }
                // Only undeleted rooms whose function structure belongs to this project and whose
                // function number is one of the spaces' numbers are read.
                cSelect = "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipment_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surface_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.wall_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT count(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists FROM room r JOIN room_function_structure f ON (r.level=f.id) WHERE f.project_id=? AND (" + cWhere + ") AND r.deleted is false ORDER BY room_func_no";
                oQuerySpaces = new Vo.Library.SQLQuery(oProject.Connection, cSelect, aRoomFuncNo);
                while (!oQuerySpaces.EOF)
                {
                    // Each row becomes a Room built from the current query row.
                    Functions.AAdd(aRooms, __Usual.op_Implicit(new Room((int)oQuerySpaces.FieldGetByName("id"), oProject, oQuerySpaces, true)));
                    oQuerySpaces.Skip(1);
                }
                 
                // Rooms must be sorted by function number for the binary search below. Spaces are
                // sorted so they are returned in the same order.
                Functions.ASort(aResult, Usual._NIL, Usual._NIL, new SpaceRoomFunctionNumberOrder());
                 
                Functions.ASort(aRooms, Usual._NIL, Usual._NIL, new RoomFunctionNumberOrder());
                nSpaces = Functions.ALen(aResult);
                i = 1;
                while (i <= nSpaces)
                {
                    oSpace = (IfcSpace)Usual.ToObject(aResult.__GetElement((int)i - 1));
                    // RoomOfSpaceSearch compares each probed room's number with this space's
                    // number; a result of 0 means no room matched.
                    nRoom = Functions.AScanBinExact(aRooms, new RoomOfSpaceSearch(oSpace));
                    if (nRoom != 0)
                    {
                        oRoom = (Room)Usual.ToObject(aRooms.__GetElement((int)nRoom - 1));
                        // A room already linked to a space is not relinked. When two spaces share
                        // a number and the search lands on the same room, the later space stays
                        // without a room.
                        if (oRoom.IfcSpace == null)
                        {
                            oSpace.Room = oRoom;
                            oRoom.IfcSpace = oSpace;
                        }
                    }


                    ++i;
                }
                result = aResult;
                 
                return result;
            }
        }

        /// <summary>
        /// Uses the parent object's StrId when a parent is loaded, and otherwise the stored parent
        /// id as a string.
        /// </summary>
        public override string ParentStrId
        {
            get
            {
                string result;
                if (!Functions.Empty(__Usual.op_Implicit(this.oParent)))
                {

                    result = this.oParent.StrId;


                    return result;
                }

                result = Functions.AsString(this.nParentID);


                return result;
            }
        }

        public override string StrId
        {
            get
            {
                string result = Functions.AsString(this.nID);
                 
                return result;
            }
        }

        /// <summary>
        /// Uppercases the first and fourth characters of the class name and leaves the others as
        /// they are; for example, "ifcwall" becomes "IfcWall".
        /// </summary>
        public override string TypeText
        {
            get
            {
                string result;
                string cLabel = "";
                 
                cLabel = Functions.Symbol2String(Functions.ClassName(this));
                result =
                    Functions.Upper(Functions.SubStr(cLabel, 1, 1)) +
                    Functions.SubStr(cLabel, 2, 2) +
                    Functions.Upper(Functions.SubStr(cLabel, 4, 1)) +
                    Functions.SubStr(cLabel, 5);
                 
                return result;
            }
        }

        /// <summary>
        /// Orders two spaces by their ROOMFUNCTIONNUMBER property, which IfcSpace.GetProperty
        /// supplies from its Room or from its stored values.
        /// </summary>
        private sealed class SpaceRoomFunctionNumberOrder : Codeblock
        {
            internal SpaceRoomFunctionNumberOrder() : base(2)
            {
            }

            public override Usual Eval(params Usual[] a)
            {
                Usual oX = Codeblock._BlockArg(a, 0);
                Usual oY = Codeblock._BlockArg(a, 1);
                return ((IfcRoot)Usual.ToObject(oX)).GetProperty(new Symbol("ROOMFUNCTIONNUMBER")) <= ((IfcRoot)Usual.ToObject(oY)).GetProperty(new Symbol("ROOMFUNCTIONNUMBER"));
            }
        }

        /// <summary>
        /// Orders rooms by their RoomFunctionNumber variable, matching the order of the spaces
        /// above.
        /// </summary>
        private sealed class RoomFunctionNumberOrder : Codeblock
        {
            internal RoomFunctionNumberOrder() : base(2)
            {
            }

            public override Usual Eval(params Usual[] a)
            {
                Usual oX = Codeblock._BlockArg(a, 0);
                Usual oY = Codeblock._BlockArg(a, 1);
                return Functions.IVarGet(Usual.ToObject(oX), "RoomFunctionNumber") <= Functions.IVarGet(Usual.ToObject(oY), "RoomFunctionNumber");
            }
        }

        /// <summary>
        /// Comparator for AScanBinExact: it compares a probed room's function number with the
        /// captured space's number through strComp, and that result steers the binary search.
        /// </summary>
        private sealed class RoomOfSpaceSearch : Codeblock
        {
            private IfcSpace oSpace;

            internal RoomOfSpaceSearch(IfcSpace oSpace) : base(1)
            {
                this.oSpace = oSpace;
            }

            public override Usual Eval(params Usual[] a)
            {
                Usual oR = Codeblock._BlockArg(a, 0);
                return global::Library.Functions.strComp(Functions.IVarGet(Usual.ToObject(oR), "RoomFunctionNumber"), this.oSpace.GetProperty(new Symbol("ROOMFUNCTIONNUMBER")));
            }
        }
    }
}
