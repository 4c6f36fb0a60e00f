/*
 * Maps OccurrenceImage to occurrence_image, adding the integer occurrence_id owner column to the
 * shared image columns.
 */
using Infrastructure;

namespace Domain
{
    public class OccurrenceImageMapper: ImageMapperBase<OccurrenceImage>
    {
        public OccurrenceImageMapper()
        :base("occurrence_image")
        {
            Value("occurrence_id").BindTo(x => x.EntityId).WithAttributeType(AttributeDataType.Integer);
        }
    }
}
