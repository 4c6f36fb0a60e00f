/*
 * Saves template occurrences in bulk and reports the outcome as a PersistOperationStatus.
 */
using System.Collections.Generic;

namespace Domain.Services
{
    public interface ITemplateOccurrencePersister
    {
        PersistOperationStatus Save(IEnumerable<TemplateOccurrence> occurrences);
    }
}
