/*
 * Contract producing string labels for OccurrenceOrSystem values and for plain Occurrence objects.
 */
using Infrastructure.ORM;

namespace Domain.Systems
{
    public interface IOccurrenceOrSystemLabelManager
    {
        string GetLabelFor(OccurrenceOrSystem occurrenceOrSystem);

        string GetOccurrenceLabel(Occurrence occurrence);
    }
}
