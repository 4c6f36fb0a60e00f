/*
 * Supplies the default mapping for space standard room items, keyed by
 * SpaceStandardRoomAttributeConfigurationBuilder.TYPE. Its element list matches
 * DefaultStandardRoomAttributeConfiguration, so the two differ only in the type key passed to the
 * base.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    // ReSharper disable once InconsistentNaming
    internal class DefaultSpaceStandardRoomAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultSpaceStandardRoomAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, SpaceStandardRoomAttributeConfigurationBuilder.TYPE)
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // There are two elements: the room function number goes to the Revit room number with
            // direction Up, and the name goes to the Revit room name with direction Both.
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("room_func_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Up),
                                 this.AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.Both)
                             };

            return answer;
        }
    }
}
