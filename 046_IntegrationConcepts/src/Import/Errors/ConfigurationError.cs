/*
 * Import error holding a configuration problem's message exactly as given to its constructor.
 */
using Languages;

namespace Integration.Concepts.Import.Errors
{
    public sealed class ConfigurationError : IImportError
    {
        public ConfigurationError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
