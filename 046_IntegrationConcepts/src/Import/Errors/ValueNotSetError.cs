/*
 * Import error holding the given message unchanged; the occurrence session uses it when a needed
 * value is absent.
 */
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public sealed class ValueNotSetError : IImportError
    {
        public ValueNotSetError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
