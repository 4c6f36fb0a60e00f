/*
 * Supplies the attribute configuration for rooms. It asks the container's
 * IExternalDataSourceRegistry for the current external data source, takes that source's
 * Room-to-IExternalRoom object handler and returns the handler's AttributeConfiguration.
 */
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Syncing;
using Domain;
using Ninject;

namespace SYVARO.ExternalSystems.IFC
{
    public class IfcRoomConfigurationProvider : IExternalRoomConfigurationProvider
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;
        private readonly IConfigurationAttributeDefinitionManager<Room> roomAttributeManager;

        public IfcRoomConfigurationProvider(IItemPropertyMapperFactory itemPropertyMapperFactory, 
                                            IConfigurationAttributeDefinitionManager<Room> roomAttributeManager)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.roomAttributeManager = roomAttributeManager;
        }

        public IAttributeConfiguration GetConfiguration()
        {
            // The registry is resolved from the container and asked for its current source on
            // every call, so the result follows whichever data source is current at that moment
            // rather than one fixed when this provider was built.
            return Configure.Instance.Container.Get<IExternalDataSourceRegistry>().
                          GetCurrent().
                          GetObjectHandler<Room, IExternalRoom>().AttributeConfiguration;
        }
    }
}
