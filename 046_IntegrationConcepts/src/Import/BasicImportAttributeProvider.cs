namespace Integration.Concepts.Import
{
    using Infrastructure;
    using Infrastructure.DynGUI;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using ValueConverters;
    using Validators;

    /// <summary>Dependencies for import configuration.</summary>
    public static class BasicImportAttributeProvider
    {
        /// <summary>
        /// Decides what attribute should be used to import given direct ("basic") attribute from outside (i.e. Excel).
        /// Should not be used for relations.
        /// </summary>
        /// <param name="attributeDefinition">GALTENIX attribute definition to which value should be imported.</param>
        /// <returns>Matching import attribute, or null if the attribute cannot be imported.</returns>
        public static IImportAttribute GetBasicImportAttributeFor(IAttributeDefinition attributeDefinition)
        {
            var dbAttribute = attributeDefinition as DbAttributeDefinition;
            // Anything that is not a database-backed attribute, and any read-only one, yields null
            // so callers can skip it rather than fail later on write.
            if (dbAttribute == null || dbAttribute.IsReadOnly)
            {
                return null;
            }

            if (dbAttribute.IsDynGui())
            {
                // Image link fields have no value that can come from a text cell, so they are
                // excluded from import.
                if (dbAttribute.GetDynGuiFieldDefinition().Type == FieldDataType.Picture)
                {
                    return null;
                }

                // Dynamic fields pick their validator and converter per field type inside the
                // dynamic attribute.
                return new DynamicImportAttribute(dbAttribute);
            }

            // Plain attributes keep the raw value unchanged and rely on the basic validator alone.
            return new ImportAttribute(dbAttribute, new BasicAttributeImportValidator(dbAttribute), new NonValueConverter());
        }
    }
}
