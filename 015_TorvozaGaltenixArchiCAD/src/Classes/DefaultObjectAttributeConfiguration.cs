/*
 * Sets up the default attribute configuration for ArchiCAD objects. A single key element is
 * registered, and then the full configuration is built and validated against the external
 * attributes that ArchiCAD exposes.
 */
using Domain;
using Domain.Services;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class DefaultObjectAttributeConfiguration : DefaultAttributeConfiguration
    {
        public DefaultObjectAttributeConfiguration(IAttributeConfigurationBuilderWrite builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager, IItemCache itemCache) : base(galtenixAttributeManager,
            ObjectAttributeConfigurationBuilder.Type, itemCache)
        {
            // The Galtenix "bim_id" is matched against the library part name. Matching is by key
            // only, with no value flowing either way.
            AddElement("bim_id", "__LIBPART_NAME__", AttributeConfigurationElementDirection.Key);
            // Must run after every AddElement call, so that the registered elements are included
            // in validation.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
