/*
 * Image subtype with no extra fields, stored in occurrence_image by OccurrenceImageMapper.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class OccurrenceImage : Image
    {
    }
}
