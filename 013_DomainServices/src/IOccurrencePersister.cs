/*
 * Saves occurrences in bulk and reports the outcome as a PersistOperationStatus.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface IOccurrencePersister
    {
        PersistOperationStatus Save(IEnumerable<Occurrence> occurrences);
    }
}
