/*
 * Builds database filters that select room groups whose group type id equals a given id. The
 * object overload reads Id, so a null type throws.
 */
using Infrastructure.ORM;

namespace Domain
{
    public static class RoomGroupFilters
    {
        public static DbFilter GetRoomGroupsInRoomGroupTypeFilter(RoomGroupType roomGroupType)
        {
            return GetRoomGroupsInRoomGroupTypeFilter(roomGroupType.Id);
        }

        public static DbFilter GetRoomGroupsInRoomGroupTypeFilter(int roomGroupTypeId)
        {
            return DbFilter.For<RoomGroup>(
                builder => (builder.Where(rg => rg.GroupType.Id)).IsEqualTo(roomGroupTypeId));
        }
    }
}
