/*
 * Import error holding a failed-operation message exactly as given to its constructor.
 */
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public class OperationFailedError : IImportError
    {
        public OperationFailedError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
