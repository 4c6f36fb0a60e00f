/*
 * Builds the services that depend on the stored occurrence attribute configurations: the merged
 * configuration selector, the service that creates missing shared parameters, and the list of
 * database attribute definitions to load. The configurations are loaded from the repository on
 * first need and cached in a field. This means all three share one loaded list for as long as the
 * factory lives. Selectors built here never carry a single-sync selection and always carry the
 * translator.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Infrastructure.Syntax;

namespace Integration.Revit
{
	public class MergedConfigurationSelectorFactory
	{
		private readonly IOccurrenceCategoryAttributeConfigurationProvider mergedConfigProvider;
		private readonly IAttributeConfigurationGrouper grouper;
		private readonly ICategorySelectionRegistryPersister registryPersister;
		private readonly RevitExternalInstanceAttributeManager revitAttributeManager;
		private readonly OccurrenceAttributeConfigurationBuilder configurationBuilder;
		private readonly IAttributeTranslator attributeTranslator;
		private readonly ICanGetConfigAttributesToLoad attributeSelector;
		/// <summary>
		/// Null until AllInstanceConfigurations first runs; after that it holds the cached list,
		/// which this class never reloads.
		/// </summary>
		private IList<IAttributeConfigurationPersisted> attributeConfigurations;

		public MergedConfigurationSelectorFactory(IOccurrenceCategoryAttributeConfigurationProvider mergedConfigProvider,
			IAttributeConfigurationGrouper grouper, ICategorySelectionRegistryPersister registryPersister,
			RevitExternalInstanceAttributeManager revitAttributeManager,
			OccurrenceAttributeConfigurationBuilder configurationBuilder,
			IAttributeTranslator attributeTranslator,
			ICanGetConfigAttributesToLoad attributeSelector)
		{
			this.grouper = grouper;
			this.registryPersister = registryPersister;
			this.revitAttributeManager = revitAttributeManager;
			this.mergedConfigProvider = mergedConfigProvider;
			this.configurationBuilder = configurationBuilder;
			this.attributeTranslator = attributeTranslator;
			this.attributeSelector = attributeSelector;
		}

		public IEnumerable<DbAttributeDefinition> AllAttributesToLoad()
		{
			// The selector picks attributes from all cached configurations, and each one is
			// expanded through the translator. Each attribute can yield any number of definitions,
			// which SelectMany flattens into one materialised list.
			var list = attributeSelector.GetConfigAttributesToLoad(AllInstanceConfigurations());
			return list.SelectMany(a => attributeTranslator.Translate(a)).ToList();
		}

		private IEnumerable<IAttributeConfigurationPersisted> AllInstanceConfigurations()
		{
			// On the first call this builds a repository from the attribute manager and builder,
			// and copies its result into a list. Later calls return that same list, so
			// configurations saved after that point are not seen by this factory.
			if (attributeConfigurations == null) {
				var instanceConfigRepo = new OccurrenceAttributeConfigurationRepository(revitAttributeManager, configurationBuilder);
				attributeConfigurations = instanceConfigRepo.LoadAttributeConfigurations().ToList();
			}
			return attributeConfigurations;
		}

		/// <summary>
		/// Pairs the given base configuration with the cached list. Parameters are only created
		/// when CreateParameters is called on the returned service.
		/// </summary>
		public ICanCreateMissingSharedParameters CreateParamsService(IAttributeConfigurationExtended baseConfig,
			IRevitCommandData data)
		{
			return new CreateMissingParametersInRevitService(baseConfig, AllInstanceConfigurations(), data);
		}

		public ICanGetMergedCondigurationForCategory Create()
		{
			return Create(AllInstanceConfigurations());
		}

		private ICanGetMergedCondigurationForCategory Create(IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations)
		{
			// Nothing passes no single-sync selection to the provider. AThing wraps the
			// translator, so every selector from this factory translates its result.
			return new MergedConfigurationSelector(mergedConfigProvider, Maybe<SingleSyncAttributeConfigurationSelection>.Nothing,
				allInstanceConfigurations, configurationBuilder, revitAttributeManager, Maybe.AThing(attributeTranslator));
		}
	}
}
