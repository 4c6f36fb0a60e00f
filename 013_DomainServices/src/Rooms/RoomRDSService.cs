/*
 * Manages room RDS data by calling database functions over batches of rooms and then copying the
 * outcome onto the in-memory Room objects. Each public operation builds one statement whose IN
 * list holds the target room ids and runs it through the shared ISqlExecuter. Only when that
 * statement succeeds does it set RdsType, and RdsTemplateId where the operation uses a template.
 * On failure the objects are left as they were and false is returned. CopyRDSParts also runs a
 * second statement that adds enable/disable-by rows for the rooms it copied into.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services.Rooms
{
    internal class RoomRDSService : IRoomRDSService
    {
        private readonly ISqlExecuter executer;

        public RoomRDSService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool CreateUniqueRDS(IEnumerable<Room> targets)
        {
            // The targets are materialised once so the same list feeds both the id list and the
            // later status update. For example, rooms 4 and 9 give "where id IN (4,9)", and the
            // function is called once for each matching room row.
            var targetList = targets.AsList();
            var query =
                string.Format("SELECT create_unique_rfp(id) from room where id IN ({0})",
                    string.Join(",", targetList.Select(i => i.Id)));

            if (executer.ExecuteNonQuery(query))
            {
                // Local status is changed only after the statement reports success, so the objects
                // match the database state.
                targetList.ForEach(r => r.RdsType = RDSStatus.Unique);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Links each target room to the standard room stdRoomId, which is passed as a bound
        /// parameter rather than formatted into the SQL. On success the rooms are marked Standard
        /// and remember stdRoomId as their template.
        /// </summary>
        public bool CreateStandardRDS(int stdRoomId, IEnumerable<Room> targets)
        {
            var targetList = targets.AsList();
            var query =
                string.Format("SELECT create_inherited_rfp(id, :stdRoomId) from room where id IN ({0})",
                    string.Join(",", targetList.Select(i => i.Id)));

            var parameters = new ParamDictionary
            {
                {"stdRoomId", stdRoomId}
            };

            if (executer.ExecuteNonQuery(query, parameters))
            {
                foreach (var room in targetList)
                {
                    room.RdsType = RDSStatus.Standard;
                    room.RdsTemplateId = stdRoomId;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works like CreateStandardRDS but calls the dependent-copy function, and on success marks
        /// the rooms Derived, still recording stdRoomId as their template.
        /// </summary>
        public bool CreateDerivedRDS(int stdRoomId, IEnumerable<Room> targets)
        {
            var targetList = targets.AsList();
            var query =
                string.Format("SELECT create_dependent_rfp(id, :stdRoomId) from room where id IN ({0})",
                    string.Join(",", targetList.Select(i => i.Id)));

            var parameters = new ParamDictionary
            {
                {"stdRoomId", stdRoomId}
            };

            if (executer.ExecuteNonQuery(query, parameters))
            {
                foreach (var room in targetList)
                {
                    room.RdsType = RDSStatus.Derived;
                    room.RdsTemplateId = stdRoomId;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates RDS data for each target that matches the source room's data. The targets then
        /// count as Unique and their RdsTemplateId is not changed.
        /// </summary>
        public bool CopyRDS(Room source, IEnumerable<Room> targets)
        {
            var targetList = targets.AsList();
            var query =
                string.Format("SELECT create_rfp_same_as_room(id, :source_id) from room where id IN ({0})",
                    string.Join(",", targetList.Select(i => i.Id)));

            var parameters = new ParamDictionary
            {
                {"source_id", source.Id}
            };

            if (executer.ExecuteNonQuery(query, parameters))
            {
                targetList.ForEach(r => r.RdsType = RDSStatus.Unique);
                return true;
            }

            return false;
        }

        public bool CopyRDSParts(Room source, IEnumerable<IFieldKey> parts, IEnumerable<Room> targets)
        {
            // With no parts or no targets there is nothing to copy, so success is returned without
            // touching the database.
            if (!parts.Any() || !targets.Any())
            {
                return true;
            }

            var targetList = targets.Select(t => t.Id).AsList();

            // Pairs every target room with every rfp_field row whose four-part key (flag, group,
            // group element, field) appears in parts. It then calls copy_rfp_field from :fromRoom
            // once for each pair, ordered by room and then by key.
            var sql = @"
SELECT copy_rfp_field(:fromRoom, to_room_id, 'U', rfp_flag_no, rfp_group_no, rfp_group_element_no, rfp_field_no) FROM 
(SELECT room.id AS to_room_id, rfp.flag_no AS rfp_flag_no, rfp.group_no AS rfp_group_no, rfp.group_element_no AS rfp_group_element_no, rfp.field_no AS rfp_field_no
FROM room, rfp_field rfp 
WHERE room.id IN 
(
    " + RoomsInClause(targetList) + @"
)
AND (rfp.flag_no, rfp.group_no, rfp.group_element_no, rfp.field_no) IN 
(
    " + FlagsInClause(parts) + @"
)
ORDER BY room.id, rfp.flag_no, rfp.group_no, rfp.group_element_no, rfp.field_no
) AS room_and_flags_sorted
";

            var success = executer.Query(sql).Arg("fromRoom", source.Id).ExecuteNonQuery();
            if (success)
            {
                // Rooms that received copied fields become Unique, and the enable/disable-by rows
                // are then filled in for the same room ids. That second result does not change the
                // returned value.
                targets.ForEach(r => r.RdsType = RDSStatus.Unique);
                
                UpdateEnableDisableBy(targetList);
            }

            return success;
        }

        /// <summary>
        /// Removes RDS data for each target. On success each room returns to NoRds, with template
        /// id 0.
        /// </summary>
        public bool DeleteRDS(IEnumerable<Room> targets)
        {
            var targetList = targets.AsList();
            var query =
                string.Format("SELECT delete_rfp(id) from room where id IN ({0})",
                    string.Join(",", targetList.Select(i => i.Id)));

            if (executer.ExecuteNonQuery(query))
            {
                foreach (var room in targetList)
                {
                    room.RdsType = RDSStatus.NoRds;
                    room.RdsTemplateId = 0;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Refuses rooms with no RDS or a Standard RDS and accepts any other status.
        /// </summary>
        public bool CanCopyPartsTo(Room room)
        {
            return room.RdsType != RDSStatus.Standard && room.RdsType != RDSStatus.NoRds;
        }

        /// <summary>
        /// Looks for each field f2 whose disabled_by array names another field f1 in the same flag,
        /// with field_no at index 1, group_element_no at 2 and group_no at 3, where f1 has type
        /// 'l'. For every given room that has data for f2 but no row for f1, it inserts an f1 row
        /// with logical_data true. DISTINCT and NOT EXISTS keep it from adding duplicates.
        /// </summary>
        private bool UpdateEnableDisableBy(IEnumerable<int> roomIds)
        {
            var query = @"
INSERT INTO rfp_data_room(flag_no, group_no, group_element_no, field_no, logical_data, room)
SELECT DISTINCT f1.flag_no, f1.group_no, f1.group_element_no, f1.field_no, true, d2.room 
FROM rfp_field f1, rfp_field f2, rfp_data_room d2 
WHERE f1.type = 'l' AND f1.flag_no = f2.flag_no AND TRIM(f2.disabled_by[3]) = f1.group_no AND TRIM(f2.disabled_by[2]) = f1.group_element_no AND TRIM(f2.disabled_by[1]) = f1.field_no 
AND d2.flag_no = f2.flag_no AND d2.group_no = f2.group_no AND d2.group_element_no = f2.group_element_no AND d2.field_no = f2.field_no 
AND d2.room IN (" + RoomsInClause(roomIds) + @") 
AND NOT EXISTS (
    SELECT 1 FROM rfp_data_room d1 
    WHERE d1.flag_no = f1.flag_no AND d1.group_no = f1.group_no AND d1.group_element_no = f1.group_element_no AND d1.field_no = f1.field_no AND d1.room = d2.room
)";
            return executer.ExecuteNonQuery(query);
        }

        /// <summary>
        /// Joins the ids with ", ", so [3, 7] becomes "3, 7" for use inside IN ( ).
        /// </summary>
        private string RoomsInClause(IEnumerable<int> roomIds)
        {
            return string.Join(", ", roomIds);
        }

        private string FlagsInClause(IEnumerable<IFieldKey> parts)
        {
            return string.Join(", \n", parts.Select(x => RdsFieldKeySqlTuple(x)));
        }

        /// <summary>
        /// Builds one SQL row value from the four key parts, each quoted through
        /// DBUtil.QuoteString, to match the tuple compared in CopyRDSParts.
        /// </summary>
        private string RdsFieldKeySqlTuple(IFieldKey key)
        {
            return "(" + DBUtil.QuoteString(key.FlagNo) + ", " + DBUtil.QuoteString(key.GroupNo) + ", " + DBUtil.QuoteString(key.GroupElementNo) + ", " + DBUtil.QuoteString(key.FieldNo) + ")";
        }
    }
}
