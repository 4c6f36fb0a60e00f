/*
 * Extends the general import error contract with a readable ErrorMessage string.
 */
namespace Integration.Concepts.Import.Errors
{
    public interface IImportError : Import.IImportError
    {
        string ErrorMessage { get; }
    }
}
