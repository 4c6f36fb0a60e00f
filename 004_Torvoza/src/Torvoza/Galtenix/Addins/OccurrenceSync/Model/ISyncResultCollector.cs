/*
 * Contracts for gathering sync outcomes: a collector takes each elementary result as it is
 * reported and returns them through a container, while a component exposes tallies and notes.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface ISyncResultCollector
    {
        /// <summary>
        /// Each call reports one ISyncResult, read later through ReportedResults.
        /// </summary>
        void ReportElementaryResult(ISyncResult contextInfo);
        ISyncedItemResultContainer GetResultContainer();
    }

    public interface ISyncResultComponent
    {
        /// <summary>
        /// Counts come in pairs, one for items and one for external items, across successful,
        /// to-be-synced and partial states.
        /// </summary>
        int SyncedSuccessfullyItemsCount { get; }
        int SyncedSuccessfullyExternalItemsCount { get; }
        int ToBeSyncedItemsCount { get; }
        int ToBeSyncedExternalItemsCount { get; }
        int SyncedPartiallyItemsCount { get; }
        int SyncedPartiallyExternalItemsCount { get; }
        string ResultNotes { get; }
    }

    public interface ISyncedItemResultContainer
    {
        IEnumerable<ISyncResult> ReportedResults { get; }
    }
}
