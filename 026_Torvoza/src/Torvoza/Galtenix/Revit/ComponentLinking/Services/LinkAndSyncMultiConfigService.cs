/*
 * Links an occurrence to Revit instances and syncs its data, choosing the attribute configuration
 * per category. Instances are grouped by category name, and the first instance of each group picks
 * the configuration. A new SyncManagerOccurrence and SyncDataManager are built for that
 * configuration, the group's key data is written through the injected linkManager, and then the
 * group is synced. Unlinking groups the same way but only passes each instance to linkManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using AddIns.Revit.Import.Instances.ContextItem;
using Autodesk.Revit.DB;
using Domain;
using Frontend.WPF.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Occurrence = Domain.Occurrence;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Services
{
	public class LinkAndSyncMultiConfigService: ICanLinkAndSync<INativeInstance>
	{
		private readonly ICanGetMergedCondigurationForCategory configurationSelector;
		private readonly SyncManagerOccurrence linkManager;
		private readonly DbItemPersister<Occurrence> persister;
		private readonly ICreateSharedParametersService sharedParameterCreator;
		private readonly IMessageBoxService messageBoxService;
		private readonly IUser currentUser;

		public LinkAndSyncMultiConfigService(ICanGetMergedCondigurationForCategory configurationSelector, 
			SyncManagerOccurrence linkManager, DbItemPersister<Occurrence> persister,
			ICreateSharedParametersService sharedParameterCreator, IMessageBoxService messageBoxService, IUser currentUser)
		{
			this.configurationSelector = configurationSelector;
			this.linkManager = linkManager;
			this.persister = persister;
			this.sharedParameterCreator = sharedParameterCreator;
			this.messageBoxService = messageBoxService;
			this.currentUser = currentUser;
		}

		public bool LinkAndSyncData(Occurrence occurrence, IEnumerable<INativeInstance> instances, bool isOccurrenceNew)
		{
			var isSuccessful = true;
			// Cast throws InvalidCastException if any instance is not an IRevitInstance.
			var instancesByCategory = instances.Cast<IRevitInstance>().GroupBy(instance => instance.CategoryName);
			foreach (var instanceGroup in instancesByCategory)
			{
				// GroupBy never yields an empty group, so First cannot throw; this one instance
				// stands for its whole category when the configuration is chosen.
				var instance = instanceGroup.First();
				var configurationToSync = configurationSelector.GetAttributeConfigurationForSyncing(instance);

				var syncManagerOccurrence = new SyncManagerOccurrence(persister, currentUser, messageBoxService, configurationToSync);
				var syncDataManager = new SyncDataManager<Occurrence>(sharedParameterCreator, configurationToSync, syncManagerOccurrence, true);

				var groupedInstances = instanceGroup.ToList();
				// The non-short-circuit & keeps the result false once any group fails while still
				// linking every later group. Linking comes before syncing for each group.
				isSuccessful = LinkAll(occurrence, groupedInstances, linkManager) & isSuccessful;
				// Syncing runs even when linking some instances of the group failed.
				syncDataManager.SyncData(occurrence, groupedInstances, null);
			}

			return isSuccessful;
		}

		public void Unlink(Occurrence occurrence, IEnumerable<INativeInstance> instances, bool updateGaltenix)
		{
			var instancesByCategory = instances.Cast<IRevitInstance>().GroupBy(instance => instance.CategoryName);
			foreach (var instanceGroup in instancesByCategory)
			{
				var groupedInstances = instanceGroup.ToList();
				UnlinkAll(occurrence, groupedInstances, linkManager, updateGaltenix);
			}
		}

		private static bool LinkAll(Occurrence dbItem, IEnumerable<IRevitInstance> modelItems, ICanWriteKeyData<Occurrence> linkManager)
		{
			// Seeding with true and combining with & calls WriteKeyData for every instance even
			// after a failure; for example, results true, false, true give false.
			return modelItems.Aggregate(true, (sum, modelItem) => linkManager.WriteKeyData(dbItem, modelItem) & sum);
		}

		private static void UnlinkAll(Occurrence dbItem, IEnumerable<IRevitInstance> modelItems, ICanWriteKeyData<Occurrence> linkManager, bool updateGaltenix)
		{
			// Each instance is unlinked separately, and updateGaltenix is passed through
			// unchanged.
			foreach (var modelItem in modelItems)
				linkManager.Unlink(dbItem, modelItem, updateGaltenix);
		}
	}
}
