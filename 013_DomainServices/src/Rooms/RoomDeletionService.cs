/*
 * Soft-deletes or hard-deletes stored rooms through SQL built from their ids. MarkRoomAsDeleted
 * calls the database function delete_room on each matching row with one shared reason parameter.
 * Only when every returned flag is true does it reload the rooms, with the mapper's default filter
 * off, and report whether each now has Deleted set. DeleteRooms removes the rows outright and
 * returns the executer's result. Both methods reject rooms flagged IsNew before any SQL is built.
 */
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public class RoomDeletionService : IRoomDeletionService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemBuilder<Room> reader;

        public RoomDeletionService(ISqlExecuter sqlExecuter, IDbItemBuilder<Room> reader)
        {
            this.sqlExecuter = sqlExecuter;
            this.reader = reader;
        }

        public bool MarkRoomAsDeleted(IEnumerable<Room> rooms, string reason)
        {
            // An empty input counts as success and runs no query.
            if (!rooms.Any())
            {
                return true;
            }
            
            if (rooms.Any(r=>r.IsNew))
            {
                throw new ArgumentException("New rooms cannot be marked as deleted","rooms");
            }
            
            // Ids are joined into the IN list; for example, rooms 4 and 7 give "4,7".
            var roomIdString = string.Join(",", rooms.Select(r => r.Id));
            var query = string.Format("SELECT delete_room(id, :reason) FROM room WHERE id IN ({0})", roomIdString);
            // Each selected row yields one bool, and All needs every one to be true. If no rows
            // match, All over the empty result is also true.
            if (sqlExecuter.Query(query).Arg("reason",reason).Read<bool>().All(result => result))
            {
                var roomsList = rooms.AsList();
                // The reload runs with the default filter switched off, so it is not narrowed by
                // that filter.
                reader.UseMapperDefaultFilter(false)
                    .Reload(roomsList);
                return roomsList.All(r => r.Deleted);
            }
            return false;
        }
        public bool DeleteRooms(IEnumerable<Room> rooms)
        {
            if (rooms.Any(r=>r.IsNew))
            {
                throw new ArgumentException("New rooms cannot be deleted","rooms");
            }
            
            var roomIdString = string.Join(",", rooms.Select(r => r.Id));
            var query = string.Format("DELETE FROM room WHERE id IN ({0})", roomIdString);
            return sqlExecuter.ExecuteNonQuery(query);
        }
    }
}
