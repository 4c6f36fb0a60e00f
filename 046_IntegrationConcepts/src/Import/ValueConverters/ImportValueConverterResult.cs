/*
 * Pairs a conversion success flag with its result object. Both are set once in the constructor and
 * read-only afterwards.
 */
namespace Integration.Concepts.Import.ValueConverters
{
    class ImportValueConverterResult
    {
        public ImportValueConverterResult(bool success, object result)
        {
            Success = success;
            Result = result;
        }
        public object Result { get; }
        public bool Success { get; }
    }
}
