/*
 * Sets up the default room attribute configuration. The room id is keyed on zone user data. Area,
 * number, perimeter and height are read from ArchiCAD into Galtenix, and the room name is written
 * back to ArchiCAD. The elements are then validated against the external attributes.
 */
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultRoomAttributeConfiguration(IAttributeConfigurationBuilderWrite builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache) : base(galtenixAttributeManager,
            RoomAttributeConfigurationBuilder.Type, itemCache)
        {
            // The key element is what identifies which Galtenix room a zone belongs to.
            AddElement("id", "__ZONE_USERDATA__", AttributeConfigurationElementDirection.Key);
            // aka Nominelt areal - net area
            AddElement("actual_sqm", "ROOM_AREA", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("arcitect_no", "ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("treatment_circumference", "ROOM_PERIM", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("treatment_height", "ROOM_HEIGHT", AttributeConfigurationElementDirection.ToGaltenix);
            // This is the only element in this configuration that flows from Galtenix to ArchiCAD.
            AddElement("drawing_name_or_full_name", "ROOM_NAME", AttributeConfigurationElementDirection.ToExternalApplication);

            // Validation runs after every element is added, so that all of them are checked.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
