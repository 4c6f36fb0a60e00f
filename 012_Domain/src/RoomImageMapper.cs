/*
 * Maps RoomImage to room_image, adding the integer room_id owner column to the shared image
 * columns.
 */
using Infrastructure;

namespace Domain
{
    public class RoomImageMapper: ImageMapperBase<RoomImage>
    {
        public RoomImageMapper()
            : base("room_image")
        {
            Value("room_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
        }
    }
}
