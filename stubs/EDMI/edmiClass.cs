// Stand-in for the EDM database's native client API (edmiExec.dll behind the edmiClass base class of
// soltaDex, and EDM's EDMException), which can't be had here: an EDM server is a database server that
// no served package replaces. A plain stand-in: no server context can be made (the context functions
// return a null handle), every other call finds nothing, and the error functions report that no EDM
// server is reachable. Only the members that soltaDex (038) calls are present.
using System;
using System.Runtime.InteropServices;

namespace soltaDex
{
    public class edmiClass
    {
        /// <summary>Error code reported by every call: the EDM server is unavailable.</summary>
        private const int NoServer = 2;
        private static readonly IntPtr NoServerText = Marshal.StringToHGlobalAnsi("No EDM server is available (edmiExec.dll is not installed)");

        public int MLastErrorCode;
        public string MLastErrorText;

        public int LastErrorCode { get { return MLastErrorCode; } }

        /// <summary>Throws an EDMException carrying Message and the error of the last call, if it failed.</summary>
        protected void edmiErrorTest(ref string Message)
        {
            // edmiErrorQuery gives the fixed code 2 in this stub, so edmiErrorTest throws an
            // EDMException after every call, even one that would succeed. The native library
            // reports the error of the last call, so calls that succeed pass there.
            MLastErrorCode = edmiErrorQuery();
            if (MLastErrorCode != 0)
            {
                MLastErrorText = Message + " " + Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                throw new EDMException(MLastErrorText, MLastErrorCode);
            }
        }

        // Errors
        public static int edmiErrorQuery() { return NoServer; }
        /// <summary>
        /// Ignores ErrorCode and always returns the same no-server text, allocated once with
        /// StringToHGlobalAnsi. The native call gives the text that belongs to the code passed.
        /// </summary>
        public static IntPtr edmiErrorText(int ErrorCode) { return NoServerText; }
        public static int edmiContextErrorCode(IntPtr ServerContext) { return NoServer; }
        public static int edmiRstErrorCode(IntPtr Rst) { return NoServer; }
        public static int edmiRstAPIErrorCode(IntPtr Rst) { return NoServer; }
        /// <summary>
        /// A fixed 0 whatever result set is passed, while every other status function here answers
        /// with the no-server code 2.
        /// </summary>
        public static int edmiUserDefinedStatus(IntPtr Rst) { return 0; }
        public static int edmiDefineTrace(int Function, int Condition, int FileSize, string FileName) { return NoServer; }

        // Server contexts and databases
        public static IntPtr edmiDefineTCPServerContextEx(string ContextName, int Options, string User, string Group, string Password, string Host, string Port) { return IntPtr.Zero; }
        public static IntPtr edmiDefineLocalServerContextEx(string ContextName, int Options, string User, string Group, string Password, string Location, string DatabaseName, string DBPassword) { return IntPtr.Zero; }
        public static IntPtr edmiDefineServerContextLocalContext(string ContextName) { return IntPtr.Zero; }
        public static int edmiTestConnection(IntPtr ServerContext) { return NoServer; }
        public static int edmiCreateDatabase(IntPtr ServerContext, string Location, string DatabaseName, string Password) { return NoServer; }
        public static int edmiDeleteDatabase(IntPtr ServerContext, string Location, string DatabaseName, string Password) { return NoServer; }
        public static int edmiCloseDatabase(IntPtr ServerContext, string Password) { return NoServer; }

