/*
 * Describes a system classification by id, code, name and label.
 */
namespace Integration.IFCImport.Systems.Model
{
    public interface IImportSystemClassification
    {
        int Id { get; }
        string Code { get; }
        string Name { get; }
        string Label { get; }
    }
}
