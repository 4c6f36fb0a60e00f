/*
 * Describes a component being imported. It adds a classification, a number, names, a primary
 * system id and an occurrence to the inherited existing-component members.
 */
using Domain;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportComponent : IExistingComponent
    {
        IImportComponentClassification GetClassification();
        string Number { get; }
        string Name { get; }
        string Label { get; }
        int PrimarySystemId { get; }
        Occurrence Occurrence { get; }
    }
}
