/*
 * Summarizes a sync run: the failed external instances, articles and rooms as separate sequences,
 * a combined note, an exception flag and an overall ResultSeverity.
 */
using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface IResultContainerTotal
    {
        IEnumerable<IReadOnlyExternalItem> FailedExternalInstances { get; }
        IEnumerable<IReadOnlyExternalItem> FailedExternalArticles { get; }
        IEnumerable<IReadOnlyExternalItem> FailedExternalRooms { get; }

        string CompleteNote { get; }
        bool ContainsExceptions { get; }

        ResultSeverity Severity { get; }
    }
}
