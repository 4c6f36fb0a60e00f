using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

using Domain;

using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  /// <summary>
  /// Ties the piping-system configuration to its registry key and to the config type
  /// "piping_system".
  /// </summary>
  public class PipingSystemConfigurationBuilder : AttributeConfigurationBuilder
  {
    private static readonly Registry.Key REGISTRY_KEY = Registry.Key.PipingSystemConfiguration;
    private const string CONFIG_TYPE = "piping_system";

    /// <summary>
    /// Builds from the current project and its current user, so one must be open when this runs.
    /// </summary>
    public PipingSystemConfigurationBuilder(IConfigurationAttributeDefinitionManager galtenixAttributeManager) : base(CONFIG_TYPE, ProjectBase.CurrentInstance, galtenixAttributeManager, REGISTRY_KEY, ProjectBase.CurrentInstance.CurrentUser) { }

    /// <summary>
    /// Reuses the mechanical default mapping, with CONFIG_TYPE passed through so the config type
    /// stays "piping_system".
    /// </summary>
    protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
      => new DefaultMechanicalSystemConfiguration(this, manager, GaltenixAttributeManager, CONFIG_TYPE);
  }
}
