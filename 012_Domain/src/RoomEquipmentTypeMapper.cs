/*
 * Maps room_equipment_type rows to RoomEquipmentType. The room, equipment list type and template
 * columns each appear twice: once as a plain integer id and once as a BelongsTo link on the same
 * column. The status text is not stored; the database function room_equipment_type computes it
 * from the room id and the list type id.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class RoomEquipmentTypeMapper:DbItemMapper<RoomEquipmentType>
    {
        public RoomEquipmentTypeMapper()
            : base("room_equipment_type")
        {
            // The status enum is stored as its integer value.
            Value("type")
                .BindTo<EquipmentStatus>(x => x.EquipmentStatus)
                .WithAttributeType(AttributeDataType.Int32);

            Value("standard_room_id")
                .BindTo<int>(x=>x.RoomTemplateId);

            Value("room_id")
                .BindTo<int>(x=>x.RoomId);

            Value("equipment_list_type_id")
                .BindTo<int>(x=>x.EquipmentListTypeId);

            SelectAttribute("room_equipment_type", a => "room_equipment_type(" + a + ".room_id, " + a + ".equipment_list_type_id)")
                .WithLabelConstant("LANG_EQUIPMENT_STATUS")
                .BindTo<string>(x => x.EquipmentStatusText);

            BelongsTo<Room>("room_id")
                .BindAlwaysTo<Room>(x => x.Room)
                .ForeignKeyType(AttributeDataType.Int32);

            BelongsTo<EquipmentListType>("equipment_list_type_id")
                .BindAlwaysTo<EquipmentListType>(x => x.EquipmentListType);

            BelongsTo<RoomTemplate>("standard_room_id")
                .BindTo<RoomTemplate>(x => x.RoomTemplate);

            // created_by is a text foreign key and is bound read-only.
            BelongsTo<GaltenixUser>("created_by")
                .ForeignKeyType(AttributeDataType.Text)
                .BindTo<GaltenixUser>(x => x.User)
                .AsReadOnly();
        }
    }
}
