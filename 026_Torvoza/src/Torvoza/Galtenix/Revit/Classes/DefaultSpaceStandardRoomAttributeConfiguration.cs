/*
 * Defines the preset mapping for the space standard room type using a room template mapper. The
 * template's room function number is read from the external room number into Galtenix, and its
 * name is written to the external room name. Keys come from the mapper's property StringIds, and
 * the two elements are built and validated once both are added.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    class DefaultSpaceStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceStandardRoomAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache)
            : base(galtenixAttributeManager, SpaceStandardRoomAttributeConfigurationBuilder.TYPE, itemCache)
        {

            var mapper = new RoomTemplateMapper();

            AddElement(mapper.GetProperty(x => x.RoomFunctionNumber).StringId, "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);
            AddElement(mapper.GetProperty(x => x.Name).StringId, "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.ToExternalApplication);

            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
