/*
 * Converts an import value to a decimal with Convert.ToDecimal, so strings are parsed in the
 * current culture and null gives 0.
 */
using System;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{
    internal sealed class ValueToNumberConverter : IImportValueConverter
    {
        private readonly AttributeDefinition attributeDefinition;

        public ValueToNumberConverter(AttributeDefinition attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;
        }

        public ValidationResult Convert(object valueToConvert)
        {
            try
            {
                return new ValidationResult(System.Convert.ToDecimal(valueToConvert));
            }
            catch (FormatException)
            {
                return new ValidationResult(valueToConvert, new ValueValidationError(valueToConvert, Language.GetLang("LANG_NOT_A_VALID_NUMBER"), attributeDefinition.Label));
            }
        }
    }
}
