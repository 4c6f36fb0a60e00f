/*
 * Declares creating a named, classified system and saving it, with Save returning a bool.
 */
namespace Integration.IFCImport.Systems.Model
{
    public interface IImportSystemPersister
    {
        IImportSystem CreateNewSystem(string name, IImportSystemClassification classification);
        bool Save(IImportSystem tdbSystem);
    }
}
