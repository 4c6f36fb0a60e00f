/*
 * Builds the room attribute configuration anew on each call. A fixed IfcSourceConfiguration with
 * one attribute, RoomFunctionNumber, read as a string from IfcSpace.Name, is combined with the
 * Room property mapper and attribute manager. These go into an IfcRoomConfigurationContainer,
 * whose Configuration is returned. Nothing is cached, so every caller receives a separately built
 * configuration.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.Syncing;
using Integration.IFC.Configuration;
using Attribute = System.Attribute;

namespace Integration.IFC.Room.Configuration
{
    public class IfcRoomConfigurationProvider : IExternalRoomConfigurationProvider
    {
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        private readonly IItemPropertyMapperAttributeManager<Domain.Room> roomAttributeManager;

        public IfcRoomConfigurationProvider(IItemPropertyMapperFactory itemPropertyMapperFactory,
            IItemPropertyMapperAttributeManager<Domain.Room> roomAttributeManager)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
            this.roomAttributeManager = roomAttributeManager;
        }

        public IAttributeConfiguration GetConfiguration()
        {
            var config = new IfcSourceConfiguration();
            config.Name = "Test";

            config.ConfigurationAttributes = new[]
                                                 {
                                                     new IfcSourceConfigurationAttribute()
                                                         {
                                                             // This name is what
                                                             // IfcRoomConfigurationContainer.IsKeyAttribute
                                                             // checks, case-insensitively, when choosing the key
                                                             // attribute.
                                                             AttributeName = "RoomFunctionNumber",
                                                             DataType = "s",
                                                             IfcObjectName = "IfcSpace",
                                                             Select =
                                                                 "Name"
                                                         }
                                                 };

            // The factory result is cast to ItemPropertyMapper<Room>; a mapper of any other type
            // throws InvalidCastException here.
            var mapper = (ItemPropertyMapper<Domain.Room>)this.itemPropertyMapperFactory.Get(typeof (Domain.Room));

            return new IfcRoomConfigurationContainer(config, roomAttributeManager, mapper).Configuration;
        }
    }
}
