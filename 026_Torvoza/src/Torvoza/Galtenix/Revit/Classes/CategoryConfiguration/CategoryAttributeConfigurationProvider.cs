/*
 * Picks the attribute configuration used to sync one categorized item by starting from a base
 * configuration and optionally merging one more configuration into it. Candidate configurations
 * come from a single-sync override, when there is one, followed by category-group matches built by
 * the group factory. When an override is present, its own best choice decides the extra
 * configuration. Otherwise the user's stored registry preference is tried first, then the best
 * default match. Subclasses supply only the base configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public abstract class CategoryAttributeConfigurationProvider: ICategoryAttributeConfigurationProvider
    {
        private readonly ICategoryUserPreferenceProvider userPreferenceProvider;
        private readonly ICategoryConfigurationGroupFactory groupFactory;

        protected CategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider, ICategoryConfigurationGroupFactory groupFactory)
        {
            this.userPreferenceProvider = userPreferenceProvider;
            this.groupFactory = groupFactory;
        }

        /// <summary>
        /// If there are no candidate matches, the base configuration is returned as is and
        /// MergeConfigs is never called.
        /// </summary>
        public IAttributeConfigurationExtended GetAttributeConfigurationForSyncing(IHaveCategory externalItem, Maybe<SingleSyncAttributeConfigurationSelection> singleSyncOverride, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations, IAttributeConfigurationBuilderRead attributeConfigurationBuilder, IExternalAttributeManager externalAttributeManager)
        {
            var baseConfig = singleSyncOverride
                .If(x => x.HasBaseConfigOverride)
                .Take(x => x.BaseConfig)
                .Else(() =>  GetBaseAttributeConfiguration());

            // Override selections count only when they are non-null and carry an ApplicableTo
            // limitation, which must implement ICanMatchToItemWithCategory for the cast to
            // succeed. Selections whose match result is NoMatch are dropped. Override matches come
            // before category-group matches in the list.
            var matches = singleSyncOverride
                .Take(x => x.SelectedAttributeConfigurations.Where(config => config != null && config.HasApplicableToLimitation).Select(config => new { Config = config, MatchType = ((ICanMatchToItemWithCategory)config.ApplicableTo).IsMatch(externalItem) }).Where(match => match.MatchType != ConfigMatchType.NoMatch).Select(match => new ConfigMatchResult(match.Config, match.MatchType)))
                .Else(() => Enumerable.Empty<ConfigMatchResult>())
                .Concat(GetRelevantConfigsForItemWithCategory(externalItem, attributeConfigurations))
                .ToList();

            if (!matches.Any())
                return baseConfig;

            // When an override exists, the user preference and GetBestMatchingConfig are skipped,
            // even if the override has no best config for this item; in that case only the base is
            // merged. The list is always either [base] or [base, chosen].
            var allConfigs = singleSyncOverride
                .Take(x => x.GetBestOverrideFor(externalItem)
                    .AThingOrNothing()
                    .Take(config => baseConfig.Yield().Concat(config.Yield()).ToList())
                    .Else(() => baseConfig.Yield().ToList()))
                .Else(() => userPreferenceProvider.GetClosestMatchingUserDefault(externalItem, matches.Select(x => x.AttributeConfig))
                    .OrMaybe(() => GetBestMatchingConfig(matches))
                    .Take(config => baseConfig.Yield().Concat(config.Yield()).ToList())
                    .Else(() => baseConfig.Yield().ToList()));

            return attributeConfigurationBuilder.MergeConfigs(allConfigs, externalAttributeManager);
        }

        /// <summary>
        /// Only configurations flagged IsDefault are eligible, and an exact match beats any other
        /// match type. For example, with [A default partial, B default exact] this returns B. With
        /// [A non-default exact, C default partial] it returns C. If no default is present, the
        /// result is Nothing.
        /// </summary>
        private Maybe<IAttributeConfigurationPersisted> GetBestMatchingConfig(IEnumerable<ConfigMatchResult> allConfigsWithRelevantApplicableToLimitations)
        {
            var defaultConfigsFromMatches = allConfigsWithRelevantApplicableToLimitations.Where(c => c.AttributeConfig.IsDefault).ToList();
            var exactMatch = defaultConfigsFromMatches.Where(result => result.MatchType == ConfigMatchType.ExactMatch).ToList();

            // FirstOrDefault keeps input order, so ties go to the earliest candidate.
            var relevantConfigToSelect = exactMatch.Any() ?
                exactMatch.FirstOrDefault() :
                defaultConfigsFromMatches.FirstOrDefault();

            return relevantConfigToSelect == null 
                ? Maybe<IAttributeConfigurationPersisted>.Nothing 
                : Maybe.AThing(relevantConfigToSelect.AttributeConfig);
        }

        protected abstract IAttributeConfigurationExtended GetBaseAttributeConfiguration();

        private IEnumerable<ConfigMatchResult> GetRelevantConfigsForItemWithCategory(IHaveCategory item, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations)
        {
            return CategoryConfigurationGroup.GetAllAppliccableAttributeConfigsFor(item, groupFactory.Build(attributeConfigurations));
        }
    }
}
