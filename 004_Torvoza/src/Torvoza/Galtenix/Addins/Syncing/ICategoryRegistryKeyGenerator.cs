/*
 * Produces registry locations: a key path for a categorized item, and registry keys for a
 * configuration group or for a single persisted configuration.
 */
using Desktop.Common.Registry;
using Integration.Concepts;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.Addins.Syncing
{
    public interface ICategoryRegistryKeyGenerator
    {
        RegistryKeyPath GetPathFor(IHaveCategory externalItem);
        Registry.IKey GenerateKeyFor(ICategoryConfigurationGroup group);
        Registry.IKey GenerateKeyFor(IAttributeConfigurationPersisted attributeConfiguration);
 }
}
