/*
 * Builds the "area" attribute configuration. It binds the base builder to the current project, its
 * RoomLevelBuilder, the room-level registry key and the current user, and it supplies a
 * DefaultAreaAttributeConfiguration as the pre-built configuration.
 */
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class AreaRoomLevelAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static string Type = "area";

        /// <summary>
        /// The current project is read during construction, so it must exist before this builder is
        /// created.
        /// </summary>
        public AreaRoomLevelAttributeConfigurationBuilder()
            : base(
                Type, 
                ProjectBase.CurrentInstance,
                ProjectBase.CurrentInstance.RoomLevelBuilder,
                Registry.Key.RoomLevelConfiguration,
                ProjectBase.CurrentInstance.CurrentUser)
        {
        }

        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(
            IExternalAttributeManager manager)
        {
            return new DefaultAreaAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }
    }
}
