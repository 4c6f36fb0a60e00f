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
    /// Builder for space mappings, using the room definition manager with the space configuration
    /// registry key.
    /// </summary>
    public class SpaceAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static readonly string TYPE = "space";

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Space attribute configuration builder instance.</returns>
        public static new IAttributeConfigurationBuilderRead GetBuilderRead()
        {
            return new SpaceAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Space attribute configuration builder instance.</returns>
        public static new IAttributeConfigurationBuilderWrite GetBuilderWrite()
        {
            return new SpaceAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Initializes a new instance of the SpaceAttributeConfigurationBuilder class.
        /// </summary>
        private SpaceAttributeConfigurationBuilder()
            : base(TYPE, new RoomConfigurationAttributeDefinitionManager(), Registry.Key.SpaceConfiguration, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.Cache)
        {
        }

        /// <summary>
        /// Supplies the default space mapping, built with the current project's cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSpaceAttributeConfiguration(manager, this.GaltenixAttributeManager, ProjectBase.CurrentInstance.Cache);
        }
    }
}
