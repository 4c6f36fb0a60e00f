/*
 * Builds DbFilters for file rows that room_function_structure_file_map links to a room level, with
 * the level id bound as :id.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public static class RoomLevelFileFilters
    {
        /// <summary>
        /// The extension form reads the level's Id and delegates, so both forms produce the same
        /// condition.
        /// </summary>
        public static DbFilter FilterByRoomLevel(this RoomLevel roomLevel)
        {
            return RoomLevelFileFilters.FilterByRoomLevelId(roomLevel.Id);
        }

        public static DbFilter FilterByRoomLevelId(int roomLevelId)
        {
            var condition = "fileid IN (SELECT fileid from room_function_structure_file_map WHERE level_id = :id)";
            var parameters = new ParamDictionary { { "id", roomLevelId } };
            return new DbFilter(condition, parameters);
        }
    }
}
