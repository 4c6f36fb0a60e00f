/*
 * A context for imported data that exposes only a description.
 */
namespace Integration.Concepts.Import
{
    public interface IImportDataContext
    {
        string Description { get; }
    }
}