        // Workspaces, models and schemas
        public static int edmiCreateWorkspace(IntPtr ServerContext, string WorkspaceName) { return NoServer; }
        public static int edmiDeleteWorkspace(IntPtr ServerContext, string WorkspaceName) { return NoServer; }
        public static int edmiCloseWorkspace(IntPtr ServerContext, string WorkspaceName, string Password, int Close, int Options) { return NoServer; }
        public static int edmiCreateModel(IntPtr ServerContext, string WorkspaceName, string ModelName, string Schema, int Options) { return NoServer; }
        public static int edmiOpenModel(IntPtr ServerContext, string WorkspaceName, string ModelName, int Mode, string Password, int Open, int Options) { return NoServer; }
        public static int edmiCloseModel(IntPtr ServerContext, string WorkspaceName, string ModelName, string Password, int Close, int Options) { return NoServer; }
        public static int edmiRenameModel(IntPtr ServerContext, int ModelId, string NewModelName) { return NoServer; }
        public static int edmiRenameModelBN(IntPtr ServerContext, string WorkspaceName, string OldModelName, string NewModelName) { return NoServer; }
        public static int edmiMoveModel(IntPtr ServerContext, int ModelId, int NewWorkspaceId) { return NoServer; }
        public static int edmiDeleteModel(IntPtr ServerContext, string WorkspaceName, string ModelName) { return NoServer; }
        public static int edmiDeleteModelContents(IntPtr ServerContext, int ModelId) { return NoServer; }
        public static int edmiGetModelIndex(int InstanceId) { return 0; }
        public static int edmiDefineSchema(IntPtr ServerContext, int SchemaType, string FileName, string DiagnosticsFileName, int Options, ref int Warnings, ref int Errors) { return NoServer; }
        public static int edmiDeleteSchema(IntPtr ServerContext, int SchemaType, string Name, string SchemaName, int Options) { return NoServer; }
        public static int edmiGetSchemaSource(IntPtr ServerContext, int SchemaType, string Name, string SchemaName, int Options, string FileName) { return NoServer; }
        public static int edmiCreateXMLConfiguration(IntPtr ServerContext, string SchemaName, string ConfigurationName, string NameSpace, string NameSpaceAlias, string SchemaURL) { return NoServer; }
        public static int edmiDeleteXMLConfiguration(IntPtr ServerContext, string SchemaName, string ConfigurationName) { return NoServer; }
        public static IntPtr edmiGetXMLConfiguration(IntPtr ServerContext, string SchemaName, string ConfigurationName, ref int ConfigurationId) { return IntPtr.Zero; }

        // Files
        public static int edmiReadStepFile(IntPtr ServerContext, string Workspace, string Model, string HeaderWorkspace, string HeaderModel, string FileName, string DiagnosticsFileName, string Schema, string Reserved, int Options, ref int Warnings, ref int Errors, ref int ErrorLine) { return NoServer; }
        public static int edmiReadXMLFile(IntPtr ServerContext, string Workspace, string Model, string HeaderWorkspace, string HeaderModel, string FileName, string DiagnosticsFileName, string Schema, int Options, ref int Warnings, ref int Errors, ref int ErrorLine) { return NoServer; }
        public static int edmiWriteStepFile(IntPtr ServerContext, string Workspace, string Model, string HeaderWorkspace, string HeaderModel, string FileName, string DiagnosticsFileName, string Reserved, int Options, int Format, ref int SimpleObjects, ref int Instances, ref int Objects) { return NoServer; }
        public static int edmiWriteXMLFile(IntPtr ServerContext, string Workspace, string Model, int AggregateOrInstance, string HeaderWorkspace, string HeaderModel, string Configuration, string FileName, string DiagnosticsFileName, string SourceEncoding, string TargetEncoding, int Options, ref int SimpleObjects, ref int Instances, ref int Objects) { return NoServer; }
        public static IntPtr edmiReadFile(string FileName) { return IntPtr.Zero; }
        public static int edmiCheckOut(IntPtr Query, string Workspace, string Model, int ToFile, string SourceEncoding, string HeaderWorkspace, string HeaderModel, string FileName, int Reserved, string Reserved2, string Reserved3, string TargetSchema, int TargetOptions, string TargetEncoding, string Configuration, string DatasetName, string MethodName, int Protection, string FileMappings, int Options, int LogOptions, string LogFileName, string DiagnosticsFileName, ref int Errors, ref int Warnings, ref int Result) { return NoServer; }

