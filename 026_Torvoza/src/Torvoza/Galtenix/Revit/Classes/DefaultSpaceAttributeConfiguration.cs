/*
 * Defines the preset "space" mapping with one element. The room mapper's Number property, found by
 * its StringId, is read from the external room number parameter into Galtenix, after which the
 * list is built and validated against the external attribute manager.
 */
using Domain;
using Domain.Services;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    class DefaultSpaceAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache)
            : base(galtenixAttributeManager, SpaceAttributeConfigurationBuilder.TYPE, itemCache)
        {
            AddElement(new RoomMapper().GetProperty(x => x.Number).StringId, "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);

            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
