/*
 * Defines a sync result component whose six count properties ignore its own recorded items. Each
 * count instead adds up the same count over every entry in ChildResults, so a parent's totals are
 * the sums of its children's. A child may itself be an aggregate, so the sums go down a tree until
 * they reach components that use the base class's per-item counts.
 */
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Integration.Concepts.Model;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public abstract class AggregatedSyncResultComponentBase<TExternalItem, TDbItem> : SyncResultComponentBase<TExternalItem, TDbItem>
        where TDbItem : DbItem
        where TExternalItem : class, IExternalItem
    {
        /// <summary>
        /// No indent level is passed here, so NotesIndentLevel in the base stays 0 for aggregates.
        /// </summary>
        protected AggregatedSyncResultComponentBase(AttributeConfiguration currentConfig, ISyncResultComponent parentResultReference = null)
            : base(currentConfig, parentResultReference)
        {
        }

        public override int ToBeSyncedItemsCount
        {
            get
            {
                // Sum over an empty ChildResults gives 0. Items added to this instance through
                // AddSingleItemResult do not enter these totals.
                return ChildResults.Sum(ch => ch.ToBeSyncedItemsCount);
            }
        }

        public override int ToBeSyncedExternalItemsCount
        {
            get
            {
                return ChildResults.Sum(ch => ch.ToBeSyncedExternalItemsCount);
            }
        }

        public override int SyncedPartiallyItemsCount
        {
            get
            {
                return ChildResults.Sum(ch => ch.SyncedPartiallyItemsCount);
            }
        }

        public override int SyncedPartiallyExternalItemsCount
        {
            get
            {
                return ChildResults.Sum(ch => ch.SyncedPartiallyExternalItemsCount);
            }
        }

        public override int SyncedSuccessfullyItemsCount
        {
            get
            {
                return ChildResults.Sum(ch => ch.SyncedSuccessfullyItemsCount);
            }
        }

        public override int SyncedSuccessfullyExternalItemsCount
        {
            get
            {
                return ChildResults.Sum(ch => ch.SyncedSuccessfullyExternalItemsCount);
            }
        }
    }
}
