/*
 * Declares how existing components are found for an import: through a view model, an IFC object, a
 * list of ids or a system id. The last two also take the import configuration.
 */
using System.Collections.Generic;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.ViewModel;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportComponentLoader
    {
        IEnumerable<int> GetExistingComponentIds(ComponentViewModel componentVM);
        int? GetExistingComponentId(IfcObject forObject);
        IEnumerable<IImportComponent> GetByIds(IEnumerable<int> compId, TdbImportConfiguration tdbImportConfiguration);

        IEnumerable<IImportComponent> GetBySystemId(int id, TdbImportConfiguration tdbImportConfiguration);
    }
}
