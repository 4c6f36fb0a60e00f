/*
 * Pairs an import error with the data context it came from.
 */
namespace Integration.Concepts.Import
{
    public interface IImportErrorWithContext
    {
        IImportDataContext Context { get; }

        IImportError Error { get; }
    }
}
