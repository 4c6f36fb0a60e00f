/*
 * Syncs one planned database item with a set of Revit instances. It first asks the
 * shared-parameter service to create parameters for those instances under the injected
 * configuration, then passes the same instances to the sync manager. Results are gathered into a
 * new container per call, which is returned. The update flag is fixed at construction and
 * forwarded on every sync.
 */
using System.Collections.Generic;
using System.Linq;
using AddIns.Revit.Import.Instances.ContextItem;
using Infrastructure;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Desktop;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit
{
    public class SyncDataManager<TPlannedOccurrence> : ICanSyncData<TPlannedOccurrence, IRevitInstance>
        where TPlannedOccurrence : IParametricItem
    {
        private readonly ICreateSharedParametersService sharedParameterCreator;
        private readonly IAttributeConfiguration configuration;
        private readonly Integration.Desktop.SyncManagerBase<IRevitInstance, TPlannedOccurrence> syncManager;
        /// <summary>
        /// Passed unchanged to SyncItemData on each call; it cannot vary per call.
        /// </summary>
        private readonly bool updateDbItemData;

        public SyncDataManager(ICreateSharedParametersService sharedParameterCreator,
            IAttributeConfiguration configuration,
            Integration.Desktop.SyncManagerBase<IRevitInstance, TPlannedOccurrence> syncManager,
            bool updateDbItemData)
        {
            this.sharedParameterCreator = sharedParameterCreator;
            this.configuration = configuration;
            this.syncManager = syncManager;
            this.updateDbItemData = updateDbItemData;
        }

        public SyncDataResultContainer SyncData(TPlannedOccurrence dbItem,
            IEnumerable<IRevitInstance> modelItems,
            IEnumerable<IAttributeConfigurationElement> configurationElements = null)
        {
            // Reuses the sequence if it already is an array, otherwise copies it once, so both
            // calls below get the same instances.
            var modelItemsAsArray = modelItems as IRevitInstance[] ?? modelItems.ToArray();
            // Called before SyncItemData, with the same instances and this manager's
            // configuration.
            this.sharedParameterCreator.CreateSharedParametersIfNecessary(modelItemsAsArray, this.configuration);
            var collector = new SyncDataResultContainer();

            // The second argument is null and both later flags are false. configurationElements
            // may be null through its default, and the collector is filled by the sync manager.
            this.syncManager.SyncItemData(dbItem, null, modelItemsAsArray, this.updateDbItemData, false, false, collector, configurationElements);
            return collector;
        }
    }
}
