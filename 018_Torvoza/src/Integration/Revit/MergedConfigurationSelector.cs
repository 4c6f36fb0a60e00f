/*
 * Supplies the attribute configuration used to sync an instance, chosen by its category. The
 * provider merges this from the stored instance configurations, the optional single-sync
 * selection, the configuration builder and the external attribute manager. The result then passes
 * through the optional translator. All inputs are fixed at construction, so every call works from
 * the same configuration list.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Torvoza.Galtenix.Addins;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Infrastructure.Syntax;

namespace Integration.Revit
{
	public class MergedConfigurationSelector : ICanGetMergedCondigurationForCategory
	{
		private readonly IOccurrenceCategoryAttributeConfigurationProvider provider;
		/// <summary>
		/// May hold no selection. It is handed to the provider unchanged.
		/// </summary>
		private readonly Maybe<SingleSyncAttributeConfigurationSelection> singleSyncAttributeConfigurationSelection;
		private readonly IList<IAttributeConfigurationPersisted> allInstanceConfigurations;
		private readonly IAttributeConfigurationBuilder configurationBuilder;
		private readonly IExternalAttributeManager revitAttManager;
		private readonly Maybe<IAttributeTranslator> attributeTranslator;

		public MergedConfigurationSelector(IOccurrenceCategoryAttributeConfigurationProvider provider,
			Maybe<SingleSyncAttributeConfigurationSelection> singleSyncAttributeConfigurationSelection,
			IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations,
			IAttributeConfigurationBuilder configurationBuilder,
			IExternalAttributeManager revitAttManager,
			Maybe<IAttributeTranslator> attributeTranslator)
		{
			this.provider = provider;
			this.singleSyncAttributeConfigurationSelection = singleSyncAttributeConfigurationSelection;
			// An incoming IList is kept as it is. Any other sequence is copied into a list once,
			// so it is not enumerated again on every call.
			this.allInstanceConfigurations = allInstanceConfigurations as IList<IAttributeConfigurationPersisted>
				?? allInstanceConfigurations.ToList();
			this.configurationBuilder = configurationBuilder;
			this.revitAttManager = revitAttManager;
			this.attributeTranslator = attributeTranslator;
		}

		public IAttributeConfiguration GetAttributeConfigurationForSyncing(IHaveCategory instance)
		{
			var config = provider.GetAttributeConfigurationForSyncing(
				instance, singleSyncAttributeConfigurationSelection, allInstanceConfigurations,
				configurationBuilder, revitAttManager);
			
			// When a translator is present, the merged configuration is returned translated. When
			// the Maybe is empty, the untranslated configuration is returned.
			return attributeTranslator
				.Take(x => x.Translate(config))
				.Else(() => config);
		}
	}
}
