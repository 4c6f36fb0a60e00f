/*
 * Supplies the default attribute mapping for area items: the constructor passes the type key
 * "area" to the shared base class, and LoadConfigElements is overridden to return three mapping
 * elements.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    using System.Collections.Generic;

    using Autodesk.Revit.DB;

    using Torvoza.Galtenix.Addins.Classes;
    using Torvoza.Galtenix.Classes.Item;

    // ReSharper disable once InconsistentNaming
    internal class DefaultAreaAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultAreaAttributeConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IDbAttributeManager galtenixAttributeManager)
            : base(builder, externalAttributeManager, galtenixAttributeManager, "area")
        {
        }

        protected override IList<AttributeConfigurationElement> LoadConfigElements()
        {
            // Each element ties a lowercase key to a Revit built-in parameter given as text (room
            // number, room name, room area), and each uses a different direction value: Up, Both
            // and Down. A new list is built on every call.
            var answer = new List<AttributeConfigurationElement>
                             {
                                 this.AddElement("full_room_level_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Up),
                                 this.AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.Both),
                                 this.AddElement("designed_gross_area", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.Down),
                             };

            return answer;
        }
    }
}
