/*
 * Chooses the attribute configuration used to sync one categorized instance by delegating to the
 * provider with arguments fixed at construction. These are an optional single-sync selection, the
 * persisted instance configurations, a configuration builder and an external attribute manager.
 * Beyond casting the provider, it adds no logic of its own.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Services
{
	public class MergedConfigurationSelector: ICanGetMergedCondigurationForCategory
	{
		private readonly IOccurrenceCategoryAttributeConfigurationProvider provider;
		private readonly Maybe<SingleSyncAttributeConfigurationSelection> singleSyncAttributeConfigurationSelection;
		private readonly IList<IAttributeConfigurationPersisted> allInstanceConfigurations;
		private readonly IAttributeConfigurationBuilderRead configurationBuilder;
		private readonly IExternalAttributeManager revitAttManager;

		public MergedConfigurationSelector(IOccurrenceCategoryAttributeConfigurationProvider provider, Maybe<SingleSyncAttributeConfigurationSelection> singleSyncAttributeConfigurationSelection, IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations, IAttributeConfigurationBuilderRead configurationBuilder, IExternalAttributeManager revitAttManager)
		{
			this.provider = provider;
			this.singleSyncAttributeConfigurationSelection = singleSyncAttributeConfigurationSelection;
			// Reuses the sequence when it already is a list; otherwise it copies it once, so
			// repeated calls do not enumerate it again.
			this.allInstanceConfigurations = allInstanceConfigurations as IList<IAttributeConfigurationPersisted> ?? allInstanceConfigurations.ToList();
			this.configurationBuilder = configurationBuilder;
			this.revitAttManager = revitAttManager;
		}

		public IAttributeConfigurationExtended GetAttributeConfigurationForSyncing(IHaveCategory instance)
		{
			// The cast throws InvalidCastException when the injected provider does not also
			// implement ICategoryAttributeConfigurationProvider.
			var attributeSelect = (ICategoryAttributeConfigurationProvider) provider;
			// Every call passes the same stored arguments, so the result depends only on the
			// instance.
			var mergedConfig = attributeSelect.GetAttributeConfigurationForSyncing(instance, singleSyncAttributeConfigurationSelection, allInstanceConfigurations, configurationBuilder, revitAttManager);

			return mergedConfig;
		}
	}
}
