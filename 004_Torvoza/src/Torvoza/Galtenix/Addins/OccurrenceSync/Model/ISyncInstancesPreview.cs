/*
 * Lists pending sync work: occurrences to create and to delete as integer sequences, counts of
 * instances to create and to delete, and QuantityChange entries for occurrences to update.
 */
using System.Collections.Generic;
using System.Windows;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public interface ISyncInstancesPreview
    {
        IEnumerable<int> ToBeCreatedOccurrences { get; }
        IEnumerable<int> ToBeDeletedOccurrences { get; }
        int ToBeCreatedInstancesCount { get; }
        int ToBeDeletedInstancesCount { get; }
        IEnumerable<QuantityChange> ToBeUpdatedOccurrences { get; }
    }
}
