/*
 * Builds the services that work with the persisted occurrence attribute configurations and shares
 * one lazily loaded list of them. AllInstanceConfigurations reads the configurations from a
 * repository on first use and caches them. AdditionalAttributesToLoad, CreateParamsService and
 * Create all work on that same list. Create always hands the selector no single-sync selection.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Wrappers;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Services
{
	public class MergedOccurrenceConfigurationSelectorFactory : IMergedOccurrenceConfigurationSelectorFactory
	{
		private readonly IOccurrenceCategoryAttributeConfigurationProvider mergedConfigProvider;
		private readonly RevitExternalInstanceAttributeManager revitAttributeManager;
		private readonly IOccurrenceAttributeConfigurationBuilder configurationBuilder;
		private readonly IGetConfigAttributesToLoad attributeSelector;
		/// <summary>
		/// Null until the first call to AllInstanceConfigurations. After that, the same list is
		/// returned for the life of this factory and is never reloaded here.
		/// </summary>
		private IList<IAttributeConfigurationPersisted> attributeConfigurations;

		public MergedOccurrenceConfigurationSelectorFactory(IOccurrenceCategoryAttributeConfigurationProvider mergedConfigProvider,
			RevitExternalInstanceAttributeManager revitAttributeManager, ICategoryConfigurationGroupFactory categoryGroupFactory,
			IOccurrenceAttributeConfigurationBuilder configurationBuilder)
		{
			this.revitAttributeManager = revitAttributeManager;
			this.mergedConfigProvider = mergedConfigProvider;
			this.configurationBuilder = configurationBuilder;
			this.attributeSelector = new GetConfigAttributesToLoad(configurationBuilder, categoryGroupFactory, revitAttributeManager);
		}

		public IEnumerable<DbAttributeDefinition> AdditionalAttributesToLoad(IEnumerable<IHaveCategory> categoryOwners)
		{
			// A configuration counts when it lists no applicable categories, or when any owner
			// gives a match other than NoMatch. Non-exact matches therefore count here, unlike the
			// exact-only test in CreateMissingParametersInRevitService. categoryOwners is
			// enumerated again for each configuration.
			var attributeConfigurations = AllInstanceConfigurations().Where(config => !config.ApplicableTo.Any() || categoryOwners.Any(category => config.IsMatch(category) != ConfigMatchType.NoMatch)).ToList();
			// The attribute selector is called only when at least one configuration qualifies;
			// otherwise the result is empty.
			var attributes = attributeConfigurations.Any() ? attributeSelector.GetConfigAttributes(attributeConfigurations) : Enumerable.Empty<DbAttributeDefinition>();

			// Null attributes are dropped and the rest are copied into a new list.
			return attributes.IgnoreNulls().ToList();
		}

		public ICanCreateMissingSharedParameters CreateParamsService(IAttributeConfigurationExtended baseConfig, IRevitCommandDataWrapper data)
		{
			// The service receives the cached configurations, so it tests against the same set
			// this factory uses for loading attributes.
			var service = new CreateMissingParametersInRevitService(baseConfig, AllInstanceConfigurations(), data);

			return service;
		}

		public ICanGetMergedCondigurationForCategory Create()
		{
			var configurationSyncing = Create(AllInstanceConfigurations());
			return configurationSyncing;
		}

		private IEnumerable<IAttributeConfigurationPersisted> AllInstanceConfigurations()
		{
			if (attributeConfigurations == null)
			{
				// The repository is built only on this first load, from the same attribute manager
				// and builder the factory holds.
				var configuration = new OccurrenceAttributeConfigurationRepository(revitAttributeManager, configurationBuilder);
				attributeConfigurations = configuration.LoadAttributeConfigurations().ToList();
			}

			return attributeConfigurations;
		}

		private ICanGetMergedCondigurationForCategory Create(IEnumerable<IAttributeConfigurationPersisted> allInstanceConfigurations)
		{
			// Maybe Nothing is passed, so the selector is built without any single-sync selection.
			var configurationSyncing = new MergedConfigurationSelector(mergedConfigProvider, Maybe<SingleSyncAttributeConfigurationSelection>.Nothing, allInstanceConfigurations, configurationBuilder, revitAttributeManager);
			return configurationSyncing;
		}
	}
}
