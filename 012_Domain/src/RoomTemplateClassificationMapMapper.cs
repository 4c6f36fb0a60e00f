/*
 * Maps RoomTemplateClassificationMap to standard_room_classification. classification_type_id and
 * standard_room_id are whole-number values, while classification_entry_id is a relation loaded as
 * a ClassificationEntry object.
 */
namespace Domain
{
    using Infrastructure;
    using Infrastructure.ORM;

    public class RoomTemplateClassificationMapMapper : DbItemMapper<RoomTemplateClassificationMap>
    {
        public RoomTemplateClassificationMapMapper()
            : base("standard_room_classification")
        {
            this.Value("classification_type_id").BindTo(x => x.ClassificationTypeId).WithAttributeType(AttributeDataType.WholeNumber);
            this.Value("standard_room_id").BindTo(x => x.RoomTemplateId).WithAttributeType(AttributeDataType.WholeNumber);
            this.BelongsTo<ClassificationEntry>("classification_entry_id").BindTo(x => x.ClassificationEntry);
        }
    }
}
