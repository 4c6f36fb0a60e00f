using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    /// <summary>
    /// Provides access to the native methods of the IfcWrapper.
    /// </summary>
    public class IfcImporterNative
    {
        public const string IfcLoaderDll = "IFC.Native.dll";

        /// <summary>
        /// Load in a object tree and transform it into a semantic model.
        /// </summary>
        /// <param name="loaderPtr">A pointer to the IFC loader application instance.</param>
        /// <param name="filename">The step file that contains the program data to parse into an object tree.</param>
        /// <param name="databasePath">The location of the yet to be created database to extract the object tree to.</param>
        /// <param name="schemaPath">The location of the IFC express schema file that defines the semantic model.</param>
        /// <param name="schemaName">The name of the IFC express schema.</param>
        /// <returns>A pointer to an object of type Evrevel.Enterprise.Manager.Plugins.Ifc.ParametricObject.</returns>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr LoadFile(IntPtr loaderPtr, string filename,
                                             string databasePath, string schemaPath, string schemaName);

        /// <summary>
        /// Returns an int and takes a cursor, so a load can run over repeated calls instead of one
        /// blocking call.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern int LoadFileStepwise(IntPtr loaderPtr, string filename,
                                     string databasePath, string schemaPath,
                                     string schemaName, int cursor);

        /// <summary>
        /// Used to release the EDM database after a failed database load.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr CloseEDMDatabase();

        /// <summary>
        /// Gets a pointer to the root object of the object tree.
        /// </summary>
        /// <param name="loaderPtr">A pointer to the IFC loader instance.</param>
        /// <returns>A pointer to the root object of the object tree.</returns>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr GetRootObject(IntPtr loaderPtr);

        /// <summary>
        /// The delegate is passed to native code; the caller must keep it referenced for as long as
        /// the loader may call it, or the garbage collector can collect it.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern void RegisterIncrementalPostProcessor(IntPtr loaderPtr, MulticastDelegate x);

        [DllImport(IfcLoaderDll)]
        public static extern void RegisterMessageHandler(IntPtr loaderPtr, MulticastDelegate x);

        [DllImport(IfcLoaderDll)]
        public static extern IntPtr GetCurrentProduct(IntPtr loaderPtr);

        [DllImport(IfcLoaderDll)]
        public static extern IntPtr GetLastMessage(IntPtr loaderPtr);


        /// <summary>
        /// Loads the object tree from a model database instead of a step file, with the same schema
        /// path and name as LoadFile.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr LoadDatabase(IntPtr loaderPtr, string path, string password, string databaseName,
            string databaseRepository, string databaseModel, bool isOpen, int modelId, int collectionId, string schemaPath, string schemaName);

        /// <summary>
        /// Database counterpart of LoadFileStepwise, also driven by a cursor.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern int LoadStepWiseFromDatabase(IntPtr loaderPtr, string path,
                                string password, string databaseName, string databaseRepository,
                                string databaseModel, bool isOpen, int modelId, int repId,
                                int collectionId, string schemaPath, string schemaName, int cursor);

        /// <summary>
        /// Create a new instance to use the IFC loader.
        /// </summary>
        /// <returns>A pointer to a new instance of the IFC loader.</returns>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr CreateNewLoaderInstance();

        /// <summary>
        /// A loader instance created without mapping, unlike CreateNewLoaderInstance.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern IntPtr CreateNewLoaderInstanceNoMapping();

        /// <summary>
        /// Deletes a instance using the IFC loader.
        /// </summary>
        /// <param name="loaderPtr">The pointer to instance.</param>
        [DllImport(IfcLoaderDll)]
        public static extern void DeleteInstance(IntPtr loaderPtr);


        /// <summary>
        /// Get conversion factor from the IFC file to meters. (1 if no IfcUnitAssignment or IfcProject.)
        /// </summary>
        /// <param name="loaderPtr">Pointer to the IFC loader instance.</param>
        /// <returns>Length conversion factor from the IFC file to meters.</returns>
        [DllImport(IfcLoaderDll)]
        public static extern float LengthConversionFactor(IntPtr loaderPtr);

        /// <summary>
        /// Together with MessageAtIndex, lets managed code read the loader's messages by index from
        /// 0 to count minus 1.
        /// </summary>
        [DllImport(IfcLoaderDll)]
        public static extern int MessageCount(IntPtr loaderPtr);

        [DllImport(IfcLoaderDll)]
        public static extern IntPtr MessageAtIndex(IntPtr loaderPtr, int index);

        //Function to create a table.
        //returns its index which will be needed for futher operation.
        [DllImport("IFC.Native.dll")]
        public static extern UInt32 CreateTable(string TableName, int NumberOfcols);

        //Functions to create rows on the table and
        //insert values  into them.
        [DllImport("IFC.Native.dll")]
        public static extern UInt32 CreateTableInstanceColumn(UInt32 TableId, string ColumnName, int ColDataType);
        /// <summary>
        /// The table functions name the library directly; it must stay equal to IfcLoaderDll so
        /// every import binds to the same module.
        /// </summary>
        [DllImport("IFC.Native.dll")]
        public static extern UInt32 InsertTableRow(UInt32 TableId);

        [DllImport("IFC.Native.dll")]
        public static extern UInt32 SetTablecolumnValue(UInt32 TableId, UInt32 RowNumber, UInt32 ColNumber, double colValue);

        [DllImport("IFC.Native.dll")]
        public static extern UInt32 SetTablecolumnValueInstanceType(UInt32 TableId, UInt32 RowNumber, UInt32 ColNumber, UInt32 colValue, UInt32 no, UInt32 colValue2, UInt32 colValue3, string ColValue3);

        [DllImport("IFC.Native.dll")]
        public static extern UInt32 SetTablecolumnValueInstanceTypeOne(UInt32 TableId, UInt32 RowNumber, UInt32 ColNumber, UInt32 colValue);
    }
}
