/*
 * Supplies the default mapping for space items, keyed by SpaceAttributeConfigurationBuilder.TYPE
 * rather than a literal string, with a single element.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    // ReSharper disable once InconsistentNaming
    internal class DefaultSpaceAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, SpaceAttributeConfigurationBuilder.TYPE)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // Only the room function number is mapped, tied to the Revit room number parameter
            // with direction Up. Unlike the standard-room variants, no name element is given.
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Up),
                             };

            return answer;
        }
    }
}
