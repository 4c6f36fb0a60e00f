using Vulcan;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// The room levels of a project without their area sums (RoomManager.BuildLevelTreeSimple, the
    /// room importer's level tree): number, name, parent and full number, and as NoMembers the rooms
    /// placed on the level itself, as ArticleLevelItemFactory counts an article level's own items.
    /// New levels are made as RoomLevelItemFactory makes them.
    /// </summary>
    public class RoomLevelItemSimpleFactory : RoomLevelItemFactory
    {
        public RoomLevelItemSimpleFactory(Project oProject) : base(oProject)
        {
        }

        public override LevelItem Create(SQLQuery oQuery, Project oProject)
        {
            if (RT.Empty(__Usual.op_Implicit(oQuery)))
            {
                return null;
            }
            RoomLevel oLevel = new RoomLevel(oQuery.FieldGetIntByName("id"), oQuery.FieldGetStringByName("name"), this.oProject,
                RT.AllTrim(oQuery.FieldGetStringByName("no")), oQuery.FieldGetIntByName("parent"));
            oLevel.NoMembers = oQuery.FieldGetIntByName("no_rooms");
            oLevel.FullNo = oQuery.FieldGetStringByName("full_no");
            return oLevel;
        }

        /// <summary>
        /// The levels of one project (the placeholder is the project id), parents before children.
        /// </summary>
        public override string Query
        {
            get
            {
                return "SELECT f.id, f.name, f.no, f.parent, full_room_level_no(f.id) AS full_no, " +
                    "(SELECT count(*) FROM room r WHERE r.level=f.id AND NOT r.deleted) AS no_rooms " +
                    "FROM room_function_structure f WHERE f.project_id=? " +
                    "ORDER BY CASE WHEN f.parent IS NULL THEN 0 ELSE f.parent END, f.no";
            }
        }
    }
}
