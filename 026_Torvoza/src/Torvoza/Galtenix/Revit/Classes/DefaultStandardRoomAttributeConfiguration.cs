/*
 * Defines the preset standard room mapping with literal Galtenix ids. "room_func_no" is read from
 * the external room number, and "name" is written to the external room name, after which both
 * elements are built and validated against the external attribute manager.
 */
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    class DefaultStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultStandardRoomAttributeConfiguration(IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache)
            : base(galtenixAttributeManager, StandardRoomAttributeConfigurationBuilder.TYPE, itemCache)
        {
            AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.ToGaltenix);            
            AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.ToExternalApplication);
            
            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
