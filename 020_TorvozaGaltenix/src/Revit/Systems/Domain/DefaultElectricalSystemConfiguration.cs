/*
 * Default attribute mapping for Revit electrical systems: circuit name is the key, the galtenix id
 * and description are pushed into Revit, and the IFC GUID is read back into galtenix.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    // this class represents the default configuration for revit systems
    public class DefaultElectricalSystemConfiguration : DefaultAttributeConfiguration
    {
        /// <summary>
        /// The builder argument is not used; BuildAndValidateElements runs after every AddElement
        /// so it sees the complete mapping set.
        /// </summary>
        public DefaultElectricalSystemConfiguration(IAttributeConfigurationBuilderWrite builder,
            IExternalAttributeManager externalAttributeManager,
            IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType,
            global::Domain.Services.IItemCache itemCache)
            : base(galtenixAttributeManager, configType, itemCache)
        {
            // The id only flows from galtenix into Revit, so Revit never overwrites it.
            AddElement("id", "galteNix System Id", AttributeConfigurationElementDirection.ToExternalApplication);
            // Unlike the mechanical configuration, which keys on the system name parameter,
            // electrical systems use the circuit name parameter as key.
            AddElement("name", "BuiltInParameter.RBS_ELEC_CIRCUIT_NAME", AttributeConfigurationElementDirection.Key);
            AddElement("description", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS", AttributeConfigurationElementDirection.ToExternalApplication);
            AddElement("guid", "IfcGuid", AttributeConfigurationElementDirection.ToGaltenix);

            BuildAndValidateElements(externalAttributeManager);
        }
    }
}
