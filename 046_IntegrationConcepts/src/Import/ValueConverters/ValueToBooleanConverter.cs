/*
 * Converts an import value to a boolean. Strings are first matched against the localised true and
 * false words, and anything else falls back to Convert.ToBoolean. Values that cannot be read as a
 * boolean yield an error labelled with the attribute, and the original value is kept.
 */
using System;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{
    internal sealed class ValueToBooleanConverter : IImportValueConverter
    {
        private readonly AttributeDefinition attributeDefinition;

        public ValueToBooleanConverter(AttributeDefinition attributeDefinition)
        {
            this.attributeDefinition = attributeDefinition;
        }

        public ValidationResult Convert(object valueToConvert)
        {
            try
            {
                if (valueToConvert is string)
                {
                    string valueAsString = (string)valueToConvert;

                    // The localised word is matched before Convert.ToBoolean, so it is accepted
                    // even though Convert.ToBoolean would reject it.
                    if (valueAsString.CultureEquals(Language.GetLang("LANG_TRUE"), true))
                    {
                        return new ValidationResult(true);
                    }

                    if (valueAsString.CultureEquals(Language.GetLang("LANG_FALSE"), true))
                    {
                        return new ValidationResult(false);
                    }
                }

                // Handles "True"/"false" strings and numbers, where any non-zero value is true;
                // null gives false.
                return new ValidationResult(System.Convert.ToBoolean(valueToConvert));
            }
            catch (FormatException)
            {
                return new ValidationResult(valueToConvert, new ValueValidationError(valueToConvert, Language.GetLang("LANG_NOT_A_VALID_BOOLEAN"), attributeDefinition.Label));
            }
        }
    }
}
