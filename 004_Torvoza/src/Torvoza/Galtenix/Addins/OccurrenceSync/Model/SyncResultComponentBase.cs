/*
 * Records per-item sync outcomes for one attribute configuration and derives counts from them. A
 * result container comes from GetEmptySingleItemResultBuilder, is filled through
 * ReportElementaryResult, and is then stored with its linked item via AddSingleItemResult. As
 * defined here, an item counts as fully synced when its container reported nothing or only Done
 * results. It counts as partially synced when any reported result has another type, so every
 * recorded item falls in exactly one of the two sets. Components also hold child components and an
 * optional parent reference, from which subclasses can build a tree of results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public abstract class SyncResultComponentBase<TExternalItem, TDbItem> : ISyncResultComponent
        where TDbItem : DbItem
        where TExternalItem : class, IExternalItem
    {
        protected const byte NotesIndentSize = 2;
        protected readonly byte NotesIndentLevel;

        protected readonly AttributeConfiguration Configuration;

        /// <summary>
        /// Keyed by the linked item itself, so the duplicate check in AddSingleItemResult depends
        /// on the equality and hash code of LinkedItemBase.
        /// </summary>
        protected readonly IDictionary<LinkedItemBase<TExternalItem, TDbItem>, ISyncedItemResultContainer> SyncedItems;
        private readonly ISyncResultComponent parentResultReference;

        protected SyncResultComponentBase(AttributeConfiguration currentConfig,
            ISyncResultComponent parentResult = null, byte notesIndentLevel = 0)
        {
            SyncedItems = new Dictionary<LinkedItemBase<TExternalItem, TDbItem>, ISyncedItemResultContainer>();
            ChildResults = new List<ISyncResultComponent>();
            this.Configuration = currentConfig;
            this.parentResultReference = parentResult;
            this.NotesIndentLevel = notesIndentLevel;
        }

        public IDictionary<LinkedItemBase<TExternalItem, TDbItem>, ISyncedItemResultContainer> SyncedItemRecords
        {
            get
            {
                return this.SyncedItems;
            }
        }

        public abstract string ResultNotes { get; }

        public virtual int ToBeSyncedItemsCount
        {
            get
            {
                return SyncedItemRecords.Count;
            }
        }

        public virtual int ToBeSyncedExternalItemsCount
        {
            get
            {
                // Each linked item counts the size of ExternalElements when that list is set.
                // Otherwise it counts 1 if a single ExternalElement is set and 0 if neither is.
                // For example, records holding 3 elements, one single element and nothing give 4.
                return SyncedItemRecords.Sum(x => x.Key.ExternalElements == null
                    ? (x.Key.ExternalElement == null ? 0 : 1)
                    : x.Key.ExternalElements.Count);
            }
        }

        public virtual int SyncedSuccessfullyItemsCount
        {
            get
            {
                return this.SyncedSuccessfully.Count();
            }
        }

        public virtual int SyncedSuccessfullyExternalItemsCount
        {
            get
            {
                // Same counting rule as ToBeSyncedExternalItemsCount, applied only to the fully
                // synced items.
                return this.SyncedSuccessfully.Sum(li => li.ExternalElements == null
                    ? (li.ExternalElement == null ? 0 : 1)
                    : li.ExternalElements.Count());
            }
        }

        public virtual int SyncedPartiallyItemsCount
        {
            get
            {
                return this.SyncedPartially.Count();
            }
        }

        public virtual int SyncedPartiallyExternalItemsCount
        {
            get
            {
                // Same counting rule, applied only to the partially synced items.
                return this.SyncedPartially.Sum(li => li.ExternalElements == null
                    ? (li.ExternalElement == null ? 0 : 1)
                    : li.ExternalElements.Count());
            }
        }

        /// <summary>
        /// The list is protected, so only this class and its subclasses add children; aggregating
        /// subclasses sum their counts over it.
        /// </summary>
        protected IList<ISyncResultComponent> ChildResults { get; private set; }

        protected ISyncResultComponent ParentResult
        {
            get
            {
                return this.parentResultReference;
            }
        }

        protected virtual IEnumerable<LinkedItemBase<TExternalItem, TDbItem>> SyncedSuccessfully
        {
            get
            {
                // A null or empty ReportedResults counts as success, so an item for which nothing
                // was reported is treated as fully synced.
                return from kvp in this.SyncedItemRecords
                       where kvp.Value.ReportedResults == null || !kvp.Value.ReportedResults.Any() ||
                             kvp.Value.ReportedResults.All(r => r.Type == SyncResultType.Done)
                       select kvp.Key;
            }
        }

        protected IEnumerable<LinkedItemBase<TExternalItem, TDbItem>> SyncedPartially
        {
            get
            {
                // Exact complement of the base SyncedSuccessfully: the item has at least one
                // reported result whose Type isn't Done.
                return from kvp in this.SyncedItemRecords
                       where kvp.Value.ReportedResults != null && kvp.Value.ReportedResults.Any(r => r.Type != SyncResultType.Done)
                       select kvp.Key;
            }
        }

        /// <summary>
        /// A second result for an item already present is dropped, and the first stored container
        /// stays.
        /// </summary>
        public virtual void AddSingleItemResult(LinkedItemBase<TExternalItem, TDbItem> syncedItem,
            ISyncedItemResultContainer syncedItemResult)
        {
            if (!this.SyncedItems.ContainsKey(syncedItem))
            {
                this.SyncedItems.Add(syncedItem, syncedItemResult);
            }
        }

        /// <summary>
        /// Each call returns a new container. The same object acts as the collector while results
        /// are reported and, through GetResultContainer, as the container passed to
        /// AddSingleItemResult.
        /// </summary>
        public ISyncResultCollector GetEmptySingleItemResultBuilder()
        {
            return new SingleItemSyncResultContainer();
        }

        public override string ToString()
        {
            return this.ResultNotes;
        }

        /// <summary>
        /// Keeps results in report order. ReportedResults hands out the live list and counts are
        /// computed on each read, so results reported after the container was stored still change
        /// the counts.
        /// </summary>
        protected class SingleItemSyncResultContainer : ISyncResultCollector, ISyncedItemResultContainer
        {
            private readonly IList<ISyncResult> reportedResults = new List<ISyncResult>();

            public IEnumerable<ISyncResult> ReportedResults
            {
                get
                {
                    return this.reportedResults;
                }
            }

            public void ReportElementaryResult(ISyncResult contextInfo)
            {
                this.reportedResults.Add(contextInfo);
            }

            public ISyncedItemResultContainer GetResultContainer()
            {
                return this;
            }
        }
    }
}
