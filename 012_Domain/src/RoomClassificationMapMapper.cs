/*
 * Maps room_classification rows to RoomClassificationMap. The room and the classification type are
 * stored as plain integer ids, while the classification entry is loaded as a related object.
 */
using Domain;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomClassificationMapMapper : DbItemMapper<RoomClassificationMap>
    {
        public RoomClassificationMapMapper()
            : base("room_classification")
        {
            Value("classification_type_id")
                .BindTo<int>(x => x.ClassificationTypeId)
                .WithAttributeType(AttributeDataType.Int32);

            Value("room_id")
                .BindTo<int>(x => x.RoomId)
                .WithAttributeType(AttributeDataType.Int32);

            BelongsTo<ClassificationEntry>("classification_entry_id")
                .BindTo<ClassificationEntry>(x => x.ClassificationEntry);


            // Source has no declared attribute type; IsFromTemplate compares it with
            // SOURCE_TEMPLATE.
            Value("source")
                .BindTo<string>(x => x.Source);
        }
    }
}
