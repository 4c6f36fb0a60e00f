namespace Integration.Concepts.Import
{
    using System;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>
    /// Represents a lamda based import attribute.
    /// </summary>
    public sealed class ImportAttribute : IImportAttribute
    {
        public ImportAttribute(AttributeDefinition attributeDefinition, IImportValidator validator, IImportValueConverter converter)
            : this(attributeDefinition, attributeDefinition.StringId, attributeDefinition.LabelFormat, validator, converter)
        {
        }

        public ImportAttribute(AttributeDefinition attributeDefinitionToSetValue, AttributeDefinition attributeDefinitionLookupValue, IImportValidator validator, IImportValueConverter converter)
            : this(attributeDefinitionToSetValue, attributeDefinitionLookupValue.StringId, attributeDefinitionLookupValue.LabelFormat, validator, converter)
        {
        }

        private ImportAttribute(AttributeDefinition attributeDefinition, string importAttributeStringId, FormattableString label, IImportValidator validator, IImportValueConverter converter)
        {
            this.AttributeDefinition = attributeDefinition;
            this.Validator = validator;
            this.Converter = converter;
            this.LabelShortFormat = label;
            // Short and long labels start identical; callers can replace either format afterwards.
            this.LabelLongFormat = label;
            this.StringId = importAttributeStringId;
        }

        public AttributeDefinition AttributeDefinition { get; }

        /// <summary>
        /// Gets validator that can validate suitability values assignable to 'this' attribute.
        /// </summary>
        public IImportValidator Validator { get; }

        /// <summary>
        /// Gets converter that can convert raw value of type into type acceptable by GALTENIX engine for 
        /// given attribute.
        /// </summary>
        public IImportValueConverter Converter { get; }

        /// <summary>
        /// Gets value usually displayed on UI to represent 'this' import attribute.
        /// </summary>
        public string LabelShort
        {
            // Formatted at every read, so the text follows the current culture; a null format
            // throws here.
            get { return this.LabelShortFormat.ToString(); }
        }

        /// <summary>
        /// Gets value usually displayed on UI to represent 'this' import attribute.
        /// </summary>
        public string LabelLong
        {
            get { return this.LabelLongFormat.ToString(); }
        }

        /// <summary>
        /// Gets value that uniquely identifies 'this' import attribute.
        /// </summary>
        public string StringId { get; }

        public FormattableString LabelShortFormat { get; set; }

        public FormattableString LabelLongFormat { get; set; }
    }
}
