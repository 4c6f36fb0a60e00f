/*
 * Import error whose message is supplied by the caller and never changes.
 */
namespace Integration.Concepts.Import
{
    public class OperationFailedError : IImportError
    {
        public OperationFailedError(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
