/*
 * Builds attribute configurations for zones under the type "ac-zone". It creates its own room
 * attribute definition manager and passes the project's user and cache to the base builder. The
 * last used choice is kept under the room configuration registry key with the "archicad-addon-"
 * prefix. Instances come only from the static read and write factories.
 */
using Desktop.Common.AttributeConfiguration;
using Domain;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Desktop.Common.Registry;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class RoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static readonly string Type = "ac-zone";

        private readonly ProjectBase project;

        /// <summary>
        /// The project must not be null, because CurrentUser and Cache are read while the base
        /// constructor's arguments are built.
        /// </summary>
        private RoomAttributeConfigurationBuilder(ProjectBase project)
            : base(
                type: Type,
                galtenixAttributeManager: new RoomConfigurationAttributeDefinitionManager(),
                lastUsedUserAvailableConfigRegKey: Registry.Key.RoomConfiguration.WithPrefix("archicad-addon-"),
                currentUser: project.CurrentUser,
                cache: project.Cache)
        {
            this.project = project;
        }

        public static IAttributeConfigurationBuilderRead GetBuilderRead(ProjectBase project)
        {
            return new RoomAttributeConfigurationBuilder(project);
        }

        public static IAttributeConfigurationBuilderWrite GetBuilderWrite(ProjectBase project)
        {
            return new RoomAttributeConfigurationBuilder(project);
        }

        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            // The default room configuration gets the same manager this builder passed to its
            // base, plus the project cache.
            return new DefaultRoomAttributeConfiguration( this, manager, GaltenixAttributeManager, project.Cache);
        }
    }
}
