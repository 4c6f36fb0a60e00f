/*
 * Declares two read-only result shapes. ISyncChangesTemp carries only a description. ISyncChanges
 * reports counts for linking, creating, deleting and syncing instances, and for occurrences
 * synced, split, existing, deleted, created and changed in quantity.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public interface ISyncChangesTemp
    {
        string Description { get; }
    }

    public interface ISyncChanges
    {
        // instances
        int LinkedInstancesCount { get; }
        int LinkedOccurrencesCount { get; }

        int CreatedInstancesCount { get; }
        int DeletedInstancesCount { get; }
        int SyncedInstancesCount { get; }

        // occurrences
        int SyncedOccurrencesCount { get; }
        int ToBeSplitOriginalCount { get; }
        int SplitIntoCount { get; }
        int ExistingOccurrencesCount { get; }
        int DeletedOccurrencesCount { get; }
        int CreatedOccurrencesCount { get; }
        int QuantityChangedCount { get; }
    }
}
