using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;

namespace Integration.Concepts
{
    /// <summary>
    /// Maps one Galtenix attribute to one external attribute. Direction is the only Galtenix-side
    /// member that can be set.
    /// </summary>
    public interface IAttributeConfigurationElement
    {
        AttributeConfigurationElementDirection Direction { get; set; }

        string GaltenixAttributeLabel { get; }

        IAttributeDefinition GaltenixAttributeDefinition { get; }

        Maybe<IImportAttribute> GaltenixImportAttribute { get; }

        string ExternalAttributeLabel { get; set; }

        IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        string ExternalAttributeId { get; set; }

        string GaltenixAttributeId { get; }

        bool ExternalSystemSupportsAttributeCreation { get; set; }

        bool IsReadOnly { get; }

        /// <summary>
        /// Returns a copy that points at newDbAttribute and leaves this element as it is.
        /// </summary>
        IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute);
    }
}
