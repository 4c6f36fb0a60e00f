/*
 * Maps RoomMeasurementValue to the room_measurement table. room_id and type are whole-number
 * foreign keys to Room and RoomMeasurementField, and the value column binds to Value with a
 * localized label.
 */
namespace Domain
{
    using Infrastructure;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public class RoomMeasurementValueMapper : DbItemMapper<RoomMeasurementValue>
    {
        public RoomMeasurementValueMapper()
            : base("room_measurement")
        {
            this.BelongsTo<Room>("room_id").BindTo(x => x.Room).ForeignKeyType(new AttributeType(AttributeDataType.WholeNumber));
            this.BelongsTo<RoomMeasurementField>("type").BindTo(x => x.RoomMeasurementFieldField).ForeignKeyType(new AttributeType(AttributeDataType.WholeNumber));
            this.Value("value").BindTo(x => x.Value).WithLabelConstant("LANG_VALUE");
        }
    }
}
