/*
 * Import error whose message is supplied by the caller and never changes.
 */
namespace Integration.Concepts.Import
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
