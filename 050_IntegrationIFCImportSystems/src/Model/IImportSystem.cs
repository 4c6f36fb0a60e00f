/*
 * Describes a system handled by the import: its id, classification, naming and editability, the
 * wrapped Domain.System, and a setter for its GUID.
 */
using Domain;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportSystem
    {
        int Id { get; }
        IImportSystemClassification Classification { get; }
        string Number { get; }
        string Name { get; }
        string Label { get; }
        bool Editable { get; }
        void SetGuid(string guid);
        Domain.System System { get; }
    }
}
