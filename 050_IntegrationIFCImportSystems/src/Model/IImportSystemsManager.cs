/*
 * Declares read-only queries for the import: systems by classification or by id, a system's
 * existing components under an import configuration, and a classification looked up by code.
 */
using System.Collections.Generic;
using Domain;
using Integration.IFCImport.Systems.ImportConfiguration;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportSystemsManager
    {
        IEnumerable<IImportSystem> GetSystemsByClassification(IImportSystemClassification classification);
        IEnumerable<IExistingComponent> GetComponentsForSystem(IImportSystem system, TdbImportConfiguration tdbImportConfiguration);
        IImportSystem GetSystemById(int systemId);
        IImportSystemClassification GetClassificationByCode(string code);
    }
}
