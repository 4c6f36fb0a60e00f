/*
 * Wraps the configurations chosen for one sync and splits them into a base configuration, which
 * carries no applicable-to limitation, and category-specific ones that do. GetBestOverrideFor
 * picks, among the category-specific ones, the configuration whose applicable-to set matches a
 * given item most precisely. Every property is computed on read from the wrapped sequence, so a
 * lazily built sequence is enumerated again on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public class SingleSyncAttributeConfigurationSelection
    {
        public SingleSyncAttributeConfigurationSelection(IEnumerable<IAttributeConfigurationPersisted> selectedAttributeConfigurations)
        {
            SelectedAttributeConfigurations = selectedAttributeConfigurations;
        }

        public IEnumerable<IAttributeConfigurationPersisted> SelectedAttributeConfigurations { get; private set; }

        public IEnumerable<IAttributeConfigurationPersisted> CategorySpecificAttributeConfigurations
        {
            get
            {
                return SelectedAttributeConfigurations.Where(config => config != null && config.HasApplicableToLimitation);
            }
        }

        public IAttributeConfigurationPersisted BaseConfig
        {
            get
            {
                // Only the first unlimited configuration serves as base; any later ones are
                // ignored.
                return SelectedAttributeConfigurations.FirstOrDefault(config => config != null && !config.HasApplicableToLimitation);
            }
        }

        public Boolean HasBaseConfigOverride
        {
            get
            {
                return SelectedAttributeConfigurations.Any(config => config != null && !config.HasApplicableToLimitation);
            }
        }

        public Boolean HasCategoryConfigOverride
        {
            get
            {
                // Unlike CategorySpecificAttributeConfigurations, a null entry counts here, so a
                // selection holding only nulls reports a category override while yielding no
                // category-specific configurations.
                return SelectedAttributeConfigurations.Any(config => config == null || config.HasApplicableToLimitation);
            }
        }

        /// <summary>
        /// Returns the first Exact (category and sub-category) match, otherwise the first MatchesParent (category only) match,
        /// otherwise null.
        /// </summary>
        public IAttributeConfigurationPersisted GetBestOverrideFor(IHaveCategory item)
        {
            // The projection is deferred, so each Any and First below runs IsMatch over the
            // configurations again.
            var matchResults = CategorySpecificAttributeConfigurations.Where(config => config != null).Select(
                config => new
                {
                    Config = config,
                    MatchType = config.ApplicableTo.IsMatch(item)
                });

            if (matchResults.Any(match => match.MatchType != ConfigMatchType.None))
            {
                //category / sub category over rule category
                if (matchResults.Any(match => match.MatchType == ConfigMatchType.Exact))
                {
                    // Ties go to the earliest configuration in selection order, e.g. two Exact
                    // matches return the first one listed.
                    return matchResults.First(match => match != null && match.MatchType == ConfigMatchType.Exact).Config;
                }

                return matchResults.First(match => match.MatchType == ConfigMatchType.MatchesParent).Config;
            }

            return null;
        }
    }
}
