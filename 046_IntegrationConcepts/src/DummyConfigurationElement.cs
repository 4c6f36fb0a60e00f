/*
 * A fixed, read-only mapping element that stores only its direction and its two attribute
 * definitions. Ids and labels are read through those definitions, and their setters discard the
 * value, as does the attribute-creation setter. Because GaltenixImportAttribute is always Nothing,
 * AttributeElementValidator treats its Galtenix side as read-only.
 */
namespace Integration.Concepts
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.Syntax;

    using Integration.Concepts.Import;

    public class DummyConfigurationElement : IAttributeConfigurationElement
    {
        public AttributeConfigurationElementDirection Direction { get; set; }

        public IAttributeDefinition GaltenixAttributeDefinition { get; set; }

        public string GaltenixAttributeId =>
            GaltenixAttributeDefinition.StringId;

        public string GaltenixAttributeLabel =>
            GaltenixAttributeDefinition.Label;

        public IExternalAttributeDefinition ExternalAttributeDefinition { get; set; }

        public string ExternalAttributeLabel
        {
            get => ExternalAttributeDefinition.Label;
            set { }
        }

        public string ExternalAttributeId
        {
            get => ExternalAttributeDefinition.StringId;
            set { }
        }

        public Maybe<IImportAttribute> GaltenixImportAttribute => Maybe<IImportAttribute>.Nothing;

        public bool ExternalSystemSupportsAttributeCreation
        {
            get => false;
            set { }
        }

        public bool IsReadOnly => true;

        /// <summary>
        /// The copy shares the external definition and takes the given database attribute in place
        /// of the old one. The other members are fixed, so nothing else needs copying.
        /// </summary>
        public IAttributeConfigurationElement Clone(IAttributeDefinition newDbAttribute) =>
            new DummyConfigurationElement
            {
                Direction = Direction,
                ExternalAttributeDefinition = ExternalAttributeDefinition,
                GaltenixAttributeDefinition = newDbAttribute
            };
    }
}
