/*
 * Defines the default attribute mapping for a building system by overriding LoadConfigElements of
 * DefaultAttributeConfiguration; the constructor only forwards its arguments to the base class.
 * The mapping has four elements, each pairing a key with a source and a direction. Sources are
 * written as text, such as the name of a Revit built-in parameter, IfcGuid or a galteNix id. The
 * mechanical and piping builders both return this class as their pre-built configuration.
 */
using System.Collections.Generic;

using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;

using Integration.Concepts;
using Integration.Concepts.Syncing;

namespace Torvoza.Galtenix.Revit.Systems.Domain
{
  public class DefaultMechanicalSystemConfiguration : DefaultAttributeConfiguration
  {
    /// <summary>
    /// configType is forwarded unchanged, and the builders pass their own CONFIG_TYPE here, for
    /// example "duct_system" from the mechanical builder and "piping_system" from the piping
    /// builder.
    /// </summary>
    public DefaultMechanicalSystemConfiguration(AttributeConfigurationBuilder builder, IExternalAttributeManager externalAttributeManager, IConfigurationAttributeDefinitionManager galtenixAttributeManager, string configType) : base(builder, externalAttributeManager, galtenixAttributeManager, configType) { }

    /// <summary>
    /// Builds a new list on each call, in the order id, name, description, guid. Only "id" flows
    /// OUT; the other three flow IN, and their sources name the same built-in parameters that the
    /// system attribute managers list as instance parameters.
    /// </summary>
    protected override IList<IAttributeConfigurationElementPersisted> LoadConfigElements()
      => new List<IAttributeConfigurationElementPersisted>()
           {
             AddElement("id",          "galteNix System Id", AttributeConfigurationElementDirection.OUT),
             AddElement("name",        "BuiltInParameter.RBS_SYSTEM_NAME_PARAM",               AttributeConfigurationElementDirection.IN),
             AddElement("description", "BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS",         AttributeConfigurationElementDirection.IN),
             AddElement("guid",        "IfcGuid",                             AttributeConfigurationElementDirection.IN)
      };
  }
}
