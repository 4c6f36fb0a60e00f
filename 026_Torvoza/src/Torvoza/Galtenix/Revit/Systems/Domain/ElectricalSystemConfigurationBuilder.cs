/*
 * Builds attribute configurations for electrical systems by handing a fixed configuration type and
 * registry key to the AttributeConfigurationBuilder base, along with the current project's user
 * and cache. The constructor is private, so callers get an instance only through the two static
 * factories, which return the same class typed as the read or the write interface. When the base
 * asks for a pre-built configuration, the override supplies a DefaultElectricalSystemConfiguration
 * tied to this builder.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Domain;
using Integration.Concepts.Configurations;
using Integration.Concepts;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
    public class ElectricalSystemConfigurationBuilder : AttributeConfigurationBuilder
    {
        /// <summary>
        /// for entity master type definition
        /// </summary>
        const string CONFIG_TYPE = "electrical_system";
        /// <summary>
        /// The key is passed to the base with the type string; the mechanical builder passes its
        /// own key, so each system kind stays separate.
        /// </summary>
        private static readonly Registry.Key REGISTRY_KEY = Registry.Key.ElectricalSystemConfiguration;
        /// <summary>
        /// READONLY BUILDER
        /// </summary>
        /// <param name="galtenixAttributeManager"></param>
        public static IAttributeConfigurationBuilderRead GetBuilderRead(IConfigurationAttributeDefinitionManager galtenixAttributeManager)
        {
            // Each call creates a new builder; handing it back as the read interface limits
            // callers to reading.
            return new ElectricalSystemConfigurationBuilder(galtenixAttributeManager);
        }
        /// <summary>
        /// write builder
        /// </summary>
        /// <param name="galtenixAttributeManager"></param>
        public static IAttributeConfigurationBuilderWrite GetBuilderWrite(IConfigurationAttributeDefinitionManager galtenixAttributeManager)
        {
            return new ElectricalSystemConfigurationBuilder(galtenixAttributeManager);
        }
        /// <summary>
        /// ProjectBase.CurrentInstance is read here, so the user and cache current at construction
        /// are the ones the base receives.
        /// </summary>
        private ElectricalSystemConfigurationBuilder(IConfigurationAttributeDefinitionManager galtenixAttributeManager)
            : base(CONFIG_TYPE, galtenixAttributeManager, REGISTRY_KEY, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.Cache)
        {
        }
        /// <inheritdoc cref="AttributeConfigurationBuilder.GetPreBuiltConfigurationInstance(IExternalAttributeManager)"/>
        protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
        {
            // The cache is read again from ProjectBase.CurrentInstance at call time rather than
            // reusing the value given to the base in the constructor.
            return new DefaultElectricalSystemConfiguration(this, manager, GaltenixAttributeManager, CONFIG_TYPE, ProjectBase.CurrentInstance.Cache);
        }
    }
}
