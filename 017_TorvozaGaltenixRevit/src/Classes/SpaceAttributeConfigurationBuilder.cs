/*
 * Defines three attribute configuration builders, for spaces, standard-room spaces and standard
 * rooms. Each one passes its type string, the current project, one of the project's item builders
 * and a registry key to the shared base. Each also overrides the factory for its pre-built default
 * configuration, which receives the builder, the caller's external manager and the base's Galtenix
 * attribute manager. The space builder uses the room builder, while the two standard-room variants
 * share the standard-room builder and differ by key and default configuration.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes.Registry;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class SpaceAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        #region Static Fields

        /// <summary>
        /// Type identifier handed to the base constructor.
        /// </summary>
        public static String TYPE = "space";

        #endregion Static Fields

        #region Public Constructors

        /// <summary>
        /// Reads CSProject.CurrentInstance twice, so a current project must exist before
        /// construction; with none, reaching RoomBuilder throws.
        /// </summary>
        public SpaceAttributeConfigurationBuilder() : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.RoomBuilder,
                                                    Key.SpaceConfiguration)
        {
        }

        #endregion Public Constructors

        #region Protected Methods

        /// <summary>
        /// Factory for the default space configuration, combining this builder, the caller's
        /// external manager and the base's Galtenix manager.
        /// </summary>
        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSpaceAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }

        #endregion Protected Methods
    }

    public class SpaceStandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        #region Static Fields

        public static String TYPE = "standardroom_space";

        #endregion Static Fields

        #region Public Constructors

        /// <summary>
        /// Uses the same standard-room builder as StandardRoomAttributeConfigurationBuilder; the
        /// two differ only by type string, registry key and default configuration.
        /// </summary>
        public SpaceStandardRoomAttributeConfigurationBuilder() : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.StandardRoomBuilder,
                                                            Key.StdRoomSpaceConfiguration)
        {
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultSpaceStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }

        #endregion Protected Methods
    }

    public class StandardRoomAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        #region Static Fields

        public static String TYPE = "standardroom";

        #endregion Static Fields

        #region Public Constructors

        /// <summary>
        /// Like the other two builders, it needs a current project at construction time.
        /// </summary>
        public StandardRoomAttributeConfigurationBuilder()
                : base(TYPE, CSProject.CurrentInstance, CSProject.CurrentInstance.StandardRoomBuilder, Key.StdRoomRoomConfiguration)
        {
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override AttributeConfiguration GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultStandardRoomAttributeConfiguration(this, manager, GaltenixAttributeManager);
        }

        #endregion Protected Methods
    }
}
