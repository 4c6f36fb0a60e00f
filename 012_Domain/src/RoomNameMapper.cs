/*
 * Maps RoomName to the room_name table, binding its single name column as text with User storage
 * type.
 */
namespace Domain
{
    using Infrastructure;
    using Infrastructure.ORM;

    public class RoomNameMapper : DbItemMapper<RoomName>
    {
        public RoomNameMapper()
            : base("room_name")
        {
            this.Value("name").BindTo(x => x.Name).WithAttributeType(new AttributeType(AttributeStorageType.User, AttributeDataType.Text));
        }
    }
}
