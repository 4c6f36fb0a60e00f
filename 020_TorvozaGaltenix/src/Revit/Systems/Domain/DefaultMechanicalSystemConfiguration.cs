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
            AddElement("id", "galteNix System Id", AttributeConfigurationElementDirection.GaltenixToRevit);
            AddElement("name", "BuiltInParameter.RBS_SYSTEM_NAME_PARAM");
            AddElement("description", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS");
            AddElement("guid", "IfcGuid");

            // Runs after every AddElement so the whole default set is checked against what the
            // manager reports.
            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
