using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Builder for room mappings, stored under the room configuration registry key.
    /// </summary>
    public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static readonly string TYPE = "room";

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Room attribute configuration builder instance.</returns>
        public static new IAttributeConfigurationBuilderRead GetBuilderRead()
        {
            return new RoomAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Room attribute configuration builder instance.</returns>
        public static new IAttributeConfigurationBuilderWrite GetBuilderWrite()
        {
            return new RoomAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Initializes a new instance of the RoomAttributeConfigurationBuilder class.
        /// </summary>
        private RoomAttributeConfigurationBuilder()
            : base(TYPE, new RoomConfigurationAttributeDefinitionManager(), Registry.Key.RoomConfiguration, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.Cache)
        {
        }

        /// <summary>
        /// Supplies the default room mapping, built with the current project's cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultRoomAttributeConfiguration(manager, this.GaltenixAttributeManager, ProjectBase.CurrentInstance.Cache);
        }
    }
}
