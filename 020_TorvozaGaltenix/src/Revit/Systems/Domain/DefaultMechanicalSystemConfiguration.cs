using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    // this class represents the default configuration for revit systems
    public class DefaultMechanicalSystemConfiguration : DefaultAttributeConfiguration
    {
        /// <summary>
        /// Each mapping pairs a galtenix attribute with a Revit parameter name; the builder
        /// argument is not used here.
        /// </summary>
        public DefaultMechanicalSystemConfiguration(IAttributeConfigurationBuilderWrite builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType,
            global::Domain.Services.IItemCache itemCache)
            : base(galtenixAttributeManager, configType, itemCache)
        {
            // The id only flows from galtenix into Revit, so Revit never overwrites it.
            AddElement("id", "galteNix System Id", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("name", "BuiltInParameter.RBS_SYSTEM_NAME_PARAM", AttributeConfigurationElementDirection.Key);
            AddElement("description", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("guid", "IfcGuid", AttributeConfigurationElementDirection.ToGaltenix);

            // Runs after every AddElement so the whole default set is checked against what the
            // manager reports.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
