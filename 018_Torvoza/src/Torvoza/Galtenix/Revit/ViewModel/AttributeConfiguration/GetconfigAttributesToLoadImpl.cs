/*
 * Works out which database attribute definitions to load for a set of persisted attribute
 * configurations. It groups the configurations, picks base and category-specific configurations
 * (from the user's selection when it overrides them, otherwise from defaults), merges them, and
 * returns the merged configuration's attributes.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    public class GetConfigAttributesToLoadImpl : ICanGetConfigAttributesToLoad
    {
        private readonly AttributeConfigurationBuilder attBuilder;
        private readonly ICategoryConfigurationGroupFactory groupFactory;
        private readonly Integration.Concepts.IExternalAttributeManager externalManager;
        public GetConfigAttributesToLoadImpl(AttributeConfigurationBuilder attBuilder, ICategoryConfigurationGroupFactory groupFactory, Integration.Concepts.IExternalAttributeManager externalManager)
        {
            this.attBuilder = attBuilder;
            this.groupFactory = groupFactory;
            this.externalManager = externalManager;
        }

        public IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad(IEnumerable<IAttributeConfigurationPersisted> configurations)
        {

            // Passing Nothing makes both the base and the category choice fall back to the builder
            // and group defaults.
            return this.GetConfigAttributesToLoad(configurations, Maybe<SingleSyncAttributeConfigurationSelection>.Nothing);
        }
        public IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad(IEnumerable<IAttributeConfigurationPersisted> configurations, Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations)
        {
            List<IAttributeConfigurationPersisted> res = new List<IAttributeConfigurationPersisted>();
            // Materialized because the groups are read twice: once to find the base group and
            // again for the category configurations.
            List<ICategoryConfigurationGroup> groups = groupFactory.Build(configurations).ToList();
            // The base group is the one with null or empty Categories; First throws
            // InvalidOperationException if no such group exists.
            ICategoryConfigurationGroup baseGroup = groups.First(g => g.Categories == null || !g.Categories.Any()); //get basebaseGroup


            // With a base override only the user's single BaseConfig is used; otherwise the
            // builder chooses last-used or default configurations from the base group.
            var configsForBaseDependingOnUser = userSelectedAttributeConfigurations
                .If(x => x.HasBaseConfigOverride)
                .Take(x => x.BaseConfig.Yield())
                .Else(() =>
                this.attBuilder.GetLastedUsedOrDefaultBaseConfigurations(baseGroup.AllConfigurations));
               
            res.AddRange(configsForBaseDependingOnUser);

            // Without a category override, each group contributes its current sub-configuration,
            // and groups returning null are skipped.
            var configsForSubString = userSelectedAttributeConfigurations
                .If(x => x.HasCategoryConfigOverride)
                .Take(x => x.CategorySpecificAttributeConfigurations)
                .Else(() =>
                groups
                    .Select(g => g.GetCurrentConfigurationIfSubConfig()) //get the attributeConfiguration of the group which is a subgroup, however can be null if there is no configuration in this group needed for this task
                    .Where(c => c != null)
                    );
            res.AddRange(configsForSubString);

            // Base configurations are added to res before category ones, so MergeConfigs receives
            // them in that order.
            IAttributeConfigurationPersisted mergedConfig = this.attBuilder.MergeConfigs(res, this.externalManager);
            List<DbAttributeDefinition> atts = mergedConfig.AllGaltenixDbAttributes;

            return atts;
        }
    }
}
