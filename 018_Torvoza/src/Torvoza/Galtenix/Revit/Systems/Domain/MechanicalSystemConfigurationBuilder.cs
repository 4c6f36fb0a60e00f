/*
 * Supplies the configuration builder for mechanical (duct) systems by fixing the registry key and
 * the "duct_system" type. It returns DefaultMechanicalSystemConfiguration, with its four-element
 * mapping, as the pre-built configuration.
 */
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

using Domain;

using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class MechanicalSystemConfigurationBuilder : AttributeConfigurationBuilder
  {
    private static readonly Registry.Key REGISTRY_KEY = Registry.Key.MechanicalSystemConfiguration;
    /// <summary>
    /// Matches the duct-system category that MechanicalSystemExternalAttributeManager filters on.
    /// </summary>
    private const string CONFIG_TYPE = "duct_system";

    /// <summary>
    /// Needs ProjectBase.CurrentInstance to be set, because its CurrentUser is read while the base
    /// constructor arguments are built.
    /// </summary>
    public MechanicalSystemConfigurationBuilder(IConfigurationAttributeDefinitionManager galtenixAttributeManager) : base(CONFIG_TYPE, ProjectBase.CurrentInstance, galtenixAttributeManager, REGISTRY_KEY, ProjectBase.CurrentInstance.CurrentUser) { }

    /// <summary>
    /// Returns a new configuration on each call, typed to this builder's CONFIG_TYPE.
    /// </summary>
    protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
      => new DefaultMechanicalSystemConfiguration(this, manager, GaltenixAttributeManager, CONFIG_TYPE);
  }
}
