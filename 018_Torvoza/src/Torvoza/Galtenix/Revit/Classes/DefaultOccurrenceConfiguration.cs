/*
 * Defines the built-in configuration for the "revit-occurrence" type, with a single element.
 * OccurrenceAttributeConfigurationBuilder creates it when a prebuilt configuration is requested.
 */
using System.Collections.Generic;
using Torvoza.Galtenix.Addins.Classes;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
        /// <summary>
        /// The "revit-occurrence" key must equal OccurrenceAttributeConfigurationBuilder.TYPE. If
        /// the two literals drift apart, the builder and this configuration describe different
        /// types.
        /// </summary>
        public DefaultOccurrenceConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager,
                IConfigurationAttributeDefinitionManager galtenixAttributeManager)
                : base(builder, externalAttributeManager, galtenixAttributeManager, "revit-occurrence")
        {
        }

        /// <summary>
        /// Writes the database quantity id into the galtenix_occurrence_id parameter in the external
        /// direction only, so occurrences can be linked back.
        /// </summary>
        protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
        {
            // The mapping has only one entry, so nothing else is synced for occurrences by
            // default.
            var config = new List<IAttributeConfigurationElementPersisted>
                             {
                                     AddElement("unique_quantity_id", "galtenix_occurrence_id", AttributeConfigurationElementDirection.Externally),
                             };

            return config;
        }
    }
}
