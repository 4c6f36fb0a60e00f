/*
 * Adapts a SyncManagerBase to ICanSyncData. For one database occurrence and its model items, it
 * runs a single item sync through the shared manager and returns a fresh result container. Whether
 * database item data is updated is fixed for each instance when it is constructed.
 */
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;
using Domain;
using Occurrence = Domain.Occurrence;
using System.Collections.Generic;
using Torvoza.Galtenix.Addins;
using Integration.Desktop;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace Torvoza.Galtenix.ArchiCAD
{
	public class SyncDataManager : ICanSyncData<Occurrence, ACObjectItem>
	{
		private readonly Integration.Desktop.SyncManagerBase<ACObjectItem, Occurrence> syncManager;
		/// <summary>
		/// Passed unchanged to every SyncItemData call made by this instance.
		/// </summary>
		private readonly bool updateDbItemData;

		public SyncDataManager(Integration.Desktop.SyncManagerBase<ACObjectItem, Occurrence> syncManager, bool updateDbItemData)
		{
			this.syncManager = syncManager;
			this.updateDbItemData = updateDbItemData;
		}

		/// <summary>
		/// A null configurationElements, the default, is forwarded as is.
		/// </summary>
		public SyncDataResultContainer SyncData(Occurrence dbItem, IEnumerable<ACObjectItem> modelItems, IEnumerable<IAttributeConfigurationElement> configurationElements = null)
		{
			var resultCollector = new SyncDataResultContainer();
			// Neither side is new; every outcome ends up in the collector.
			syncManager.SyncItemData(dbItem, null, modelItems, updateDbItemData, false, false, resultCollector, configurationElements);
			return resultCollector;
		}
	}
}
