/*
 * Creates a persisted attribute configuration limited to the given identifiers. The caller
 * supplies the builder, the Galtenix attribute manager and the persister.
 */
using Infrastructure.Syntax;
using Integration.Concepts.Syncing;

namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationFactory
    {
        IAttributeConfigurationPersisted CreateSaveAttributeConfiguration(IIdentifierCollection applicableTo, IAttributeConfigurationBuilderWrite builder, IConfigurationAttributeDefinitionManager dbAttributeManager, IAttributeConfigurationPersister configurationPersister);
    }
}
