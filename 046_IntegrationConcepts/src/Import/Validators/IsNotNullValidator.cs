/*
 * Rejects only null import values and tags the error with the property name given at construction.
 * Any other value, including an empty string or zero, passes unchanged, and the target item is not
 * consulted.
 */
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.Validators
{
    internal sealed class IsNotNullValidator : IImportValidator
    {
        private readonly string propertyName;

        public IsNotNullValidator(string propertyName)
        {
            this.propertyName = propertyName;
        }

        public ValidationResult Validate(object value, object onItem)
        {
            if (value == null)
            {
                return new ValidationResult(null, new ValueValidationError(null, Language.GetLang("LANG_VALUE_MUST_NO_BE_NULL"), propertyName));
            }

            return new ValidationResult(value);
        }
    }
}
