/*
 * Accepts every value unchanged, for attributes that need no validation.
 */
namespace Integration.Concepts.Import.Validators
{
    public sealed class NonValidator : IImportValidator
    {
        public ValidationResult Validate(object value, object onItem)
        {
            return new ValidationResult(value);
        }
    }
}
