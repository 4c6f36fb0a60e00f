/*
 * Import error holding an invalid-state message exactly as given to its constructor.
 */
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public class InvalidStateError : IImportError
    {
        public InvalidStateError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
