/*
 * Imports IFC from a STEP file by passing the input's file name without extension and the item to
 * the base class's stepwise import.
 */
using System.IO;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    class IfcStepImporter : IfcImporter
    {
        public IfcStepImporter(string pluginPath)
            : base(pluginPath) { }

        public override void Import(InputData item, Area area, Project project, Database db)
        {
            DoStepwiseImport(Path.GetFileNameWithoutExtension(item.Path), item, area, project, db);
        }
    }
}
