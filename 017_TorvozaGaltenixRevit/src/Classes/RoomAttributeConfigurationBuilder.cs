/*
 * Builds room attribute configurations keyed by the "room" type and the room configuration
 * registry key; its prebuilt default is a DefaultRoomAttributeConfiguration.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static string TYPE = "room";

        public RoomAttributeConfigurationBuilder()
            : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomBuilder, Torvoza.Galtenix.Classes.Registry.Key.RoomConfiguration)
        {}

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            // Combines this builder, the given external manager and the inherited database
            // attribute manager.
            return new DefaultRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
