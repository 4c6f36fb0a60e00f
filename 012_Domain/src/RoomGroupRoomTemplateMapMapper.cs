/*
 * Maps zone_std_room_map rows onto RoomGroupRoomTemplateMap: the room column fills RoomTemplateId,
 * zone_type_id fills RoomGroupTypeId, and zone_id resolves the owning RoomGroup.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomGroupRoomTemplateMapMapper : DbItemMapper<RoomGroupRoomTemplateMap>
    {
        public RoomGroupRoomTemplateMapMapper()
            : base( "zone_std_room_map" )
        {
            Value("room").BindTo(x => x.RoomTemplateId).WithAttributeType(AttributeDataType.SystemText);
            Value("zone_type_id").BindTo(x => x.RoomGroupTypeId).WithAttributeType(AttributeDataType.SystemText);
            BelongsTo<RoomGroup>("zone_id").BindTo(x => x.RoomGroup);
        }
    }
}
