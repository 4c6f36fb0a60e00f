/*
 * Fills the given occurrences with GUIDs read from the database.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrenceGuidLoader
    {
        void LoadGuidsFromDb(IEnumerable<Occurrence> occurrences);
    }
}
