/*
 * Returns the IFC GUID strings of a single occurrence.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrenceIfcGuidProvider
    {
        IEnumerable<string> GetIfcGuids(Occurrence occurrence);
    }
}
