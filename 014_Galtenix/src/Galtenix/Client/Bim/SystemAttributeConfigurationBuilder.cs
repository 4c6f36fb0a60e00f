/*
 * Configures attribute mappings between systems and IFC under the config type "ifc-system", stored
 * under the system configuration registry key with an "ifc-" prefix. The system property mapper is
 * fetched from the factory once, in the constructor.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Domain.Services;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Ifc.Systems;

namespace Galtenix.Client.Bim
{
    public class SystemAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        private readonly IItemCache itemCache;
        private const string ConfigType = "ifc-system";
        private readonly IItemPropertyMapper<Domain.System> propertyMapper;

        public SystemAttributeConfigurationBuilder(SystemConfigurationAttributeDefinitionManager galtenixAttributeManager, IUserPermission userPermission, IItemCache itemCache, IItemPropertyMapperFactory mapperFactory)
            : base(ConfigType, galtenixAttributeManager, Registry.Key.SystemConfiguration.WithPrefix("ifc-"), userPermission, itemCache)
        {
            this.itemCache = itemCache;
            propertyMapper = mapperFactory.Get<Domain.System>();
        }

        /// <summary>
        /// Each call builds a new default system configuration; here the attribute manager comes
        /// before the config type in the arguments, the reverse of the room default.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSystemAttributeConfiguration(GaltenixAttributeManager, ConfigType, itemCache, propertyMapper, manager);
        }
    }
}
