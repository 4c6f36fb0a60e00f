/*
 * Links Revit instances to a database occurrence and syncs their data, with a configuration chosen
 * per Revit category. Instances are grouped by category name, and the first instance of each group
 * is used to fetch the merged configuration. That configuration drives both the instance sync
 * manager and the SyncDataManager. In each group, key data is written for the instances before the
 * data is synced. Unlinking uses the same grouping but needs no configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;

namespace Integration.Revit
{
	public class LinkAndSyncMultiConfigService : ICanLinkAndSync<RevitInstance>
	{
		private readonly ICanGetMergedCondigurationForCategory configurationSelector;
		private readonly ICanWriteKeyData linkManager;
		private readonly ISqlExecuter sqlExecuter;
		public LinkAndSyncMultiConfigService(ICanGetMergedCondigurationForCategory configurationSelector,
			ICanWriteKeyData linkManager, ISqlExecuter sqlExecuter)
		{
			this.configurationSelector = configurationSelector;
			this.linkManager = linkManager;
			this.sqlExecuter = sqlExecuter;
		}

		public bool LinkAndSyncData(Occurrence occurrence, IEnumerable<RevitInstance> instances, bool isOccurrenceNew)
		{
			var success = true;
			var instancesPerCategory = instances.GroupBy(instance => instance.CategoryName);
			foreach (var group in instancesPerCategory) {
				// The configuration comes from the first instance only, so every instance with the
				// same category name is synced with that configuration.
				var instance = group.First();
				var mergedConfig = configurationSelector.GetAttributeConfigurationForSyncing(instance);
				// The selector lambda ignores its argument and returns the same merged
				// configuration, so every item in this group uses one configuration.
				var revitInstanceSyncManager = new InstanceSyncManager<IArticleOccurrence>(mergedConfig, x => mergedConfig);

				var syncManager = new SyncDataManager(mergedConfig, revitInstanceSyncManager, true);
				// A new OccurrenceSyncItem is built for each group around the same occurrence.
				var occurrenceSyncItem = new OccurrenceSyncItem(occurrence, sqlExecuter);
				var instanceList = group.ToList();
				// Linking runs before syncing, and syncing still runs for this group when a link
				// fails. Success is ANDed across groups, so one failed link anywhere makes the
				// call return false while the other groups are still processed.
				success &= LinkAll(occurrenceSyncItem, instanceList, linkManager);
				syncManager.SyncData(occurrenceSyncItem, instanceList, null);
			}
			return success;
		}

		public void Unlink(Occurrence occurrence, IEnumerable<RevitInstance> instances, bool updateGaltenix)
		{
			var instancesPerCategory = instances.GroupBy(instance => instance.CategoryName);
			foreach (var group in instancesPerCategory) {
				var occurrenceSyncItem = new OccurrenceSyncItem(occurrence, sqlExecuter);
				var instanceList = group.ToList();
				UnlinkAll(occurrenceSyncItem, instanceList, linkManager, updateGaltenix);
			}
		}

		/// <summary>
		/// The non-short-circuit &amp; with the call on the left makes WriteKeyData run for every
		/// item, even after a failure. For example, results true, false, true give false with all
		/// three written.
		/// </summary>
		private static bool LinkAll(IDbItem dbItem, IEnumerable<RevitInstance> modelItems, ICanWriteKeyData linkManager)
		{
			return modelItems.Aggregate(true,
				(sum, modelItem) => linkManager.WriteKeyData(dbItem, modelItem, null, null) & sum);
		}

		private static void UnlinkAll(IDbItem dbItem, IEnumerable<RevitInstance> modelItems, ICanWriteKeyData linkManager, bool  updateGaltenix)
		{
			foreach (var modelItem in modelItems) {
				linkManager.Unlink(dbItem, modelItem, updateGaltenix);
			}
		}
	}
}
