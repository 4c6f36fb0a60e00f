/*
 * Sets up the default "ac-occurrence" attribute configuration. An occurrence's unique quantity id
 * is keyed to zone user data, and then the elements are validated against the external attribute
 * manager.
 */
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultOccurrenceConfiguration : DefaultAttributeConfiguration
    {
        public DefaultOccurrenceConfiguration(IAttributeConfigurationBuilderWrite builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache) : base(galtenixAttributeManager,
            "ac-occurrence", itemCache)
        {
            // The same "__ZONE_USERDATA__" source also keys room configurations, but here it is
            // paired with "unique_quantity_id".
            AddElement("unique_quantity_id", "__ZONE_USERDATA__", AttributeConfigurationElementDirection.Key);
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
