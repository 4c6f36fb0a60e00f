/*
 * Builds attribute configurations for objects under the type "ac-object". It hands the project's
 * current user and cache, and a registry key for the last used configuration, to the base builder.
 * It supplies DefaultObjectAttributeConfiguration as the prebuilt configuration. The constructor
 * is private, so instances come only from the two static factories. Unlike the occurrence and room
 * builders, the database attribute manager comes from the caller.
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
    public class ObjectAttributeConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// This type key goes to the base builder and tells this configuration kind apart from
        /// "ac-occurrence" and "ac-zone".
        /// </summary>
        public static readonly string Type = "ac-object";

        private readonly ProjectBase project;

        /// <summary>
        /// The project must not be null, because its CurrentUser and Cache are read in the base
        /// call. The last used configuration is stored under the article configuration key with the
        /// "archicad-addon-" prefix.
        /// </summary>
        private ObjectAttributeConfigurationBuilder(
            ProjectBase project,
            IConfigurationAttributeDefinitionManager dbAttributeManager)
            : base(
                type: Type,
                galtenixAttributeManager: dbAttributeManager,
                lastUsedUserAvailableConfigRegKey: Registry.Key.ArticleConfiguration.WithPrefix("archicad-addon-"),
                currentUser: project.CurrentUser,
                cache: project.Cache)
        {
            this.project = project;
        }

        /// <summary>
        /// Both factories build the same kind of instance and differ only in the interface the
        /// caller gets back.
        /// </summary>
        public static IAttributeConfigurationBuilderRead GetBuilderRead(
            ProjectBase project,
            IConfigurationAttributeDefinitionManager dbAttributeManager)
        {
            return new ObjectAttributeConfigurationBuilder(project, dbAttributeManager);
        }

        public static IAttributeConfigurationBuilderWrite GetBuilderWrite(
            ProjectBase project,
            IConfigurationAttributeDefinitionManager dbAttributeManager)
        {
            return new ObjectAttributeConfigurationBuilder(project, dbAttributeManager);
        }

        /// <summary>
        /// This override provides the default configuration. It shares this builder, the external
        /// manager it is given, the database attribute manager and the project cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultObjectAttributeConfiguration(this, manager, this.GaltenixAttributeManager, project.Cache);
        }
    }
}
