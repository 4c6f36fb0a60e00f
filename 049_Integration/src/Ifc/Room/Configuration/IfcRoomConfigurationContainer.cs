/*
 * Supplies the IfcSpace-specific parts of an IfcConfigurationContainer for rooms. These are the
 * configuration element name and a map from lower-case external attribute names to Room properties
 * resolved through the mapper. A third part is the rule that picks which configured attribute is
 * the key.
 */
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.IFC.Configuration;
using System.Collections.Generic;

namespace Integration.IFC.Room.Configuration
{
    public class IfcRoomConfigurationContainer : IfcConfigurationContainer<Domain.Room>
    {
        public IfcRoomConfigurationContainer(IfcSourceConfiguration configuration, IDbAttributeManager dbAttributeManager, ItemPropertyMapper<Domain.Room> mapper)
            : base(
                configuration,
                dbAttributeManager,
                mapper)
        {
        }

        protected override string ConfigurationElementName
        {
            get { return "IfcSpace"; }
        }

        /// <summary>
        /// A new dictionary is built on each access; Add throws on a repeated name, so each name
        /// may appear only once.
        /// </summary>
        protected override Dictionary<string, IAttributeDefinition> GaltenixAttributesMap
        {
            get
            {
                var returnValue = new Dictionary<string, IAttributeDefinition>();
                returnValue.Add("roomfunctionnumber", Mapper.GetProperty(x => x.RoomFunctionNumber));
                returnValue.Add("arcitectnumber", Mapper.GetProperty(x => x.Number));
                returnValue.Add("name", Mapper.GetProperty(x =>x.Name));
                returnValue.Add("actualsqm", Mapper.GetProperty(x => x.DesignedArea));

                return returnValue;
            }
        }

        protected override bool IsKeyAttribute(IfcSourceConfigurationAttribute x)
        {
            // The comparison ignores case, so roomfunctionnumber or ROOMFUNCTIONNUMBER also counts
            // as the key attribute.
            return string.Equals(x.AttributeName, "RoomFunctionNumber", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }

}
