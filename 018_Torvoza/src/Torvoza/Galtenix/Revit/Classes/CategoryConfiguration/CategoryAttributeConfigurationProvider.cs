/*
 * Picks the attribute configuration used to sync one categorized item: a base configuration,
 * optionally joined by one item-specific configuration and merged by the builder the caller passes
 * in. Candidates come from a single-sync override's configurations and from the category groups
 * that the injected group factory builds. Subclasses supply only the base configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;


namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
	public abstract class CategoryAttributeConfigurationProvider : ICategoryAttributeConfigurationProvider
	{
		protected CategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider, ICategoryConfigurationGroupFactory groupFactory)
		{
			this.userPreferenceProvider = userPreferenceProvider;
			this.groupFactory = groupFactory;
		}

		public IAttributeConfigurationPersisted GetAttributeConfigurationForSyncing(IHaveCategory externalItem, Maybe<SingleSyncAttributeConfigurationSelection> singleSyncOverride, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations, IAttributeConfigurationBuilder attributeConfigurationBuilder, IExternalAttributeManager externalAttributeManager)
		{
			// An override replaces the base only when it sets HasBaseConfigOverride; otherwise the
			// subclass supplies the base.
			var baseConfig = singleSyncOverride.If(x => x.HasBaseConfigOverride)
				.Take(x => x.BaseConfig)
				.Else(GetBaseAttributeConfiguration);

			// Override configs count as candidates only when they are non-null, carry an
			// applicable-to limitation and match the item in some way; the category-group matches
			// follow them.
			var matches = singleSyncOverride.Take(x => x.AllAttributeConfigurations.Where(config => config != null && config.HasApplicableToLimitation)
					.Select(config => new { Config = config, MatchType = ((ICanMatchToItemWithCategory)config.ApplicableTo).IsMatch(externalItem) })
					.Where(match => match.MatchType != ConfigMatchType.NoMatch)
					.Select(match => new ConfigMatchResult(match.Config, match.MatchType)))
					.Else(Enumerable.Empty<ConfigMatchResult>)
					.Concat(GetRelevantConfigsForItemWithCategory(externalItem, attributeConfigurations))
					.ToList();

			// With no candidates, the base is returned as it is, without passing through the
			// builder.
			if (!matches.Any())
			{
				return baseConfig;
			}

			// When an override is present, only its best override for the item is added, and user
			// defaults and GetBestMatchingConfig are not consulted. The base always comes first,
			// giving [base, chosen] or just [base].
			var attributeConfigurationsToMerge = singleSyncOverride
				.Take(x => x.GetBestOverrideFor(externalItem).AThingOrNothing().Take(config => Extentions.Yield(baseConfig).Concat(Extentions.Yield(config)).ToList()).Else(() => Extentions.Yield(baseConfig).ToList()))
				.Else(() => userPreferenceProvider.GetClosestMatchingUserDefault(externalItem, matches.Select(match => match.AttributeConfig)).OrMaybe(() => GetBestMatchingConfig(matches))
					.Take(config => Extentions.Yield(baseConfig).Concat(Extentions.Yield(config)).ToList())
					.Else(() => Extentions.Yield(baseConfig).ToList()));

			return attributeConfigurationBuilder.MergeConfigs(attributeConfigurationsToMerge, externalAttributeManager);
		}

		protected abstract IAttributeConfigurationPersisted GetBaseAttributeConfiguration();

		private Maybe<IAttributeConfigurationPersisted> GetBestMatchingConfig(IEnumerable<ConfigMatchResult> allConfigsWithRelevantApplicableToLimitations)
		{
			// Only configs marked default qualify. The first exact match wins; otherwise the first
			// default of any match type wins, so input order decides ties.
			var defaultRelevantConfigs = allConfigsWithRelevantApplicableToLimitations.Where(c => c.AttributeConfig.IsDefault).ToList();

			var exactMatches = defaultRelevantConfigs.Where(result => result.MatchType == ConfigMatchType.ExactMatch).ToList();

			var bestConfigMatch = exactMatches.Any()
				? exactMatches.FirstOrDefault()
				: defaultRelevantConfigs.FirstOrDefault();

			return bestConfigMatch == null
				? Maybe<IAttributeConfigurationPersisted>.Nothing
				: Maybe.AThing(bestConfigMatch.AttributeConfig);
		}

		private IEnumerable<ConfigMatchResult> GetRelevantConfigsForItemWithCategory(IHaveCategory item, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations)
		{
			// The groups are rebuilt from the passed configurations on every call.
			return CategoryConfigurationGroup.GetAllAppliccableAttributeConfigsFor(item, groupFactory.Build(attributeConfigurations));
		}

		private readonly ICategoryUserPreferenceProvider userPreferenceProvider;
		private readonly ICategoryConfigurationGroupFactory groupFactory;
	}
}
