/*
 * Contract for creating and immediately saving a configuration for given categories;
 * AttributeConfigurationFactory implements it.
 */
using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IAttributeConfigurationFactory
    {
        IAttributeConfigurationPersisted CreateSaveAttributeConfiguration(IIdentifierCollection applicableTo, IAttributeConfigurationBuilder builder, IConfigurationAttributeDefinitionManager dbAttributeManager);
    }
}
