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
    /// Builder for occurrence mappings, stored under the occurrence configuration registry key with
    /// the "revitplugin-" prefix.
    /// </summary>
    public class OccurrenceAttributeConfigurationBuilder : AttributeConfigurationBuilder, IOccurrenceAttributeConfigurationBuilder
    {
        /// <summary>
        /// Configuration type passed to the base builder and used by the default occurrence
        /// configuration.
        /// </summary>
        public const string TYPE = "revit-occurrence";

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Occurrence attribute configuration builder instance.</returns>
        public static new IOccurrenceAttributeConfigurationBuilder GetBuilderRead()
        {
            // The new keyword hides the base factory, so callers get an occurrence builder through
            // this type.
            return new OccurrenceAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Gets an instance of the builder.
        /// </summary>
        /// <returns>Occurrence attribute configuration builder instance.</returns>
        public static new IAttributeConfigurationBuilderWrite GetBuilderWrite()
        {
            return new OccurrenceAttributeConfigurationBuilder();
        }

        /// <summary>
        /// Initializes a new instance of the OccurrenceAttributeConfigurationBuilder class.
        /// </summary>
        public OccurrenceAttributeConfigurationBuilder()
            : base(
                TYPE,
                new OccurrenceConfigurationAttributeDefinitionManager(),
                Registry.Key.OccurrenceConfiguration.WithPrefix("revitplugin-"),
                ProjectBase.CurrentInstance.CurrentUser,
                ProjectBase.CurrentInstance.Cache)
        {
        }

        /// <summary>
        /// Supplies the default occurrence mapping, built with the current project's cache.
        /// </summary>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            return new DefaultOccurrenceConfiguration(manager, this.GaltenixAttributeManager, ProjectBase.CurrentInstance.Cache);
        }
    }
}
