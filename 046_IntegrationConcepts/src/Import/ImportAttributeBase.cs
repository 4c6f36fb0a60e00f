namespace Integration.Concepts.Import
{
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>
    /// Used if this is just more elegant way to wrap up data rather than lambda based import attribute.
    /// </summary>
    public abstract class ImportAttributeBase : IImportAttribute
    {
        protected ImportAttributeBase(AttributeDefinition attributeDefinition)
        {
            this.AttributeDefinition = attributeDefinition;
            // Id and long label are copied once at construction, while the short label is read
            // live from the definition.
            this.StringId = this.AttributeDefinition.StringId;
            this.LabelLong = this.AttributeDefinition.LabelDescription;
        }

        public AttributeDefinition AttributeDefinition { get; }

        /// <summary>
        /// Gets label that usually is displayed on screen.
        /// </summary>
        public string LabelShort
        {
            get { return this.AttributeDefinition.Label; }
        }

        /// <summary>
        /// Gets verbose label (usually not visually restricted by UI) paired with short label. Often is used as tooltip 
        /// or detail description.
        /// </summary>
        public string LabelLong { get; protected set; }

        public string StringId { get; }

        /// <summary>
        /// Gets definition of validator used to ensure coming data is valid enough til we attempt to write it to GALTENIX engine.
        /// </summary>
        public abstract IImportValidator Validator { get; }

        /// <summary>
        /// Gets definition of converter used to format value correctly making future validation non problematic.
        /// </summary>
        public abstract IImportValueConverter Converter { get; }
    }
}
