/*
 * Binds a Revit sync's filter results, pairing Revit external items with database items, to the
 * shared base view model. It adds no behaviour of its own: every constructor argument goes
 * straight to the base, and the linked application name is read from the sync manager itself.
 */
using System.Collections.Generic;
using Desktop.Common.Sync;
using Infrastructure;
using Infrastructure.ORM;
using Frontend.Controls.WPF.GridListView.Builders;
using Integration.Concepts;
using Integration.Desktop;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// The base class takes its type arguments in the opposite order, external item first and then
    /// database item.
    /// </summary>
    public class RevitSyncFilterResultViewModel<TItem, TRevitExternalItem> :
        SyncFilterResultViewModelBase<TRevitExternalItem, TItem>
        where TItem : DbParametricItem, new()
        where TRevitExternalItem : class, IRevitExternalItem
    {
        /// <summary>
        /// The sync manager is also cast to SyncDataManagerBase&lt;TItem&gt; to read
        /// ExternalLinkedApplicationName; that cast throws if the manager does not derive from that
        /// type.
        /// </summary>
        public RevitSyncFilterResultViewModel(IAttributeConfigurationExtended configuration,
            RevitSyncManager<TRevitExternalItem, TItem> syncManager,
            IEnumerable<TRevitExternalItem> externalElements, IDbItemMapperBuilder<TItem> dbItemBuilder,
            IList<string> defaultDbItemAttributesIds, IList<string> defaultRevitElementAttributesIds,
            IExternalAttributeManager manager, string saveLayoutKey, DbFilter dbItemFilter, IInjectionFactory<IColumnBuilder<TItem>> galtenixItemcolumnBuilderFactory, IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory, bool oneToMany)
            : base(configuration, syncManager, externalElements, dbItemBuilder, defaultDbItemAttributesIds,
                defaultRevitElementAttributesIds,manager, saveLayoutKey, dbItemFilter, ((SyncDataManagerBase<TItem>)syncManager).ExternalLinkedApplicationName, galtenixItemcolumnBuilderFactory, externalItemColumnBuilderFactory, oneToMany)
        {
        }
    }
}
