using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;

namespace Integration.IFC.Configuration
{
    /// <summary>
    /// One mapping between a database attribute and a store attribute, with the direction in which
    /// values flow.
    /// </summary>
    /// <remarks>
    /// The same element as Integration.Ifc.Configuration.ConfigurationElement (the fuller copy),
    /// under the name the Integration.IFC callers use.
    /// </remarks>
    public class ConfigurationElement : Ifc.Configuration.ConfigurationElement
    {
    }
}
