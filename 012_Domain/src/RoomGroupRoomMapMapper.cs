/*
 * Maps zone_room_map rows onto RoomGroupRoomMap: the room and zone_type_id columns fill the ids,
 * source fills Source, and zone_id resolves the owning RoomGroup, exposed publicly as group_id.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupRoomMapMapper : DbItemMapper<RoomGroupRoomMap>
    {
        public RoomGroupRoomMapMapper()
            : base( "zone_room_map" )
        {
            Value("room").BindTo(x => x.RoomId).WithAttributeType(AttributeDataType.SystemText);
            Value("zone_type_id").BindTo(x => x.RoomGroupTypeId).WithAttributeType(AttributeDataType.SystemText);
            Value("source").BindTo(x => x.Source);
            BelongsTo<RoomGroup>("zone_id").WithPublicId("group_id").BindTo(x => x.RoomGroup);
        }
    }
}
