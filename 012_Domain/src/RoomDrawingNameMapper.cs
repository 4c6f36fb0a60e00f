/*
 * Maps room_drawing_name rows to RoomDrawingName using three plain columns. Name and description
 * are declared with text storage, while drawing_name gets no attribute type of its own.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomDrawingNameMapper : DbItemMapper<RoomDrawingName>
    {
        public RoomDrawingNameMapper()
            : base("room_drawing_name")
        {
            Value("name")
                .BindTo<string>(x => x.Name)
                .WithAttributeType(AttributeStorageType.Text);

            Value("description")
                .BindTo<string>(x => x.Description)
                .WithAttributeType(AttributeStorageType.Text);

            Value("drawing_name")
                .BindTo<string>(x => x.DrawingName);
        }
    }
}
