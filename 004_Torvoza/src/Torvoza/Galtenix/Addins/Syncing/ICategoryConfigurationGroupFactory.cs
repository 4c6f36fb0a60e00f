/*
 * Builds a sequence of category configuration groups from a flat sequence of persisted attribute
 * configurations.
 */
using System.Collections.Generic;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface ICategoryConfigurationGroupFactory
    {
        IEnumerable<ICategoryConfigurationGroup> Build(IEnumerable<IAttributeConfigurationPersisted> configurations);
    }
}
