/*
 * Works out which database attribute definitions to load for a set of persisted attribute
 * configurations. The configurations are grouped by category, a base configuration and
 * category-specific configurations are chosen, and the merged result's attributes are returned. A
 * user selection can override the base choice, the category choice or both; anything not
 * overridden falls back to stored state.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Torvoza.Galtenix.Addins.Syncing;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Syntax;
using Attribute = Infrastructure.ORM.Attribute.DbAttributeDefinition;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    public class GetConfigAttributesToLoad : IGetConfigAttributesToLoad
    {

        private readonly IAttributeConfigurationBuilderRead attBuilder;
        private readonly ICategoryConfigurationGroupFactory groupFactory;
        private readonly IExternalAttributeManager externalManager;

        public GetConfigAttributesToLoad(IAttributeConfigurationBuilderRead attBuilder, ICategoryConfigurationGroupFactory groupFactory, IExternalAttributeManager externalManager)
        {
            this.attBuilder = attBuilder;
            this.groupFactory = groupFactory;
            this.externalManager = externalManager;
        }

        /// <summary>
        /// Passes Nothing, so both the base and the category configurations come from the
        /// fallbacks.
        /// </summary>
        public IEnumerable<Attribute> GetConfigAttributes(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {
            return GetConfigAttributes(configurations, Infrastructure.Syntax.Maybe<SingleSyncAttributeConfigurationSelection>.Nothing);
        }

        public IEnumerable<Attribute> GetConfigAttributes(IEnumerable<IAttributeConfigurationPersisted> configurations, Infrastructure.Syntax.Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations)
        {
            List<IAttributeConfigurationExtended> all = new List<IAttributeConfigurationExtended>();
            var groups = groupFactory.Build(configurations).ToList();
            // First throws InvalidOperationException when no group has null or empty Categories,
            // so the configurations must produce such a base group.
            var baseGroup = groups.First(g => g.Categories == null || !g.Categories.Any());

            // An override contributes exactly one base config through Yield; otherwise the base
            // group's last-used or default configurations are used.
            var bases = userSelectedAttributeConfigurations
                .If(x => x.HasBaseConfigOverride)
                .Take(x => x.BaseConfig.Yield())
                .Else(() => attBuilder.GetLastUsedOrDefaultBaseConfigurations(baseGroup.AllConfigurations));
            all.AddRange(bases);

            var cats = userSelectedAttributeConfigurations
                .If(x => x.HasCategoryConfigOverride)
                .Take(x => x.CategorySpecificAttributeConfigurations)
                .Else(() => groups.Select(g => g.GetCurrentConfigurationIfSubConfig()).Where(c => c != null));

            all.AddRange(cats);

            // Base configurations are placed in the list ahead of the category ones before
            // merging.
            var result = attBuilder.MergeConfigs(all, externalManager);
            return result.AllGaltenixDbAttributes;
        }
    }
}
