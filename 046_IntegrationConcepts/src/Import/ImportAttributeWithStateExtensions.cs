namespace Integration.Concepts.Import
{
    using System;
    using ValueConverters;

    /// <summary>
    /// Various extensions related imports with stateful converter.
    /// </summary>
    public static class ImportAttributeWithStateExtensions
    {
        /// <summary>
        /// Resets converter state (if any).
        /// </summary>
        public static void Clear(this IImportAttribute importAttribute)
        {
            // A null attribute or a converter without state makes this a no-op.
            var converter = importAttribute?.Converter as IImportValueConverterWithState;
            converter?.Clear();
        }
    }
}
