/*
 * Defines the preset occurrence mapping under the type key "revit-occurrence", taken from
 * OccurrenceAttributeConfigurationBuilder.TYPE. A single element reads the external
 * "galtenix_occurrence_id" value into the Galtenix attribute "unique_quantity_id", and the
 * one-element list is then built and validated against the external attribute manager.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
        public DefaultOccurrenceConfiguration(
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager,
            Domain.Services.IItemCache itemCache)
            : base(galtenixAttributeManager, OccurrenceAttributeConfigurationBuilder.TYPE, itemCache)
        {
            this.AddElement("unique_quantity_id", "galtenix_occurrence_id", AttributeConfigurationElementDirection.ToGaltenix);
            this.BuildAndValidateElements(externalAttributeManager);
        }
    }
}
