/*
 * Maps RoomTemplateImage to standard_room_image; its owner column is named room_id, like
 * RoomImageMapper's, but lives in a separate relation.
 */
using Infrastructure;

namespace Domain
{
    public class RoomTemplateImageMapper : ImageMapperBase<RoomTemplateImage>
    {
        public RoomTemplateImageMapper()
            : base("standard_room_image")
        {
            Value("room_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
        }
    }
}
