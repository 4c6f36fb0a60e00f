/*
 * Sets up the preset attribute mapping for the "area" configuration type. Three properties of a
 * room-level mapper, looked up by their StringId, are paired with external room parameter names,
 * each with a sync direction. The finished list is then built and validated against the external
 * attribute manager. Number and area are read into Galtenix, while the name is written out.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    class DefaultAreaAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultAreaAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache)
            : base(galtenixAttributeManager, "area", itemCache)
        {
            var mapper = new RoomLevelMapper();

            AddElement(mapper.GetProperty(x => x.FullNumber).StringId, "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement(mapper.GetProperty(x => x.Name).StringId, "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement(mapper.GetProperty(x => x.DesignedGrossArea).StringId, "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.ToGaltenix);

            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
