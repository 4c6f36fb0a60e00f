/*
 * Maps RoomTemplateRDSData to rfp_std_values and links each row to its room template through the
 * room column, whose key is typed as a short string.
 */
using Domain.DynGui;
using Infrastructure;

namespace Domain {
    public class RoomTemplateRDSDataMapper : DynGuiDataMapper<RoomTemplateRDSData> {
        public RoomTemplateRDSDataMapper() : base("rfp_std_values") {
            this.BelongsTo<RoomTemplate>("room")
                .BindTo<RoomTemplate>(x => x.Room)
                .ForeignKeyType(new AttributeType(AttributeDataType.Shortstring));
        }
    }
}
