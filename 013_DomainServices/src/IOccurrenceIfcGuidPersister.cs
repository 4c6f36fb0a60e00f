/*
 * Stores the IFC GUIDs of one occurrence, and removes them either by occurrence id or by the GUIDs
 * themselves.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrenceIfcGuidPersister
    {
        void StoreInDb(int occurrenceId, IEnumerable<string> ifcGuids);
        void RemoveFromDb(int occurrenceId);
        void RemoveFromDb(IEnumerable<string> guids);
    }
}
