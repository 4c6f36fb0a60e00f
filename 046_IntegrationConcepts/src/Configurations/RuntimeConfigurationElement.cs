using System;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import;

namespace Integration.Concepts.Configurations
{
    /// <summary>
    /// Carries the settings of an existing element but swaps in a different Galtenix attribute
    /// definition. The import attribute is resolved on each read, not stored.
    /// </summary>
    public sealed class RuntimeConfigurationElement : IAttributeConfigurationElement
    {
        private readonly Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute;

        /// <summary>
        /// Every value except the Galtenix definition is copied from source. The getImportAttribute
        /// delegate is kept so that clones can resolve import attributes the same way.
        /// </summary>
        public RuntimeConfigurationElement(IAttributeConfigurationElement source, IAttributeDefinition newGaltenixDefinition, Func<IAttributeDefinition, Maybe<IImportAttribute>> getImportAttribute)
        {
            this.getImportAttribute = getImportAttribute;
            Direction = source.Direction;
            GaltenixAttributeId = source.GaltenixAttributeId;
            GaltenixAttributeLabel = source.GaltenixAttributeLabel;
            ExternalAttributeDefinition = source.ExternalAttributeDefinition;
            ExternalAttributeId = source.ExternalAttributeId;
            ExternalAttributeLabel = source.ExternalAttributeLabel;
            GaltenixAttributeDefinition = newGaltenixDefinition;
            ExternalSystemSupportsAttributeCreation = source.ExternalSystemSupportsAttributeCreation;
            IsReadOnly = source.IsReadOnly;
        }

        public AttributeConfigurationElementDirection Direction { get; set; }

        public string GaltenixAttributeId { get; }

        public string GaltenixAttributeLabel { get; }

        public Maybe<IImportAttribute> GaltenixImportAttribute
        {
            get
            {
                // When there is no resolver or no definition, this yields Nothing instead of
                // throwing, so both may be null.
                if (getImportAttribute == null || GaltenixAttributeDefinition == null) return Maybe<IImportAttribute>.Nothing;
                return getImportAttribute(GaltenixAttributeDefinition);
            }
        }

        public IAttributeDefinition GaltenixAttributeDefinition { get; }

        public string ExternalAttributeLabel { get; set; }

        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        public string ExternalAttributeId { get; set; }

        public bool ExternalSystemSupportsAttributeCreation { get; set; }

        public bool IsReadOnly { get; }

        /// <summary>
        /// The clone keeps this element's resolver and values and changes only the Galtenix
        /// attribute definition.
        /// </summary>
        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute)
        {
            return new RuntimeConfigurationElement(this, newDbAttribute, getImportAttribute);
        }
    }
}
