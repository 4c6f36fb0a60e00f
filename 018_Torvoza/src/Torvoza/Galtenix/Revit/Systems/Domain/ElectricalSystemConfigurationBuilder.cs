/*
 * Supplies the configuration builder for electrical systems by fixing the registry key and the
 * configuration type, and by returning DefaultElectricalSystemConfiguration as its pre-built
 * configuration.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

using Domain;

using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class ElectricalSystemConfigurationBuilder : AttributeConfigurationBuilder
  {
    private static readonly Registry.Key REGISTRY_KEY = Registry.Key.ElectricalSystemConfiguration;
    /// <summary>
    /// Passed both to the base builder and to the default configuration, so the two share the same
    /// type string.
    /// </summary>
    private const string CONFIG_TYPE = "electrical_system";

    /// <summary>
    /// Reads ProjectBase.CurrentInstance and its CurrentUser at construction, so a current project
    /// must already be set when this builder is created.
    /// </summary>
    public ElectricalSystemConfigurationBuilder(IConfigurationAttributeDefinitionManager galtenixAttributeManager) : base(CONFIG_TYPE, ProjectBase.CurrentInstance, galtenixAttributeManager, REGISTRY_KEY, ProjectBase.CurrentInstance.CurrentUser) { }

    /// <summary>
    /// Hands this builder, the given external manager and the inherited GaltenixAttributeManager to
    /// a new default configuration on each call.
    /// </summary>
    protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
      => new DefaultElectricalSystemConfiguration(this, manager, GaltenixAttributeManager, CONFIG_TYPE);
  }
}
