/*
 * Immutable pairing of an import error with an optional data context; the one-argument constructor
 * leaves Context null. ToString puts the context's description in front of the error message.
 */
namespace Integration.Concepts.Import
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
            if (this.Context == null)
            {
                // With neither context nor error, this yields an empty string rather than null.
                return this.Error?.ErrorMessage ?? "";
            }

            // With a null error this yields the description followed by a single space.
            return this.Context.Description + " " + this.Error?.ErrorMessage;
        }
    }
}
