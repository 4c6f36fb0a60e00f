/*
 * Import error whose ErrorMessage returns the validation message given to the constructor, with no
 * value or label added.
 */
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public sealed class ValidationError : IImportError
    {
        public ValidationError(string validationErrorMessage)
        {
            ValidationErrorMessage = validationErrorMessage;
        }

        public string ValidationErrorMessage { get; }

        public string ErrorMessage => ValidationErrorMessage;
    }
}
