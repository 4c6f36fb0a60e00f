/*
 * Maps RoomNameDescription to the room_name_description table. Its name and description columns
 * are both bound as text attributes with User storage type, and no relations are declared.
 */
namespace Domain
{
    using Infrastructure;
    using Infrastructure.ORM;

    public class RoomNameDescriptionMapper : DbItemMapper<RoomNameDescription>
    {
        public RoomNameDescriptionMapper()
            : base("room_name_description")
        {
            this.Value("name").BindTo(x => x.Name).WithAttributeType(new AttributeType(AttributeStorageType.User, AttributeDataType.Text));
            this.Value("description").BindTo(x => x.Description).WithAttributeType(new AttributeType(AttributeStorageType.User, AttributeDataType.Text));
        }
    }
}
