using System.Linq;
using AddIns;
using Domain;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Services;
using Integration.Concepts;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.ArchiCAD;
using Torvoza.Galtenix.ArchiCAD.Classes;

namespace galteNixAddInsShared
{
	/// <summary>
	/// Syncs a planned occurrence with the objects matched to it, through the one instance
	/// configuration the user chose (ArchiCAD objects have no per-category configurations), and
	/// records the values found to differ in the item's result.
	/// </summary>
	public class AcOccurrenceSyncManager : IAddonOccurrenceSyncer<ACObjectItem>
	{
		private readonly bool updateGaltenix;
		private readonly IAttributeConfiguration configuration;

		public AcOccurrenceSyncManager(bool updateGaltenix, IAttributeConfiguration configuration)
		{
			this.updateGaltenix = updateGaltenix;
			this.configuration = configuration;
		}

		public void SyncOccurrences(IMatchedGroupOfInstances<ACObjectItem, IAmPlannedOccurrence> matchedOccurrence, ResultContainerArticleContent syncArticleResult)
		{
			var instances = matchedOccurrence.GroupsOfExternalItems.SelectMany(group => group).ToList();
			// The planned occurrences of this dialog are OccurrenceSyncItems (see SyncOccurrencesDialogService).
			var occurrence = ((OccurrenceSyncItem)matchedOccurrence.GaltenixItem).Source;
			var syncManager = new SyncManagerOccurrence(new DbItemPersister<Occurrence>(null), configuration,
				Container.Instance.Get<IMessageBoxService>(), Container.Instance.Get<IUser>());
			var result = new SyncDataManager(syncManager, updateGaltenix).SyncData(occurrence, instances);

			syncArticleResult.AddSingleItemResult(new DiscrepantValuesResultContainer(result.ReportedResults)
			{
				GaltenixItem = matchedOccurrence.GaltenixItem,
				ModelItems = instances
			});
		}

		public IAttributeConfiguration GetAttributeConfigurationForSyncing(ACObjectItem instance) => configuration;
	}
}
