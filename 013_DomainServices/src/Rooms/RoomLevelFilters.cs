/*
 * Builds a filter matching the given room level itself and the levels whose Parent is that level.
 */
using Infrastructure.ORM;

namespace Domain.Services.Rooms
{
    public static class RoomLevelFilters
    {
        public static DbFilter GetDescendantsFilter(int roomLevelId)
        {
            return DbFilter.For<RoomLevel>(f => f.Where(level => level.Parent).IsEqualTo(roomLevelId).Or(level=>level.Id).IsEqualTo(roomLevelId));
        }
    }
}
