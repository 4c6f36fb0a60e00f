/*
 * A Revit-specific view model for sync filter results that pairs database items with Revit
 * external items. It adds no behaviour of its own and hands everything to the shared base view
 * model. The base's generic parameters are supplied external-first (TRevitExternalItem, TDbItem),
 * the reverse of this class's own order.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class RevitSyncFilterResultViewModel<TDbItem, TRevitExternalItem> : SyncFilterResultViewModelBase<TRevitExternalItem, TDbItem>
        where TDbItem : DbItem, new()
        where TRevitExternalItem : class, IRevitExternalItem
    {
        /// <summary>
        /// Both attribute managers go to the base: the configuration's GaltenixAttributeManager for
        /// the database side, and the caller's manager for the external side.
        /// </summary>
        public RevitSyncFilterResultViewModel(IAttributeConfigurationPersisted configuration, RevitSyncManager<TRevitExternalItem, TDbItem> syncManager, IEnumerable<TRevitExternalItem> externalElements, DbItemBuilder<TDbItem> dbItemBuilder, IList<string> defaultDbItemAttributesIds, IList<string> defaultRevitElementAttributesIds, IExternalAttributeManager manager, string saveLayoutKey, DbFilter dbItemFilter, bool oneToMany) 
            : base(configuration, syncManager, externalElements, dbItemBuilder, defaultDbItemAttributesIds, defaultRevitElementAttributesIds, configuration.GaltenixAttributeManager, manager, saveLayoutKey, dbItemFilter, oneToMany)
        {
        }
    }
}
