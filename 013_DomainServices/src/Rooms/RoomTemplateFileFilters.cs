/*
 * Builds a DbFilter that selects files mapped to a room template through standard_room_file_map,
 * either from a room's template id or from an id passed in directly.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public static class RoomTemplateFileFilters
    {
        public static DbFilter FilterByRoomTemplateId(this Room room)
        {
            // A room with no template id is filtered with -1.
            return FilterByRoomTemplateId(room.RdsTemplateId ?? -1);
        }
        public static DbFilter FilterByRoomTemplateId(int roomTemplateId)
        {
            string filterString = "fileid IN (SELECT fileid from standard_room_file_map WHERE room_id = :id)";
            ParamDictionary filterParams = new ParamDictionary { { "id", roomTemplateId } };

            return new DbFilter(filterString, filterParams);
        }
    }
}
