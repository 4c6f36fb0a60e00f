// Stand-in for the native IFC engine (ifcengine.dll and its P/Invoke class), which can't be had here.
// A plain stand-in: no engine is loaded, so no model can be opened or created (the model functions
// return handle 0, the engine's "failed" answer) and every query on a handle finds nothing.
// Only the members that Ifc.IfcEngine (043) calls are present.
using System;

namespace Ifc.IfcEngine
{
    /// <summary>Type codes of the engine's attribute values, as 043's IfcEngineCommand uses them.</summary>
    public enum iTypes
    {
        sdaiADB = 1,
        sdaiAGGR = 2,
        sdaiBOOLEAN = 4,
        sdaiENUM = 5,
        sdaiINSTANCE = 6,
        sdaiINTEGER = 7,
        sdaiLOGICAL = 8,
        sdaiREAL = 9,
        sdaiSTRING = 10,
        sdaiUNICODE = 11,
    }

    public static class IfcEngine
    {
        // Models
        public static int sdaiOpenModelBN(int repository, string fileName, string schemaName) { return 0; }
        public static int sdaiCreateModelBN(int repository, string fileName, string schemaName) { return 0; }
        /// <summary>
        /// Writes no file in this stub, while the engine saves the model under fileName.
        /// </summary>
        public static void sdaiSaveModelBN(int model, string fileName) { }
        public static void sdaiCloseModel(int model) { }
        public static int getTimeStamp(int model) { return 0; }
        public static void SetSPFFHeader(int model, string description, string implementationLevel, string name, string timeStamp,
            string author, string organization, string preprocessorVersion, string originatingSystem, string authorization, string fileSchema) { }

        // Schema
        public static int sdaiGetEntity(int model, string entityName) { return 0; }
        /// <summary>
        /// Every out pointer here is IntPtr.Zero, which Marshal.PtrToStringAnsi turns into null,
        /// while the engine hands back a pointer to the name.
        /// </summary>
        public static void engiGetEntityName(int entity, int valueType, out IntPtr name) { name = IntPtr.Zero; }
        public static int engiGetEntityNoArguments(int entity) { return 0; }
        public static void engiGetEntityArgumentName(int entity, int index, int valueType, out IntPtr name) { name = IntPtr.Zero; }
        public static void engiGetEntityArgumentType(int entity, int index, ref int argumentType) { }

        // Instances
        public static int sdaiGetEntityExtentBN(int model, string entityName) { return 0; }
        public static int xxxxGetEntityAndSubTypesExtentBN(int model, string entityName) { return 0; }
        public static int sdaiCreateInstanceBN(int model, string entityName) { return 0; }
        public static int sdaiGetInstanceType(int instance) { return 0; }
        public static void sdaiGetAttrBN(int instance, byte[] attributeName, int valueType, out IntPtr value) { value = IntPtr.Zero; }
        public static void sdaiGetAttrBN(int instance, string attributeName, int valueType, out int value) { value = 0; }
        public static void sdaiGetAttrBN(int instance, string attributeName, int valueType, out double value) { value = 0; }
        public static void sdaiPutAttrBN(int instance, string attributeName, int valueType, byte[] value) { }
        public static void sdaiPutAttrBN(int instance, string attributeName, int valueType, string value) { }
        public static void sdaiPutAttrBN(int instance, string attributeName, int valueType, int value) { }
        public static void sdaiPutAttrBN(int instance, string attributeName, int valueType, ref int value) { }
        public static void sdaiPutAttrBN(int instance, string attributeName, int valueType, ref double value) { }

        // Aggregates
        public static int sdaiGetMemberCount(int aggregate) { return 0; }
        public static void engiGetAggrType(int aggregate, ref int aggregateType) { }
        public static void engiGetAggrElement(int aggregate, int index, int valueType, out IntPtr value) { value = IntPtr.Zero; }
        public static void engiGetAggrElement(int aggregate, int index, int valueType, out int value) { value = 0; }
        public static void engiGetAggrElement(int aggregate, int index, int valueType, out double value) { value = 0; }
        public static int sdaiCreateAggrBN(int instance, byte[] attributeName) { return 0; }
        public static void sdaiAppend(int aggregate, int valueType, int value) { }
        public static void sdaiAppend(int aggregate, int valueType, ref double value) { }

        // ADB (typed values of SELECT attributes)
        public static int sdaiCreateADB(int valueType, ref int value) { return 0; }
        public static int sdaiCreateADB(int valueType, ref double value) { return 0; }
        public static int sdaiCreateADB(int valueType, byte[] value) { return 0; }
        public static int sdaiGetADBType(int adb) { return 0; }
        public static void sdaiGetADBTypePath(int adb, int typeNameNumber, out IntPtr path) { path = IntPtr.Zero; }
        public static void sdaiPutADBTypePath(int adb, int pathCount, byte[] path) { }
        public static void sdaiGetADBValue(int adb, int valueType, out IntPtr value) { value = IntPtr.Zero; }
        public static void sdaiGetADBValue(int adb, int valueType, out int value) { value = 0; }
        public static void sdaiGetADBValue(int adb, int valueType, out double value) { value = 0; }
    }
}
