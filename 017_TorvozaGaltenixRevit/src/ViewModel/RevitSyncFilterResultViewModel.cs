/*
 * Binds the shared sync filter result view model to Revit element types and passes its whole setup
 * to the base class, adding no logic or state of its own.
 */
using System.Collections.Generic;
using System.Windows;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Attribute;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The base takes the type arguments in the reverse order, external item first and database
    /// item second.
    /// </summary>
    public class RevitSyncFilterResultViewModel<TDbItem, TRevitExternalItem> :
        SyncFilterResultViewModelBase<TRevitExternalItem, TDbItem>
        where TDbItem:DbItem, new()
        where TRevitExternalItem : class, IRevitExternalItem
    {
        /// <summary>
        /// Forwards all nine arguments to the base in their given order, but requires a
        /// RevitSyncManager as the sync manager.
        /// </summary>
        public RevitSyncFilterResultViewModel(
            RevitSyncManager<TRevitExternalItem, TDbItem> syncManager,
            IEnumerable<TRevitExternalItem> externalElements,
            IDbItemProvider<TDbItem> dbItemBuilder,
            IList<string> defaultDbItemAttributesIds,
            IList<string> defaultRevitElementAttributesIds,
            IExternalAttributeManager manager,
            string saveLayoutKey,
            DbFilter dbItemFilter,
            bool oneToMany) : base(syncManager, externalElements, dbItemBuilder, defaultDbItemAttributesIds, defaultRevitElementAttributesIds, manager, saveLayoutKey, dbItemFilter, oneToMany)
        {
        }
    }
}
