/*
 * Generic no-op import session. The lifecycle hooks ignore the session start, the session end and
 * the imported or updated item batches. ProcessItemAttributeValues always returns true,
 * ShouldSetItemAttributeValueOnSession always returns false, and SetItemAttributeValue and
 * ClearItemAttributeValues discard their input, so an instance keeps no state between calls.
 */
namespace Integration.Concepts.Import
{
    using Infrastructure.ORM;
    using System.Collections.Generic;

    /// <summary>
    /// Represents import session that doesn't do anything.
    /// </summary>
    public class EmptyImportSession<TItem> : IImportSession<TItem>
        where TItem : DbParametricItem
    {
        /// <summary>
        /// Empty hooks; the item collections passed to the batch hooks are never enumerated.
        /// </summary>
        public void OnSessionInitialize()
        {
        }

        public void OnSessionCompleted()
        {
        }

        public void OnItemsImported(IEnumerable<TItem> items)
        {
        }

        public void OnItemsUpdated(IEnumerable<TItem> items)
        {
        }

        public void ClearItemAttributeValues()
        {
        }

        /// <summary>Does nothing.</summary>
        public bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger)
        {
            return true;
        }

        /// <summary>Does nothing but returns false.</summary>
        /// <returns>Always returns false.</returns>
        public bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute)
        {
            return false;
        }

        /// <summary>Does nothing.</summary>
        public void SetItemAttributeValue(
            DbParametricItem onItem,
            ImportConfigurationElement configurationElement,
            object value,
            IImportDataContext context,
            ImportLogger logger)
        {
        }
    }
}
