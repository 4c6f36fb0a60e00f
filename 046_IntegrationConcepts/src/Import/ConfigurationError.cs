/*
 * Import error whose message is fixed at construction and never changes afterwards.
 */
namespace Integration.Concepts.Import
{
    public sealed class ConfigurationError : IImportError
    {
        public ConfigurationError(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
