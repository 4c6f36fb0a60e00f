/*
 * Holds the counters describing what one sync changed. Add sums another set into this one field by
 * field, and Description renders the current counts through SyncChangesStringBuilder.
 */
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model.SyncInstancesMethod
{
    public class SyncChanges : ISyncChanges, ISyncChangesTemp
    {
        public int LinkedInstancesCount { get; set; }

        public int LinkedOccurrencesCount { get; set; }

        public int CreatedInstancesCount { get; set; }

        public int DeletedInstancesCount { get; set; }

        public int SyncedInstancesCount { get; set; }

        public int SyncedOccurrencesCount { get; set; }

        /// <summary>
        /// The split note is only written when both this and SplitIntoCount are above zero.
        /// </summary>
        public int ToBeSplitOriginalCount { get; set; }

        public int SplitIntoCount { get; set; }

        public int ExistingOccurrencesCount { get; set; }

        public int DeletedOccurrencesCount { get; set; }

        public int CreatedOccurrencesCount { get; set; }

        public int QuantityChangedCount { get; set; }

        /// <summary>
        /// A new builder is created on each read, so the text always reflects the counters at that
        /// moment despite the builder's own caching.
        /// </summary>
        public string Description => new SyncChangesStringBuilder(this).Message;

        /// <summary>
        /// Every counter is summed, so partial results from separate runs merge into one total. For
        /// example, 2 created plus 3 created gives 5.
        /// </summary>
        public void Add(ISyncChanges other)
        {
            LinkedInstancesCount += other.LinkedInstancesCount;
            LinkedOccurrencesCount += other.LinkedOccurrencesCount;
            CreatedInstancesCount += other.CreatedInstancesCount;
            DeletedInstancesCount += other.DeletedInstancesCount;
            SyncedInstancesCount += other.SyncedInstancesCount;
            SyncedOccurrencesCount += other.SyncedOccurrencesCount;
            ToBeSplitOriginalCount += other.ToBeSplitOriginalCount;
            SplitIntoCount += other.SplitIntoCount;
            ExistingOccurrencesCount += other.ExistingOccurrencesCount;
            DeletedOccurrencesCount += other.DeletedOccurrencesCount;
            CreatedOccurrencesCount += other.CreatedOccurrencesCount;
            QuantityChangedCount += other.QuantityChangedCount;
        }
    }
}
