/*
 * Maps RoomTemplateCoreValue to the standard_room_description table through a room foreign key, a
 * system-stored name column and a value column.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain {
    public class RoomTemplateCoreValueMapper : DbItemMapper<RoomTemplateCoreValue> {
        public RoomTemplateCoreValueMapper() : base("standard_room_description") {
            this.BelongsTo<RoomTemplate>( "room")
                .BindTo<RoomTemplate>(x=>x.RoomTemplate)
                .ForeignKeyType(new AttributeType(AttributeDataType.Shortstring));
            // The name column holds the core field's name, which RoomTemplatePropertyMapper sets
            // as a static value so that each core field reads only its own row.
            this.Value("name")
                .BindTo<string>(x=>x.RoomTemplateCoreFieldType)
                .WithAttributeType(new AttributeType(AttributeStorageType.System, AttributeDataType.Shortstring));

            this.Value("value")
                .BindTo<string>(x=>x.Value)
                .WithLabelConstant("LANG_VALUE");
        }
    }
}
