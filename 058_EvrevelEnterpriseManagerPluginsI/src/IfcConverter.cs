/*
 * Registers an IFC converter plugin. Construction prepares a per-version runtime folder under
 * local application data, extracts bundled native DLLs and a schema file into it and loads the
 * DLLs, keeping their handles. Convert picks a STEP-file or EDM-database importer by input type,
 * runs it against that folder, then frees the loaded DLL handles.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Plugin;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    [ConverterPluginAttribute]
    public class IfcConverter : ConverterPlugin
    {
        /// <summary>
        /// Set by CreateRuntimeDirectory and handed to each importer as its plugin path.
        /// </summary>
        private string runtimeDirectory;

        /// <summary>
        /// Handles returned by ExtractDll, in load order; emptied by FreeDllHandles.
        /// </summary>
        private List<IntPtr> dllHandles = new List<IntPtr>();

        public IfcConverter()
        {
            // The directory must exist first, since ExtractResources writes into runtimeDirectory.
            CreateRuntimeDirectory();
            ExtractResources();
        }

        public string GetPluginName()
        {
            return "IFC";
        }

        public string[] GetFileTypes()
        {
            return new string[] { ".ifc" };
        }

        public void Convert(InputData item, Area area, Project project, Database db, PluginRegistry pluginRegistry)
        {
            IfcImporter importer = null;

            // An item type other than File or Edmi leaves importer null, so nothing is imported
            // but the handles are still freed.
            switch (item.Type)
            {
                case InputDataType.File:
                    importer = new IfcStepImporter(runtimeDirectory);
                    Logger.Message("New IFCStepImporter (reading from IFC file)");
                    break;
                case InputDataType.Edmi:
                    importer = new IfcEdmiImporter(runtimeDirectory);
                    Logger.Message("New IfcEdmiImporter (reading IFC from EDM database)");
                    break;
            }
            if (importer != null)
            {
                importer.Import(item, area, project, db);
            }

            FreeDllHandles();
        }

        private void FreeDllHandles()
        {
            foreach (IntPtr hDll in dllHandles)
            {
                // Handles are released in the order they were loaded.
                NativeCode.FreeLibrary(hDll);
            }
            dllHandles.Clear();
        }

        private void ExtractResources()
        {
            // Extract native plug-ins from resources
            dllHandles.Add(ExtractDll("iconv", runtimeDirectory));
            dllHandles.Add(ExtractDll("edm_libxml2", runtimeDirectory));
            dllHandles.Add(ExtractDll("edmikit500_multi", runtimeDirectory));
            dllHandles.Add(ExtractDll("IFC.Native", runtimeDirectory));

            ExtractFile("IFC2X3_Final.exp", runtimeDirectory);
        }

        private void CreateRuntimeDirectory()
        {
            // Requires an AssemblyFileVersionAttribute on this assembly; its Version becomes the
            // last folder name.
            AssemblyFileVersionAttribute versionInfo = (AssemblyFileVersionAttribute)System.Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute));
            //First part of runtime path
            string evrevelPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evrevel");
            if (!Directory.Exists(evrevelPath))
            {
                Directory.CreateDirectory(evrevelPath);
            }

            //Second part of path
            string entMgrPath = Path.Combine(evrevelPath, @"Enterprise Manager");
            if (!Directory.Exists(entMgrPath))
            {
                Directory.CreateDirectory(entMgrPath);
            }

            //Third part of path
            string pluginPath = Path.Combine(entMgrPath, @"plugins");
            if (!Directory.Exists(pluginPath))
            {
                Directory.CreateDirectory(pluginPath);
            }

            //Fourth part of path
            string ifcPath = Path.Combine(Path.Combine(pluginPath, @"IFC"), versionInfo.Version);
            if (!Directory.Exists(ifcPath))
            {
                Directory.CreateDirectory(ifcPath);
            }

            runtimeDirectory = ifcPath;
        }

        public ZoneType GetZoneType()
        {
            return ZoneType.IFC;
        }

        private void ExtractFile(string name, string path)
        {
            // The resource name is also used as the file name inside path.
            ResourceExtractor.ExtractResourceToFile(Properties.Resources.ResourceManager, name, Path.Combine(path, name));
        }

        private IntPtr ExtractDll(string name, string path)
        {
            // Resources are looked up by the bare name; only the file on disk gets the .dll
            // extension.
            string dllPath = Path.Combine(path, name + ".dll");
            ResourceExtractor.ExtractResourceToFile(Properties.Resources.ResourceManager, name, dllPath);
            // ExtractResources keeps this handle and FreeDllHandles releases it.
            return NativeCode.LoadLibrary(dllPath);
        }
    }
}
