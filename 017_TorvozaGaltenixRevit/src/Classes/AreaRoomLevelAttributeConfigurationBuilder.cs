/*
 * Defines the "area" attribute configuration builder, binding the current project and its
 * room-level builder to the room-level configuration key. The current project instance must exist
 * before construction.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class AreaRoomLevelAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static string Type = "area";

        public AreaRoomLevelAttributeConfigurationBuilder() : base(Type, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomLevelBuilder, Key.RoomLevelConfiguration) {}

        /// <summary>
        /// Supplies the default area configuration, pairing the given external manager with the
        /// inherited Galtenix attribute manager.
        /// </summary>
        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager) {
            return new DefaultAreaAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
