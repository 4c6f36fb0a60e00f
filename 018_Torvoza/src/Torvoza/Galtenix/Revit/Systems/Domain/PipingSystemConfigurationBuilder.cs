/*
 * Supplies the configuration builder for piping systems. Unlike the electrical and mechanical
 * builders shown, its base constructor receives the project's Cache instead of the project itself.
 * It also offers static factories that expose the builder through a read or a write interface. As
 * its pre-built configuration it reuses DefaultMechanicalSystemConfiguration, so piping gets the
 * same id, name, description and guid mapping as ducts.
 */
using Desktop.Common.AttributeConfiguration;
using Desktop.Common.Registry;
using Torvoza.Galtenix.Classes;

using Domain;

using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class PipingSystemConfigurationBuilder : AttributeConfigurationBuilder
  {
    private static readonly Registry.Key REGISTRY_KEY = Registry.Key.PipingSystemConfiguration;
    /// <summary>
    /// Passed to the base builder and to the default configuration.
    /// </summary>
    private const string CONFIG_TYPE = "piping_system";

    /// <summary>
    /// Reads ProjectBase.CurrentInstance twice, for CurrentUser and Cache, so a current project
    /// must be set first.
    /// </summary>
    public PipingSystemConfigurationBuilder(IConfigurationAttributeDefinitionManager galtenixAttributeManager) : base(CONFIG_TYPE, galtenixAttributeManager, REGISTRY_KEY, ProjectBase.CurrentInstance.CurrentUser, ProjectBase.CurrentInstance.Cache) { }

    /// <summary>
    /// Read and write access differ only in the interface the caller is given, as for the
    /// mechanical and electrical builders.
    /// </summary>
    public static IAttributeConfigurationBuilderRead GetBuilderRead(IConfigurationAttributeDefinitionManager galtenixAttributeManager)
      => new PipingSystemConfigurationBuilder(galtenixAttributeManager);

    /// <summary>
    /// Each call returns a new instance, so a reader and a writer obtained separately never share
    /// one builder object.
    /// </summary>
    public static IAttributeConfigurationBuilderWrite GetBuilderWrite(IConfigurationAttributeDefinitionManager galtenixAttributeManager)
      => new PipingSystemConfigurationBuilder(galtenixAttributeManager);

    /// <summary>
    /// Builds a new mechanical default configuration on each call, tagged with "piping_system" and
    /// given the project cache.
    /// </summary>
    protected override IAttributeConfigurationPersisted GetPreBuiltConfigurationInstance(IExternalAttributeManager manager)
      => new DefaultMechanicalSystemConfiguration(this, manager, GaltenixAttributeManager, CONFIG_TYPE, ProjectBase.CurrentInstance.Cache);
  }
}
