/*
 * Builds a display label for one occurrence or for a set of them.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrenceLabel
    {
        string GetLabel(Occurrence occurrence);
        string GetLabel(IEnumerable<Occurrence> occurrences);
    }
}
