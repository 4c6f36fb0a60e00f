/*
 * Converts one imported value, reporting the outcome as a ValidationResult.
 */
namespace Integration.Concepts.Import.ValueConverters
{
    public interface IImportValueConverter
    {
        ValidationResult Convert(object valueToConvert);
    }
}
