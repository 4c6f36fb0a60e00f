/*
 * Declares creating a component inside a TdbSystem and a Project. A separate call then fills that
 * component from its IFC instances and type under a component import configuration, and returns a
 * bool.
 */
using System.Collections.Generic;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Torvoza.Galtenix.Classes;

namespace Integration.IFCImport.Systems.Model
{
    public interface IImportComponentService
    {
        IImportComponent ImportComponent(TdbSystem tdbSystem, Project project, IImportComponentClassification classification, string name);
        bool ImportComponentData(IImportComponent component, IEnumerable<IfcObject> instances, IfcTypeObject importType, TdbImportComponentConfiguration importConfiguration, IImportComponentClassification classification, MidafenImportLogger logger);
    }
}
