/*
 * Defines the preset "room" mapping. Five external values, including number, area, perimeter and
 * height, are read into Galtenix. Four Galtenix attributes, such as programmed area and name, are
 * written out, followed by every room core value definition.
 */
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultRoomAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache)
            : base(galtenixAttributeManager, RoomAttributeConfigurationBuilder.TYPE, itemCache)
        {
            AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("arcitect_no", "Geographical Room No", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("actual_sqm", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("treatment_circumference", "BuiltInParameter.ROOM_PERIMETER", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("treatment_height", "GaltenixExtraAttribute.ROOM_HEIGHT", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement("programmed_sqm", "Program Area", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("full_room_level_no_and_name", "BuiltInParameter.ROOM_DEPARTMENT", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("drawing_name_or_full_name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("room_note", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS", AttributeConfigurationElementDirection.ToExternalApplication);
            
            // Every extra property definition of type RoomCoreValue known to the legacy room
            // mapper is added too, so the element count grows with the number of such definitions.
            // Each one uses its StringId as the Galtenix key and its Label as the external
            // parameter name, always in the write-out direction.
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.Room>();
            var coreValues = mapper.GetExtraPropertyDefinitions<RoomCoreValue>();

            foreach (DbAttributeDefinition attribute in coreValues)
            {
                AddElement(attribute.StringId, attribute.Label, AttributeConfigurationElementDirection.ToExternalApplication);
            }

            // Called only after both the fixed elements and the core-value elements are in place,
            // so validation sees the whole list.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