        // Queries
        public static IntPtr edmiGetQueryServerContext(IntPtr Query) { return IntPtr.Zero; }
        public static int edmiSetArgument(IntPtr Query, int ArgumentNumber, string Arguments) { return NoServer; }
        public static int edmiSetTypedArgument(IntPtr Query, int ArgumentNumber, int ArgumentType, int IntValue, double RealValue, string StringValue) { return NoServer; }
        public static int edmiSetFileMapping(IntPtr Query, string LocalFileName, string RemoteFileName, bool IsInputFile) { return NoServer; }
        public static IntPtr edmiExecuteQuery(IntPtr Query, string Workspace, string Model, string QuerySchema, string QueryFunction, string Attributes, string OrderBy, string SourceEncoding, string TargetEncoding, string XMLConfiguration, string XMLFileName, string HeaderWorkspace, string HeaderModel, string LogFileName, string UserOutputFileName, int Options, int SourceOptions, int TargetOptions, int ResultOptions) { return IntPtr.Zero; }
        public static IntPtr edmiSelectInstances(IntPtr ServerContext, string Workspace, string Model, string Entity, string Condition, string Attributes, string OrderBy, ref int StartIndex, ref int NumberOfHits) { return IntPtr.Zero; }
        public static IntPtr edmiSelectInstances(IntPtr ServerContext, string Workspace, string Model, string Entity, string Condition, string Attributes, string OrderBy, ref int StartIndex, ref int NumberOfHits, int Options, string Reserved1, string Reserved2, string Reserved3) { return IntPtr.Zero; }
        public static IntPtr edmiSelectAggrInstances(IntPtr ServerContext, int AggregateId, string Condition, string Attributes, string OrderBy, ref int StartIndex, ref int NumberOfHits) { return IntPtr.Zero; }
        public static IntPtr edmiSelectAggrInstances(IntPtr ServerContext, int AggregateId, string Condition, string Attributes, string OrderBy, ref int StartIndex, ref int NumberOfHits, int Options, string Reserved1, string Reserved2, string Reserved3) { return IntPtr.Zero; }
        public static IntPtr edmiSelectInstanceReferences(IntPtr ServerContext, int InstanceId, string Condition, string Attributes, string OrderBy, ref int StartIndex, ref int NumberOfHits, int Options, string Reserved1, string Reserved2, string Reserved3) { return IntPtr.Zero; }
        public static IntPtr edmiGetInstance(IntPtr ServerContext, int InstanceId, int Options, string Reserved1, string Reserved2) { return IntPtr.Zero; }

        // Result sets
        public static IntPtr edmiGetResultText(IntPtr Rst) { return IntPtr.Zero; }
        public static int edmiRowCount(IntPtr Rst) { return 0; }
        public static int edmiColumnCount(IntPtr Rst) { return 0; }
        public static int edmiColumnIndex(IntPtr Rst, string ColumnName) { return 0; }
        public static IntPtr edmiColumnName(IntPtr Rst, int ColumnIndex) { return IntPtr.Zero; }
        public static int edmiColType(IntPtr Rst, int ColumnIndex) { return 0; }
        public static int edmiCellType(IntPtr Rst, int RowIndex, int ColumnIndex) { return 0; }
        public static int edmiRowInstanceId(IntPtr Rst, int RowIndex) { return 0; }
        public static IntPtr edmiGetType(IntPtr Rst, int RowIndex) { return IntPtr.Zero; }
        public static int edmiCellInt(IntPtr Rst, int RowIndex, int ColumnIndex) { return 0; }
        public static int edmiCellIntBN(IntPtr Rst, int RowIndex, string ColumnName) { return 0; }
        public static double edmiCellReal(IntPtr Rst, int RowIndex, int ColumnIndex) { return 0; }
        public static double edmiCellRealBN(IntPtr Rst, int RowIndex, string ColumnName) { return 0; }
        public static IntPtr edmiCellString(IntPtr Rst, int RowIndex, int ColumnIndex) { return IntPtr.Zero; }
        public static IntPtr edmiCellStringBN(IntPtr Rst, int RowIndex, string ColumnName) { return IntPtr.Zero; }
        public static IntPtr edmiUnpackDateToString(int PackedDate, int Format) { return IntPtr.Zero; }
    }

    /// <summary>An error reported by the EDM server or by the client library, with its EDM error code.</summary>
    public class EDMException : Exception
    {
        public EDMException(string Message, long ErrorCode = 0, Exception InnerException = null) : base(Message, InnerException)
        {
            this.ErrorCode = ErrorCode;
        }

        public long ErrorCode { get; private set; }
    }
}
