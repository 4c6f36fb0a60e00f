/*
 * Pairs an import error with the data context it arose in; the context is null when built from the
 * error alone. ToString puts the context's Description before the error message when a context is
 * present.
 */
namespace Integration.Concepts.Import.Errors
{
    public sealed class ImportErrorWithContext : IImportErrorWithContext
    {
        public ImportErrorWithContext(IImportError error)
        {
            Context = null;
            Error = error;
        }

        public ImportErrorWithContext(IImportDataContext context, IImportError error)
        {
            Context = context;
            Error = error;
        }

        public IImportDataContext Context { get; }
        public IImportError Error { get; }

        public override string ToString()
        {
            return Context == null ? $"{Error?.ErrorMessage}" : $"{Context.Description} {Error?.ErrorMessage}";
        }
    }
}
