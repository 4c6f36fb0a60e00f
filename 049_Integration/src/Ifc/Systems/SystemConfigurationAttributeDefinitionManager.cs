/*
 * The attribute definition manager for domain systems. It hands a new
 * NonConfigAttributeIdTranslator, the system property mapper and the simple import attribute
 * provider to the generic base class.
 */
using Integration.Concepts.Import;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Syncing;

namespace Integration.Ifc.Systems
{
    public class SystemConfigurationAttributeDefinitionManager : ConfigurationAttributeDefinitionManager<Domain.System>
    {
        public SystemConfigurationAttributeDefinitionManager(IItemPropertyMapper<Domain.System> propertyMapper, SimpleImportAttributeProvider<Domain.System> importAttributesFactory)
            : base(new NonConfigAttributeIdTranslator(), propertyMapper, importAttributesFactory)
        { }
    }
}
