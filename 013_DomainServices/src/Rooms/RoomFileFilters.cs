/*
 * Builds a DbFilter for file rows whose fileid room_file_map links to one room, with the room id
 * bound as :id.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public static class RoomFileFilters
    {
        public static DbFilter FilterByRoomId(int roomId)
        {
            var condition = "fileid IN (SELECT fileid from room_file_map WHERE room_id = :id)";
            var parameters = new ParamDictionary {{"id", roomId}};
            return new DbFilter(condition, parameters);
        }
    }
}
