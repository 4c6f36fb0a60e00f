/*
 * Chooses the attribute configuration used to sync one categorized item by combining a base
 * configuration with at most one more specific configuration. GetAttributeConfigurationForSyncing
 * gathers the configurations whose applicable-to limitation matches the item, both from a
 * single-sync override and from the category groups built by the group factory. When nothing
 * matches, it returns the base alone. Otherwise it takes the specific configuration from the
 * override, the user's stored default or the best default match, and passes base plus that pick to
 * the builder to merge. Subclasses supply only the base configuration.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.Classes.CategoryConfiguration
{
    public abstract class CategoryAttributeConfigurationProvider : ICategoryAttributeConfigurationProvider
    {
        private readonly ICategoryUserPreferenceProvider userPreferenceProvider;
        private readonly ICategoryConfigurationGroupFactory groupFactory;

        protected CategoryAttributeConfigurationProvider(ICategoryUserPreferenceProvider userPreferenceProvider,
            ICategoryConfigurationGroupFactory groupFactory)
        {
            this.userPreferenceProvider = userPreferenceProvider;
            this.groupFactory = groupFactory;
        }

        public IAttributeConfigurationExtended GetAttributeConfigurationForSyncing(IHaveCategory externalItem,
            Maybe<SingleSyncAttributeConfigurationSelection> singleSyncOverride,
            IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations,
            IAttributeConfigurationBuilderRead attributeConfigurationBuilder,
            IExternalAttributeManager externalAttributeManager)
        {
            // The override's base configuration is used only when it reports having one;
            // otherwise, including when no override is given, the subclass base is used.
            var baseConfig = singleSyncOverride
                .If(x => x.HasBaseConfigOverride)
                .Take(x => x.BaseConfig)
                .Else(() => GetBaseAttributeConfiguration());

            // Override selections are cast to ICanMatchToItemWithCategory, so each selected
            // configuration that has a limitation must implement it. Null entries, configurations
            // without a limitation and None matches are dropped.
            var matches = singleSyncOverride
                .Take(x => from config in x.SelectedAttributeConfigurations
                    where config != null && config.HasApplicableToLimitation
                    let match = ((ICanMatchToItemWithCategory)config.ApplicableTo).IsMatch(externalItem)
                    where match != ConfigMatchType.None
                    select new ConfigMatchResult(config, match))
                .Else(Enumerable.Empty<ConfigMatchResult>).Concat(GetRelevantConfigsForItemWithCategory(externalItem, attributeConfigurations))
                .ToList();

            // With no matches, the base is returned as is and MergeConfigs is never called.
            if (!matches.Any())
            {
                return baseConfig;
            }

            // With an override, the match list only gates the early return, and the pick comes
            // from GetBestOverrideFor. Without one, the stored user default is searched among the
            // matched configurations first. In every branch the base comes first in the list
            // passed to the merge.
            var specificConfigs = singleSyncOverride
                .Take(x => x.GetBestOverrideFor(externalItem).AThingOrNothing()
                    .Take(config => new List<IAttributeConfigurationExtended> {baseConfig, config}.ToList())
                    .Else(() => new List<IAttributeConfigurationExtended> {baseConfig}.ToList()))
                .Else(() =>
                    userPreferenceProvider.GetClosestMatchingUserDefault(externalItem,
                            matches.Select(c => c.AttributeConfig))
                        .OrMaybe(() => GetBestMatchingConfig(matches))
                        .Take(config => new List<IAttributeConfigurationExtended> {baseConfig, config}.ToList())
                        .Else(() => new List<IAttributeConfigurationExtended> {baseConfig}.ToList()));

            return attributeConfigurationBuilder.MergeConfigs(specificConfigs, externalAttributeManager);
        }

        protected abstract IAttributeConfigurationExtended GetBaseAttributeConfiguration();

        /// <summary>
        /// Only configurations flagged IsDefault count. A Specific match is preferred; otherwise
        /// the first default in input order is used. For example, defaults [A matched
        /// non-specifically, B matched Specific] give B, [A] alone gives A, and no defaults give
        /// Nothing.
        /// </summary>
        private Maybe<IAttributeConfigurationPersisted> GetBestMatchingConfig(
            IEnumerable<ConfigMatchResult> allConfigsWithRelevantApplicableToLimitations)
        {
            var nonRevitDefaults =
                allConfigsWithRelevantApplicableToLimitations.Where(c => c.AttributeConfig.IsDefault).ToList();
            var specificNonRevitDefaults =
                nonRevitDefaults.Where(result => result.MatchType == ConfigMatchType.Specific).ToList();

            var best = specificNonRevitDefaults.Any()
                ? specificNonRevitDefaults.FirstOrDefault()
                : nonRevitDefaults.FirstOrDefault();

            if (best == null)
            {
                return Maybe<IAttributeConfigurationPersisted>.Nothing;
            }

            return best.AttributeConfig.AThing();
        }

        private IEnumerable<ConfigMatchResult> GetRelevantConfigsForItemWithCategory(IHaveCategory item,
            IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations)
        {
            return CategoryConfigurationGroup.GetAllAppliccableAttributeConfigsFor(item,
                groupFactory.Build(attributeConfigurations));
        }
    }
}
