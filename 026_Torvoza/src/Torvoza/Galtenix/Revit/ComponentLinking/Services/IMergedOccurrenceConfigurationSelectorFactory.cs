/*
 * Factory for merged occurrence configuration services. It lists extra database attributes to load
 * for category owners. It also creates the shared-parameter service from a base configuration and
 * command data.
 */
using Torvoza.Galtenix.Addins.Syncing;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Wrappers;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Services
{
    public interface IMergedOccurrenceConfigurationSelectorFactory
    {
        IEnumerable<DbAttributeDefinition> AdditionalAttributesToLoad(IEnumerable<IHaveCategory> categoryOwners);

        ICanCreateMissingSharedParameters CreateParamsService(IAttributeConfigurationExtended baseConfig, IRevitCommandDataWrapper data);
        /// <summary>
        /// Creates the service that returns the merged configuration for a category.
        /// </summary>
        ICanGetMergedCondigurationForCategory Create();
    }
}
