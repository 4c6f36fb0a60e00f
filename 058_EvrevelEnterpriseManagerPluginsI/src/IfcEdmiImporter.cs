/*
 * Imports IFC data from an EDM database, passing the input's file name without extension to the
 * base class's stepwise database import. LoadDatabase loads the model with the IFC2X3 schema file
 * from the plugin folder and sets Root.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    class IfcEdmiImporter : IfcImporter
    {
        public IfcEdmiImporter(string pluginPath)
            : base(pluginPath) { }

        public override void Import(InputData item, Area area, Project project, Database db)
        {
            DoStepwiseImportFromDatabase(Path.GetFileNameWithoutExtension(item.Path), item, area, project, db);
        }

        private void LoadDatabase(string path, string password, string databaseName,
                          string databaseRepository, string databaseModel, bool isOpen, int modelId, int collectionId)
        {
            string schemaPath = Path.Combine(PluginPath, "IFC2X3_Final.exp");
            string schemaName = "IFC2X3";
            try
            {
                IntPtr rootObjectPtr = IfcImporterNative.LoadDatabase(LoaderInstance, path,
                    password, databaseName, databaseRepository, databaseModel, isOpen, modelId, collectionId, schemaPath, schemaName);

                // A zero native pointer leaves Root null rather than wrapping a zero handle.
                Root = rootObjectPtr != IntPtr.Zero ? new ParametricObject(rootObjectPtr) : null;
            }
            catch (Exception e)
            {

                Logger.Message("IfcEdmiImporter::LoadDatabase: IFC Native plugin failed: " + e.ToString());
                MessageBox.Show("IfcEdmiImporter::LoadDatabase: IFC Native plugin failed: " + e.ToString());
                // On failure the error is logged and shown in a message box and the EDM database
                // is closed; nothing is rethrown and Root is left unchanged.
                IfcImporterNative.CloseEDMDatabase();

            }
        }
    }
}
