/*
 * Pairs an import error with the import data context it belongs to.
 */
namespace Integration.Concepts.Import.Errors
{
    public interface IImportErrorWithContext
    {
        IImportDataContext Context { get; }
        IImportError Error { get; }
    }
}
