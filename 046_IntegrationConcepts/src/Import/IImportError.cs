/*
 * Common shape of import errors: each exposes a single readable message.
 */
namespace Integration.Concepts.Import
{
    public interface IImportError
    {
        string ErrorMessage { get; }
    }
}
