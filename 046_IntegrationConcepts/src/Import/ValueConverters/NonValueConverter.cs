/*
 * Passes every value through unchanged as a valid result, for attributes that need no conversion.
 */
namespace Integration.Concepts.Import.ValueConverters
{
    internal sealed class NonValueConverter : IImportValueConverter
    {
        public ValidationResult Convert(object valueToConvert)
        {
            return new ValidationResult(valueToConvert);
        }
    }
}
