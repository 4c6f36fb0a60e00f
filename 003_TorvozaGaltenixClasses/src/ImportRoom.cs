using System.Linq;
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;

// CLASS ImportRoom
namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Class for managing a room. SQL structure is different from the base room to allow multiple 
    /// of the same entries from the import. 
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class  ImportRoom : Room
    {
        /// <summary>
        /// Protected Instance variables
        /// </summary>
        protected string cExtraSaveQueries= "";
        protected __Array aExtraParams;
        protected __Array aExtraReplace;

        public ImportRoom(int nId, Project oProject, int nLevelId) : base(nId, oProject, (SQLQuery)null, false)
        {
            this.nLevel = nLevelId;
            this.cExtraSaveQueries="";
            this.aExtraParams=new __Array(new __Usual[0]);
            this.aExtraReplace=new __Array(new __Usual[0]);
            // Marks the room as not yet stored, so the first Save runs the INSERT.
            this.lNew = true;
        }

        /// <summary>
        /// Set a unique room filled property. Extra Function for allowing the same room id to be entered multiple 
        /// times. To be save the create_unique_rfp function must be called manually
        /// </summary>
        public override void CreateUniqueRFP(params __Usual[] a)
        {
            // Each queued statement appends its SQL text, its values and one replace flag per
            // value together, so the three stay aligned by position; adding SQL without the
            // matching values would shift every later parameter.
            this.cExtraSaveQueries+="; SELECT create_unique_rfp(?)";
            global::Library.Functions.AAppend(aExtraParams, new __Array(AsString(nID)));
            global::Library.Functions.AAppend(aExtraReplace, new __Array(false));
        }

        /// <summary>
        /// SetSqm. Extended for the import to allow multiple values o fthe same type
        /// </summary>
        public override bool SetSqm(string cType, __VOFloat nVal)
        {
            // An empty value queues nothing and still reports success, so callers cannot tell a
            // skipped entry from a queued one.
            if(Empty(nVal))
            {
                return true;
            }

            // Queued behind the room INSERT, so this UPDATE runs only after the room row exists
            // and matches only a room_sqm row that is already there for this name.
            this.cExtraSaveQueries+="; UPDATE room_sqm SET sqm=? WHERE room=? AND name=?";
            global::Library.Functions.AAppend(aExtraParams, new __Array(nVal, this.nID, cType));
            global::Library.Functions.AAppend(aExtraReplace, new __Array(false, false, false));
            return true;
        }

        /// <summary>
        /// Save. Extended to make a single query and create a new cursor for the query
        /// </summary>
        public override bool Save()
        {
            // Only a new room is written; after a successful Save lNew is false, so later calls
            // return true without running anything, and entries queued after that are never sent.
            if(!this.lNew)
            {
                return true;
            }

            string cQuery = "INSERT INTO room(id, level, name, drawing_no, drawing_name, arcitect_no, user_room_no, programmed_sqm, actual_sqm, description, room_note, treatment_circumference, treatment_height) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?)";
            __Array aParams = new __Array(nID, nLevel, cName, cDrawingNumber, cDrawingName, cArcitectNumber, cUserRoomNumber, nProgrammedSqm, nActualSqm, cDescription, cNote, nTreatmentCircumference, nTreatmentHeight);
            // One flag per placeholder, in the same order as aParams; the text columns are flagged
            // true and the numeric ones false.
            __Array aReplace = new __Array(false, false, true, true, true, true, true, false, false, true, true, false, false);
            // The extra statements follow the INSERT in one command, so their placeholders come
            // after the thirteen room ones; merging the arrays in this order keeps each "?"
            // matched to its value.
            SQLQuery qRoom = new SQLQuery(oProject.Connection, cQuery + this.cExtraSaveQueries, global::Library.Functions.ArrayMerge(aParams, aExtraParams), global::Library.Functions.ArrayMerge(aReplace, aExtraReplace));

            bool nReturn = qRoom.Success;
            qRoom.Close();
            // Cleared only when the query succeeded, so a second Save retries a failed insert.
            this.lNew = !nReturn;
            return nReturn;
        }

        /// <summary>
        /// SetMeasurment. Extended set measurment to store multiple times a measuremnt type for a room.
        /// Needed for import
        /// </summary>
        public virtual bool SetMeasurment(int nType, __VOFloat nVal)
        {
            if(Empty(nVal))
            {
                return true;
            }

            this.cExtraSaveQueries+="; INSERT INTO room_measurement (room_id, type, value) VALUES (?,?,?)";
            global::Library.Functions.AAppend(aExtraParams, new __Array(this.nID, nType, nVal));
            global::Library.Functions.AAppend(aExtraReplace, new __Array(false, false, false));
            return true;
        }

        /// <summary>
        /// SetZone. Extended set zone to store multiple times a zone type for a room.
        /// Needed for import
        /// </summary>
        public override bool SetZone(string cType, string cName)
        {
            // Both type and name are required; with either empty no zone mapping is queued.
            if(Empty(cType) || Empty(cName))
            {
                return true;
            }

            this.cExtraSaveQueries+="; INSERT INTO zone_room_map (room, zone_type, zone) VALUES (?,?,?)";
            global::Library.Functions.AAppend(aExtraParams, new __Array(this.nID, cType, cName));
            global::Library.Functions.AAppend(aExtraReplace, new __Array(false, false, false));
            return true;
        }

        /// <summary>
        /// SetRoomDescirption. Extended set room descripion to store multiple times a description type for a room.
        /// Needed for import
        /// </summary>
        public override bool SetRoomDescription(string cType, string cVal)
        {
            // Do not do unnecessary queries.
            if(Empty(cVal))
            {
                return true;
            }

            // The table name is put into the SQL text itself, not passed as a parameter, because
            // only values can use the "?" placeholders.
            this.cExtraSaveQueries+="; "+string.Format("INSERT INTO {0} (value, name, room) VALUES (?,?,?)", this.cRoomDescriptionTable);
            global::Library.Functions.AAppend(aExtraParams, new __Array(cVal, cType, this.nID));
            global::Library.Functions.AAppend(aExtraReplace, new __Array(false, false, false));
            return true;
        }
    }
}
