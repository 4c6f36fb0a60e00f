/*
 * Validates an import value in two stages: first the attribute definition's own type check, then
 * membership in a fixed list of option strings. The first failure is returned, so a value of the
 * wrong type never reaches the option check.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Attribute;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.Validators
{
    internal sealed class OptionsAttributeValidator : IImportValidator
    {
        private readonly AttributeDefinition attributeDefinition;
        private readonly IEnumerable<string> validOptions;

        public OptionsAttributeValidator(AttributeDefinition attributeDefinition, IEnumerable<string> validOptions)
        {
            this.attributeDefinition = attributeDefinition;
            this.validOptions = validOptions;
        }

        public ValidationResult Validate(object value, object onItem)
        {
            string error;
            if (!attributeDefinition.CanAssignData(value, out error))
            {
                return new ValidationResult(value, new ValueValidationError(value, error, attributeDefinition.Label));
            }

            // A null option list skips the membership check, so any assignable value is accepted.
            if (validOptions != null)
            {
                // Comparison is made on the string form with exact string equality; for example 5
                // becomes "5" and matches only the option "5".
                string stringValue = System.Convert.ToString(value);
                if (!validOptions.Contains(stringValue))
                {
                    // With options a and b, the message ends in ": ['a', 'b']".
                    error = Language.GetLang("LANG_NOT_A_VALID_OPTION") + ": ['" + string.Join("', '", validOptions.ToArray()) + "']";
                    return new ValidationResult(value, new ValueValidationError(value, error, attributeDefinition.Label));
                }
            }

            return new ValidationResult(value);
        }
    }
}
