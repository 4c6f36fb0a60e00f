using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Addins.Syncing
{
    /// <summary>
    /// Runtime copy of a configuration element that binds its Galtenix side to a freshly resolved
    /// attribute definition.
    /// </summary>
    public class RuntimeConfigurationElement : IAttributeConfigurationElement
    {
        /// <summary>
        /// Copies every setting from the source except the Galtenix attribute definition, which is
        /// replaced by the one supplied here.
        /// </summary>
        public RuntimeConfigurationElement(IAttributeConfigurationElement source, IAttributeDefinition newGaltenixDefinition)
        {
            this.Direction = source.Direction;
            this.GaltenixAttributeLabel = source.GaltenixAttributeLabel;
            this.ExternalAttributeDefinition = source.ExternalAttributeDefinition;
            this.ExternalAttributeId = source.ExternalAttributeId;
            this.ExternalAttributeLabel = source.ExternalAttributeLabel;
            this.GaltenixAttributeDefinition = newGaltenixDefinition;
        }

        public AttributeConfigurationElementDirection Direction { get; }
        public string GaltenixAttributeLabel { get; }

        public IAttributeDefinition GaltenixAttributeDefinition { get; }
        public string ExternalAttributeLabel { get; }
        /// <summary>
        /// Only this property has a setter, so the external definition can be reassigned after
        /// construction while all other values stay fixed.
        /// </summary>
        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }
        public string ExternalAttributeId { get; }
    }
}
