using Vulcan;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Builds the room levels (room_function_structure with their area sums from level_sqm_sum) of
    /// a project for the level tree; RoomLevelAreaFactory narrows the same rows to one branch.
    /// </summary>
    public class RoomLevelItemFactory : LevelItemFactory
    {
        private const string Select = "SELECT s.*, full_room_level_no(id) as full_no, " +
            "(SELECT count(*) FROM diagram d WHERE d.level_id=s.id) as diagram_count, f.color " +
            "FROM level_sqm_sum s JOIN room_function_structure f USING (id) ";

        public RoomLevelItemFactory(Project oProject) : base(oProject)
        {
        }

        /// <summary>
        /// aArgs are (parent, project); the new level has id 0 and the parent's ID as its parent.
        /// </summary>
        public override LevelItem CreateChild(params __Usual[] aArgs)
        {
            __Usual oParent = aArgs != null && aArgs.Length > 0 ? aArgs[0] : __Usual._NIL;
            Project oOwner = aArgs != null && aArgs.Length > 1 && !RT.Empty(aArgs[1]) ? (Project)__Usual.ToObject(aArgs[1]) : this.oProject;
            return new RoomLevel(0, "", oOwner, "", (int)RT.IVarGet(__Usual.ToObject(oParent), "ID"));
        }

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            if (RT.Empty(__Usual.op_Implicit(oQuery)))
            {
                return null;
            }
            RoomLevel oLevel = new RoomLevel(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), this.oProject,
                RT.AllTrim(oQuery.FieldGetStringByName("no")), oQuery.FieldGetIntByName("parent"));
            oLevel.Load(oQuery);
            return oLevel;
        }

        /// <summary>
        /// The levels of one project (the placeholder is the project id), parents before children.
        /// </summary>
        public override string Query
        {
            get
            {
                return Select + "WHERE s.project_id=? ORDER BY CASE WHEN s.parent IS NULL THEN 0 ELSE s.parent END, no";
            }
        }

        /// <summary>
        /// One level by its id (RoomLevel.Load without a query).
        /// </summary>
        public virtual string QuerySingle
        {
            get
            {
                return Select + "WHERE s.id=?";
            }
        }
    }
}
