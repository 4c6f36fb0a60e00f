/*
 * Declares two steps of category-based configuration. The first translates a plain attribute
 * configuration into an extended one. The second picks the extended configuration for a
 * categorized item from these inputs: the persisted configurations, an optional single-sync
 * override, a configuration builder and an external attribute manager.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface IAttributeTranslator
    {
        IAttributeConfigurationExtended Translate(IAttributeConfiguration source);
    }

    public interface ICategoryAttributeConfigurationProvider
    {
        IAttributeConfigurationExtended GetAttributeConfigurationForSyncing(IHaveCategory externalItem, Maybe<SingleSyncAttributeConfigurationSelection> singleSyncOverride, IEnumerable<IAttributeConfigurationPersisted> attributeConfigurations, IAttributeConfigurationBuilderRead attributeConfigurationBuilder, IExternalAttributeManager externalAttributeManager);
    }
}
