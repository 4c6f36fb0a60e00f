/*
 * Validates a value about to be set on an item, returning a ValidationResult.
 */
namespace Integration.Concepts.Import.Validators
{
    public interface IImportValidator
    {
        ValidationResult Validate(object valueToSet, object onItem);
    }
}
