/*
 * Restores a room marked deleted by clearing its deleted flag in the database, then reloads the
 * Room object so it reflects the stored row.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    internal class RoomReactivationService : IRoomReactivationService
    {
        private readonly ISqlExecuter executer;
        private readonly IDbItemBuilder<Room> reader;

        public RoomReactivationService(ISqlExecuter executer, IDbItemBuilder<Room> reader)
        {
            this.executer = executer;
            this.reader = reader;
        }

        public bool ReactivateRoom(Room room)
        {
            // A room that is not marked deleted is rejected with false and no query is issued.
            if (!room.Deleted) return false;

            var success = 
                executer.Query("UPDATE room SET deleted = false WHERE id = :room_id")
                .Arg("room_id", room.Id)
                .ExecuteNonQuery();

            if (!success) return success;

            // Update the item
            reader.Reload(room);
            // The result comes from the reloaded flag, so true means the database now reports the
            // room as not deleted.
            return !room.Deleted;
        }
    }
}
