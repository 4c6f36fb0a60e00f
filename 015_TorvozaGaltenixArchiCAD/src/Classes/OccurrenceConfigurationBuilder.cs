/*
 * Builds attribute configurations for occurrences under the type "ac-occurrence". It always
 * creates its own occurrence attribute definition manager and takes the user and cache from the
 * project. The last used configuration is kept under the occurrence registry key with the
 * "archicad-addon-" prefix. The private constructor is reached only through the read and write
 * factories.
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
    public class OccurrenceConfigurationBuilder : AttributeConfigurationBuilder
    {
        public const string Type = "ac-occurrence";

        private readonly ProjectBase project;

        /// <summary>
        /// The project is read in the base call, so a null project fails before the body runs. Each
        /// builder gets a new manager instance.
        /// </summary>
        private OccurrenceConfigurationBuilder(ProjectBase project)
            : base(
                type: Type,
                galtenixAttributeManager: new OccurrenceConfigurationAttributeDefinitionManager(),
                lastUsedUserAvailableConfigRegKey: Registry.Key.OccurrenceConfiguration.WithPrefix("archicad-addon-"),
                currentUser: project.CurrentUser,
                cache: project.Cache)
        {
            this.project = project;
        }

        public static IAttributeConfigurationBuilderRead GetBuilderRead(ProjectBase project)
        {
            return new OccurrenceConfigurationBuilder(project);
        }

        public static IAttributeConfigurationBuilderWrite GetBuilderWrite(ProjectBase project)
        {
            return new OccurrenceConfigurationBuilder(project);
        }

        /// <summary>
        /// The default configuration reuses this builder's occurrence manager and the project
        /// cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultOccurrenceConfiguration(this, manager, this.GaltenixAttributeManager, project.Cache);
        }
    }
}
