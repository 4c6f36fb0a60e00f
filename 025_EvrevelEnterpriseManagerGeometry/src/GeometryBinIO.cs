namespace Evrevel.Enterprise.Manager.Geometry {
    using System;
    using System.Collections.Generic;

    using System.IO;

    using System.Runtime.InteropServices;
    using System.Diagnostics;
    using X3DSharp;
    using Common;

    /// <summary>
    /// This class enables exporting and importing of given geometry into binary files that are hardware accelerated.
    /// When exporting it checks for output file names:
    /// contents.dat      - the contents of buffer files (can be either 1 or more and is stored without header) (represents index of buffers)
    /// descriptors.dat   - geometry descriptors - holds bounding box, product id and geometry id (ID's are used for look up in ID files)
    /// instances.dat     - IDs for IFC export (can be either 0 or more - according to given number of instance files)
    /// 
    /// common files (have same nonzero number of files - numbering is: 1 - n) matched for the same geometry through the header
    /// 
    /// headers.n.dat     - generic header which identifies which geometry it would be (type) and where data is located (have to match numbering, others are independent)
    /// coordinates.n.dat - coordinate data for geometry (floats)
    /// indexes.n.dat     - indexes which prepare data from coordinates and normals to rendering structures (int)
    /// internals.n.dat   - internal geometry structures which are partly unknown - but establish ID for hiding (int)
    /// normals.n.dat     - normals for geometry (floats)
    /// textures.n.dat    - generalized texture coordinates (floats)
    /// matrices.n.dat    - matrices used for geometry transformation (including translation)
    /// </summary>
    public abstract class GeometryBinIO {

        /// <summary>
        /// maxSize is set in SetSizes to 1 GiB and is used as the rollover limit for every buffer
        /// file.
        /// </summary>
        protected static int maxSize;

        // computes sizes for structures
        protected GeometryBinIO() {
            SetSizes();
        }

        // computes original size of structures
        protected static void SetSizes() {
            // The sizes come from marshalled layouts, so they follow the Pack = 1 struct
            // definitions.
            DescriptorSize = (uint)Marshal.SizeOf(typeof(Descriptor));
            HeaderSize = (uint)Marshal.SizeOf(typeof(Header));
            FloatSize = (uint)Marshal.SizeOf(typeof(float));
            IntSize = (uint)Marshal.SizeOf(typeof(int));
            maxSize = 1073741824; // 1Gb
        }

        // size of given structures
        protected static uint HeaderSize;
        protected static uint DescriptorSize;
        protected static uint FloatSize;
        protected static uint IntSize;

        // names of files
        protected static string MOutputDirectory;          // directory where files should be read / written (project directory)

        protected static string ContentsFileName       = "contents";      // virtual document
        protected static string DescriptorsFileName    = "descriptors";   // bb of geometry - used for querying
        protected static string IdFileName             = "instances";     // IFC string IDs (if needed)
        protected static string HeaderFileName         = "headers";       // headers - "file header"
        protected static string CoordFileName          = "coordinates";   // coordinates of vertices
        protected static string NormalFileName         = "normals";       // normals of geometry
        protected static string TexCoordFileName       = "textures";      // generalized texture coordinates
        protected static string MatrixFileName         = "matrices";      // matrices of custom geometry
        protected static string IndexesFileName        = "indexes";       // (General) indexes into coords & normals
        protected static string InternalsFileName      = "internals";     // unknown internals - required
        protected static string BinExt                 = "dat";           // binary file extension

        // this structure holds reference location information (absolute - because file numbers are known before)
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected struct BlockRef {
            public byte bufNum;         // number of file where data block is located (count starting from 0)
            public uint offset;         // absolute offset into file where block begins (in bytes)
            public uint size;           // size of block (in bytes)
        }

        // this structure is used for descriptors of geometry
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected struct Descriptor {
            public uint id;             // unique IFC id of geometry
            public uint productId;      // product for which geometry is given

            // bounding box
            public float bbox_center_x;
            public float bbox_center_y;
            public float bbox_center_z;
            public float bbox_size_x;
            public float bbox_size_y;
            public float bbox_size_z;
        }

        // this structure holds file header which is stored before any data block in any file
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected struct Header {
            public byte nodeType;       // node type of given geometry
            public BlockRef coords;     // pointers to geometry location
            public BlockRef normals;    // normals
            public BlockRef texCoords;  // generalized texture coordinates
            public BlockRef indexes;    // indexes into buffers of source data - index buffer
            public BlockRef internals;  // renderer internals buffer - unknown
            public BlockRef matrix;     // matrix used for transformation
            public byte ccw;            // ccw flag
            public byte solid;          // solid flag
        }
    }

    /// <summary>
    /// Class performs exports into binary geometry files.
    /// </summary>
    public class GeometryExporter : GeometryBinIO {

        // for profiling only
        Stopwatch Clock;

        // dictionaries used for optimization
        static Dictionary<HeaderKey, Header> HeaderDictionary;
        static Dictionary<uint, BoundingBoxObject> BBDictionary;

        // enclosing object needed for structuring - key for header dictionary
        struct HeaderKey {
            public int id;                      // unique id of geometry
            public byte nodeType;               // node type of given geometry (identifies unique geometry)
        }
        
        // check whether files are closed
        private bool isClosed = true;

        public bool IsClosed { get { return isClosed; } }

        // writers for file access
        static BinaryWriter ContentsWriter;
        static BinaryWriter DescriptorsWriter;
        static BinaryWriter IdWriter;
        static BinaryWriter HeaderWriter;
        static BinaryWriter CoordWriter;
        static BinaryWriter NormalWriter;
        static BinaryWriter TexCoordWriter;
        static BinaryWriter MatrixWriter;
        static BinaryWriter IndexesWriter;
        static BinaryWriter InternalsWriter;

        // global header holder for consequent file filling
        static Header GlobalHeader;
        
        // header buffer number manipulated independently
        static byte HeaderBufNum;

        // exported geometry ID (id as unsigned integer starting from 1)
        static uint _exportGeometryId;

        // geometryIndex counter for debugging purposes only
        static int _geometryIndexCounter;

        // constructors
        public GeometryExporter(string directory) {

            Clock = new Stopwatch();

            GeometryBinIO.MOutputDirectory = directory;

            // initialize global header
            GlobalHeader = new Header();
            this.InitializeGlobalHeader();

            // initialize export id
            _exportGeometryId = 0;
            
            // open files
            this.OpenFiles();

            // create dictionaries needed for optimization
            HeaderDictionary = new Dictionary<HeaderKey, Header>();
            BBDictionary = new Dictionary<uint, BoundingBoxObject>();
        }

        public GeometryExporter(Project _project) : this(_project.GeometryDirectory)
        { }

        // destructors
        ~GeometryExporter() {
            CloseFiles();
        }


        public void ReopenFiles(){
            Clock.Start();

            // open main files

            ContentsWriter      = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, ContentsFileName + "." + BinExt), FileMode.Append, FileAccess.Write));
            DescriptorsWriter   = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, DescriptorsFileName + "." + BinExt), FileMode.Append, FileAccess.Write));
            IdWriter            = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, IdFileName + "." + BinExt), FileMode.Append, FileAccess.Write));

            // open buffer files
            HeaderWriter        = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.HeaderFileName       + "." + HeaderBufNum + "." + BinExt), FileMode.Append, FileAccess.Write));
            CoordWriter         = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.CoordFileName        + "." + GlobalHeader.coords.bufNum    + "." + BinExt), FileMode.Append, FileAccess.Write));
            NormalWriter        = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.NormalFileName       + "." + GlobalHeader.normals.bufNum   + "." + BinExt), FileMode.Append, FileAccess.Write));
            TexCoordWriter      = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.TexCoordFileName     + "." + GlobalHeader.texCoords.bufNum + "." + BinExt), FileMode.Append, FileAccess.Write));
            MatrixWriter        = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.MatrixFileName       + "." + GlobalHeader.matrix.bufNum    + "." + BinExt), FileMode.Append, FileAccess.Write));
            InternalsWriter     = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.InternalsFileName    + "." + GlobalHeader.internals.bufNum + "." + BinExt), FileMode.Append, FileAccess.Write));
            IndexesWriter       = new BinaryWriter(File.Open(Path.Combine(MOutputDirectory, GeometryBinIO.IndexesFileName      + "." + GlobalHeader.indexes.bufNum   + "." + BinExt), FileMode.Append, FileAccess.Write));
            
            isClosed = false;

            Clock.Stop();
        }

        public void CloseFiles() {
            Clock.Start();

            // close all file streams
            if (!isClosed) {
                ContentsWriter.Close();
                DescriptorsWriter.Close();
                IdWriter.Close();
                this.CloseBufferFiles();

                isClosed = true;
            }

            Clock.Stop();
        }


        /// CORE FUNCTIONS ///

        public int ExportToBuffer(X3DComposedGeometryNode geometry, int productId) {
            Clock.Start();

            // Strip sets return -1 before any file or counter is touched.
            if (geometry is IndexedTriangleStripSet) {
                Debug.Assert(false, "IndexedTriangleStripSet exporter is not developed yet!");
                return -1;
            }

            // check files for correct size
            CheckBufferFilesSize();
            
            // create descriptor and append it to index -- also increases geometry id counter
            AppendToGeometryIndex(((geometry.GetBoundingBox()).Rotate(geometry.TransformationMatrix)).BoundingBox(), (uint)productId);

            // build binary header
            Header header = FillBinaryHeader(geometry);

            // write data - header
            this.ExportHeader(header);

            // write data - coordinates
            this.ExportCoordinates(geometry);

            // update global header - because of offsets!
            this.UpdateGlobalHeader(header);

            // write data - matrix
            this.ExportMatrix(geometry);

            // write data - normals
            this.ExportNormals(geometry);

            // write data - indexes, internals, tex coords
            this.ExportRest(geometry);

            // write data - IFC IDs (numbers), if native geometry is IndexedTriangleSet (coming from BIM)
            if (geometry is IndexedTriangleSet) {
                this.ExportIfcIDs(geometry);
            }

            // update contents file
            AppendToContents(GeometryBinIO.HeaderSize, (uint)HeaderWriter.BaseStream.Length - GeometryBinIO.HeaderSize, GeometryExporter.HeaderBufNum);

            Clock.Stop();

            return (int)_exportGeometryId;
        }
        
        public int ExportToBufferExt(X3DComposedGeometryNode geometry, int productId, int sourceId) {
            Clock.Start();

            if (geometry is IndexedTriangleStripSet) {
                Debug.Assert(false, "IndexedTriangleStripSet exporter is not developed yet!");
                return -1;
            }

            // check files for correct size
            CheckBufferFilesSize();

            int newGeometryId = -1;

            // check for extended export (Tets, Spheres, Cylinders, Arcs)
            // export without coordinate (empty) and only with IDs (which is in case of only one scene and spheres forbidden)
            if (((geometry.Coord) as Coordinate).Point.Count == 0) {
                
                // create header from declaration
                Header header = FillBinaryHeader(geometry);
                Header refHeader;


                // try to find common information in Dictionary -- but copy in case of arc (because of IDs, which are based on center)
                if (HeaderDictionary.TryGetValue(this.CreateHeaderKey(sourceId, GetNodeType(geometry)), out refHeader)) {
                    // Only the data blocks and flags are copied. The matrix block stays as
                    // FillBinaryHeader set it, so each instance points at its own matrix, written
                    // below.
                    header.coords = refHeader.coords;
                    header.normals = refHeader.normals;
                    header.texCoords = refHeader.texCoords;
                    header.indexes = refHeader.indexes;
                    header.internals = refHeader.internals;
                    header.solid = refHeader.solid;
                    header.ccw = refHeader.ccw;

                    // create descriptor and append it to index -- also increases geometry id counter
                    newGeometryId = (int)AppendToGeometryIndex(((BBDictionary[(uint)sourceId]).Rotate(geometry.TransformationMatrix)).BoundingBox(), (uint)productId);
                    
                    // write data - header
                    this.ExportHeader(header);

                    // write data - IFC IDs (numbers), if native geometry is IndexedTriangleSet (coming from BIM)
                    this.ExportIfcIDs(geometry);

                    // write data - matrix
                    this.ExportMatrix(geometry);
                    // Only the matrix is written for this instance, so only the matrix offset
                    // advances. Coordinates, normals and the other blocks still belong to the
                    // referenced geometry.
                    GlobalHeader.matrix.offset += (uint)header.matrix.size;
                } else {
                    // Without a stored header for this source and type, nothing has been written
                    // yet and no id is consumed.
                    return -1; // not enough information for export
                }
            
            } else {

                // create header from declaration
                Header header = FillBinaryHeader(geometry);

                // since this is template geometry, the original geometry should be fresh and should be placed in the header dictionary (if not, you can't do much)
                HeaderKey coordHeaderKey = this.CreateHeaderKey(sourceId, 0xE9);
                Header refHeader;
                if (HeaderDictionary.TryGetValue(coordHeaderKey, out refHeader)) {
                    // The header keeps the tex coord, index, internals and matrix offsets from
                    // FillBinaryHeader, which were read before the advance below. Only the
                    // coordinate and normal blocks point back into the template's data.
                    header.coords = refHeader.coords;
                    header.normals = refHeader.normals;
                    // Coordinates and normals are reused from the template and are not written
                    // again, so their global offsets stay put. Tex coords, indexes, internals and
                    // the matrix are still written below, so their global offsets must advance by
                    // this header's sizes. Otherwise the next geometry would point at the same
                    // bytes.
                    GlobalHeader.texCoords.offset += (uint)header.texCoords.size;
                    GlobalHeader.indexes.offset += (uint)header.indexes.size;
                    GlobalHeader.internals.offset += (uint)header.internals.size;
                    GlobalHeader.matrix.offset += (uint)header.matrix.size;
                } else {
                    // no header? write data - coordinates and normals
                    this.ExportCoordinates(geometry);
                    this.ExportNormals(geometry);

                    // update global header - because of offsets!
                    this.UpdateGlobalHeader(header);
                }

                // if geometry can be BIM placeholder but does not contain transformation matrix
                if (geometry.TransformationMatrix != null || geometry is IndexedFaceSet) {
                    HeaderKey newHeaderKey = this.CreateHeaderKey(sourceId, GetNodeType(geometry));
                    if (!HeaderDictionary.ContainsKey(newHeaderKey)) {
                        HeaderDictionary.Add(newHeaderKey, header);
                        // The bounding box is kept unrotated per source, because each later
                        // instance rotates it with its own matrix.
                        if (!BBDictionary.ContainsKey((uint)sourceId)) {
                            BBDictionary.Add((uint)sourceId, geometry.GetBoundingBox());
                        }
                    }
                }

                // create descriptor and append it to index -- also increases geometry id counter
                newGeometryId = (int)AppendToGeometryIndex(((geometry.GetBoundingBox()).Rotate(geometry.TransformationMatrix)).BoundingBox(), (uint)productId);
                
                // write data - header
                this.ExportHeader(header);

                // write data - IFC IDs (numbers), if native geometry is IndexedTriangleSet (coming from BIM)
                this.ExportIfcIDs(geometry);

                // write data - matrix
                this.ExportMatrix(geometry);

                // write data - indexes, internals, tex coords
                this.ExportRest(geometry);
            }

            // update contents file
            AppendToContents(GeometryBinIO.HeaderSize, (uint)HeaderWriter.BaseStream.Length - GeometryBinIO.HeaderSize, GeometryExporter.HeaderBufNum);

            Clock.Stop();

            return newGeometryId;
        }

        HeaderKey CreateHeaderKey(int id, Byte nodeType) {
            return new HeaderKey { id = id, nodeType = nodeType };
        }


        /// <summary>
        /// Implements method which returns total time of export (since object definition)
        /// </summary>
        /// <returns></returns>
        public long ElapsedMilliseconds() {
            if (Clock == null) { return 0; } 
            return Clock.ElapsedMilliseconds;
        }


        /// UTILITY FUNCTIONS ///

        // general ways how to export things
        // fills-in global header with initial offsets
        private void InitializeGlobalHeader() {
            // Buffer files are numbered from 1, so the first files are e.g. coordinates.1.dat.
            GlobalHeader.coords.bufNum = 1;
            GlobalHeader.coords.offset = 0;

            GlobalHeader.normals.bufNum = 1;
            GlobalHeader.normals.offset = 0;

            GlobalHeader.texCoords.bufNum = 1;
            GlobalHeader.texCoords.offset = 0;

            GlobalHeader.indexes.bufNum = 1;
            GlobalHeader.indexes.offset = 0;

            GlobalHeader.internals.bufNum = 1;
            GlobalHeader.internals.offset = 0;

            GlobalHeader.matrix.bufNum = 1;
            GlobalHeader.matrix.offset = 0;
        }

        // check buffer files for correct size
        private void CheckBufferFilesSize() {
            // closed files? open it
            if (isClosed) { this.OpenFiles(); }
            
            // flush everything, if exceeding some limit, reopen appropriate file
            HeaderWriter.Flush();
            CoordWriter.Flush();
            NormalWriter.Flush();
            TexCoordWriter.Flush();
            IndexesWriter.Flush();
            InternalsWriter.Flush();
            MatrixWriter.Flush();

            // Sizes are checked before this geometry is written, so a file can pass maxSize by up
            // to one geometry's block before it rolls over.
            if (HeaderWriter.BaseStream.Length > maxSize){ // 1Gb - this stays constant!
                // The header file number is tracked apart from GlobalHeader. Contents entries
                // carry it so a reader can find which header file a geometry's header is in.
                ReopenBufferFile(ref HeaderWriter, GeometryBinIO.HeaderFileName, HeaderBufNum += 1); 
            }
            if (CoordWriter.BaseStream.Length > maxSize){
                // After a rollover the next block starts at offset 0 in the new file. Headers
                // written from now on carry the new buffer number.
                ReopenBufferFile(ref CoordWriter, GeometryBinIO.CoordFileName, GlobalHeader.coords.bufNum += 1);
                GlobalHeader.coords.offset = 0;
            }
            if (NormalWriter.BaseStream.Length > maxSize){
                ReopenBufferFile(ref NormalWriter, GeometryBinIO.NormalFileName, GlobalHeader.normals.bufNum += 1);
                GlobalHeader.normals.offset = 0;
            }
            if (TexCoordWriter.BaseStream.Length > maxSize){
                ReopenBufferFile(ref TexCoordWriter, GeometryBinIO.TexCoordFileName, GlobalHeader.texCoords.bufNum += 1);
                GlobalHeader.texCoords.offset = 0;
            }
            if (IndexesWriter.BaseStream.Length > maxSize){
                ReopenBufferFile(ref IndexesWriter, GeometryBinIO.IndexesFileName, GlobalHeader.indexes.bufNum += 1);
                GlobalHeader.indexes.offset = 0;
            }
            if (InternalsWriter.BaseStream.Length > maxSize){
                ReopenBufferFile(ref InternalsWriter, GeometryBinIO.InternalsFileName, GlobalHeader.internals.bufNum += 1);
                GlobalHeader.internals.offset = 0;
            }
            if (MatrixWriter.BaseStream.Length > maxSize){
                ReopenBufferFile(ref MatrixWriter, GeometryBinIO.MatrixFileName, GlobalHeader.matrix.bufNum += 1);
                GlobalHeader.matrix.offset = 0;
            }
        }

        /***********************/
        /* File manipulation functions */
        /***********************/
        protected void OpenFiles() {
            if (isClosed) {
                // start with header buffer file 1
                GeometryExporter.HeaderBufNum = 1;

                ReopenFiles();

                // open descriptor file - update null entry
                if (_exportGeometryId == 0) { AppendToContents(0, 0, 0); }
            }
        }

        /// <summary>
        /// This function does not close ContentsWriter, DescriptorsWriter
        /// and IdWriter as those should remain opened because of the program flow
        /// </summary>
        protected void CloseBufferFiles() {
            HeaderWriter.Close();
            CoordWriter.Close();
            NormalWriter.Close();
            TexCoordWriter.Close();
            MatrixWriter.Close();
            IndexesWriter.Close();
            InternalsWriter.Close();
        }

        protected void ReopenBufferFile(ref BinaryWriter writer, string name, byte bufNum) {
            // close file
            writer.Close();

            // reopen it with new buffer number
            writer = new BinaryWriter(File.Open(Path.Combine(GeometryExporter.MOutputDirectory, name + "." + bufNum + "." + GeometryBinIO.BinExt), FileMode.Append, FileAccess.Write));
        }


        /*******************/
        /* Contents export */
        /*******************/
        protected static void AppendToContents(uint size, uint offset, uint buffer) {
            // write content
            ContentsWriter.Write(buffer);
            ContentsWriter.Write(offset);
            ContentsWriter.Write(size);

            ContentsWriter.Flush();
        }


        /***********************/
        /* Descriptor exporter */
        /***********************/

        // updates geometry index file and returns id of geometry instance (return type change due to sphere problem)
        private static uint AppendToGeometryIndex(Vec3f[] boundingBox, uint productId) {

            // create buffer and descriptor
            Byte[] dBuffer = new Byte[GeometryBinIO.DescriptorSize];
            GeometryBinIO.Descriptor descriptor = new GeometryBinIO.Descriptor();

            // use single export counter
            _exportGeometryId += 1;

            descriptor.id = _exportGeometryId;
            _geometryIndexCounter += 1;

            // fill-in product
            descriptor.productId = productId;

            // fill boundingbox
            descriptor.bbox_center_x = boundingBox[1].X;
            descriptor.bbox_center_y = boundingBox[1].Y;
            descriptor.bbox_center_z = boundingBox[1].Z;
            descriptor.bbox_size_x = boundingBox[0].X;
            descriptor.bbox_size_y = boundingBox[0].Y;
            descriptor.bbox_size_z = boundingBox[0].Z;

            // write it into file
            unsafe {
                // The descriptor is marshalled with Pack = 1, so each record is 2 * 4 + 6 * 4 = 32
                // bytes with no padding.
                fixed (byte* pBuffer = &dBuffer[0]) {
                    Marshal.StructureToPtr(descriptor, new IntPtr(pBuffer), false);
                }
            }


            DescriptorsWriter.Write(dBuffer);
            DescriptorsWriter.Flush();

            // return id for future use with geometry files
            return descriptor.id;
        }


        /*********************/
        /* assisting methods */
        /*********************/

        // maps geometry to node type --  used for export
        protected static Byte GetNodeType(X3DComposedGeometryNode geometry) {
            if (geometry is IndexedFaceSet) {
                return 0xE9;
            } else if (geometry is IndexedTriangleSet) {
                return 0xEC;
            } else if (geometry is IndexedTriangleStripSet) {
                return 0xED;
            }

            return 0;
        }

        // create and return header with corresponding offset (right after position of global header) and buffer number
        protected static GeometryBinIO.Header FillBinaryHeader(X3DComposedGeometryNode geometry) {

            Header h = new Header();
            h.coords = new BlockRef();
            h.normals = new BlockRef();
            h.texCoords = new BlockRef();
            h.internals = new BlockRef();
            h.indexes = new BlockRef();
            h.matrix = new BlockRef();


            MFInt32 indexes = null;
            MFInt32 internals = null;
            Matrix4f matrix = null;

            // Matching is on the exact runtime type name, so subclasses of these types fall to the
            // default case.
            switch (geometry.GetType().ToString()) {
                case "X3DSharp.IndexedTriangleSet":
                    indexes = ((IndexedTriangleSet)geometry).Index;
                    internals = ((IndexedTriangleSet)geometry).Internals;
                    matrix = ((IndexedTriangleSet)geometry).TransformationMatrix;
                    break;
                case "X3DSharp.IndexedFaceSet":
                    indexes = ((IndexedFaceSet)geometry).Index;
                    internals = ((IndexedFaceSet)geometry).Internals;
                    matrix = ((IndexedFaceSet)geometry).TransformationMatrix;
                    break;
                // default is to leave stuff uninitialized
            }

            // get node type
            h.nodeType = GetNodeType(geometry);

            // initialize matrix to zero
            h.matrix.size = 0;
            h.matrix.offset = 0;
            h.matrix.bufNum = 0;

            // if no matrix, no problem
            if (matrix != null) {
                // A matrix is 16 floats, which is 64 bytes.
                h.matrix.size = 16 * GeometryBinIO.FloatSize;
                h.matrix.offset = GeometryExporter.GlobalHeader.matrix.offset;
                h.matrix.bufNum = GeometryExporter.GlobalHeader.matrix.bufNum;
            }

            // return when coordinates not given (no export of coordinates)
            if (((Coordinate)geometry.Coord).Point.Count == 0) {
                return h;
            }

            // coordinates have size x3 (x, y, z) values
            h.coords.size = (uint)(((Coordinate)geometry.Coord).Point.Count * 3) * GeometryBinIO.FloatSize;
            h.coords.offset = GeometryExporter.GlobalHeader.coords.offset;
            h.coords.bufNum = GeometryExporter.GlobalHeader.coords.bufNum;

            // indexes
            h.indexes.size = (uint)indexes.Count * GeometryBinIO.IntSize;
            h.indexes.offset = GeometryExporter.GlobalHeader.indexes.offset;
            h.indexes.bufNum = GeometryExporter.GlobalHeader.indexes.bufNum;

            // normals
            h.normals.size = (uint)(((Normal)geometry.Normal).Vector.Count * 3) * GeometryBinIO.FloatSize;
            h.normals.offset = GeometryExporter.GlobalHeader.normals.offset;
            h.normals.bufNum = GeometryExporter.GlobalHeader.normals.bufNum;

            // texture coordinates
            h.texCoords.size = (uint)(geometry.TexCoord != null ? ((TextureCoordinateGenerator)geometry.TexCoord).Parameter.Count * GeometryBinIO.FloatSize : 0);
            h.texCoords.offset = GeometryExporter.GlobalHeader.texCoords.offset;
            h.texCoords.bufNum = GeometryExporter.GlobalHeader.texCoords.bufNum;

            // internals
            h.internals.size = (uint)internals.Count * GeometryBinIO.IntSize;
            h.internals.offset = GeometryExporter.GlobalHeader.internals.offset;
            h.internals.bufNum = GeometryExporter.GlobalHeader.internals.bufNum;

            // The flags are stored as a byte each, 0 or 1.
            h.ccw = Convert.ToByte(geometry.Ccw);
            h.solid = Convert.ToByte(geometry.Solid);
            return h;
        }

        // fills-in global header with offsets
        private void UpdateGlobalHeader(Header header) {
            GeometryExporter.GlobalHeader.coords.offset += (uint)header.coords.size;
            GeometryExporter.GlobalHeader.normals.offset += (uint)header.normals.size;
            GeometryExporter.GlobalHeader.texCoords.offset += (uint)header.texCoords.size;
            GeometryExporter.GlobalHeader.indexes.offset += (uint)header.indexes.size;
            GeometryExporter.GlobalHeader.internals.offset += (uint)header.internals.size;
            GeometryExporter.GlobalHeader.matrix.offset += (uint)header.matrix.size;
        }


        /**********************/
        /* General X3D export */
        /**********************/
        protected unsafe void ExportHeader(Header header) {
            Byte[] hBuffer = new Byte[GeometryBinIO.HeaderSize];

            // write it into file
            fixed (byte* pBuffer = &hBuffer[0]) {
                Marshal.StructureToPtr(header, new IntPtr(pBuffer), false);
            }

            HeaderWriter.Write(hBuffer, 0, (int)GeometryBinIO.HeaderSize);
            HeaderWriter.Flush();
        }

        // IFC format exporter
        protected void ExportIfcIDs(X3DComposedGeometryNode geometry) {

            // Only IndexedTriangleSet writes IDs. For other types this call writes nothing.
            if (geometry is IndexedTriangleSet) {

                IndexedTriangleSet mygeometry = (IndexedTriangleSet)geometry;

                // add fake customID
                if (mygeometry.Id == null) {
                    mygeometry.Id = "XMpLant";
                }

                // BinaryWriter writes each string with a length prefix, so records vary in length
                // and must be read back in sequence.
                IdWriter.Write(mygeometry.Id);
                IdWriter.Write(mygeometry.Id2);
                IdWriter.Flush();
            }
        }

        // Matrix exporter
        protected void ExportMatrix(X3DComposedGeometryNode geometry) {

            // custom geometry can have matrix
            Matrix4f mat = null;
            if (geometry is IndexedFaceSet) {
                mat = ((IndexedFaceSet)geometry).TransformationMatrix;
            }
            // geometry only without colored and textured flext are: Spheres, Cylinders and Arcs
            else if (geometry is IndexedTriangleSet) {
                mat = ((IndexedTriangleSet)geometry).TransformationMatrix;
            }

            // if matrix is not given or write it out
            if (mat != null) {
                // Every element of mat.Get() is written, and the header reserves 16 floats for it,
                // so the two sizes must agree for offsets to stay in step.
                float[] mBuffer = mat.Get();

                for (int i = 0; i < mBuffer.Length; i++) {
                    MatrixWriter.Write(mBuffer[i]);
                }
            }
        }

        // Coordinate exporter
        protected void ExportCoordinates(X3DComposedGeometryNode geometry) {

            // write out coordinates
            for (int i = 0; i < ((Coordinate)geometry.Coord).Point.Count; i++) {
                Vec3f point = ((Coordinate)geometry.Coord).Point[i];

                CoordWriter.Write(point.X);
                CoordWriter.Write(point.Y);
                CoordWriter.Write(point.Z);
            }

            CoordWriter.Flush();
        }

        // Normal exporter
        protected void ExportNormals(X3DComposedGeometryNode geometry) {
            // write out normals
            foreach (Vec3f normal in ((Normal)geometry.Normal).Vector) {
                NormalWriter.Write(normal.X);
                NormalWriter.Write(normal.Y);
                NormalWriter.Write(normal.Z);
            }

            NormalWriter.Flush();
        }

        // Indexes and internals and textures exporter
        protected void ExportRest(X3DComposedGeometryNode geometry) {
            int[] _src;
            Byte[] _dst;
            MFInt32 index = null;
            MFInt32 internals = null;

            switch (geometry.GetType().ToString()) {
                case "X3DSharp.IndexedTriangleSet":
                    index = ((IndexedTriangleSet)geometry).Index;
                    internals = ((IndexedTriangleSet)geometry).Internals;
                    break;
                case "X3DSharp.IndexedFaceSet":
                    index = ((IndexedFaceSet)geometry).Index;
                    internals = ((IndexedFaceSet)geometry).Internals;
                    break;
                // default is to leave stuff uninitialized
            }

            // Each int takes 4 bytes. Buffer.BlockCopy counts bytes, so the length must be the
            // element count times 4.
            _src = index.ToArray();
            _dst = new Byte[_src.Length * 4];
            Buffer.BlockCopy(_src, 0, _dst, 0, _dst.Length);

            // write indexes
            IndexesWriter.Write(_dst);

            // write internals
            _src = internals.ToArray();
            _dst = new Byte[_src.Length * 4];
            Buffer.BlockCopy(_src, 0, _dst, 0, _dst.Length);
            InternalsWriter.Write(_dst);

            // write texture coordinates if non-null
            if (geometry.TexCoord != null) {
                float p;
                foreach (float param in ((TextureCoordinateGenerator)geometry.TexCoord).Parameter) {
                    p = (float)param;
                    TexCoordWriter.Write(p);
                }

                TexCoordWriter.Flush();
            }

            IndexesWriter.Flush();
            InternalsWriter.Flush();
        }

        private bool BufferSizeCorrect(BinaryWriter bw, BlockRef br) {
            // True when the file is still shorter than the end of the given block.
            return bw.BaseStream.Length < (br.size + br.offset);
        }
    }
}
