using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;

namespace Integration.IFC.Configuration
{
    /// <summary>
    /// One mapping between a database attribute and a store attribute, with the direction in which
    /// values flow.
    /// </summary>
    public class ConfigurationElement : IAttributeConfigurationElement
    {
        public AttributeConfigurationElementDirection Direction { get; set; }

        public string GaltenixAttributeLabel { get; set; }

        public IAttributeDefinition GaltenixAttributeDefinition { get; set; }

        public string ExternalAttributeLabel { get; set; }

        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        public string ExternalAttributeId { get; set; }
    }
}
