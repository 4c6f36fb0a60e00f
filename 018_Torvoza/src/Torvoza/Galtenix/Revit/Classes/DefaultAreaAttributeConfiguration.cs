/*
 * Supplies the default attribute mapping for the "area" configuration type. It passes the key
 * "area" to DefaultAttributeConfiguration and returns three fixed elements. Each element pairs an
 * internal attribute name with a Revit built-in room parameter and gives it its own sync
 * direction.
 */
using Torvoza.Galtenix.Addins.Classes;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    class DefaultAreaAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultAreaAttributeConfiguration(AttributeConfigurationBuilder builder,
                                                  IExternalAttributeManager externalAttributeManager,
                                                  IConfigurationAttributeDefinitionManager galtenixAttributeManager)
                : base(builder, externalAttributeManager, galtenixAttributeManager, "area") { }

        protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
        {
            // Each direction differs. The room number is marked Externally, the name Internally,
            // and the gross area Bidirectional. The list is built again on every call.
            var config = new List<IAttributeConfigurationElementPersisted>
                             {
                                     AddElement("full_room_level_no", "BuiltInParameter.ROOM_NUMBER", AttributeConfigurationElementDirection.Externally),
                                     AddElement("name", "BuiltInParameter.ROOM_NAME", AttributeConfigurationElementDirection.Internally),
                                     AddElement("designed_gross_area", "BuiltInParameter.ROOM_AREA", AttributeConfigurationElementDirection.Bidirectional)
                             };

            return config;
        }
    }
}
