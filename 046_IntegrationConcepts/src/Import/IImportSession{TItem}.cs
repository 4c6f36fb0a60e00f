/*
 * A typed import session with lifecycle hooks for start, completion and imported or updated items.
 * It also has the same per-item attribute value handling as the non-generic session.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import
{
    public interface IImportSession<TItem> where TItem  : DbParametricItem
    {
        void OnSessionInitialize();

        void OnSessionCompleted();

        void OnItemsImported(IEnumerable<TItem> items);

        void OnItemsUpdated(IEnumerable<TItem> items);

        /// <summary>
        /// This member is named OnSession here but ToSession in the non-generic interface, so a
        /// class implementing both interfaces needs two separate methods.
        /// </summary>
        bool ShouldSetItemAttributeValueOnSession(IImportAttribute forAttribute);

        void SetItemAttributeValue(DbParametricItem onItem, ImportConfigurationElement configurationElement, object value, IImportDataContext context, ImportLogger logger);

        bool ProcessItemAttributeValues(DbParametricItem onItem, IImportDataContext context, ImportLogger logger);
        
        void ClearItemAttributeValues();
    }
}
