/*
 * Builds the attribute configuration stored under the type key "standardroom", with the same shape
 * as the space variant. The private constructor leaves the static factories as the only way to get
 * an instance, typed as read or write interface. The base receives a room-template definition
 * manager, the StdRoomRoomConfiguration registry key, and the current user and cache from
 * ProjectBase.CurrentInstance. The prebuilt default is a
 * DefaultStandardRoomAttributeConfiguration.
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
    public class StandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        public static readonly string TYPE = "standardroom";

        public static IAttributeConfigurationBuilderRead GetBuilderRead()
        {
            return new StandardRoomAttributeConfigurationBuilder();
        }

        public static IAttributeConfigurationBuilderWrite GetBuilderWrite()
        {
            return new StandardRoomAttributeConfigurationBuilder();
        }

        /// <summary>
        /// ProjectBase.CurrentInstance must exist here, since user and cache are taken from it when
        /// the builder is created.
        /// </summary>
        private StandardRoomAttributeConfigurationBuilder() 
            : base(
                TYPE, 
                new RoomTemplateConfigurationAttributeDefinitionManager(), 
                Registry.Key.StdRoomRoomConfiguration, 
                ProjectBase.CurrentInstance.CurrentUser, 
                ProjectBase.CurrentInstance.Cache)
        {
        }

        /// <summary>
        /// Supplies the default configuration from the given manager, the inherited
        /// GaltenixAttributeManager and the shared project cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultStandardRoomAttributeConfiguration(manager, this.GaltenixAttributeManager, ProjectBase.CurrentInstance.Cache);
        }
    }
}
