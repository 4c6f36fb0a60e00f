/*
 * Extends IImportValueConverter with Clear, for converters that hold state across Convert calls.
 */
namespace Integration.Concepts.Import.ValueConverters
{
    public interface IImportValueConverterWithState : IImportValueConverter
    {
        void Clear();
    }
}
