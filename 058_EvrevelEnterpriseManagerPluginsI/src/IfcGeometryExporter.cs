/*
 * Converts the native face sets of IFC products into scaled, merged triangle sets and writes them
 * through a binary geometry exporter, linking each write to a plant item in the database and, when
 * enabled, mirroring shapes into a VRML file. Export and Convert walk the object tree,
 * ConvertGeometry builds the triangles and ExportIndexedTriangleSetToBuffer writes them. Shared
 * map-owner geometry is kept in mapSources, while targets that arrive before their owner are
 * parked and flushed later. Every placed set passes through DoSection, which collects cut polygons
 * per section task, so PrintStatistic has to run last because it calls ExportSections to turn
 * those polygons into new plant items.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Plugins.Ifc.Attributes;
using X3DSharp;

using Evrevel.Enterprise.Manager.Geometry;

using Attribute = Evrevel.Enterprise.Manager.Common.Attribute;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    /// <summary>
    /// Keeps cross-call state for one model: counters, maxXmpId, GUIDToXmpId, mapSources, the
    /// parked-target list, leftovers and collected sections. The model id is fixed at construction,
    /// so one instance serves one model from the first Export or Convert call through
    /// PrintStatistic.
    /// </summary>
    class IfcGeometryExporter
    {
        private Project project;
        private Database db;
        private int modelId;

        /// <summary>
        /// Geometry is scaled by lengthConversionFactor / 1000 and texture planes use 100 /
        /// lengthConversionFactor; for example a factor of 1 turns a coordinate of 2500 into 2.5,
        /// and a factor of 1000 leaves it at 2500.
        /// </summary>
        private float lengthConversionFactor;

        /// <summary>
        /// Created only when project.Data.ExportVRML is set; every VRML call below is guarded by
        /// exportVrml, so the writer stays null when VRML output is off.
        /// </summary>
        private X3DSharp.VRMLWriter vrmlWriter;

        private bool exportVrml;
        /// <summary>
        /// Maps an ObjectType string to an index into appearances. Lookups use the default
        /// case-sensitive string comparison against upper-case keys, several types share one index,
        /// and types without a key get no appearance at all.
        /// </summary>
        private Dictionary<string, int> appearanceTypes;
        /// <summary>
        /// ObjectType values whose texture plane uses X and Y instead of X and Z; filled in the
        /// constructor and read by ConvertGeometry through CreateTextureCoordinateGenerator.
        /// </summary>
        private List<string> horizontalAppearances;
        private string[] appearances;
        /// <summary>
        /// Runs parallel to appearances: once index i has been written with DEF appearance_i, later
        /// shapes of that index write USE appearance_i, so each appearance text is written into the
        /// VRML file only once.
        /// </summary>
        private bool[] isDEFed;

        /// <summary>
        /// Filled by DoSection during Export and Convert with the polygons each section task cuts;
        /// read at the end by ExportSections. A task that never matches has no entry.
        /// </summary>
        private Dictionary<SectionTask, List<Polygonf>> sections = new Dictionary<SectionTask, List<Polygonf>>();

        /// <summary>
        /// All geometry writes go through this exporter; ExportToBufferExt returns -1 on failure,
        /// and callers use that to skip counters and database associations.
        /// </summary>
        public GeometryExporter BinaryGeometryExporter;

        /// <summary>
        /// Container that contains for each GUID the Xmp id of the first object found with that GUID
        /// </summary>
        private Dictionary<string, int> GUIDToXmpId = new Dictionary<string, int>();

        /// <summary>
        /// Datastructure that contains for all generally used objects (MappedRepresentations)
        /// one IndexedTriangleSet with the correct representation
        /// </summary>
        private Dictionary<int, X3DSharp.IndexedTriangleSet> mapSources = new Dictionary<int, IndexedTriangleSet>();

        /// <summary>
        /// Parameters of representations which are being mapped but
        /// the map source was not found when the representation was exported
        /// </summary>
        private struct EarlierMappedGeometryParams
        {
            /// <summary>
            /// The target's own triangle set, kept with its TransformationMatrix so the source
            /// geometry can be placed once the owner has been exported.
            /// </summary>
            public IndexedTriangleSet indexedTriangleSet;
            public bool exportWired;
            /// <summary>
            /// The map id this target waits for; ExportGeometry compares it with the id a map owner
            /// returns.
            /// </summary>
            public int parentId;
            /// <summary>
            /// The target object's own Xmp id; together with parentId it keeps a single entry per
            /// target and map id.
            /// </summary>
            public int XmpId;
        }
        /// <summary>
        /// Filled by ExportIndexedTriangleSetToBuffer when a target finds no stored source, and
        /// read by ExportGeometry, which passes matching entries to ExportITSToBuffer once their
        /// owner arrives.
        /// </summary>
        private List<EarlierMappedGeometryParams> earlierMappedList = new List<EarlierMappedGeometryParams>();

        /// <summary>
        /// Count successful triangle-set and face-set writes across all paths, section items
        /// included; PrintStatistic logs them.
        /// </summary>
        private int itsCounter;
        private int ifsCounter;
        /// <summary>
        /// Largest Xmp id seen by Export. ExportSections gives out ids above it so that section
        /// items do not reuse an object's id. Convert does not update it.
        /// </summary>
        private int maxXmpId;

        /// <summary>
        /// Orphans.
        /// </summary>
        private Dictionary<int, List<IndexedTriangleSet>> leftovers;

        /// <summary>
        /// A micro index of the leftovers.
        /// </summary>
        private Dictionary<IndexedTriangleSet, ParametricObject> itsIndex;

        /// <summary>
        /// Native entry points: the first returns how many face sets a product pointer holds, and
        /// the second returns the face set at a zero-based index. ConvertGeometry calls the count
        /// first and then each index with the object's Ptr.
        /// </summary>
        [DllImport("IFC.Native.dll", EntryPoint = "IfcProduct_GetIndexedFaceSetCount")]
        private static extern int IfcProduct_GetIndexedFaceSetCount(IntPtr ifcProductPtr);

        [DllImport("IFC.Native.dll", EntryPoint = "IfcProduct_GetIndexedFaceSet")]
        private static extern IntPtr IfcProduct_GetIndexedFaceSet(IntPtr ifcProductPtr, int index);

        /// <summary>
        /// Write-only. Conversions read the field each time, so a new value only affects geometry
        /// converted after the change.
        /// </summary>
        public float LengthConversionFactor
        {
            set { lengthConversionFactor = value; }
        }

        /// <summary>
        /// When VRML output is on, this opens &lt;OutputLocation&gt;/&lt;Name&gt;.wrl and writes
        /// its header right away, before any geometry is converted.
        /// </summary>
        public IfcGeometryExporter(Database db, Project project, int modelId, float lengthConversionFactor)
        {
            this.db = db;
            this.project = project;
            this.modelId = modelId;
            this.lengthConversionFactor = lengthConversionFactor;

            itsCounter = 0;
            ifsCounter = 0;
            leftovers = new Dictionary<int, List<IndexedTriangleSet>>();
            itsIndex = new Dictionary<IndexedTriangleSet, ParametricObject>();

            BinaryGeometryExporter = new GeometryExporter(project);

            // Only these two types get the horizontal texture plane; the comparison against
            // ObjectType is exact and case-sensitive.
            this.horizontalAppearances = new List<string>();
            this.horizontalAppearances.Add("IFCSLAB");
            this.horizontalAppearances.Add("IFCSTAIR");

            this.exportVrml = project.Data.ExportVRML;
            if (exportVrml == true)
            {
                vrmlWriter = new X3DSharp.VRMLWriter(Path.Combine(project.Data.OutputLocation,project.Data.Name + ".wrl"));
                vrmlWriter.WriteHeader();
                appearanceTypes = new Dictionary<string, int>();
                // Keys are upper-case class names matched exactly against ObjectType. The indices
                // run from 0 to 20 and line up with the 21 strings in appearances below, and
                // repeated indices give several types the same look.
                appearanceTypes["IFCDOOR"] = 0;
                appearanceTypes["IFCWALLSTANDARDCASE"] = 1;
                appearanceTypes["IFCDISTRIBUTIONELEMENT"] = 2;

                appearanceTypes["IFCWALL"] = 3;
                appearanceTypes["IFCCURTAINWALL"] = 3;
                appearanceTypes["IFCPLATE"] = 3;
                appearanceTypes["IFCMEMBER"] = 3;
                appearanceTypes["IFCCOVERING"] = 3;

                appearanceTypes["IFCWINDOW"] = 4;

                appearanceTypes["IFCCOLUMN"] = 5;
                appearanceTypes["IFCPILE"] = 5;

                appearanceTypes["IFCSITE"] = 6;

                appearanceTypes["IFCBEAM"] = 7;

                appearanceTypes["IFCSLAB"] = 8;
                appearanceTypes["IFCFOOTING"] = 8;

                appearanceTypes["IFCFLOWSEGMENT"] = 9;
                appearanceTypes["IFCFLOWFITTING"] = 10;
                appearanceTypes["IFCFLOWCONTROLLER"] = 11;
                appearanceTypes["IFCFLOWTREATMENTDEVICE"] = 12;
                appearanceTypes["IFCFLOWTERMINAL"] = 13;
                appearanceTypes["IFCFLOWTREATMENTDEVICE"] = 14;

                appearanceTypes["IFCROOF"] = 15;

                appearanceTypes["IFCSTAIR"] = 16;
                appearanceTypes["IFCRAMPFLIGHT"] = 16;
                appearanceTypes["IFCRAMP"] = 16;
                appearanceTypes["IFCRAILING"] = 16;

                appearanceTypes["IFCSPACE"] = 17;

                appearanceTypes["IFCFURNISHINGELEMENT"] = 18;

                appearanceTypes["IFCBUILDINGELEMENTPROXY"] = 19;
                appearanceTypes["IFCTRANSPORTELEMENT"] = 19;


                appearanceTypes["IFCOPENINGELEMENT"] = 20;

                // Each entry is a full VRML Appearance node as text. ConvertGeometry writes an
                // entry after DEF appearance_<index> the first time that index is used and refers
                // back to it by name afterwards.
                this.appearances = new string[]{
   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.600000 0.200000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcDoor.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.901961 0.701961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcWallStandardcase.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.901961 0.701961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/GRYCON2.JPG\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "#VRML V2.0 utf8\r\n" +
   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.901961 0.701961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcWallStandardcase.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.000000 0.800000 0.800000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.7\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.501961 0.250980 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.1 0.80980 0.1\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.501961 0.250980 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.4\r\n" +
   "diffuseColor 0.800000 0.501961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcSlab.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.000000 1.000000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.000000 0.000000 1.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 1.000000 0.501961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.250980 0.501961 0.501961\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 1.000000 1.000000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.250980 0.501961 0.501961\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.800000 0.501961 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcRoof.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.000000 1.000000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "texture  ImageTexture {\r\n" +
   "url \"appearance/textures/IfcStair.jpg\"\r\n" +
   "repeatS  TRUE\r\n" +
   "repeatT  TRUE\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.200000 0.200000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.7\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.400000 0.20000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.400000 0.20000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}",

   "Appearance {\r\n" +
   "material Material {\r\n" +
   "ambientIntensity 0.2\r\n" +
   "diffuseColor 0.000000 0.400000 0.000000\r\n" +
   "emissiveColor 0.0 0.0 0.0\r\n" +
   "shininess 0.2\r\n" +
   "specularColor 0.0 0.0 0.0\r\n" +
   "transparency 0.0\r\n" +
   "}\r\n" +
   "}"
   };
                // Sized from appearances so every index used in appearanceTypes has a flag; all
                // flags start false.
                this.isDEFed = new bool[this.appearances.Length];
            }
        }
        
        /// <summary>
        /// Must follow all Export and Convert calls. Besides logging the counters and the task
        /// count, it runs ExportSections, which writes whatever polygons DoSection has gathered up
        /// to this point.
        /// </summary>
        public void PrintStatistic()
        {
            Logger.Message("Triangle sets exported " + itsCounter.ToString());
            Logger.Message("Faced sets exported " + ifsCounter.ToString());
            
            Logger.Message("Projection tasks processed " + project.SectionTasks.Count);
            
            this.ExportSections();
        }
        /// <summary>
        /// For each section task with collected polygons, builds a face set from the polygons and a
        /// companion triangle set, registers a new plant item and writes both geometries under the
        /// item's fresh Xmp id. Tasks that cut nothing are skipped.
        /// </summary>
        public void ExportSections()
        {
            for (int j = 0; j < project.SectionTasks.Count; j++)
			{
                SectionTask task = project.SectionTasks[j];

                List<Polygonf> polygons = null;
                this.sections.TryGetValue(task, out polygons);
                if (polygons != null)
                {
                    X3DSharp.IndexedFaceSet idx = new IndexedFaceSet(polygons);
                    idx.Id = task.GUID;

                    // The triangle set shares the face set's coordinates and normals but holds the
                    // single index triple 0,0,0, so it carries the points with one degenerate
                    // triangle.
                    X3DSharp.IndexedTriangleSet its = new IndexedTriangleSet();
                    its.Coord = idx.Coord;
                    its.Normal = idx.Normal;
                    its.Index = new MFInt32();
                    its.Index.Add(0);
                    its.Index.Add(0);
                    its.Index.Add(0);
                    its.Id = idx.Id;

                    // Section items are stored with class IFCBUILDINGELEMENTPROXY and a default
                    // parent of 1.
                    PlantItem plantItem = new PlantItem(idx.Id,"IFCBUILDINGELEMENTPROXY");
                    plantItem.ParentId = 1;
                     
                    // When AssignTo is a GUID recorded by Export, the item goes under that
                    // object's Xmp id. Math.Max keeps the parent at 1 when that id is 0 or 1; an
                    // AssignTo recorded with Xmp id 57 gives ParentId 57.
                    if (GUIDToXmpId.ContainsKey(task.AssignTo))
                    {
                        plantItem.ParentId = Math.Max(plantItem.ParentId, GUIDToXmpId[task.AssignTo]);
                    }
                    // Pre-increment: with maxXmpId at 120 the first section item gets 121 and the
                    // next gets 122, and maxXmpId follows along.
                    plantItem.XmpId = ++maxXmpId;
                    plantItem.ModelId = modelId;
                    
                    // The plant item is added first; its Name attribute is then attached through
                    // plantItem.PlantItemId.
                    db.AddPlantItem(plantItem);
                    db.AddAttribute(new Attribute("Name", "string", task.Name, plantItem.PlantItemId));
                    
                    // The item's own Xmp id is passed as both ids, so the geometry is its own
                    // parent rather than a mapped one.
                    int faceSetId = BinaryGeometryExporter.ExportToBufferExt(idx,plantItem.XmpId, plantItem.XmpId);
                    if (faceSetId != -1)
                    {
                        ifsCounter++;
                        db.UpdatePlantItemGeometryAssociation(faceSetId, plantItem.XmpId, modelId);
                    }

                    int triangleSetId = BinaryGeometryExporter.ExportToBufferExt((X3DComposedGeometryNode)its, plantItem.XmpId, plantItem.XmpId);
                    if (triangleSetId != -1)
                    {
                        itsCounter++;
                        // faceSetId can still be -1 here if the face set export failed, in which case the
                        // triangle set is recorded without a face set.
                        db.UpdatePlantItemGeometryAssociationExt(triangleSetId, faceSetId, plantItem.XmpId, modelId);
                    }
                }
            }
        }
        /// <summary>
        /// True only when an Exportable bool attribute exists and holds true; a missing attribute
        /// counts as not exportable.
        /// </summary>
        private bool IsExportable(ParametricObject parametricObject)
        {
            BoolAttribute exAttr = (BoolAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "Exportable");
            return exAttr != null && exAttr.GetValue();
        }
        /// <summary>
        /// Sets Exportable to true when the attribute exists and leaves objects without it
        /// untouched; Export calls it after the object's whole subtree is done.
        /// </summary>
        private void WasExported(ParametricObject parametricObject)
        {
            BoolAttribute exAttr = (BoolAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "Exportable");
            if (exAttr != null)
            {
                exAttr.SetValue(true);
            }
        }
        /// <summary>
        /// Decides per object whether Export and Convert treat it as a geometry carrier.
        /// </summary>
        public delegate bool ExportFilter(ParametricObject parametricObject);
        /// <summary>
        /// Depth-first walk with a depth cap: a root call with stackSize 0 runs the root at 1, and
        /// a node that reaches 20 does not descend, so at most 20 levels are visited.
        /// </summary>
        public void Export(ParametricObject parametricObject, ExportFilter filter, int stackSize)
        {
            string guid =  ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString();
            // Only the first object with a given non-empty GUID is recorded; later duplicates keep
            // the earlier Xmp id. ExportSections reads this map to parent section items.
            if (!guid.Equals("") && !GUIDToXmpId.ContainsKey(guid))
            {
                GUIDToXmpId[guid] = parametricObject.XmpId;
            }
            // Updated for every visited object, whether or not the filter accepts it.
            maxXmpId = Math.Max(maxXmpId, parametricObject.XmpId);
            stackSize++;
            
            // Objects the filter rejects write nothing and only pass the walk on to their
            // children.
            if (!filter(parametricObject))
            {
                foreach (var child in parametricObject.Children)
                {
                    if (stackSize < 20)
                    {
                        Export(child, filter, stackSize);
                    }
                }
            }
            else
            {
                // The VRML Group is opened before the geometry and the children, so the object's
                // shape and its children's groups all land in the Group's children field.
                if (IsExportable(parametricObject))
                {
                    if (exportVrml == true)
                    {
                        vrmlWriter.WriteDefNodeStart(guid, "Group");
                        vrmlWriter.WriteMFieldStart("children");
                    }
                    // ExportGeometry logs exceptions from its attribute, conversion and buffer
                    // steps and sets project.ExceptionHappened, so a failing object does not end
                    // the walk.
                    ExportGeometry(parametricObject);
                }
                if (parametricObject.Children.Count > 0)
                {
                    foreach (var child in parametricObject.Children)
                    {
                        if (stackSize < 20)
                        {
                            Export(child, filter, stackSize);
                        }
                    }
                }
                // Checked again after the children, so the Group end is written under the same
                // condition that opened it; the open and close pairs must stay matched.
                if (IsExportable(parametricObject))
                {
                    if (exportVrml == true)
                    {
                        vrmlWriter.WriteMFieldEnd();
                        vrmlWriter.WriteNodeEnd();
                    }
                    WasExported(parametricObject);
                }
            }
        }
        /// <summary>
        /// Unlike Export, this visits children whether or not the filter accepts the parent, has no
        /// depth cap, writes no VRML Group and updates neither GUIDToXmpId nor maxXmpId. Accepted
        /// objects with geometry are added to container and written without a wireframe, and
        /// exceptions are not caught here.
        /// </summary>
        public void Convert(ParametricObject parametricObject, ExportFilter filter, ref List<IndexedTriangleSet> container)
        {
            if (filter(parametricObject))
            {
                IndexedTriangleSet its = ConvertGeometry(parametricObject);
                if (its != null)
                {
                    container.Add(its);
                    // exportWired is false here, so only the triangle set is written and no face
                    // set goes with it.
                    ExportIndexedTriangleSetToBuffer(its, parametricObject, false);
                }
            }
            foreach (var child in parametricObject.Children)
            {
                Convert(child, filter, ref container);
            }
        }

        /// <summary>
        /// Builds eight parameters as two groups of four. The first group scales X by divider, and
        /// the second scales Y for horizontal types and Z for the rest. A factor of 1000 gives
        /// divider 0.1: (0.1,0,0,0) then (0,0.1,0,0) or (0,0,0.1,0). ConvertGeometry later
        /// transforms the first three values of each group.
        /// </summary>
        private X3DSharp.TextureCoordinateGenerator CreateTextureCoordinateGenerator(bool isHorizontal)
        {
            X3DSharp.TextureCoordinateGenerator coordinateGenerator = new X3DSharp.TextureCoordinateGenerator();
            // With a factor of 0 the float division yields infinity instead of throwing.
            float divider = 100.0f / lengthConversionFactor;
            coordinateGenerator.Parameter.Add(divider);
            coordinateGenerator.Parameter.Add(0);
            coordinateGenerator.Parameter.Add(0);
            coordinateGenerator.Parameter.Add(0);

            if (isHorizontal == true)
            {
                coordinateGenerator.Parameter.Add(0);
                coordinateGenerator.Parameter.Add(divider);
                coordinateGenerator.Parameter.Add(0);
                coordinateGenerator.Parameter.Add(0);
            }
            else
            {
                coordinateGenerator.Parameter.Add(0);
                coordinateGenerator.Parameter.Add(0);
                coordinateGenerator.Parameter.Add(divider);
                coordinateGenerator.Parameter.Add(0);
            }

            return coordinateGenerator;
        }

        /// <summary>
        /// Reads the CSG-failed flag and the class name, converts the geometry, attaches the
        /// mapping transform, decides whether a wireframe goes along, then writes the set and
        /// releases targets waiting on it. Each step has its own try, so a failing step is logged
        /// and sets project.ExceptionHappened while the following steps still run.
        /// </summary>
        private void ExportGeometry(ParametricObject parametricObject)
        {
            // This flag is passed on as exportWired; its starting value is replaced once geometry
            // exists.
            bool wasExported = true;
            bool failed = false;
            // This default stays when ClassName is missing, so under ONLY_FOR_SPACES such objects
            // get no wireframe.
            string className = "Not space";
            try
            {
                if (parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "CSGfailed") != null)
                {
                    failed = ((BoolAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "CSGfailed")).GetValue();
                }
            }
            catch (Exception)
            {
                this.project.ExceptionHappened = true;

                Logger.Error("Object " + ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString() + " can not GetAttribute CSGfailed (failed == " + (failed == true ? "true)" : "false)"));
            }
            try
            {
                if (parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "ClassName") != null)
                {
                    className = ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "ClassName"))).GetString();
                }
            }
            catch (Exception)
            {
                this.project.ExceptionHappened = true;

                Logger.Error("Object " + ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString() + " can not IfcGeometryExporter::ExportGeometry(): GetAttribute ClassName (className == " + (failed == true ? "true)" : "false)"));
            }

            IndexedTriangleSet itriset = null;
            try
            {
                itriset = ConvertGeometry(parametricObject);
            }
            catch (Exception)
            {
                this.project.ExceptionHappened = true;

                Logger.Error("Object " + ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString() + " can not IfcGeometryExporter::ExportGeometry(): ConvertGeometry(...) ClassName (className == " + (failed == true ? "true)" : "false)"));
            }

            // A null set, either because there are no native face sets or because conversion
            // threw, means nothing is written.
            if (itriset != null)
            {
                // For mapped objects ConvertGeometry left the points unplaced, so the placement
                // goes into TransformationMatrix here: the mapping matrix is multiplied by the
                // Matrix placement and then scaled by factor / 1000, which is 1.0 for a factor of
                // 1000.
                if (project.StoreMapping == true && parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX, "MappingMatrix") != null)
                {
                    try
                    {
                        itriset.TransformationMatrix = new Matrix4f(((DoubleMatrixAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX, "MappingMatrix"))).GetValue());

                        Matrix4f matrix = new Matrix4f(((DoubleMatrixAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX, "Matrix"))).GetValue());
                        itriset.TransformationMatrix.Multiply(matrix);
                        itriset.TransformationMatrix.Scale(lengthConversionFactor / 1000.0f);
                    }
                    catch (Exception)
                    {
                        this.project.ExceptionHappened = true;

                        Logger.Error("Object " + ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString() +
                            " can not be IfcGeometryExporter::ExportGeometry(): bad alloc memory(failed == " + (failed == true ? "true)" : "false)") + "className == " + className);
                    }
                }

                // The outcome is true for NONE, true only for IfcSpace (case ignored) under
                // ONLY_FOR_SPACES, and false for any other setting. A CSG failure then turns it
                // false unless ExportWireframeForFailed is set.
                wasExported = false;
                if (this.project.ExportWired == WireframeGenerationType.NONE)
                {
                    wasExported = true;
                }
                else if (this.project.ExportWired == WireframeGenerationType.ONLY_FOR_SPACES)
                {
                    if (className.Equals("IfcSpace", StringComparison.InvariantCultureIgnoreCase) == true)
                    {
                        wasExported = true;
                    }
                }
                if (wasExported == true)
                {
                    if (failed == true)
                    {
                        if (this.project.ExportWireframeForFailed == true)
                        {
                        }
                        else
                        {
                            wasExported = false;
                        }
                    }
                }
                // A failure while writing or while releasing parked targets is logged together
                // with the wireframe flag, the CSG flag and the class name.
                try
                {
                    int parentId = ExportIndexedTriangleSetToBuffer(itriset, parametricObject, wasExported);
                    // Only a map owner returns a positive id here. Every parked target waiting
                    // on this map id in earlierMappedList is released.
                    if (parentId > -1)
                    {
                        foreach (var mapped in this.earlierMappedList)
                        {
                            if (parentId == mapped.parentId)
                            {
                                this.ExportITSToBuffer(mapped);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    this.project.ExceptionHappened = true;

                    Logger.Error("Object " + ((StringAttribute)(parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId"))).GetString() +
                        " can not be IfcGeometryExporter::ExportGeometry(): ExportIndexedTriangleSetToBuffer ('export'==" + (wasExported == true ? "true)" : "false)") + "(failed == " +
                            (failed == true ? "true)" : "false)") + "className == " + className);
                }
            }
        }

        /// <summary>
        /// This method constructs a new IndexedTrianlgeSet that contains no points and no indices.
        /// </summary>
        private IndexedTriangleSet GetNewIndexedTriangleSet()
        {
            IndexedTriangleSet result = new IndexedTriangleSet();
            result.Coord = new Coordinate();
            result.Normal = new Normal();
            // Solid false marks the set as two-sided in X3D terms; coordinates and normals start
            // empty so MergeIndexedTriangleSets can append to them.
            result.Solid = false;

            return result;
        }

        /// <summary>
        /// Converts geometry from an IFCProduct to an IndexedTriangleSet.
        /// </summary>
        public IndexedTriangleSet ConvertGeometry(ParametricObject parametricObject)
        {
            // Starts null. It becomes an empty placeholder when a mapped object has an invalid
            // face set, or the merged triangles when any face set tessellates.
            IndexedTriangleSet resultITS = null;

            // Zero native face sets returns null before any attribute is read, so objects without
            // geometry need neither Matrix nor ObjectType.
            int iFCPolygonalFaceSetCount = IfcProduct_GetIndexedFaceSetCount(parametricObject.Ptr);
            if (iFCPolygonalFaceSetCount == 0)
            {
                return null;
            }

            // When true, the placement is applied to the points here. When false, the points stay
            // in representation coordinates and ExportGeometry places them through
            // TransformationMatrix.
            var noMapping = !project.StoreMapping || (parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX, "MappingMatrix") == null);
            // Matrix is read for every object with face sets, mapped or not, because the texture
            // offset below always uses it.
            var getMatrix = (DoubleMatrixAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_DOUBLE_MATRIX, "Matrix");
            Matrix4d IFCPlacementMatrix = getMatrix.GetValue();

            List<IndexedTriangleSet> indexedTriangleSets = new List<IndexedTriangleSet>(iFCPolygonalFaceSetCount);

            for (int i = 0; i < iFCPolygonalFaceSetCount; i++)
            {
                IntPtr pIFCPolygonalFaceSet = IfcProduct_GetIndexedFaceSet(parametricObject.Ptr, i);
                // Each native pointer is wrapped on its own; an invalid face set is skipped, and
                // for a mapped object it produces the placeholder instead.
                SimpleIndexedFaceSet iFCPolygonalFaceSet = new SimpleIndexedFaceSet(pIFCPolygonalFaceSet);
                if (iFCPolygonalFaceSet.IsValid() == true)
                {
                    IndexedFaceSet x3dIndexedFaceSet = iFCPolygonalFaceSet.ToX3DIndexedFaceSet();

                    MFVec3f points = ((Coordinate)x3dIndexedFaceSet.Coord).Point;

                    Vec3d vec = new Vec3d();
                    // Each point is first placed (only when noMapping) and then scaled, and the
                    // result is written back into the face set's list before tessellation. With a
                    // factor of 1 and an identity placement, (2500, 0, 0) becomes (2.5, 0, 0).
                    for (int j = 0; j < points.Count; j++)
                    {
                        vec.X = points[j].X;
                        vec.Y = points[j].Y;
                        vec.Z = points[j].Z;
                        if (noMapping == true)
                        {
                            vec = vec * IFCPlacementMatrix;
                        }
                        points[j].X = (float)vec.X;
                        points[j].Y = (float)vec.Y;
                        points[j].Z = (float)vec.Z;
                        points[j] = points[j] * (lengthConversionFactor / 1000.0f);
                    }

                    // Tessellation turns polygons into triangles; a null result is dropped.
                    IndexedTriangleSet indexedTriangleSet = Tesselator.ConvertToIndexedTriangleSet(x3dIndexedFaceSet, false, false);
                    if (indexedTriangleSet != null)
                    {
                        indexedTriangleSets.Add(indexedTriangleSet);
                    }
                }
                else if (noMapping == false)
                {
                    //Such an outcome can result from a syntax error in the IFC model
                    resultITS = this.GetNewIndexedTriangleSet();
                }
            }

            // If any face set tessellated, the placeholder is replaced. If none did, the
            // placeholder or null is returned without texture or VRML output, though a placeholder
            // still gets its ids below.
            if (indexedTriangleSets.Count != 0)
            {
                // A single set is used as it is. Several sets are appended into a fresh empty set,
                // so the tessellator outputs themselves are left unchanged.
                if (indexedTriangleSets.Count == 1)
                {
                    resultITS = indexedTriangleSets[0];
                }
                else
                {
                    resultITS = this.GetNewIndexedTriangleSet();
                    foreach (IndexedTriangleSet its in indexedTriangleSets)
                    {
                        this.MergeIndexedTriangleSets(resultITS, its);
                    }
                }


                // ObjectType drives both the texture plane and the VRML appearance, and it is
                // compared case-sensitively against the upper-case keys.
                string objType = ((StringAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "ObjectType")).GetString();
                bool isHorizontal = this.horizontalAppearances.Contains(objType);

                TextureCoordinateGenerator coordinateGenerator = this.CreateTextureCoordinateGenerator(isHorizontal);
                Vec3d direction = new Vec3d();
                // The offset is the origin passed through the same placement and scale.
                // Subtracting it from each transformed direction removes what the placement adds
                // at the origin, so only the placement's linear part reaches the texture
                // parameters.
                Vec3d offset = new Vec3d();
                offset = offset * IFCPlacementMatrix;
                offset = offset * (lengthConversionFactor / 1000.0f);
                // Steps through groups of four, and the guard stops at a group with fewer than
                // three values. With eight parameters k takes 0 and 4, and the fourth value of
                // each group stays as built.
                for (int k = 0; k < coordinateGenerator.Parameter.Count; k += 4)
                {
                    if (k + 2 >= coordinateGenerator.Parameter.Count)
                    {
                        break;
                    }
                    direction.X = coordinateGenerator.Parameter[k + 0];
                    direction.Y = coordinateGenerator.Parameter[k + 1];
                    direction.Z = coordinateGenerator.Parameter[k + 2];
                    if (noMapping == true)
                    {
                        direction = direction * IFCPlacementMatrix;
                    }
                    direction = direction * (lengthConversionFactor / 1000.0f);
                    direction = direction - offset;
                    coordinateGenerator.Parameter[k + 0] = (float)direction.X;
                    coordinateGenerator.Parameter[k + 1] = (float)direction.Y;
                    coordinateGenerator.Parameter[k + 2] = (float)direction.Z;
                }
                resultITS.TexCoord = coordinateGenerator;
                
                // The Shape is written inside whatever Group Export has opened; shapes from
                // Convert have no enclosing Group. The set is written before SetIFCAttributes and
                // Optimize run.
                if (this.exportVrml == true)
                {
                    vrmlWriter.WriteNodeStart("Shape");
                    vrmlWriter.WriteField("geometry");
                    vrmlWriter.WriteNodeStart(resultITS.GetType().Name);
                    vrmlWriter.WriteField("coord", resultITS.Coord);
                    vrmlWriter.WriteMFieldStart("index", resultITS.Index);
                    vrmlWriter.WriteMFieldEnd();
                    vrmlWriter.WriteField("normal", resultITS.Normal);
                    vrmlWriter.WriteField("texCoord", resultITS.TexCoord);
                    vrmlWriter.WriteNodeEnd();

                    // A shape whose objType is not a key in appearanceTypes is written without an
                    // appearance. The lookup only happens when VRML output is on.
                    int index;
                    if (this.appearanceTypes.TryGetValue(objType, out index))
                    {
                        if (this.isDEFed[index] == true)
                        {
                            vrmlWriter.WriteField("appearance", String.Format("USE appearance_{0}", index));
                        }
                        else
                        {
                            vrmlWriter.WriteField("appearance", "DEF appearance_" + index + " " + this.appearances[index]);
                            this.isDEFed[index] = true;
                        }
                    }
                    vrmlWriter.WriteNodeEnd();
                }
            }
            //ExportIndexedTriangleSetToBuffer gets called where this method is called
            if (resultITS != null)
            {
                this.SetIFCAttributes(ref resultITS, parametricObject);
                // Ids are set before Optimize, and both also run on the empty placeholder.
                resultITS.Optimize();
            }
            return resultITS;
        }
        /// <summary>
        /// Appends the source's points and normals to target and shifts the source indices by the
        /// target's point count from before the append. A target with 4 points turns a source
        /// triangle 0,1,2 into 4,5,6. A null source or target leaves target unchanged.
        /// </summary>
        private void MergeIndexedTriangleSets(IndexedTriangleSet target, IndexedTriangleSet source)
        {
            if (source == null)
            {
                return;
            }
            if (target == null)
            {
                return;
            }
                // Read before the AddRange calls so the offset is the old point count.
                int srcOffset = ((Coordinate)target.Coord).Point.Count;

                if (source.Coord != null)
                {
                    ((Coordinate)target.Coord).Point.AddRange(((Coordinate)source.Coord).Point);
                }
                if (source.Normal != null)
                {
                    ((Normal)target.Normal).Vector.AddRange(((Normal)source.Normal).Vector);
                }
                foreach (var index in source.Index)
                {
                    target.Index.Add(index + srcOffset);
                }
        }

        /// <summary>
        /// Releases a parked target once its map source exists. It sections the source placed by
        /// the target's TransformationMatrix, then writes the target's own set, with an optional
        /// face set first, under the target's Xmp id and the map id. It returns -1 while the source
        /// is missing and the map id otherwise; ExportGeometry ignores the result.
        /// </summary>
        private int ExportITSToBuffer(EarlierMappedGeometryParams mapped)
        {
            //Get the source geometry
            IndexedTriangleSet sourceGeometry = null;
            if (this.mapSources.TryGetValue(mapped.parentId, out sourceGeometry) == true)
            {
                //Transform the source geometry
                var transformed = sourceGeometry * ((IndexedTriangleSet)(mapped.indexedTriangleSet)).TransformationMatrix;
                // The transformed copy is only used for sections, and it carries the target's ids
                // so that task Targets match the target object rather than the owner.
                transformed.Id = ((IndexedTriangleSet)(mapped.indexedTriangleSet)).Id;
                transformed.Id2 = ((IndexedTriangleSet)(mapped.indexedTriangleSet)).Id2;

                //Even though the export of the ITS might fail (because the attributes already exist) we want to apply the section tasks
                this.DoSection(transformed);
            }
            else
            {
                return -1;
            }

            // ifsid stays -1 when no face set is written, and that -1 is passed into the
            // association.
            int id = -1;
            int ifsid = -1;
            // This uses the same triangle limit rule as the direct export path. The wired branch
            // also writes a faced set.
            if (mapped.exportWired == true && (((IndexedTriangleSet)(mapped.indexedTriangleSet)).Index.Count / 3 < project.TrianglesLimit))
            {
                IndexedFaceSet ifs = ((IndexedTriangleSet)(mapped.indexedTriangleSet)).GetFacedSet();
                if (ifs != null)
                {
                    ifsid = BinaryGeometryExporter.ExportToBufferExt((X3DComposedGeometryNode)ifs, mapped.XmpId, mapped.parentId);
                    if (ifsid != -1)
                    {
                        ifsCounter++;
                        db.UpdatePlantItemGeometryAssociationExt(-1, ifsid, mapped.XmpId, modelId);
                    }
                }
            }
            id = BinaryGeometryExporter.ExportToBufferExt((X3DComposedGeometryNode)mapped.indexedTriangleSet, mapped.XmpId, mapped.parentId);
            if (id != -1)
            {
                itsCounter++;
                db.UpdatePlantItemGeometryAssociationExt(id, ifsid, mapped.XmpId, modelId);
            }
            return mapped.parentId;
        }

        /// <summary>
        /// Returns -1 when the object has no Xmp id, when the geometry is empty, or after writing
        /// unmapped or found-target geometry. It returns the map id for a map owner and -2 for a
        /// parked target. A set with a TransformationMatrix passes the emptiness check even without
        /// points.
        /// </summary>
        private int ExportIndexedTriangleSetToBuffer(IndexedTriangleSet indexedTriangleSet, ParametricObject parametricObject, bool exportWired)
        {
            //Id is not needed - they will be connected to targets not by Id, but by numeric range of Xmp ids

            int parentId = -1;  //The identifier under which the representation will be exported

            //If there is no Xmp ID yet, then we can not correlate geometry to anything
            if (parametricObject.XmpId == 0)
            {
                return -1;
            }
            
               //Export only non-empty geometries
            if ((indexedTriangleSet.TransformationMatrix != null) || ((((Coordinate)indexedTriangleSet.Coord).Point.Count > 0) && (indexedTriangleSet.Index.Count > 0)))
            {                
                // The default is the object's own Xmp id as the second id, meaning the geometry is
                // not mapped.
                int exportId = parametricObject.XmpId;
                // Mapping only applies with StoreMapping on and a MappedRepresentationId present;
                // the owner test checks that IsRepresentationMapOwner exists, not its value.
                if (this.project.StoreMapping == true && (parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG, "MappedRepresentationId") != null))
                {
                    //Mapping to use
                    exportId = (int)((ULongAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG, "MappedRepresentationId")).GetValue();
                    if (parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_BOOL, "IsRepresentationMapOwner") != null)//Owner
                    {
                        //Store the mapable geometry for usage
                        this.mapSources[exportId] = indexedTriangleSet;
                        // parentId is set only here, so only owners make ExportGeometry look
                        // through the parked targets.
                        parentId = exportId;

                        //Perform the transformation - no export
                        var transformed = indexedTriangleSet * indexedTriangleSet.TransformationMatrix;
                        transformed.Id = indexedTriangleSet.Id;
                        transformed.Id2 = indexedTriangleSet.Id2;
                        // The owner's placed copy is sectioned here; the untransformed set is only
                        // sectioned again below if the map id equals the object's own Xmp id.
                        DoSection(transformed);
                    }
                    else //Target
                    {
                        IndexedTriangleSet sourceGeometry = null;
                        bool map_source_represented = false;
                        // Tries attributes named MappedRepresentationId, MappedRepresentationId1,
                        // MappedRepresentationId2 and so on, up to CountMappedRepresentations - 1,
                        // and takes the first id with a stored source. With a count of 3 and a
                        // source only for the second id, ss 0 misses and ss 1 hits. A count of 0
                        // skips the loop and keeps the first id.
                        for (int ll = (int)((ULongAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG, "CountMappedRepresentations")).GetValue(), ss = 0; ss < ll; ++ss)
                        {
                            exportId = (int)((ULongAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG, (ss == 0 ? "MappedRepresentationId" : "MappedRepresentationId" + ss.ToString()))).GetValue();
                            if (this.mapSources.TryGetValue(exportId, out sourceGeometry) == true)
                            {
                                //Perform the transformation - no export
                                var transformed = sourceGeometry * indexedTriangleSet.TransformationMatrix;
                                transformed.Id = indexedTriangleSet.Id;
                                transformed.Id2 = indexedTriangleSet.Id2;
                                DoSection(transformed);
                                map_source_represented = true;
                                break;
                            }
                        }

                        // No source was found: exportId now holds the last id tried, and the
                        // target is parked under that id.
                        if (map_source_represented == false)
                        {
                            Logger.Warning("Program to start running on untested branch.\nObject " + ((StringAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId")).GetString());
                            EarlierMappedGeometryParams p;
                            p.indexedTriangleSet = indexedTriangleSet;
                            p.exportWired = exportWired;
                            p.parentId = exportId;
                            p.XmpId = parametricObject.XmpId;
                            // Each waiting target is kept once for each map id.
                            bool found = false;
                            foreach (var el in this.earlierMappedList)
                            {
                                if (el.parentId == exportId && el.XmpId == p.XmpId)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false)
                            {
                                this.earlierMappedList.Add(p);
                            }
                            // -2 is below the owner check in ExportGeometry, so nothing else
                            // happens for this object until ExportITSToBuffer writes it.
                            return -2;   //The parent is not known yet - handled upstream.
                        }
                    }
                }

                //Geometry exported under its own Xmp id gets the section check.
                if(exportId == parametricObject.XmpId)
                {
                    // Unmapped geometry is sectioned here in its placed form; found targets were
                    // already sectioned above through transformed copies.
                    DoSection(indexedTriangleSet);
                }

                int id;
                
                // The triangle count uses integer division: 299 indices give 99 triangles, and the
                // wireframe goes along only when that count is below TrianglesLimit. Otherwise the
                // else branch writes the triangle set alone.
                if (exportWired == true && (indexedTriangleSet.Index.Count / 3 < project.TrianglesLimit))
                {
                    // The face set is written first and associated with -1 as its triangle id; if
                    // the triangle set succeeds, the pair is linked by the second association.
                    IndexedFaceSet facedSet = indexedTriangleSet.GetFacedSet();
                    int facedSetId = -1;
                    if (facedSet != null)
                    {
                        facedSetId = BinaryGeometryExporter.ExportToBufferExt(facedSet, parametricObject.XmpId, exportId);
                        if (facedSetId != -1)
                        {
                            ifsCounter++;
                            db.UpdatePlantItemGeometryAssociationExt(-1, facedSetId, parametricObject.XmpId, modelId);
                        }
                    }

                    id = BinaryGeometryExporter.ExportToBufferExt(indexedTriangleSet, parametricObject.XmpId, exportId);
                    if (id == -1)                    
                    {
                        //Unable to export this representation, because the parent is not yet known (or it was not exported)                        
                        var index = new List<IndexedTriangleSet>();
                        // TryGetValue replaces the freshly made list, so the parked set joins an
                        // existing list for exportId when there is one. itsIndex keeps the object
                        // for the retry.
                        if (this.leftovers.TryGetValue(exportId, out index))
                        {
                            index.Add(indexedTriangleSet);
                            itsIndex[indexedTriangleSet] = parametricObject;
                        }
                        else
                        {
                            index = new List<IndexedTriangleSet>();
                            index.Add(indexedTriangleSet);
                            this.leftovers[exportId] = index;
                            itsIndex[indexedTriangleSet] = parametricObject;
                        }
                    }
                    else
                    {
                        itsCounter++;
                        db.UpdatePlantItemGeometryAssociationExt(id, facedSetId, parametricObject.XmpId, modelId);
                        
                        //If this was a parent for geometry previously unable to be parented, flush
                        if (exportId != parametricObject.XmpId)
                        {
                            // Only mapped writes flush the leftovers. The list is removed before
                            // the retries, so a retry that fails again starts a new list instead
                            // of changing the one being enumerated, and the retries use the
                            // current exportWired value.
                            List<IndexedTriangleSet> orphans = null;
                            if (this.leftovers.TryGetValue(exportId, out orphans))
                            {
                                this.leftovers.Remove(exportId);
                                foreach (IndexedTriangleSet o in orphans)
                                {
                                    this.ExportIndexedTriangleSetToBuffer(o, itsIndex[o], exportWired);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a wireframe a failed write is not parked; the set is simply not
                    // counted and not associated.
                    id = BinaryGeometryExporter.ExportToBufferExt(indexedTriangleSet, parametricObject.XmpId, exportId);
                    if (id != -1)
                    {
                        itsCounter++;
                        db.UpdatePlantItemGeometryAssociationExt(id, -1, parametricObject.XmpId, modelId);
                    }
                }
                // Still -1 unless the owner branch set it to the map id.
                return parentId;
            }
            // Empty geometry without a transform is neither written nor sectioned.
            return -1;
        }

        /// <summary>
        /// This methods sets the ID and ID2 of the IndexedTriangleSet based on the GlobalId
        /// and the InstanceId of the ParametricObject
        /// </summary>
        private void SetIFCAttributes(ref IndexedTriangleSet indexedTriangleSetToExport, ParametricObject parametricObject)
        {
            // Any exception while reading GlobalId, such as a missing attribute or one of another
            // type, leaves Id null; a failure reading InstanceId leaves Id2 at 0. DoSection later
            // matches task targets against these two values.
            try
            {
                indexedTriangleSetToExport.Id = ((StringAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_STRING, "GlobalId")).GetString();
            }
            catch
            {
                indexedTriangleSetToExport.Id = null;
            }

            try
            {
                indexedTriangleSetToExport.Id2 = ((ULongAttribute)parametricObject.GetAttribute(ATTRIBUTE_TYPE.ATTRIBUTE_TYPE_ULONG, "InstanceId")).GetValue();
            }
            catch
            {
                indexedTriangleSetToExport.Id2 = 0;
            }
            
        }

        /// <summary>
        /// Cuts a given ITS to produce sectional views, as with SectionTasks.
        /// </summary>
        /// <param name="indexedTriangleSet"></param>
        private void DoSection(IndexedTriangleSet indexedTriangleSet)
        {            
            // A task with null Targets takes every set. Otherwise the set must match by GlobalId
            // or by InstanceId as text, so an Id2 of 4711 matches the target "4711". Polygons
            // accumulate across calls, including repeated cuts of the same object.
            for (int j = 0; j < project.SectionTasks.Count; j++)
            {
                SectionTask task = project.SectionTasks[j];
                if (task.Targets != null)
                {
                    if (!task.Targets.Contains(indexedTriangleSet.Id) &&
                        !task.Targets.Contains(indexedTriangleSet.Id2.ToString()))
                    {
                        continue;
                    }
                }
                List<Polygonf> polygons = null;
                this.sections.TryGetValue(task, out polygons);
                // The list is created on the first match, so tasks that never match keep no entry
                // and ExportSections skips them.
                if (polygons == null)
                {
                    polygons = new List<Polygonf>();
                    this.sections[task] = polygons;
                }
                // The cutting plane comes from the first three values of PlanePoint and
                // PlaneNormal; the polygons are appended to the task's list.
                polygons.AddRange(indexedTriangleSet.Cut(new Vec3f(task.PlanePoint[0], task.PlanePoint[1], task.PlanePoint[2]), new Vec3f(task.PlaneNormal[0], task.PlaneNormal[1], task.PlaneNormal[2]), false));
            }
        }
    }
}
