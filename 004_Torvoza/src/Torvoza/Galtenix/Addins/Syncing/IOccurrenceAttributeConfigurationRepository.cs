/*
 * Loads the persisted occurrence attribute configurations and takes no parameters.
 */
using System.Collections.Generic;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface IOccurrenceAttributeConfigurationRepository
    {
        IEnumerable<IAttributeConfigurationPersisted> LoadAttributeConfigurations();
    }
}
