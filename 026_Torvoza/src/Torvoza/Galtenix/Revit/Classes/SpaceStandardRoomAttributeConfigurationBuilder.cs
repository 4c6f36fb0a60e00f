/*
 * Builds the attribute configuration stored under the type key "standardroom_space". The
 * constructor is private, so instances come only from the two static factories, which expose the
 * builder as the read or write interface. The base receives a room-template definition manager,
 * the StdRoomSpaceConfiguration registry key, and the current user and cache from
 * ProjectBase.CurrentInstance. The prebuilt default is a
 * DefaultSpaceStandardRoomAttributeConfiguration.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Infrastructure.Integration;
using Infrastructure.ORM.Persistence;
using Integration.Concepts.Syncing;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ORM;
using AddIns;
using Torvoza.Galtenix.Addins;
using Domain.Services;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceStandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static readonly string TYPE = "standardroom_space";

        public static IAttributeConfigurationBuilderRead GetBuilderRead()
        {
            return new SpaceStandardRoomAttributeConfigurationBuilder();
        }

        public static IAttributeConfigurationBuilderWrite GetBuilderWrite()
        {
            return new SpaceStandardRoomAttributeConfigurationBuilder();
        }

        /// <summary>
        /// ProjectBase.CurrentInstance is read during construction, so a project instance must
        /// already be set before either factory is called.
        /// </summary>
        private SpaceStandardRoomAttributeConfigurationBuilder() : base(
            TYPE, 
            new RoomTemplateConfigurationAttributeDefinitionManager(), 
            Registry.Key.StdRoomSpaceConfiguration, 
            ProjectBase.CurrentInstance.CurrentUser, 
            ProjectBase.CurrentInstance.Cache)
        {
        }

        /// <summary>
        /// Supplies the default configuration built from the given manager, the inherited
        /// GaltenixAttributeManager and the shared project cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSpaceStandardRoomAttributeConfiguration(manager, this.GaltenixAttributeManager, ProjectBase.CurrentInstance.Cache);
        }
    }
}
