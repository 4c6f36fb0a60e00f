/*
 * Configures attribute mappings between rooms and IFC under the config type "ifc-room", stored
 * under the room configuration registry key with an "ifc-" prefix. When the base class asks for a
 * pre-built configuration, it returns a default room configuration built from the room property
 * mapper, the item cache and the given external manager.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Domain.Services;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Ifc.Room;

namespace Galtenix.Client.Bim
{
    public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        private readonly IItemPropertyMapper<Room> mapper;
        private readonly IItemCache itemCache;
        private const string ConfigType = "ifc-room";

        public RoomAttributeConfigurationBuilder(RoomConfigurationAttributeDefinitionManager configurationAttributeManager, IUserPermission userPermission, IItemPropertyMapper<Room> mapper, IItemCache itemCache)
            : base(ConfigType, configurationAttributeManager, Registry.Key.RoomConfiguration.WithPrefix("ifc-"), userPermission, itemCache)
        {
            this.mapper = mapper;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Each call creates a new default configuration bound to the external manager passed in.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultRoomAttributeConfiguration(ConfigType, GaltenixAttributeManager, itemCache, mapper, manager);
        }
    }
}
