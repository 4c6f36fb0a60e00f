/*
 * Holds the attribute configurations loaded for one sync together with the user's optional
 * single-sync choice, and answers questions about them. Merged configs per item come from the
 * category provider, and attributes to load come from the loader. Config groups are built by the
 * group factory. When no user choice is present, the properties that read it fall back to an empty
 * list or false.
 */
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.CategoryConfiguration;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Integration.Concepts;
using Infrastructure.Syntax;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.Classes;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class MultiConfigState
    {
        private readonly IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations;
        /// <summary>
        /// May be empty; the properties below supply a fallback for that case, while the delegated
        /// calls receive it as is.
        /// </summary>
        private readonly Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations;
        private readonly IItemCategoryAttributeConfigurationProvider syncAttributeconfigurationProvider;
        private readonly IAttributeConfigurationBuilder configBuilder;
        private readonly ICategoryConfigurationGroupFactory groupConfigsImpl;
        private readonly IExternalAttributeManager externalManager;
        private readonly ICanGetConfigAttributesToLoad getAttributesImpl;

        public IEnumerable<IAttributeConfigurationPersisted> AttributeConfigurations { get { return attributeConfigurations; }}

        public IEnumerable<IAttributeConfigurationPersisted> AllSelectedAttributeConfigurations
        {
            get
            {
                return userSelectedAttributeConfigurations.Take(x => x.AllAttributeConfigurations).Else(() => Enumerable.Empty<IAttributeConfigurationPersisted>());
            }
        }

        public IEnumerable<DbAttributeDefinition> GetConfigAttributesToLoad()
        {
            return getAttributesImpl.GetConfigAttributesToLoad(AttributeConfigurations, userSelectedAttributeConfigurations);
        }

        public bool UserHasAlreadyMadeASingleSyncOverride
        {
            get
            {
                return userSelectedAttributeConfigurations.Take(x => x.HasCategoryConfigOverride).Else( () => false);
            }
        }

        public bool CalculateNumbersOfConfigsInUse
        {
            get 
            {
                // With a user override, the result is true when any non-null selected config has
                // an applicability limitation. Without a selection, or when the selection has no
                // override, the groups are rebuilt from all loaded configs. The result is then
                // true when at least one group has a current sub-configuration.
                return userSelectedAttributeConfigurations.If(x => x.HasCategoryConfigOverride)
                    .Take(x => x.AllAttributeConfigurations.Any(config => config != null && config.HasApplicableToLimitation)).Else(() => GetConfigGroups().Count(g => g.GetCurrentConfigurationIfSubConfig() != null) > 0);
            }
        }

        public MultiConfigState(IItemCategoryAttributeConfigurationProvider syncAttributeconfigurationProvider, IExternalAttributeManager externalManager, IAttributeConfigurationBuilder configBuilder, ICategoryConfigurationGroupFactory groupConfigsImpl, ICanGetConfigAttributesToLoad getAttributesImpl, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations, Maybe<SingleSyncAttributeConfigurationSelection> userSelectedAttributeConfigurations)
        {
            this.attributeConfigurations = attributeConfigurations;
            this.syncAttributeconfigurationProvider = syncAttributeconfigurationProvider;
            this.externalManager = externalManager;
            this.configBuilder = configBuilder;
            this.groupConfigsImpl = groupConfigsImpl;
            this.userSelectedAttributeConfigurations = userSelectedAttributeConfigurations;
            this.getAttributesImpl = getAttributesImpl;
        }

        public IAttributeConfigurationExtended GetMergedConfig(IHaveCategory item)
        {
            // Passes the user choice, all loaded configs, the builder and the attribute manager so
            // the provider can combine them for this item's category.
            return syncAttributeconfigurationProvider.GetAttributeConfigurationForSyncing(item, userSelectedAttributeConfigurations, AttributeConfigurations, configBuilder, externalManager);
        }

        private IEnumerable<ICategoryConfigurationGroup> GetConfigGroups()
        {
            // Builds the groups anew on each call; nothing is cached.
            return groupConfigsImpl.Build(AttributeConfigurations);
        }
    }
}
