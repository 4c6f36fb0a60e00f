/*
 * Describes a component classification by id, classification code and display name.
 */
namespace Integration.IFCImport.Systems.Model
{
    public interface IImportComponentClassification
    {
        int Id { get; }
        string Classification { get; }
        string ClassificationName { get; }
    }
}
