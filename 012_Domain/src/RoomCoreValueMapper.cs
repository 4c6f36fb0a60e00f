/*
 * Maps room_description rows to RoomCoreValue. The room column is an integer foreign key that
 * loads the Room, name stores the field type as text, and value is shown under the LANG_VALUE
 * label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class RoomCoreValueMapper : DbItemMapper<RoomCoreValue>
    {
        public RoomCoreValueMapper()
            : base("room_description")
        {
            BelongsTo<Room>("room")
                .BindTo<Room>(x => x.Room)
                .ForeignKeyType(AttributeDataType.Int32);

            Value("name")
                .BindTo<string>(x => x.RoomCoreFieldType)
                .WithAttributeType(AttributeStorageType.Text);

            Value("value")
                .BindTo<string>(x => x.Value)
                .WithLabelConstant("LANG_VALUE");
        }
    }
}
