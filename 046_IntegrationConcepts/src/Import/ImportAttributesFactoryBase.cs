namespace Integration.Concepts.Import
{
    using System.Collections.Generic;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public abstract class ImportAttributesFactoryBase<T> : IImportAttributeFactory<T>
    {
        private readonly System.Lazy<IReadOnlyDictionary<string, IImportAttribute>> customImportAttributes;

        protected ImportAttributesFactoryBase()
        {
            // Build runs lazily on first use and once per factory, as it may be expensive.
            this.customImportAttributes = new System.Lazy<IReadOnlyDictionary<string, IImportAttribute>>(this.Build);
        }

        /// <summary>
        /// Gets dictionary containing import attribute stringid and matching instance.
        /// </summary>
        protected IReadOnlyDictionary<string, IImportAttribute> CustomImportAttributes
        {
            get { return this.customImportAttributes.Value; }
        }

        /// <summary>
        /// Gets import attributes customized for given type.
        /// </summary>
        public IImportAttribute Get(IAttributeDefinition definition)
        {
            // The custom map is forced before the null check, so Build runs even for a null
            // definition.
            IReadOnlyDictionary<string, IImportAttribute> attributes = this.customImportAttributes.Value;

            if (definition == null)
            {
                return null;
            }

            IImportAttribute result;
            // A custom attribute registered under the same id always takes precedence over the
            // basic one.
            if (attributes.TryGetValue(definition.StringId, out result))
            {
                return result;
            }

            // May still return null for read-only, non-database or image link attributes.
            return BasicImportAttributeProvider.GetBasicImportAttributeFor(definition);
        }

        /// <summary>
        /// Assists with grouping convenient matching import attributes on UI.
        /// </summary>
        protected void AddIfExists(AttributeDefinition attribute, IList<ImportAttributesRow> rows, bool isMandatoryOnImport = false)
        {
            // Attributes that cannot be imported are silently left out of the rows.
            IImportAttribute supposedImportAttribute = this.Get(attribute);

            if (supposedImportAttribute != null)
            {
                rows.Add(new ImportAttributesRow(supposedImportAttribute, isMandatoryOnImport));
            }
        }

        /// <summary>
        /// Used to build dictionary containing import attribute stringid and matching instance.
        /// </summary>
        /// <remarks>Presumed to be expensive operation, hence - perform it one time.</remarks>
        protected abstract IReadOnlyDictionary<string, IImportAttribute> Build();
    }
}
