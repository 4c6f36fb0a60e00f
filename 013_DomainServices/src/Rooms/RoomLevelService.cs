/*
 * Reads and changes the room-level hierarchy stored in room_function_structure, mostly through raw
 * SQL sent via the executer, and loads levels or counts them through the item builder.
 * Parent-to-child links are read from room_function_structure_tree_helper, which pairs a parent_id
 * with a child_id. The existence checks count matching rows and compare the count with zero.
 * Copies are delegated to the database function copy_room_level. Moves update parent and
 * project_id directly. Gross-net-factor updates apply to the child rows that the tree helper lists
 * for a level.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Services.Rooms
{
    internal sealed class RoomLevelService : IRoomLevelService
    {
        /// <summary>
        /// Runs the hand-written SQL. Every query binds its values as named :parameters through Arg
        /// rather than building them into the SQL text.
        /// </summary>
        private readonly ISqlExecuter executer;
        /// <summary>
        /// Loads single levels by id and counts levels that match a DbFilter; Get and CanMoveRooms
        /// use it.
        /// </summary>
        private readonly IDbItemBuilder<RoomLevel> roomLevelMapperBuilder;
        /// <summary>
        /// Supplies the attribute definition for ParentId that CanMoveRooms filters on.
        /// </summary>
        private readonly IDbItemMapper<RoomLevel> roomLevelMapper;

        public RoomLevelService(ISqlExecuter executer, IDbItemBuilder<RoomLevel> roomLevelMapperBuilder, IDbItemMapper<RoomLevel> roomLevelMapper)
        {
            this.executer = executer;
            this.roomLevelMapperBuilder = roomLevelMapperBuilder;
            this.roomLevelMapper = roomLevelMapper;
        }

        public RoomLevel Get(int id)
        {
            return roomLevelMapperBuilder.GetItem(id);
        }

        /// <summary>
        /// True when any room is placed on this level or on any level listed under it in the tree
        /// helper. Because || short-circuits, HasChildrenLevels is queried only when that room
        /// count is zero; for example, 0 rooms but 2 child rows still gives true.
        /// </summary>
        public bool HasRoomsOrChildrenLevels(RoomLevel level)
        {
            return executer.Query("SELECT count(*) FROM room where level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id=:id) OR level=:id")
                .Arg("id", level.Id)
                .ExecuteScalar<int>() > 0 || HasChildrenLevels(level);
        }

        public bool HasChildrenLevels(RoomLevel level)
        {
            return executer.Query("select count(*) from room_function_structure_tree_helper where parent_id = :id")
                .Arg("id", level.Id)
                .ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// Checks whether the target already has a direct child whose no equals the source's
        /// Number. The source's id is not in the query, so the source matches itself when it
        /// already sits under the target.
        /// </summary>
        public bool ExistsRoomLevelNumberInRoomLevel(RoomLevel roomLevelSource, RoomLevel roomLevelTarget)
        {
            return executer.Query("SELECT COUNT(*) FROM room_function_structure WHERE parent = :parent AND no = :no")
                .Arg("parent", roomLevelTarget.Id)
                .Arg("no", roomLevelSource.Number)
                .ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// Root-level counterpart of the check above: it matches rows with a NULL parent in the
        /// target project that carry the same no.
        /// </summary>
        public bool ExistsRoomLevelNumberAsRootInProject(RoomLevel roomLevelSource, ProjectEntity projectTarget)
        {
            return executer.Query("SELECT COUNT(*) FROM room_function_structure WHERE parent IS NULL AND project_id = :project_id AND no = :no")
                .Arg("project_id", projectTarget.Id)
                .Arg("no", roomLevelSource.Number)
                .ExecuteScalar<int>() > 0;
        }

        /// <summary>
        /// Returns the scalar that copy_room_level yields under the alias id. The target project is
        /// taken from the target level's ProjectId, not passed in separately.
        /// </summary>
        public int CopyRoomLevelIntoRoomLevel(RoomLevel roomLevelSource, RoomLevel roomLevelTarget)
        {
            return executer.Query("SELECT copy_room_level(:source_room_level_id, :target_room_level_id, :target_project_id, :source_room_number) as id;")
                .Arg("source_room_level_id", roomLevelSource.Id)
                .Arg("target_room_level_id", roomLevelTarget.Id)
                .Arg("target_project_id", roomLevelTarget.ProjectId)
                .Arg("source_room_number", roomLevelSource.Number)
                .ExecuteScalar<int>();
        }

        public int CopyRoomLevelIntoProject(RoomLevel roomLevelSource, ProjectEntity projectTarget)
        {
            // DBNull.Value sends SQL NULL as the target level, matching the NULL parent that root
            // rows carry in ExistsRoomLevelNumberAsRootInProject.
            return executer.Query("SELECT copy_room_level(:source_room_level_id, :target_room_level_id, :target_project_id, :source_room_number) as id;")
                .Arg("source_room_level_id", roomLevelSource.Id)
                .Arg("target_room_level_id", DBNull.Value)
                .Arg("target_project_id", projectTarget.Id)
                .Arg("source_room_number", roomLevelSource.Number)
                .ExecuteScalar<int>();
        }

        public bool MoveRoomLevelIntoRoomLevel(RoomLevel roomLevelSource, RoomLevel roomLevelTarget)
        {
            // Parent and project_id change in one statement, so a level moved under a level of
            // another project takes that level's ProjectId. This statement touches only the moved
            // row itself.
            return executer.Query("UPDATE room_function_structure SET parent = :parent_id, project_id = :project_id WHERE id = :room_level_id;")
                .Arg("parent_id", roomLevelTarget.Id)
                .Arg("project_id", roomLevelTarget.ProjectId)
                .Arg("room_level_id", roomLevelSource.Id)
                .ExecuteNonQuery();
        }

        public bool MoveRoomLevelIntoProject(RoomLevel roomLevelSource, ProjectEntity projectTarget)
        {
            // Setting parent to NULL turns the row into a root level of the target project.
            return executer.Query("UPDATE room_function_structure SET parent = :parent_id, project_id = :project_id WHERE id = :room_level_id;")
                .Arg("parent_id", DBNull.Value)
                .Arg("project_id", projectTarget.Id)
                .Arg("room_level_id", roomLevelSource.Id)
                .ExecuteNonQuery();
        }

        /// <summary>
        /// The result depends only on roomLevel: it is true only when no level has a ParentId equal
        /// to roomLevel.Id, that is, when the level has no child levels.
        /// </summary>
        public bool CanMoveRooms(IEnumerable<Room> rooms, RoomLevel roomLevel)
        {
            DbAttributeDefinition parentIdAttributeDefinition = roomLevelMapper.GetProperty(x => x.ParentId);
            return roomLevelMapperBuilder.GetCount(new DbFilter(new DbFilterAttribute(parentIdAttributeDefinition, roomLevel.Id))) == 0;
        }

        public bool IsRoomLevelParentOfOtherRoomLevel(int parentLevelId, int childLevelId)
        {
            // The argument order matters: the first parameter is the presumed parent and the
            // second the child.
            return executer.Query("select room_level_is_child(:parent, :child)")
                .Arg("parent", parentLevelId)
                .Arg("child", childLevelId)
                .ExecuteScalar<bool>();
        }

        public IList<string> GetRoomsBelowRoomLevel(int roomLevelId)
        {
            // get_room_below_level returns a set of ids, aliased rid(rid int4), which is joined
            // with room to read each room's room_func_no.
            var result = executer.Query("SELECT room_func_no FROM get_room_below_level(:level_id) rid(rid int4), room r WHERE rid.rid = r.id")
                .Arg("level_id", roomLevelId)
                .ExecuteQuery();

            IList<string> resultList = new List<string>();

            // A failed query yields an empty list instead of an exception, so callers cannot tell
            // a failure from "no rooms".
            if (!result.Success) return resultList;

            while (!result.EOF)
            {
                resultList.Add(result.FieldGetStringByName("room_func_no"));
                // Advances the cursor one row; without it EOF would never be reached and the loop
                // would not end.
                result.Skip(1);
            }

            return resultList;
        }

        public RoomLevelDescendantCountResult CountDescendants(int roomLevelId)
        {
            // countAll counts every child row of the level. countSome counts only the children
            // whose gross_net_factor is 0 or 1. Because of the LEFT JOIN, a tree row with no
            // matching structure row has a NULL factor: it counts in countAll but not in
            // countSome. For example, 5 children of which 2 have factor 1 give (id, 5, 2).
            const string queryString =
                @"SELECT
                  (SELECT count(tree.child_id)
                   FROM room_function_structure_tree_helper tree
                   WHERE tree.parent_id = :level_id) AS countAll,
                  (SELECT count(tree.child_id)
                   FROM room_function_structure_tree_helper tree
                   LEFT JOIN room_function_structure rfs ON (tree.child_id = rfs.id)
                   WHERE tree.parent_id = :level_id AND
                   (rfs.gross_net_factor = 0 OR rfs.gross_net_factor = 1)) AS countSome;";

            var queryResult = executer.ExecuteQuery(queryString, new ParamDictionary { { "level_id", roomLevelId } });

            // On a failed query or an empty result the fallback is (0, 0, 0), with id 0 as well,
            // not the requested id.
            return queryResult.Success && !queryResult.EOF ?
                new RoomLevelDescendantCountResult(roomLevelId, queryResult.FieldGetIntByName("countAll"), queryResult.FieldGetIntByName("countSome"))
                : new RoomLevelDescendantCountResult(0, 0, 0);
        }

        public bool UpdateAllDescendantRoomLevels(int roomLevelId, double grossNetFactor)
        {
            // Overwrites the factor of every child row listed in the tree helper, whatever its
            // current value.
            const string queryString =
                @"
                UPDATE room_function_structure SET gross_net_factor = :factor
                WHERE id IN (
                    SELECT tree.child_id
                    FROM room_function_structure_tree_helper tree
                    WHERE tree.parent_id = :level_id);";

            return executer.Query(queryString)
                .Arg("factor", grossNetFactor)
                .Arg("level_id", roomLevelId)
                .ExecuteNonQuery();
        }

        public bool UpdateDescendantRoomLevelsWithNoGrossNetFactor(int roomLevelId, double grossNetFactor)
        {
            // Uses the same 0-or-1 condition as countSome, so countSome tells how many rows this
            // update changes. Applying 1.2 to children with factors 0, 1 and 1.5 changes only the
            // first two.
            const string queryString =
                @"
                UPDATE room_function_structure SET gross_net_factor = :factor
                WHERE id IN (
                    SELECT tree.child_id
                    FROM room_function_structure_tree_helper tree
                    LEFT JOIN room_function_structure rfs ON (tree.child_id = rfs.id)
                    WHERE tree.parent_id = :level_id AND
                    (rfs.gross_net_factor = 0 OR rfs.gross_net_factor = 1));";

            return executer.Query(queryString)
                .Arg("factor", grossNetFactor)
                .Arg("level_id", roomLevelId)
                .ExecuteNonQuery();
        }
    }
}
