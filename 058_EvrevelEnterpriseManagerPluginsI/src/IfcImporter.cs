/*
 * Imports IFC models into a Database: a native loader parses the source into a tree of
 * ParametricObject nodes, this class walks the tree to write plant items, then exports geometry
 * through IfcGeometryExporter. Subclasses implement Import and call one of three paths:
 * DoStepwiseImport reads a file in chunks, DoStepwiseImportFromDatabase reads chunks from the
 * project's EDMI database, and ImportObjects handles whatever tree Root already holds. The
 * stepwise paths share the loader handle, its logger, the geometry exporter, the id counter and
 * the GlobalId table across chunks. All chunks run inside one transaction that is committed at the
 * end.
 */
using System;
using System.Collections;
using System.IO;
using Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    internal abstract class IfcImporter
    {
        /// <summary>
        /// Folder that the schema mapping file is combined with when the loader is configured.
        /// </summary>
        private string pluginPath;

        /// <summary>
        /// Maps an IFC GlobalId string to the PlantItem already written for it. It is never
        /// cleared, so it lasts for the life of the instance and spans every chunk of a stepwise
        /// import. An object that shows up again is linked to its first PlantItem instead of being
        /// added twice.
        /// </summary>
        private Hashtable GUIDsWritenToDBTable = new Hashtable();
        
        /// <summary>
        /// When true, ImportIfcObjects logs each GlobalId it processes. Only ImportObjects sets it,
        /// from project.Data.FulLog.
        /// </summary>
        private bool fullLog;
        /// <summary>
        /// Database whose transaction is opened before a stepwise import and committed after its
        /// loop ends.
        /// </summary>
        private Database Mdb;
        private Model model;
        private IfcGeometryExporter ifcGeometryExporter;
        /// <summary>
        /// Backing field for Root, the top node of the tree from the current loader, or null when
        /// no tree is loaded.
        /// </summary>
        private ParametricObject root;
        
        /// <summary>
        /// Native loader handle. IntPtr.Zero means no loader is alive, which
        /// FreeMemoryOfLoaderInstance checks before deleting.
        /// </summary>
        private IntPtr loaderInstance=IntPtr.Zero;
        /// <summary>
        /// Rebuilt every time a new loader is created, so LogMessages reads messages from the
        /// loader that produced the current chunk.
        /// </summary>
        private IfcImporterLogger logger;
        /// <summary>
        /// Next XmpId to hand out. It is reset to 1 at the start of each import and incremented
        /// once per new plant item, so ids run 1, 2, 3 across all chunks of one import.
        /// </summary>
        private int currentObjectId;

        protected IfcImporter(String pluginPath)
        {
            this.pluginPath = pluginPath;
        }

        /// <summary>
        /// Entry point that each concrete importer implements, usually by choosing one of the
        /// protected import paths below.
        /// </summary>
        public abstract void Import(InputData item, Area area, Project project, Database db);

        protected String PluginPath
        {
            get {
                return pluginPath;
            }
        }
        
        public ParametricObject Root
        {
            set {
                root = value;
            }
            get {
                return root;
            }
        }

        protected IntPtr LoaderInstance
        {
            get {
                return loaderInstance;
            }
        }

        /// <summary>
        /// Asked of the native loader on every read, so the value follows whichever loader instance
        /// is current.
        /// </summary>
        protected float LengthConversionFactor
        {
            get {
                return IfcImporterNative.LengthConversionFactor(loaderInstance);
            }
        }

        /// <summary>
        /// Clears the tree, deletes the native loader and zeroes the handle. Unlike
        /// FreeMemoryOfLoaderInstance, it does not check for a zero handle first and does not catch
        /// exceptions.
        /// </summary>
        protected void TearDownImporter()
		{
			root = null;
			IfcImporterNative.DeleteInstance(loaderInstance);
			loaderInstance = IntPtr.Zero;
		}
		
        /// <summary>
        /// Returns at once when no loader exists, so repeated calls do nothing. If DeleteInstance
        /// throws, the error is logged and the handle keeps its old value.
        /// </summary>
        protected void FreeMemoryOfLoaderInstance()
        {
            if (loaderInstance == IntPtr.Zero)
                return;

            try
            {
                Evrevel.Enterprise.Manager.Common.Logger.Message("DeleteInstance ...");
                IfcImporterNative.DeleteInstance(loaderInstance);
                loaderInstance = IntPtr.Zero;
            }
            catch (Exception ex)
            {
                Evrevel.Enterprise.Manager.Common.Logger.Message("DeleteInstance failed: " + ex.ToString());
                Evrevel.Enterprise.Manager.Common.Logger.Error("DeleteInstance failed: " + ex.ToString());
            }
        }

        /// <summary>
        /// Runs a chunked import from item.Path. The native loader returns the offset where the
        /// next chunk starts, and the loop repeats until that offset is negative. Each pass loads
        /// records, imports the tree, logs messages, exports geometry, closes the binary files and
        /// frees the loader.
        /// </summary>
        protected void DoStepwiseImport(String modelName, InputData item,
            Area area, Project project, Database db)
        {
            // The first chunk uses this loader. Later chunks build their own after the previous
            // one is freed.
            loaderInstance = CreateNewLoaderInstance(project);
            logger = new IfcImporterLogger(loaderInstance);

            // One transaction covers every chunk. It is committed only after the loop.
            Mdb = db;
            Mdb.Begin();
            currentObjectId = 1;

            model = CreateModel(modelName, area, project, db, item.Path);

            ifcGeometryExporter = new IfcGeometryExporter(
                db, project, model.ModelId, LengthConversionFactor);

            //--------------------------------------
            // configure IFC loader
            //--------------------------------------

            // create a temp .edm file outside of plugin installation
            // dir, because installation location is writeable for
            // authenticated users only but not for anonymous
            String edmFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // Set mapping.
            String spfFile = Path.Combine(PluginPath, "IFC2X3_Final.exp");
            String key = "IFC2X3";

            // nextStartOffset 0 -> start loading records
            // nextStartOffset -1 -> all records are parsed and converted
            //   to standardized data structures. The old data structure
            //   has been deleted from memory.
            // nextStartOffset >0 -> the next record number from which the
            //   next step of loading should start from.
            int nextStartOffset = 0;
            // Any failure below sets the offset to -1. The remaining steps of the same pass still
            // run, and then the loop exits.
            while (nextStartOffset >= 0)
            {
                // From the second chunk on, the loader from the previous pass has already been
                // deleted and zeroed at the end of that pass, so a new loader and a logger bound
                // to it are needed.
                if (nextStartOffset > 0)
                {
                    loaderInstance = CreateNewLoaderInstance(project);
                    logger = new IfcImporterLogger(loaderInstance);
                }

                try
                {
                    // The same temp edm path and mapping are passed for every chunk. The return
                    // value is the next offset, where 0 means start, a positive value means resume
                    // there, and -1 means done.
                    nextStartOffset = IfcImporterNative.LoadFileStepwise(
                       LoaderInstance, item.Path, edmFile, spfFile, key, nextStartOffset);

                    // The unit factor is read again after each chunk is loaded, so geometry from
                    // this chunk is scaled with the loader's current value.
                    ifcGeometryExporter.LengthConversionFactor =
                        LengthConversionFactor;

                    Evrevel.Enterprise.Manager.Common.Logger.Message("Partial load of {0} records are finished.", nextStartOffset);
                }
                catch (Exception ex)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("IFC Native plugin failed: " + ex.ToString());
                    Evrevel.Enterprise.Manager.Common.Logger.Error("IFC Native plugin failed: " + ex.ToString());
                    nextStartOffset = -1;
                    IfcImporterNative.CloseEDMDatabase();
                }
                // Logs the offset a second time when it is at least 95000.
                if (nextStartOffset >= 95000)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("Partial load of {0} records are finished.", nextStartOffset);
                }

                // get root object from loader
                IntPtr rootInst = IfcImporterNative.GetRootObject(LoaderInstance);
                // A zero pointer from the loader means there is no tree for this chunk. A null
                // Root makes the import and export steps skip their work.
                Root = (rootInst != IntPtr.Zero) ? new ParametricObject(rootInst) : null;

                // The binary files are closed at the end of every pass, so they must be reopened
                // before this chunk's geometry is written.
                if (ifcGeometryExporter.BinaryGeometryExporter.IsClosed)
                {
                    ifcGeometryExporter.BinaryGeometryExporter.ReopenFiles();
                }

                try
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ImportIfcObjects ...");
                    if (Root != null)
                    {
                        // Starts the walk at depth 0 with parent id 0, so top-level plant items
                        // get ParentId 0.
                        ImportIfcObjects(Root, 0, model.ModelId, db, 0);
                    }
                }
                catch (Exception ex)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ImportIfcObjects failed: " + ex.ToString());
                    Evrevel.Enterprise.Manager.Common.Logger.Error("ImportIfcObjects failed: " + ex.ToString());
                    nextStartOffset = -1;
                    IfcImporterNative.CloseEDMDatabase();
                }
               

                // Writes the loader's messages for this chunk and sets item.Warnings to their
                // count. The count is replaced on each pass, not added to.
                LogMessages(item);
                
                try
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ExportGeometry_v2 ...");
                    ExportGeometry_v2(project, db, model);
                }
                catch (Exception ex)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ExportGeometry_v2 failed: " + ex.ToString());
                    Evrevel.Enterprise.Manager.Common.Logger.Error("ExportGeometry_v2 failed: " + ex.ToString());
                    nextStartOffset = -1;
                    IfcImporterNative.CloseEDMDatabase();
                }

                try
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ifcGeometryExporter.BinaryGeometryExporter.CloseFiles ...");
                    // Closing after each chunk flushes this chunk's geometry before the loader
                    // that owns the tree is freed.
                    ifcGeometryExporter.BinaryGeometryExporter.CloseFiles();
                }
                catch (Exception ex)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("ifcGeometryExporter.BinaryGeometryExporter.CloseFiles failed " + ex.ToString());
                    Evrevel.Enterprise.Manager.Common.Logger.Error("ifcGeometryExporter.BinaryGeometryExporter.CloseFiles failed: " + ex.ToString());
                    nextStartOffset = -1;
                    IfcImporterNative.CloseEDMDatabase();
                }

                if (Root != null)
                {
                    try
                    {
                        // Root.Clear is wrapped on its own so that a failure there still lets Root
                        // be nulled and the loader freed.
                        Root.Clear();
                    }
                    catch (Exception ex)
                    {
                        Evrevel.Enterprise.Manager.Common.Logger.Message("ParametricObject clear filed " + ex.ToString());
                    }
                    Root = null;
                }
                // Deletes the native loader and zeroes the handle. The next pass, if any, creates
                // a new loader.
                FreeMemoryOfLoaderInstance();
            }

            // Set once the loop exits, whichever step made the offset negative.
            item.State = Evrevel.Enterprise.Manager.Common.InputData.ProcessState.Complete;
            
            Evrevel.Enterprise.Manager.Common.Logger.Message("Load of {0} records are finished.", nextStartOffset);
            // Reports the exporter's elapsed milliseconds divided by 1000.
            Evrevel.Enterprise.Manager.Common.Logger.Message("Export to binary files took {0} seconds.", ifcGeometryExporter.BinaryGeometryExporter.ElapsedMilliseconds() / 1000);

            ifcGeometryExporter.PrintStatistic();           

            Mdb.Commit();
			
			ifcGeometryExporter.BinaryGeometryExporter.CloseFiles();
			
			root = null;
		}
      
        /// <summary>
        /// Same chunk loop as DoStepwiseImport, but the records come from the EDMI database named
        /// in the project settings rather than from a file. No temp edm file is used. Only the
        /// native load is guarded here: exceptions from import, export or close leave the method
        /// before the commit.
        /// </summary>
        protected void DoStepwiseImportFromDatabase(String modelName, InputData item,
          Area area, Project project, Database db)
        {
            loaderInstance = CreateNewLoaderInstance(project);
            logger = new IfcImporterLogger(loaderInstance);

            Mdb = db;
            Mdb.Begin();
            currentObjectId = 1;

            model = CreateModel(modelName, area, project, db, item.Path);

            ifcGeometryExporter = new IfcGeometryExporter(
                db, project, model.ModelId, LengthConversionFactor);

            Evrevel.Enterprise.Manager.Common.Logger.Message("Start loading {0}", item.Path);

            //--------------------------------------
            // configure IFC loader
            //--------------------------------------

            // Set mapping.
            String spfFile = Path.Combine(PluginPath, "IFC2X3_Final.exp");
            String key = "IFC2X3";

            // nextStartOffset 0 -> start loading records
            // nextStartOffset -1 -> all records are parsed and converted
            //   to standardized data structures. The old data structure
            //   has been deleted from memory.
            // nextStartOffset >0 -> the next record number from which the
            //   next step of loading should start from.
            int nextStartOffset = 0;
            while (nextStartOffset >= 0)
            {
                if (nextStartOffset > 0)
                {
                    loaderInstance = CreateNewLoaderInstance(project);
                    logger = new IfcImporterLogger(loaderInstance);
                }

                try
                {

                    // Passes the project's EDMI connection settings and the schema mapping, plus
                    // the current offset. It returns the next offset, using the same meanings as
                    // the file path.
                    nextStartOffset = IfcImporterNative.LoadStepWiseFromDatabase(
                       LoaderInstance,
                        project.Data.EDMISettings.Path,
                       project.Data.EDMISettings.Password,
                       project.Data.EDMISettings.DatabaseName,
                       project.Data.EDMISettings.DatabaseRepository,
                       project.Data.EDMISettings.DatabaseModel,
                       project.Data.EDMISettings.DatabaseIsOpen,
                       project.Data.EDMISettings.DatabaseModelId,
                       project.Data.EDMISettings.DatabaseRepId,
                       project.Data.EDMISettings.DatabaseCollectionId,
                       spfFile, key,
                       nextStartOffset);

                    ifcGeometryExporter.LengthConversionFactor =
                        LengthConversionFactor;

                    Evrevel.Enterprise.Manager.Common.Logger.Message("Partial load of {0} records are finished.", nextStartOffset);
                }
                catch (Exception ex)
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("IFC Native plugin failed: " + ex.ToString());
                    // A failure here is logged with Message only and ends the loop after this
                    // pass. The pass still tries to read a root and export it.
                    nextStartOffset = -1;
                }

                // get root object from loader
                IntPtr rootInst = IfcImporterNative.GetRootObject(LoaderInstance);
                Root = (rootInst != IntPtr.Zero) ? new ParametricObject(rootInst) : null;

                if (ifcGeometryExporter.BinaryGeometryExporter.IsClosed)
                {
                    ifcGeometryExporter.BinaryGeometryExporter.ReopenFiles();
                }


                if (Root != null)
                {
                    ImportIfcObjects(Root, 0, model.ModelId, db, 0);
                }

                LogMessages(item);

                ExportGeometry_v2(project, db, model);

                ifcGeometryExporter.BinaryGeometryExporter.CloseFiles();

                if (Root != null)
                {
                    try
                    {
                        Root.Clear();
                    }
                    catch (Exception ex)
                    {
                        Evrevel.Enterprise.Manager.Common.Logger.Message("ParametricObject clear filed " + ex.ToString());
                    }
                    Root = null;
                }
                FreeMemoryOfLoaderInstance();

            }

            item.State = Evrevel.Enterprise.Manager.Common.InputData.ProcessState.Complete;
            

            Evrevel.Enterprise.Manager.Common.Logger.Message("Load of {0} records are finished.", nextStartOffset);
            Evrevel.Enterprise.Manager.Common.Logger.Message("Export to binary files took {0} seconds.", ifcGeometryExporter.BinaryGeometryExporter.ElapsedMilliseconds() / 1000);

            ifcGeometryExporter.PrintStatistic();

            Mdb.Commit();
            Evrevel.Enterprise.Manager.Common.Logger.Message("Closing export files");
            ifcGeometryExporter.BinaryGeometryExporter.CloseFiles();
            root = null;
        }
       

        /// <summary>
        /// Single-pass import of the tree already held in Root, without chunking or creating a
        /// loader. It opens and commits its own transaction on db and exports geometry with a fresh
        /// exporter.
        /// </summary>
        protected void ImportObjects(String modelName, InputData item, 
            Area area, Project project, Database db)
        {
            db.Begin();
            currentObjectId = 1;
            // The only place fullLog is set, which controls the per-object log lines in
            // ImportIfcObjects.
            fullLog = project.Data.FulLog;

            Model model = CreateModel(modelName, area, project, db, item.Path);

            if (Root != null)
            {
                ImportIfcObjects(Root, 0, model.ModelId, db, 0);
            }

            LogMessages(item);
            ExportGeometry(project, db, model);
            
            item.State = Evrevel.Enterprise.Manager.Common.InputData.ProcessState.Complete;

            db.Commit();
        }
				
        /// <summary>
        /// Builds a Zone and a "General" Model in millimetres for one input. The model is added
        /// first and its ModelId is read afterwards, and only then is the zone linked to it and
        /// added.
        /// </summary>
        private static Model CreateModel(String modelName, Area area,
            Project project, Database db, String path)
        {
            Zone zone = new Zone(path, modelName, project.Data.ProjectType);
            zone.AreaId = area.AreaId;

            Model model = new Model("General", modelName, "mm");
            db.AddModel(model);

            zone.ModelId = model.ModelId;
            db.AddZone(zone);

            return model;
        }

        /// <summary>
        /// Depth-first walk that writes a PlantItem for every exportable node whose ObjectType and
        /// GlobalId are both non-empty. Nodes that are not exported are passed over: their children
        /// inherit the incoming parentId. For example, a nodes chain storey(plant 5) → group(not
        /// exportable) → wall gives the wall ParentId 5.
        /// </summary>
        public void ImportIfcObjects(ParametricObject parametricObject,
            int parentId, int modelId, Database db, int stackSize)
        {

            // Depth counter, where the root is 1. Children are visited only while the counter is
            // below 20, so the deepest node written is at depth 20 and any children it has are
            // skipped.
            stackSize++;
            PlantItem plant = null;
            // GetAttribute results are cast directly, so an attribute of another class under this
            // name would raise InvalidCastException. A missing attribute yields null, and the node
            // is then not exported.
            BoolAttribute exportable = (BoolAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "Exportable");
            if (exportable != null && exportable.GetValue())
            {
                Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes.Attribute objectTypeAttribute = parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "ObjectType");
                Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes.Attribute globalIdAttribute = parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId");
                if (objectTypeAttribute != null && globalIdAttribute != null)
                {
                    String type = ((StringAttribute)objectTypeAttribute).GetString();
                    String guid = ((StringAttribute)globalIdAttribute).GetString();
                    if (fullLog)
                    {
                        Evrevel.Enterprise.Manager.Common.Logger.Message("Processing {0} to Db.", guid);
                    }

                    if (type.Length > 0 && guid.Length > 0)
                    {
                        // First sighting of a GlobalId writes a new plant item. A repeat reuses
                        // the stored PlantItem, so its children attach to the first record.
                        if (!GUIDsWritenToDBTable.Contains(guid))
                        {
                            plant = new PlantItem(guid, type);                           
                            plant.ParentId = parentId;
                            plant.ModelId = modelId;
                            // The same sequential id is stored on both the database record and the
                            // tree node, linking them for the geometry export.
                            plant.XmpId = parametricObject.XmpId = currentObjectId++;
							db.AddPlantItem(plant);
                            
                            // Name and LongName are added after AddPlantItem and point at
                            // plant.PlantItemId. An empty string adds no attribute.
                            StringAttribute name = (StringAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "Name");
                            if (name != null)
                            {
                                String str = name.GetString();
                                if (str.Length > 0)
                                {
                                    db.AddAttribute(new Evrevel.Enterprise.Manager.Common.Attribute("Name", "string", str, plant.PlantItemId));
                                }
                            }

                            StringAttribute longName = (StringAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "LongName");
                            if (longName != null)
                            {
                                String str = longName.GetString();
                                if (str.Length > 0)
                                {
                                    db.AddAttribute(new Evrevel.Enterprise.Manager.Common.Attribute("LongName", "string", str, plant.PlantItemId));
                                }
                            }

                            GUIDsWritenToDBTable.Add(guid, plant);
                        }
                        else
                        {
                            plant = (PlantItem)GUIDsWritenToDBTable[guid];
                        }
                    }
                }
            }
            foreach (ParametricObject obj in parametricObject.Children)
            {
                if (stackSize < 20)
                {
                    // A child's parent is this node's plant item when one was written or found.
                    // Otherwise the child gets the parent passed in.
                    ImportIfcObjects(obj, (plant != null) ? plant.PlantItemId : parentId, modelId, db, stackSize);
                }
                else
                {
                    Evrevel.Enterprise.Manager.Common.Logger.Message("Error: Stack size is 20. Skipping children.");
                    break;
                }
            }
        }

        private void LogMessages(InputData item)
        {
            // Uses the logger from the most recent loader. An empty array gives zero warnings and
            // no log lines.
            String[] messages = logger.Messages;
            item.Warnings = messages.Length;
            foreach (String message in messages)
            {
                Evrevel.Enterprise.Manager.Common.Logger.Message(message);
            }
        }

        /// <summary>
        /// Non-stepwise export. It builds its own exporter from the current loader's unit factor,
        /// then closes that exporter's files when done. The field exporter is not touched.
        /// </summary>
        private void ExportGeometry(Project project, Database db, Model model)
        {
            if (Root == null)
                return;

            IfcGeometryExporter ifcGeometryExporter = new IfcGeometryExporter(
                db, project, model.ModelId, LengthConversionFactor);

            // The first pass writes building elements and the second pass writes everything else,
            // so each node matches exactly one pass and all building elements come first.
            ifcGeometryExporter.Export(Root,
                    delegate(ParametricObject parametricObject)
                    {
                        return IsBuildingElement(parametricObject);
                    }, 0);

            ifcGeometryExporter.Export(Root,
                    delegate(ParametricObject parametricObject)
                    {
                        return !IsBuildingElement(parametricObject);
                    }, 0);

            ifcGeometryExporter.BinaryGeometryExporter.CloseFiles();
        }

        /// <summary>
        /// Stepwise variant that reuses the shared field exporter. It leaves the files open, so the
        /// caller closes them.
        /// </summary>
        private void ExportGeometry_v2(Project project, Database db, Model model)
        {
            if (Root == null)
                return;


            ifcGeometryExporter.Export(Root,
                    delegate(ParametricObject parametricObject)
                    {
                        return IsBuildingElement(parametricObject);
                    }, 0);
 
            ifcGeometryExporter.Export(Root,
                    delegate(ParametricObject parametricObject)
                    {
                        return !IsBuildingElement(parametricObject);
                    }, 0);
  
        }
         
       
        /// <summary>
        /// True only when ObjectType exactly equals one of the listed upper-case names. The string
        /// switch is case-sensitive, so "IFCWALL" matches and "IfcWall" does not. A missing
        /// ObjectType returns false.
        /// </summary>
        private bool IsBuildingElement(ParametricObject parametricObject)
        {
            Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes.Attribute tmp = parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "ObjectType");
            if (tmp == null)
                return false;
            String type = ((StringAttribute)tmp).GetString();

            switch (type)
            {
                case "IFCBUILDINGELEMENTPROXY":
                case "IFCCOVERING":
                case "IFCBEAM":
                case "IFCCOLUMN":
                case "IFCCURTAINWALL":
                case "IFCDOOR":
                case "IFCMEMBER":
                case "IFCRAILING":
                case "IFCRAMP":
                case "IFCRAMPFLIGHT":
                case "IFCWALL":
                case "IFCWALLSTANDARDCASE":
                case "IFCSLAB":
                case "IFCSTAIRFLIGHT":
                case "IFCWINDOW":
                case "IFCSTAIR":
                case "IFCROOF":
                case "IFCPILE":
                case "IFCFOOTING":
                case "IFCBUILDINGELEMENTCOMPONENT":
                case "IFCREINFORCINGELEMENT":
                case "IFCREINFORCINGBAR":
                case "IFCREINFORCINGMESH":
                case "IFCTENDON":
                case "IFCTENDONANCHOR":
                case "IFCBUILDINGELEMENTPART":
                case "IFCPLATE":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Chooses the native loader constructor. StoreMapping equal to true creates a loader with
        /// mapping, and any other value creates one with no mapping.
        /// </summary>
        private IntPtr CreateNewLoaderInstance(Project p)
        {
            if (p.StoreMapping == true)
            {
                return IfcImporterNative.CreateNewLoaderInstance();
            }
            else
            {
                return IfcImporterNative.CreateNewLoaderInstanceNoMapping();
            }
        }
    }
}
