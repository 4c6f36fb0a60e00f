using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static soltaDex.EDMIVBLib;

namespace soltaDex
{
    /// <summary>
    /// <para>A Query is used to execute queries in a Model. The query results is always collected in a DataTable.</para>
    /// </summary>
    public class Query : edmiClass
    {

        #region Query object handling
        private QueryHandle MQueryHandle;
        private ResultHandle MRst;
        // Target for query, either against a model or a modelspace
        private QueryTargetTypeEnum MQueryTargetType;
        // Source server for query
        private Server MServer;
        // Source modelspace for query (if source type is modelspace)
        private ModelSpace MModelSpace;
        // Model scopes for against modelspace
        private Model[] MModelScope;
        // Model if query is only in one model
        private Model MModel;
        // Recursion level while converting query arguments
        private int StackLevel;
        // WorkspaceName of datarepository
        private string MWorkSpaceName;
        // Source model for the query (if source type is model)
        private string MTargetModelName;
        private int MInvocationId;
        // Query trace identifier, is needed for multiple instances of the same object
        private int MQueryTraceId;
        // Used by stack to set Id only first time
        private Boolean MFirstTraceId;
        #endregion
        /// <summary>
        /// Stamps a new querytrace id in the object
        /// </summary>
        /// <returns>new trace-id (same as stack trace number) </returns>
        internal void NewTraceId()
        {
            //for first query we don't have to change id
            if (MFirstTraceId)
            {
                //set main flag off, we don't have to change it again (thats was the point) Option was not good, old value may be NOT_SET_VALUE
                MFirstTraceId = false;
            }
            else
            {
                //Update global counter object
                edmiContext.MQueryTraceId = edmiContext.MQueryTraceId + 1;
                
                //Update instance with new id
                MQueryTraceId = edmiContext.MQueryTraceId;
            }
        }
        /// <summary>
        /// Query trace id of this query object
        /// </summary>
        /// <returns></returns>
        public int QueryTraceId { get { return MQueryTraceId; } }
        #region Query utility properties
        /// <summary>
        /// Returns access to the server object that created this query
        /// </summary>
        /// <returns>Server object</returns>
        public Server Server { get { return MServer; } }

        /// <summary>
        /// Returns access to the model object that created this query, or used as the target for the query
        /// </summary>
        /// <returns>edmiModel object</returns>
        public Model Model { get { return MModel; } set {
            if (value != null)
            {
                this.MModel = value;
                this.MTargetModelName = value.ModelName;
                this.MWorkSpaceName = value.Workspace.WorkspaceName;
                this.MServer = value.Workspace.Server;
                // The query handle is created only once, on the first non-null Model, and later
                // Model changes keep it.
                if (this.MQueryHandle == null)
                {
                    this.MQueryHandle = new QueryHandle(this.MServer.ServerConnection);
                }
            }
            else
            {
                // A null Model with ThrowErrors false is ignored, and the previous model stays in
                // place.
                if (this.MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:New. Model object must be specified");
                }
            }
        }
        }

        /// <summary>
        /// Gives information on target for query, could be model or modelspace. Read only
        /// </summary>
        /// <returns>enum soltaDex::QueryTargetTypeEnum</returns>
        public QueryTargetTypeEnum QueryTargetType { get { return MQueryTargetType; } }

        /// <summary>
        /// Gives information type of query, could be select instances, aggregates, instance references. Read only
        /// </summary>
        /// <returns>enum soltaDex::QueryTypeEnum</returns>
        public edmiContext.QueryTypeEnum QueryType { get { return MQueryType; } }

        /// <summary>
        /// Returns the result type enum, gives information in what form the result data is return
        /// </summary>
        /// <returns>enum soltaDex::QueryResultTypeEnum</returns>
        public ResultTypeEnum ResultType {get { return MResultType; } }

        /// <summary>
        /// Sets the result type enum to be used in next query, initially ResultInDataTable 
        /// </summary>
        internal ResultTypeEnum SetResultType { set { this.MResultType = value;} }

        /// <summary>
        /// Enables the object to raise exceptions when an error occurs (True is now default). If false the object will not raise exceptions, method will return nil, ExecuteQuery and SelectInstances will give zero rows in table.
        /// </summary>
        /// <returns>Boolean, true or false</returns>
        public bool ThrowErrors { get { return MThrowErrors; } set
            {
                this.MThrowErrors = value;
            } }
        #endregion
        #region Query additional parametres
        /// <summary>
        /// Defines the order in which the query result is build, valid as parameter in executeQyery and selectInstances.
        /// </summary>
        public string OrderBy { get { return MOrderBy; } set
            {
                MOrderBy = value;
            } }

        /// <summary>
        /// The encoding of the interface data format (labels,comment) of the source model according to the interface encoding definition.
        /// </summary>
        public string SourceEncoding {get { return MSourceEncoding; } set
            {
                MSourceEncoding = value;
            } }

        /// <summary>
        /// The encoding of the interface data format (labels,comment) of the target model according to the interface encoding definition. 
        /// </summary>
        public string TargetEncoding { get { return MTargetEncoding; } set
            {
                MTargetEncoding = value;
            } }

        /// <summary>
        /// Name of XML-file for config definition.
        /// </summary>
        public string XMLConfigName { get { return MXMLConfigName; } set
            {
                MXMLConfigName = value;
            } }

        /// <summary>
        /// Name of XML-file for user defined context data.
        /// </summary>
        public string XMLFileName        { get { return MXMLFileName; } set
            {
                MXMLFileName = value;
            } }

        /// <summary>
        /// Name of workspace to be used by external header information retrievel.
        /// </summary>
        public string HeaderWorkspaceName { get { return MHeaderWorkspaceName; } set
            {
                MHeaderWorkspaceName = value;
            } }

        /// <summary>
        /// Name of model to be used by external header information retrievel.
        /// </summary>
        public string HeaderModelName { get { return MHeaderModelName; } set
            {
                MHeaderModelName = value;
            } }

        /// <summary>
        /// Name of file to be used as ExpressX diagnostic log file in immediate queries. Only applicable if Options in  ExecuteQuery ar set to EdmExportOptions_UseExpressXLog.
        /// </summary>
        public string ExpressXLogFilename { get { return MExpressXLogFilename; } set
            {
                MExpressXLogFilename = value;
            } }

        /// <summary>
        /// Name of local file to be used as user diagnostic ouput file used in ExpressX queries.
        /// </summary>
        public string ScriptOutputFilename { get { return MUserOutputFilename; } set
            {
                MUserOutputFilename = value;
            } }
        #endregion

        #region Input parametres
        /// <summary>
        /// Option values for edmiExecuteQuery method. Can be set in this variable or in options parameters to the actual query.
        /// </summary>
        public int Options { get { return MOptions; } set
            {
                MOptions = value;
            } }

        /// <summary>
        /// Utility option to isolate part of query result, start point.
        /// </summary>
        public string StartIndex { get { return Conversions.ToString(
            MStartIndex); } set
            {
                MStartIndex = Convert.ToInt32(value);
            } }

        /// <summary>
        /// Utility option to isolate part of query result, number of hits
        /// </summary>
        public string NumberOfHits { get { return Conversions.ToString(MNumberOfHits)
                                                ; } set
            {
                MNumberOfHits = Convert.ToInt32(value);
            } }

        /// <summary>
        /// Source (Dictionary to model) encoding option for query.
        /// </summary>
        public string SourceOptions { get { return Conversions.ToString(MSourceOptions); } set
            {
                MSourceOptions = Convert.ToInt32(value);
            } }

        /// <summary>
        /// Target (model to Dictionary) encoding option for query.
        /// </summary>
        public string TargetOptions { get { return Conversions.ToString(MTargetOptions); } set
            {
                MTargetOptions = Convert.ToInt32(value);
            } }

        /// <summary>
        /// Defines that should be used instead of libraries when mapping is defined.
        /// </summary>
        /// <param name="Filename"></param>
        /// <param name="ExpressXFileName"></param>
        /// <param name="IsInputFile"></param>
        public void SetQueryFileMapping(string Filename, string ExpressXFileName, bool IsInputFile)
        {
            // With ThrowErrors false, an empty name does not stop the call, and the mapping is
            // still passed to the server.
            if (string.IsNullOrEmpty(Filename))
            {
                if (MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:SetQueryFileMapping. Local filename is not specified");
                }

            }
            else
            {
                if (string.IsNullOrEmpty(ExpressXFileName))
                {
                    if (MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:SetQueryFileMapping. Remote ExpressX filename is not specified");
                    }
                }
            }
            edmiSetFileMapping(MQueryHandle.Handle, Filename, ExpressXFileName, IsInputFile);
        }

        /// <summary>
        /// XML character encoding used for the Query arguments, should be "utf-16" if special characters are included in argument strings. Defaults to ISO-latin-1.
        /// </summary>
        public string ArgumentsEncoding { get { return MXMLInputEncoding; } set
            {
                MXMLInputEncoding = value;
            } }

        /// <summary>
        /// Defines which ExpressX log operations that will be active for the query (diagnostic or environment log info). Overrides the global option set in edmiContext only for this query. See OpenSPEEDApp model to get a full explanation of the log options in core.express.
        /// </summary>
        public edmiContext.edmiExpressXLogOptions ExpressXLogOptions {
            get { return MExpressXLogOptions; } set
            {
                this.MExpressXLogOptions = value;
            } }

        /// <summary>
        /// True if you want that the query should produce script output (lib.OutputStringToFile). Sets the option corresponding expressXLogOptions flag. See OpenSPEEDApp model to get a full explanation of the log options in core.express.
        /// </summary>
        public bool LogMessages {
            get {
                bool R;
                // This is true when the user-output-to-file bit is set in this query's log
                // options.
                if ((MExpressXLogOptions & edmiContext.edmiExpressXLogOptions.USER_OUTPUT_TO_FILE) != 0)
                {
                    R = true;
                }
                else
                {
                    R = false;
                }
                return (R);
            }
            set
            {
                if (value)
                {
                    MExpressXLogOptions |= edmiContext.edmiExpressXLogOptions.USER_OUTPUT_TO_FILE;
                }
                else
                {
                    MExpressXLogOptions &= edmiContext.edmiExpressXLogOptions.USER_OUTPUT_TO_CONSOLE;
                }
            }
        }
        /// <summary>
        /// True if you want that the query should produce ExpressX language specific log (lib.log). Sets the option corresponding with edmiExpressXLogOptions flag. See OpenSPEEDApp model to get a full explanation of the log options in core.express.
        /// </summary>
        public bool LogExpressX
        {
            get
            {
                bool R;
                // This is true when any of the log option bits are set.
                if ((MExpressXLogOptions & edmiContext.edmiExpressXLogOptions.LOG_OPTIONS) != 0)
                {
                    R = true;
                }
                else
                {
                    R = false;
                }
                return (R);
            }
            set
            {
                if (value)
                {
                    MExpressXLogOptions |= edmiContext.edmiExpressXLogOptions.FULL_LOG;
                }
                else
                {
                    MExpressXLogOptions &= edmiContext.edmiExpressXLogOptions.MESSAGES_LOG_OPTIONS;
                }
            }
        }
        /// <summary>
        /// The scope of models to be included in a query 
        /// </summary>
        /// <param name="Model"></param>
        public void SetModelScope(Model Model)
        {
            try
            {
                if (Model == null)
                {
                    return;
                }
                // The scope is set only for a modelspace query; other queries ignore this call.
                // The modelspace's own Model object is preferred when its UID is known. Any
                // exception is swallowed.
                if (MModelSpace != null)
                {
                    MModelScope = new Model[1];
                    if (Model.ModelUID == null)
                    {
                            MModelScope[0] = Model;
                        
                    }
                    else if (MModelSpace.Models.ContainsKey(Model.MModelUID))
                    {
                        MModelScope[0] = MModelSpace.Models[Model.MModelUID];
                    }
                    else
                    {
                            MModelScope[0] = Model;
                        
                    }
                    // Setting Model here also fills in the workspace, server and model names that
                    // the queries use.
                    this.Model = MModelScope[0];
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The scope of models to be included in a query 
        /// </summary>
        /// <param name="Models"></param>
        public void SetModelScope(Model[] Models)
        {
            try
            {
                // The Models argument is not read. The scope becomes the current Model, or the
                // modelspace's copy of it when the UID matches.
                if (this.Model == null)
                {
                    return;
                }
                if (MModelSpace != null)
                {
                    MModelScope = new Model[1];
                    if (MModelSpace.Models.ContainsKey(this.Model.MModelUID))
                    {
                        MModelScope[0] = MModelSpace.Models[this.Model.MModelUID];
                    }
                    else
                    {
                            MModelScope[0] = this.Model;
                        
                    }
                    this.Model = MModelScope[0];
                }
            }
            catch (System.Exception)
            {

            }
        }
        #endregion
        #region output parametres
        /// <summary>
        /// The scope of models used by the query
        /// </summary>
        /// <returns>array of models</returns>
        public Model[] ModelScope { get { return MModelScope; } }

        /// <summary>
        /// For querytype=0: The schema name of the ExpressX function. The schema is mapped to external name spaces by the OpenSPEE interface definition and then converted to a URL that identifies the actual ExpressX language file, e.g. lib.
        /// </summary>
        public string QuerySchema { get { return MQuerySchema; } }

        internal object SetQuerySchema { set { MQuerySchema = Conversions.ToString(value); } }

        /// <summary>
        /// For querytype=0: The name of the ExpressX function that specifies the query in the schema. E.g. setEntityView
        /// </summary>
        public string QueryFunction { get { return MQueryFunction; } }

        internal object SetQueryFunction { set { MQueryFunction = Conversions.ToString(value); } }
        public string Attributes { get { return MAttributes;} }

        #endregion
        public delegate void QueryFailureEventHandler(int ErrorCode, string ErrorText, string LogMessagesFile, string LogExpressXFile);
        /// <summary>
        /// Event can be used for trapping query failures, that may cause an application crash by trapping/logging the error. This event is only applicable in Visual Basic or Visual Basic for Application or languages that are able to create events.
        /// </summary>
        public event QueryFailureEventHandler QueryFailure;
        /// <summary>
        /// Query target type setting
        /// <para>unknown - unknown source for query</para>
        /// <para>ModelSpace - query targets a modelspace of models</para>
        /// <para>Model - query target a specifik model</para>
        /// </summary>
        public enum QueryTargetTypeEnum {
            Unknown = 0,
            ModelSpace = 1,
            Model = 2
        }
        /// <summary>
        /// Result type setting to be able to see result in a dataset or a separate QueryResult class
        /// <para> ResultinDataTable - result is returned only in a datatable result</para>
        /// <para> ResultInQueryResultObject - result is also saved in QueryResult class</para>
        /// </summary>
        public enum ResultTypeEnum
        {
            ResultInDataTable = 0,
            ResultInQueryResultObject = 1
        }
        public Query(Model Model)
        {
            this.MQueryTargetType = QueryTargetTypeEnum.Model;
            this.MXMLInputEncoding = "iso-latin-1";
            // int.MinValue marks this override as not set.
            this.MLogExpressXOptions = int.MinValue;
            this.MThrowErrors = true;
            this.MQueryTraceId = 0;
            // This lets the first NewTraceId keep the id taken here.
            this.MFirstTraceId = true;
            this.MResultType = ResultTypeEnum.ResultInDataTable;
            // Each constructor takes a new id from the shared counter, so Query objects built one
            // after another get increasing trace ids.
            edmiContext.MQueryTraceId = edmiContext.MQueryTraceId + 1;
            
            this.MQueryTraceId = edmiContext.MQueryTraceId;

            if ((Model != null)) {
                this.MServer = Model.Server;
                this.Model = Model;
                this.MWorkSpaceName = Model.Workspace.WorkspaceName;
                this.MTargetModelName = Model.ModelName;
                this.MQueryHandle = new QueryHandle(MServer.ServerConnection);
                this.MQueryTargetType = QueryTargetTypeEnum.Model;
            }
        }
        /// <summary>
        /// Constructor used from workspace
        /// </summary>
        /// <param name="Workspace"></param>
        /// <param name="ModelName"></param>
        public Query(Workspace Workspace, string ModelName)
        {
            
            this.MQueryTargetType = QueryTargetTypeEnum.Model;
            this.MXMLInputEncoding = "iso-latin-1";
            this.MLogExpressXOptions = int.MinValue;
            this.MThrowErrors = true;
            this.MQueryTraceId = 0;
            this.MFirstTraceId = true;
            this.MResultType = ResultTypeEnum.ResultInDataTable;
            edmiContext.MQueryTraceId = edmiContext.MQueryTraceId + 1;

            this.MQueryTraceId = edmiContext.MQueryTraceId;

            //Starting to create query, verify that we have correct Workspace object
            if ((Workspace != null))
            {
                if (!string.IsNullOrEmpty(ModelName))
                {
                    this.Model = new Model(Workspace, ModelName);
                    this.MServer = Workspace.Server;
                    this.MWorkSpaceName = Workspace.WorkspaceName;
                    this.MTargetModelName = ModelName;
                    this.MQueryHandle = new QueryHandle(MServer.ServerConnection);
                    this.MQueryTargetType = QueryTargetTypeEnum.Model;
                }
                else
                {
                    if (MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:New. Model name is not specified");
                    }
                }
            }
            else
            {
                if (MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:New. Workspace object is not specified");
                }
            }
        }
        /// <summary>
        /// Constructor is used to created query on repository
        /// </summary>
        /// <param name="Server"></param>
        /// <param name="WorkspaceName"></param>
        /// <param name="ModelName"></param>
        public Query(Server Server, string WorkspaceName = "", string ModelName = "")
        {
            this.MQueryTargetType = QueryTargetTypeEnum.Model;
            this.MXMLInputEncoding = "iso-latin-1";
            this.MLogExpressXOptions = int.MinValue;
            this.MThrowErrors = true;
            
            this.MQueryTraceId = 0;
            this.MFirstTraceId = true;
            this.MResultType = ResultTypeEnum.ResultInDataTable;
            
            edmiContext.MQueryTraceId = edmiContext.MQueryTraceId + 1;
            
            this.MQueryTraceId = edmiContext.MQueryTraceId;
            
            //Starting to create query, verify that we have correct Server object
            if ((Server != null))
            {
                MServer = Server;
                // Without a workspace name, the query runs in "DataRepository".
                if (string.IsNullOrEmpty(WorkspaceName))
                {
                    //Current method of setting up a query is to use object model and perfom query's on created models
                    //This code in here creates a dummy model in System_Queries, creates a new connection therefore

                    WorkspaceName = "DataRepository";
                }
            
                if (string.IsNullOrEmpty(ModelName))
                {
                    // Without a model name, a model called "Dummy" is used, and it is created in
                    // "System_Queries" if the server does not have it yet.
                    ModelName = "Dummy";
                    MModel = new Model(Server, WorkspaceName, ModelName);
                    if (!MModel.ExistsOnServer)
                    {
                        MModel.CreateModel(ModelName, "System_Queries", 0);
                    }
                }
                else
                {
                    MModel = new Model(Server, WorkspaceName, ModelName);
                }
                this.MWorkSpaceName = WorkspaceName;
                this.MTargetModelName = ModelName;
                this.MQueryTargetType = QueryTargetTypeEnum.Model;
                this.MQueryHandle = new QueryHandle(MServer.ServerConnection);
            }
            else
            {
                if (MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:New. Server object is not specified");
                }
            }
        }


        /// <summary>
        /// Constructor used from modelspace, create query in this modelspace
        /// </summary>
        /// <param name="ModelSpace"></param>
        internal Query(ModelSpace ModelSpace)
        {
            this.MQueryTargetType = QueryTargetTypeEnum.Model;
            this.MXMLInputEncoding = "iso-latin-1";
            this.MLogExpressXOptions = int.MinValue;
            this.MThrowErrors = true;
            
            this.MQueryTraceId = 0;
            this.MFirstTraceId = true;
            
            this.MResultType = ResultTypeEnum.ResultInDataTable;
            
            edmiContext.MQueryTraceId = edmiContext.MQueryTraceId + 1;
            
            this.MQueryTraceId = edmiContext.MQueryTraceId;
            
            //Starting to create query, verify that we have correct Modelspace object
            if (ModelSpace != null)
            {
                 this.MModelSpace = ModelSpace;
                 this.MServer = ModelSpace.MMasterServer;
                this.MQueryHandle = new QueryHandle(MServer.ServerConnection);
                this.MQueryTargetType = QueryTargetTypeEnum.ModelSpace;
            }

        }

        private void ConvertArgument(ref Object lArgument, ref int ArgCounter, ref string P28Arguments)
        {
            //On PostResultEvent, le query result be carried as a method parameter -
            //si catch the iso-10303-28 serialization of it in this method, and also we wanna
            //have a unified code for iso-10303-28 serialization of all query arguments
            //(query coming from VB static method call, queryw coming from not only 2
            //different PostResultEvents as well, therefore we create our own conversion routines here) and not using MSxmlSerializer.
            //So SetArgument methods are not supported in VB

            int ChildArgCounter = 0;
            // This stays empty for nested values, so their wrapper tags are written without a pos
            // attribute.
            string ArgPosAttr = "";
            // StackLevel goes up on entry and down at the end, so at any point it holds the
            // current nesting depth. Execute sets it back to 0 before the root loop, so a
            // conversion that threw part way does not carry its depth into the next query.
            StackLevel = StackLevel + 1;
            // Only top-level arguments carry a pos attribute, numbered from 1 by the caller.
            // Nested elements must not have one, because the exchange XML fails validation if it
            // does. For example, Execute with args (5, "a") writes pos="1" and pos="2".
            if (StackLevel == 1)
            {
                //We add pos on first level
                ArgPosAttr = " pos=\"" + ArgCounter + "\"";
            }
            else
            {
                //Even argument pos should be number 1.. to n on second level.. n level, we do not include them C# issues
                //We also get XML validation error if we include them in second level
                ArgPosAttr = "";
            }
            Object argument; //local parameter traversing the lArgument
            DictionaryEntry dict;
            if (!(lArgument == null))
            {
                //Is the .net parameter an integer type......
                if ((Type.GetTypeCode(lArgument.GetType()) == TypeCode.Int64 | Type.GetTypeCode(lArgument.GetType()) == TypeCode.UInt64 | Type.GetTypeCode(lArgument.GetType()) == TypeCode.UInt32 | Type.GetTypeCode(lArgument.GetType()) == TypeCode.Int32 | Type.GetTypeCode(lArgument.GetType()) == TypeCode.UInt16 | Type.GetTypeCode(lArgument.GetType()) == TypeCode.Int16))
                {
                    //is this a enumerator
                    if (lArgument.GetType().BaseType.Name == "Enum")
                    {
                        // An enum value is written with GetHashCode rather than ToString, because
                        // ToString would give the member name and the server expects a number.
                        P28Arguments += "<integer-wrapper" + ArgPosAttr + ">" + lArgument.GetHashCode() + "</integer-wrapper>\r\n";
                    }
                    else
                    {
                        P28Arguments += "<integer-wrapper" + ArgPosAttr + ">" + lArgument + "</integer-wrapper>\r\n";
                    }
                }
                //Is the .net parameter a boolean type
                else if (Type.GetTypeCode(lArgument.GetType()) == TypeCode.Boolean)
                {
                    P28Arguments += "<boolean-wrapper" + ArgPosAttr + ">" + lArgument + "</boolean-wrapper>\r\n";
                }
                //is the .net parameter a string
                else if (Type.GetTypeCode(lArgument.GetType()) == TypeCode.String)
                {
                    // Strings are wrapped in CDATA so that characters such as < and & in the
                    // argument do not need escaping.
                    P28Arguments = P28Arguments + "<string-wrapper" + ArgPosAttr + "><![CDATA[" + lArgument + "]]></string-wrapper>" + "\r\n";
                }
                //is the .net parameter a floating point type
                else if ((Type.GetTypeCode(lArgument.GetType()) == TypeCode.Double | Type.GetTypeCode(lArgument.GetType()) == TypeCode.Decimal | Type.GetTypeCode(lArgument.GetType()) == TypeCode.Single))
                {
                    // Convert.ToString follows the current culture, which may use a decimal comma.
                    // Replacing it with a dot keeps the XML decimal form. For example, "3,5"
                    // becomes "3.5".
                    P28Arguments += "<double-wrapper" + ArgPosAttr + ">" + (Convert.ToString(lArgument)).Replace(",",".") + "</double-wrapper>\r\n";
                }
                //Is the .net parameter a date and time type
                else if (Type.GetTypeCode(lArgument.GetType()) == TypeCode.DateTime)
                {
                    // DateTime values go through DateToXMLDate, so the format does not depend on
                    // the current culture.
                    P28Arguments += "<dateTime-wrapper" + ArgPosAttr + ">" + DateToXMLDate(Convert.ToDateTime(lArgument)) + "</dateTime-wrapper>\r\n";
                }
                //Is the .net parameter an aggregate type
                else if (//.NET lists are used to serialize COM aggregates
                    (lArgument.GetType().Name == "Collection" | //XML support uses Instance array as wrapper for COM aggregates
                    lArgument.GetType().Name == "Instance[]" | //XML support uses String array as wrapper for COM aggregates
                    lArgument.GetType().Name == "String[]" | //XML support uses ArrayList as wrapper for COM aggregates
                    lArgument.GetType().Name == "ArrayList" | //XML support uses Hastable as wrapper for Configurations
                    lArgument.GetType().Name == "Hashtable" | //Generic arrays used by OpenSPEE API
                    lArgument.GetType().BaseType.Name == "Array" | lArgument.GetType().Name == "KeyCollection" | lArgument.GetType().Name == "ValueCollection" | lArgument.GetType().Name == "Model[]" | lArgument.GetType().Name.StartsWith("List") | lArgument.GetType().Name.StartsWith("Dictionary")))
                {
                    P28Arguments = P28Arguments + "<aggregate-wrapper" + ArgPosAttr + ">";
                    // Any of the collection types matched above is walked with IEnumerable. Each
                    // non-null element becomes a child, and null elements are skipped, so they
                    // leave no placeholder.
                    foreach (Object currentLArgument in ((IEnumerable)lArgument))
                    {
                        argument = currentLArgument;
                        if ((argument != null))
                        {
                            // Enumerating a Hashtable yields DictionaryEntry items. Only the Value
                            // is written and the key is dropped. For example, {a:1, b:2} becomes
                            // two integer-wrapper children, in hashtable order.
                            if (typeof(DictionaryEntry).IsAssignableFrom(argument.GetType()))
                            {
                                dict = (DictionaryEntry)argument;
                                argument = dict.Value;
                                ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                                dict.Value = argument;
                            }
                            else if (argument.GetType().Name.StartsWith("KeyValuePair"))
                            {
                                P28Arguments += "<aggregate-wrapper>";
                                Object localKey = null;
                                Object localValue = null;
                                //
                                // Since this is a generic collection we will have to use LateBinding in all attributes
                                //
                                localKey = NewLateBinding.LateGet(argument, null, "Key", new object[0], null, null, null);
                                ConvertArgument(ref localKey, ref ChildArgCounter, ref P28Arguments);
                                NewLateBinding.LateSetComplex(argument, null, "Key", new object[] { localKey }, null, null, true, false);
                                localValue = NewLateBinding.LateGet(argument, null, "Value", new object[0], null, null, null);
                                ConvertArgument(ref localValue, ref ChildArgCounter, ref P28Arguments);
                                NewLateBinding.LateSetComplex(argument, null, "Value", new object[] { localValue }, null, null, true, false);
                                P28Arguments += "</aggregate-wrapper>\r\n";
                            }
                            else
                            {
                                ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            }
                        }
                    }
                    P28Arguments += "</aggregate-wrapper>\r\n";
                }
                //Is the .net parameter an aggregate type, but not supported by the .net XML serializar
                else if (lArgument.GetType().Name == "Int64[]" | lArgument.GetType().Name == "Int32[]" | lArgument.GetType().Name == "Object[]")
                {
                    P28Arguments = P28Arguments + "<aggregate-wrapper" + ArgPosAttr + ">";
                    foreach (Object element in ((IEnumerable)lArgument))
                    {
                        object elementArgument = element;
                        ConvertArgument(ref elementArgument, ref ChildArgCounter, ref P28Arguments);
                    }
                    P28Arguments += "</aggregate-wrapper>\r\n";
                }
                //Is the .net parameter an inline instance from a model, COM chosen as underlying techonology
                else if (Type.GetTypeCode(lArgument.GetType()) == TypeCode.Object)
                {
                    //Is the .net parameter an reference instance to a model
                    if (typeof(Instance).IsAssignableFrom(lArgument.GetType()))
                    {
                        Instance instance = (Instance)lArgument;
                        // An instance whose id is 0 writes nothing at all, so that argument is
                        // silently absent from the document.
                        if (Operators.ConditionalCompareObjectNotEqual(instance.InstanceId, 0, false))
                        {
                            // Without an entity name the instance goes out as a generic wrapper
                            // carrying its id. With a name, the entity name itself is used as the
                            // element tag.
                            if (string.IsNullOrEmpty(instance.EntityFullName))
                            {
                                P28Arguments += "<generic-wrapper" + ArgPosAttr + " id=\"" + instance.InstanceId + "\">" + instance.InstanceId + "</generic-wrapper>\r\n";
                            }
                            else
                            {
                                P28Arguments += "<" + instance.EntityFullName + ArgPosAttr + " id=\"" + instance.InstanceId + "\"></" + instance.EntityFullName + ">\r\n";
                            }
                        }
                    }
                    else if (typeof(DataTable).IsAssignableFrom(lArgument.GetType()))
                    {
                        DataTable table = (DataTable)lArgument;
                        P28Arguments += "<aggregate-wrapper" + ArgPosAttr + ">";
                        // A DataTable becomes an aggregate with one child aggregate per row, in
                        // row order.
                        for (int i = 0, loopTo = (table.Rows.Count - 1); i <= loopTo; i++)
                        {
                            argument = table.Rows[i];
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                        }
                        P28Arguments += "</aggregate-wrapper>\r\n";
                    }
                    else if (typeof(DataRow).IsAssignableFrom(lArgument.GetType()))
                    {
                        DataRow row = (DataRow)lArgument;
                        P28Arguments += "<aggregate-wrapper" + ArgPosAttr + ">";
                        // Each row is written as an aggregate of its cell values in column order.
                        // A DBNull cell becomes an empty string element.
                        for (int j = 0, loopTo1 = (row.Table.Columns.Count - 1); j <= loopTo1; j++)
                        {
                            DataRow row1 = row;
                            int rowIndex = j;
                            argument = row1[rowIndex];
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            row1[rowIndex] = argument;
                        }
                        P28Arguments += "</aggregate-wrapper>\r\n";
                    }
                    //We can have .net multiple dimension arrays
                    else if (lArgument.GetType().Name.StartsWith("Tuple`"))
                    {
                        P28Arguments += "<aggregate-wrapper" + ArgPosAttr + ">";
                        //1 dimensional...
                        if (lArgument.GetType().Name == "Tuple`1")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                        }
                        //2 dimensional...
                        else if (lArgument.GetType().Name == "Tuple`2")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item2", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item2", new object[] { argument }, null, null, true, false);
                        }
                        //3 dimensional...
                        else if (lArgument.GetType().Name == "Tuple`3")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item2", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item2", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item3", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item3", new object[] { argument }, null, null, true, false);
                        }
                        //4 dimensional...
                        else if (lArgument.GetType().Name == "Tuple`4")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item2", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item2", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item3", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item3", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item4", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item4", new object[] { argument }, null, null, true, false);
                        }
                        //5 dimensional...
                        else if (lArgument.GetType().Name == "Tuple`5")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item2", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item2", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item3", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item3", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item4", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item4", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item5", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item5", new object[] { argument }, null, null, true, false);
                        }
                        //6 dimensional...
                        else if (lArgument.GetType().Name == "Tuple`6")
                        {
                            argument = NewLateBinding.LateGet(lArgument, null, "Item1", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item1", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item2", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item2", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item3", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item3", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item4", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item4", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item5", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item5", new object[] { argument }, null, null, true, false);

                            argument = NewLateBinding.LateGet(lArgument, null, "Item6", new object[0], null, null, null);
                            ConvertArgument(ref argument, ref ChildArgCounter, ref P28Arguments);
                            NewLateBinding.LateSetComplex(lArgument, null, "Item6", new object[] { argument }, null, null, true, false);
                        }
                        P28Arguments += "</aggregate-wrapper>\r\n";
                    }
                    //Is the .net parameter a model object
                    else if (typeof(Model).IsAssignableFrom(lArgument.GetType()))
                    {
                        // Model, Workspace and schema objects are passed by their numeric id only.
                        // The id is written both as an attribute and as the element text.
                        Model model = (Model)lArgument;
                        P28Arguments = P28Arguments + "<generic-wrapper" + ArgPosAttr + " id=\"" + model.ModelId + "\">" + model.ModelId + "</generic-wrapper>\r\n";
                    }
                    //Is the .net parameter a worspace object
                    else if (typeof(Workspace).IsAssignableFrom(lArgument.GetType()))
                    {
                        Workspace workspace = (Workspace)lArgument;
                        P28Arguments = P28Arguments + "<generic-wrapper" + ArgPosAttr + " id=\"" + workspace.WorkspaceId + "\">" + workspace.WorkspaceId + "</generic-wrapper>\r\n";
                    }
                    //Is the .net parameter a schema object
                    else if (typeof(edmiSchema).IsAssignableFrom(lArgument.GetType()))
                    {
                        edmiSchema schema = (edmiSchema)lArgument;
                        P28Arguments = P28Arguments + "<generic-wrapper" + ArgPosAttr + " id=\"" + schema.SchemaId + "\">" + schema.SchemaId + "</generic-wrapper>\r\n";
                    }
                    else
                    {
                        // This throws whatever ThrowErrors is set to, so an unsupported argument
                        // type always ends the Execute call with an exception.
                        throw new EDMException("soltaDex::Query:ConvertArgument. Unable to convert .NET type '" + lArgument.GetType() + "' to ExpressX argument");
                    }
                }
                //If we make a parameter call to the .net static method with a DBNull typed VB nothing value
                else if (Type.GetTypeCode(lArgument.GetType()) == TypeCode.DBNull)
                {
                    //Create a empty string
                    P28Arguments = P28Arguments + "<string-wrapper" + ArgPosAttr + "/>\r\n";
                }
                //Is the .net parameter an array
                else if (lArgument.GetType().BaseType != null)
                {
                    if (lArgument.GetType().BaseType.Name == "Array")
                    {
                        P28Arguments = P28Arguments + "<aggregate-wrapper" + ArgPosAttr + ">";
                        foreach (Object element in ((IEnumerable)lArgument))
                        {
                            object elementArgument = element;
                            ConvertArgument(ref elementArgument, ref ChildArgCounter, ref P28Arguments);
                        }
                        P28Arguments += "</aggregate-wrapper>\r\n";
                    }
                    else
                    {
                        throw new EDMException("soltaDex::Query:ConvertArgument. Unable to convert .NET type '" + lArgument.GetType() + "' to ExpressX argument");
                    }
                }
                else
                {
                    throw new EDMException("soltaDex::Query:ConvertArgument. Unable to convert .NET type '" + lArgument.GetType() + "' to ExpressX argument");
                }
            }
            //Add a null value
            else
            {
                // A null argument still occupies its position: it is written as an empty generic
                // wrapper.
                P28Arguments = P28Arguments + "<generic-wrapper" + ArgPosAttr + "/>\r\n";
            }
            StackLevel = StackLevel - 1;
        }

        /// <summary>
        /// Formats a date as an XML dateTime value (yyyy-MM-ddTHH:mm:ss)
        /// </summary>
        /// <param name="TheDate"></param>
        /// <returns></returns>
        private string DateToXMLDate(DateTime TheDate)
        {
            string XMLDate;
            // Each part is zero-padded to a fixed width so the result matches the XML dateTime
            // form. For example, year 987, March 5, 09:04:07 gives "0987-03-05T09:04:07". There
            // are no fractional seconds and no time zone.
            if (TheDate.Year < 10)
            {
                XMLDate = "000" + TheDate.Year + "-";
            }
            else if (TheDate.Year < 100)
            {
                XMLDate = "00" + TheDate.Year + "-";
            }
            else if (TheDate.Year < 1000)
            {
                XMLDate = "0" + TheDate.Year + "-";
            }
            else
            {
                XMLDate = TheDate.Year + "-";
            }
            if (TheDate.Month < 10)
            {
                XMLDate = XMLDate + "0" + TheDate.Month + "-";
            }
            else
            {
                XMLDate = XMLDate + TheDate.Month + "-";
            }
            if (TheDate.Day < 10)
            {
                XMLDate = XMLDate + "0" + TheDate.Day + "T";
            }
            else
            {
                XMLDate = XMLDate + TheDate.Day + "T";
            }
            if (TheDate.Hour < 10)
            {
                XMLDate = XMLDate + "0" + TheDate.Hour + ":";
            }
            else
            {
                XMLDate = XMLDate + TheDate.Hour + ":";
            }
            if (TheDate.Minute < 10)
            {
                XMLDate = XMLDate + "0" + TheDate.Minute + ":";
            }
            else
            {
                XMLDate = XMLDate + TheDate.Minute + ":";
            }
            if (TheDate.Second < 10)
            {
                XMLDate = XMLDate + "0" + TheDate.Second;
            }
            else
            {
                XMLDate = XMLDate + TheDate.Second;
            }
            return XMLDate;
        }

        public void SetArgument(int ArgumentNumber, edmiContext.EDMDataTypes ArgumentType, string Argument)
        {
            edmiSetTypedArgument(MQueryHandle.Handle, ArgumentNumber, (int)ArgumentType, 0, 0.0, Argument);
        }
        public void SetArgument(int ArgumentNumber, edmiContext.EDMDataTypes ArgumentType, long Argument)
        {
            // The checked cast throws OverflowException for values outside the int range, because
            // the server argument takes a 32-bit integer.
            edmiSetTypedArgument(MQueryHandle.Handle, ArgumentNumber, (int)ArgumentType, checked((int)Argument), 0.0, "");
        }
        public void SetArgument(int ArgumentNumber, edmiContext.EDMDataTypes ArgumentType, double Argument)
        {
            edmiSetTypedArgument(MQueryHandle.Handle, ArgumentNumber, (int)ArgumentType, 0, Argument, "");
        }
        /// <summary>
        /// executes a data request of type edmiContext.QueryTypeEnum.QueryFunction that gets its data from an ExpressX Function. 
        /// The result is an DataTable object.
        /// </summary>
        /// <param name="QuerySchema"></param>
        /// <param name="QueryFunction"></param>
        /// <param name="Arguments"></param>
        /// <param name="Attributes"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        public DataTable Execute(string QuerySchema, string QueryFunction, Object Arguments = null, string Attributes = "", edmiContext.edmiExecuteQueryOptions Options = 0)
        {
            // Update the soltaDex trace num in a query object
            NewTraceId();
            // An empty schema or function keeps the value from the previous Execute, so a query
            // can be repeated by passing only new arguments.
            if ((string.IsNullOrEmpty(QuerySchema) == false))
            {
                this.MQuerySchema = QuerySchema;
            }
            if ((string.IsNullOrEmpty(QueryFunction) == false))
            {
                this.MQueryFunction = QueryFunction;
            }
            this.MAttributes = Attributes;
            // With null Arguments no argument document is sent, and neither the XML-string nor the
            // XML-file option bit is set.
            if ((Arguments != null))
            {
                string P28Arguments;
                //The encoding set in the <?xml is only applicable to the Windows Notepad interpreter
                P28Arguments = "<?xml version=\"1.0\" encoding=\"" + MXMLInputEncoding + "\"?>" + "\r\n" + "<iso_10303_28>" + "\r\n" + "<uos>" + "\r\n";
                // Argument positions start at 1. The counter is advanced here by the caller and
                // not by ConvertArgument, so nested values do not use up top-level positions.
                int ArgCounter = 1;
                //Root call for recursive arguments, set reset recursive stacklevel
                StackLevel = 0;
                //This normal V.NET reference to the arguments
                foreach (Object itm in (System.Collections.IEnumerable)Arguments)
                {
                    // A foreach iteration variable cannot be passed by ref, so the item is copied
                    // into a local first.
                    Object testitm = itm;
                    ConvertArgument(ref testitm, ref ArgCounter, ref P28Arguments);
                    ArgCounter = ArgCounter + 1;
                }

                P28Arguments = P28Arguments + "</uos>" + "\r\n" + "</iso_10303_28>";
                // COM string arguments are limited to 32000 characters. A longer exchange document
                // is written to a fixed file in the temp folder, and its path is passed in place
                // of the XML. The option bit tells the server whether the argument is the XML
                // itself or a file name, so the two branches must set different bits.
                if (P28Arguments.Length > 32000)
                {
                    //If we overlap the 32000 characters COM convention for buffer overrun
                    //we write the iso-10303-28 to a temporary exchange file
                    string P28ArgFileName = System.IO.Path.GetTempPath() + @"soltaDex_P28Arguments.xml";
                    // Every query uses the same temp file name, so each call that takes this
                    // branch overwrites the file left by the previous one.
                    System.IO.File.WriteAllText(P28ArgFileName, P28Arguments);
                    P28Arguments = P28ArgFileName;
                    // This must be OR-ed into Options before the call, because the server reads
                    // this bit to decide how to interpret argument 1.
                    Options = Options | edmiContext.edmiExecuteQueryOptions.PARAMETERS_IN_XML_FILE;
                }
                else
                {
                    Options = Options | edmiContext.edmiExecuteQueryOptions.PARAMETERS_IN_XML_STRING;
                }
                // Every call argument travels as one exchange document in argument slot 1. The pos
                // attributes inside it are what separate the individual arguments.
                edmiSetArgument(this.MQueryHandle.Handle, 1, P28Arguments);
            }
            // The result is always requested as a table, because MapRowsToTable reads it in that
            // form.
            Options = Options | edmiContext.edmiExecuteQueryOptions.RESULT_AS_TABLE;
            // Log options are chosen in this order: the global setting, then this query's own
            // setting if defined, then a non-zero value from the event handler, which wins.
            edmiContext.edmiExpressXLogOptions Opts = edmiContext.GlobalExpressXLogOptions;
            if ((MExpressXLogOptions != edmiContext.edmiExpressXLogOptions.LOG_OPTIONS_UNDEFINED))
            {
                Opts = MExpressXLogOptions;
            }
            edmiContext.edmiExpressXLogOptions P1 = 0;
            edmiContext.GetMessagesAndLogOptionsFromEventhandler(this, ref P1);
            if (P1 != 0)
            {
                Opts = P1;
            }
            // When user output goes to a file, the file path is always replaced with the fixed
            // path under local application data, whatever ScriptOutputFilename held.
            if ((Opts & edmiContext.edmiExpressXLogOptions.USER_OUTPUT_TO_FILE) != 0)
            {
                //Write diagnostics from tdialog.lso scripts in a user specified file
                //Otherwise client API will create a dianostic file in %LOCALAPPDATA%\temp\edmi and show this file
                //after successfully query
                this.MUserOutputFilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\temp\msm\executeQueryDiagnostics.txt";
            }
            // The ExpressX log path is filled in only when none was given, so a caller's
            // ExpressXLogFilename is kept.
            if ((Opts & edmiContext.edmiExpressXLogOptions.LOG_OPTIONS) != 0 & string.IsNullOrEmpty(this.MExpressXLogFilename))
            {
                //Write ExpressX language LOG into a user specified file
                //Otherwise client API will create a log file in %LOCALAPPDATA%\temp\edmi and show this file
                //after successfully query
                this.MExpressXLogFilename = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\temp\msm\executeQueryLog.txt";
            }
            //To avoid other executeQuery options, delete all bits except MESSAGES_LOG_OPTIONS
            Opts = Opts & edmiContext.edmiExpressXLogOptions.ALL_MESSAGES_AND_LOG_OPTIONS;
            Boolean Retry = false;
            // A modelspace query without a scope throws whatever ThrowErrors is set to.
            if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace)
            {
                if (MModelScope == null)
                {
                    EDMException e = new EDMException("soltaDex::Query:Execute. Model scope is not defined");
                    throw e;
                }
            }
            while (true)
            {
                try
                {
                    MQueryType = edmiContext.QueryTypeEnum.QueryFunction;
                    // The begins event is raised on each loop pass, so a retry raises it a second
                    // time.
                    edmiContext.RaiseQueryBeginsEvent(this);
                    if (MQueryTargetType == QueryTargetTypeEnum.Model)
                    {
                        MRst = new ResultHandle(this.Server.ServerConnection, edmiExecuteQuery(MQueryHandle.Handle, this.MWorkSpaceName, this.MTargetModelName, this.MQuerySchema, this.MQueryFunction, this.Attributes, this.MOrderBy, this.MSourceEncoding, this.MTargetEncoding, this.MXMLConfigName, this.MXMLFileName, this.MHeaderWorkspaceName, this.MHeaderModelName, this.MExpressXLogFilename, this.MUserOutputFilename, (int)Options, this.MSourceOptions, this.MTargetOptions, (int)Opts));
                    }
                    else if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace)
                    {
                        //We use a list or scheme of modelscopes here , in case we want to search in several models a time
                        if (MModelScope.Length==1)
                        {
                            Model model = MModelScope[0];
                            MRst = new ResultHandle(this.Server.ServerConnection, edmiExecuteQuery(MQueryHandle.Handle, model.Workspace.WorkspaceName, model.ModelName, this.MQuerySchema, this.MQueryFunction, this.Attributes, this.MOrderBy, this.MSourceEncoding, this.MTargetEncoding, this.MXMLConfigName, this.MXMLFileName, this.MHeaderWorkspaceName, this.MHeaderModelName, this.MExpressXLogFilename, this.MUserOutputFilename, (int)Options, this.MSourceOptions, this.MTargetOptions, (int)Opts));
                        }
                    }
                }
                catch (Exception e)
                {
                    edmiContext.RaiseQueryEndsEvent(this);
                    MLastErrorCode = edmiErrorQuery();
                    if (MLastErrorCode == 0)
                    {
                        MLastErrorText = "Abnormal failure in edmiExecuteQuery()";
                    }
                    else
                    {
                        MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                    }
                    // With ThrowErrors false, the ends event has already been raised in this path
                    // and is raised again before null is returned.
                    if (this.MThrowErrors)
                    {
                        EDMException t = new EDMException("soltaDex::Query:Execute. edmiExec (edmiExec.dll) Failed. " + MLastErrorText, MLastErrorCode, e);
                        throw t;
                    }
                    MResult = null;
                    edmiContext.RaiseQueryEndsEvent(this);
                    return null;
                }
               
                // Check for fatal failure reconnect
                MLastErrorCode = edmiErrorQuery();
                // Only the error codes listed here count as a lost connection or login. For those,
                // the model reconnects and the loop runs the query once more. Retry is set to true
                // after the first reconnect, so a second failure with the same codes leaves
                // through the else branch and is reported like any other error.
                if ((MLastErrorCode == 1082140486 | MLastErrorCode == 1082140485 | MLastErrorCode == 1075849030 | MLastErrorCode == 1075849036 | MLastErrorCode == 1084237637 | MLastErrorCode == 11560 | MLastErrorCode == 11022 | MLastErrorCode == 11496 | MLastErrorCode == 9447238 | MLastErrorCode == 9447237) & Retry == false)
                {
                    this.Model.Connect();
                    if (Retry)
                    {
                        break;
                    }
                    Retry = true;
                }
                else
                {
                    break;
                }
            }
            // Always empty orderby for next query/fetch instance
            MOrderBy = "";
            // The messages and log events fire after the query even when it failed, so handlers
            // can show the files that explain the failure.
            if ((Opts & edmiContext.edmiExpressXLogOptions.USER_OUTPUT_TO_FILE) != 0)
            {
                edmiContext.RaiseExpressXMessagesEvent(this, MUserOutputFilename);
            }
            if ((Opts & edmiContext.edmiExpressXLogOptions.LOG_OPTIONS) != 0)
            {
                edmiContext.RaiseExpressXLogEvent(this, ExpressXLogFilename);
            }
            // A non-zero status set by the script counts as a failure even when the API itself
            // reported no error. Its value is then used as the error number.
            if (MLastErrorCode != 0 | edmiUserDefinedStatus(MRst.Handle) != 0)
            {
                int ErrorNumber = MLastErrorCode;
                if (ErrorNumber == 0)
                {
                    ErrorNumber = edmiUserDefinedStatus(MRst.Handle);
                }
               QueryFailureEventHandler evt = this.QueryFailure;
                if (evt != null)
                {
                    // The handler gets the script status as its number and the API error code
                    // converted to text.
                    evt(ErrorNumber, Convert.ToString(MLastErrorCode), MUserOutputFilename, MExpressXLogFilename);
                }
                //You will always get a error code from method edmiErrorQuery, and  the easiest way to grab information about the error
                //is to get the error text, saying something about the internals of the exchange procedure
                //The cases described below says something about what happened in OpenSPEE scripts or underlying database
                //To get error numbers into >0 values a edmiAddError method has been added in ExpressX call OpenSPEE.add_error
                //Given on an example on how to add error numbers and handle in lib::executeQuery automatic and external declared script function
                if (MLastErrorCode > 0)
                {
                    //Standard error text - a message is always set whenever an erroneous condition is encountered
                    MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                }
                else
                {
                    // A negative code means the script threw. The error text is then the tail of
                    // the user output file.
                    if (MLastErrorCode < 0)
                    {
                        //ExpressX language script has thrown an exception, attach the log file at the end of the errortext
                        if (MUserOutputFilename != null)
                        {
                          //Read in last part of log (often interesting error information)
                          string Buffer;
                          int BufferLen;
                          int lastpos;
                          Buffer = System.IO.File.ReadAllText(MUserOutputFilename);
                          BufferLen = Buffer.Length;
                          // Strings.Mid is 1-based. For a 5000-character file, lastpos is 2952, so
                          // roughly the last 2 KB is kept.
                          lastpos = 1;
                          if ((BufferLen>2048)) {
                              lastpos = BufferLen - 2048;
                          }
                            MLastErrorText = Strings.Mid(System.IO.File.ReadAllText(MUserOutputFilename), lastpos);
                            
                        }
                        // If there was no output file or it was empty, a fixed hint is used
                        // instead.
                        if ((string.IsNullOrEmpty(MLastErrorText)))
                        {
                            MLastErrorText = "ExpressX script threw an error.\r\nTurn on ExpressX script messages to see further details.";
                        }
                    }
                    else
                    {
                        MLastErrorText = "Error number " + MLastErrorCode;
                    }

                }

                edmiContext.RaiseQueryEndsEvent(this);
                //Thanks to VB, in VC and CS we have to add Throw Errors, in VC also declare Model parameter
                if (MThrowErrors)
                {
                    EDMException t = new EDMException("soltaDex::Query:Execute('" + MQuerySchema + "', '" + MQueryFunction + "'): " + "\r\n" + MLastErrorText, MLastErrorCode);
                    throw t;
                }
                // With ThrowErrors false the failure leaves Result null. The ends event is raised
                // below, so this path raises it twice.
                MResult = null;
            }
            else
            {
                MLastErrorText = "";
                // In QueryResult mode nothing is mapped and null is returned before the ends event
                // is raised. The result stays only in MRst.
                if (MResultType != ResultTypeEnum.ResultInDataTable)
                {
                    return null;
                }
                try
                {
                    // MapRowsToTable records its own error and may throw. With ThrowErrors false
                    // it returns null, and that null becomes the Result.
                    MResult = MapRowsToTable(MRst.Handle);
                    
                }
                //An exception has been thrown, due to unsupported datatype or unexpected malfunction inside the mapping..
                catch (Exception e)
                {
                    MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                    MLastErrorText = "Unable to process query result";
                    if (MThrowErrors)
                    {
                        edmiContext.RaiseQueryEndsEvent(this);
                        EDMException ed = new EDMException("soltaDex::Query:Execute. " + MLastErrorText, MLastErrorCode, e);
                        throw ed ;
                    }
                    MResult = null;
                }
            }
            edmiContext.RaiseQueryEndsEvent(this);
            return (DataTable)MResult;
            
        }

        /// <summary>
        /// Condition setting for selectInstances query
        /// </summary>
        public string Condition { get { return MCondition; } }

        /// <summary>
        /// Instance entity used in selectInstances query
        /// </summary>
        public string Entity { get { return MEntity; } }
        /// <summary>
        /// Executes a data request of type edmiContext.QueryTypeEnum.SelectInstances. The result is a DataTable object.
        /// </summary>
        /// <param name="Entity"></param>
        /// <param name="Attributes"></param>
        /// <param name="Condition"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        public DataTable SelectInstances(string Entity, string Attributes = "", string Condition = "", edmiContext.edmiSelectInstancesOptions Options = 0)
        {
            NewTraceId();
            this.MAttributes = Attributes;
            this.MEntity = Entity;
            this.MCondition = Condition;
            Boolean Retry = false;
            while (true)
            {
                MQueryType = edmiContext.QueryTypeEnum.SelectInstances;
                edmiContext.RaiseQueryBeginsEvent(this);
                if (MQueryTargetType == QueryTargetTypeEnum.Model)
                {
                    try
                    {
                        // SelectInstances calls the server with the connection handle, not the
                        // query handle. StartIndex and NumberOfHits are passed by ref, so the
                        // server can change them.
                        MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectInstances(MServer.ServerConnection.Handle, this.MWorkSpaceName, this.MTargetModelName, Entity, Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                    }
                    catch (Exception e)
                    {
                        edmiContext.RaiseQueryEndsEvent(this);
                        // With ThrowErrors false the exception is dropped, and the code goes on to
                        // read the last error code.
                        if (this.MThrowErrors)
                        {
                            MLastErrorCode = (int)edmiErrorQuery();
                            if (MLastErrorCode == 0)
                            {
                                MLastErrorText = "Abnormal failure in edmiSelectInstances()";
                            }
                            else
                            {
                                MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                            }
                            MStartIndex = 0;
                            MNumberOfHits = 0;
                            //Error raising/handling is specified in common doc for all API classes, deprecated Throw errors on query object
                            if (this.MThrowErrors)
                            {
                                EDMException ed = new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode, e);
                                throw ed;
                            }
                            return null;
                            
                            
                        }
                    }
                }
                else
                {
                    // A modelspace query must have exactly one model in scope. An empty or missing
                    // scope gives "No models in scope", and more than one model is refused.
                    if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace & MModelScope != null)
                    {
                        if (MModelScope.Length == 1)
                        {
                            //We use a list or scheme of modelscopes here , in case we want to search in several models a time
                            Model model = MModelScope[0];
                            try
                            {
                                MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectInstances(model.Server.ServerConnection.Handle, model.Workspace.WorkspaceName, model.ModelName, Entity, Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                            }
                            catch (Exception e)
                            {
                                edmiContext.RaiseQueryEndsEvent(this);
                                if (this.MThrowErrors)
                                {
                                    MLastErrorCode = (int)edmiErrorQuery();
                                    if (MLastErrorCode == 0)
                                    {
                                        MLastErrorText = "Abnormal failure in edmiSelectInstances()";
                                    }
                                    else
                                    {
                                        MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                                    }
                                    MStartIndex = 0;
                                    MNumberOfHits = 0;
                                    //Error raising/handling is specified in common doc for all API classes, deprecated Throw errors on query object
                                    if (this.MThrowErrors)
                                    {
                                        throw new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode, e);
                                    }
                                    return null;
                                    
                                }
                            }
                        }
                        else if (MModelScope.Length > 1)
                        {
                            MLastErrorText = "More than one model in scope is not supported yet";
                            MStartIndex = 0;
                            MNumberOfHits = 0;
                            if (this.MThrowErrors)
                            {
                                throw new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode);
                            }
                            return null;
                        }
                        else
                        {
                            MLastErrorText = "No models in scope";
                            MStartIndex = 0;
                            MNumberOfHits = 0;
                            if (this.MThrowErrors)
                            {
                                throw new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode);
                            }
                            return null;
                        }
                    }
                    else
                    {
                        MLastErrorText = "No models in scope";
                        MStartIndex = 0;
                        MNumberOfHits = 0;
                        if (this.MThrowErrors)
                        {
                            throw new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode);
                        }
                        return null;
                    }
                }
                MLastErrorCode = edmiErrorQuery();
                if ((MLastErrorCode == 1082140486 | MLastErrorCode == 1082140485 | MLastErrorCode == 1075849030 | MLastErrorCode == 1075849036 | MLastErrorCode == 1084237637 | MLastErrorCode == 11560 | MLastErrorCode == 11022 | MLastErrorCode == 11496 | MLastErrorCode == 9447238 | MLastErrorCode == 9447237) & Retry == false)
                {
                    this.Model.Connect();
                    if (Retry)
                    {
                        break;
                    }
                    Retry = true;
                }
                else
                {
                    break;
                }
            }
            //Always empty orderby for next query/fetch instance 
            MOrderBy = "";
            if (MLastErrorCode != 0)
            {
                //Standard error text - a message is always set whenever an erroneous condition is encountered
                MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                edmiContext.RaiseQueryEndsEvent(this);
                // Paging values are cleared after every query, so StartIndex and NumberOfHits have
                // to be set again before each paged call.
                MStartIndex = 0;
                MNumberOfHits = 0;
                //Thanks to VB, in VC and CS we have to add Throw Errors, in VC also declare Model parameter
                if (this.MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:SelectInstances. edmiSelectInstances Failed. " + MLastErrorText, MLastErrorCode);
                }
                return null;
                
            }
            //Unset error
            MLastErrorText = "";
            if (MResultType == ResultTypeEnum.ResultInDataTable)
            {
                try
                {
                    MResult = MapRowsToTable(MRst.Handle);
                    edmiContext.RaiseQueryEndsEvent(this);
                    // The ends event is raised only after mapping has finished, so handlers see
                    // the filled Result.
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    DataTable t = (DataTable)MResult;
                    return t;
                }
                //An exception has been thrown, due to unsupported datatype or unexpected malfunction inside the mapping..
                catch (Exception e)
                {
                    MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                    MLastErrorText = "Unable to process query result";
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    if (this.MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:Execute. MapRowsToTable Failed. " + MLastErrorText, MLastErrorCode, e);
                    }
                    return null;
                    
                }
            }
            // Reached only in QueryResult mode. Nothing is mapped and no ends event is raised.
            return null;
        }

        /// <summary>
        /// Using result in table from query of type selectInstances, AggregateId from column _ObjectId in table will give you the exact datatable in the aggregate class.
        /// </summary>
        public long AggregateId { get { return MAggregateId; } }
        /// <summary>
        /// Execute a query of type selectAggrInstances 
        /// </summary>
        /// <param name="AggregateId"></param>
        /// <param name="Attributes"></param>
        /// <param name="Condition"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        public DataTable SelectAggrInstances(long AggregateId, string Attributes = "", string Condition = "", edmiContext.edmiSelectAggrInstancesOptions Options = 0)
        {
            NewTraceId();
            this.MAttributes = Attributes;
            this.MCondition = Condition;
            this.MAggregateId = AggregateId;
            Boolean Retry = false;
            while (true)
            {
                try
                {
                    MQueryType = edmiContext.QueryTypeEnum.SelectAggrinstances;
                    edmiContext.RaiseQueryBeginsEvent(this);
                    if (MQueryTargetType == QueryTargetTypeEnum.Model)
                    {
                        // The aggregate id is narrowed with a checked cast, so an id outside the
                        // int range throws OverflowException and ends up in the catch below.
                        MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectAggrInstances(MServer.ServerConnection.Handle, checked((int)AggregateId), Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                    }
                    else
                    {
                        if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace && MModelScope.Length == 1)
                        {
                            //We use a list or scheme of modelscopes here , in case we want to search in several models a time
                            Model model = MModelScope[0];
                            MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectAggrInstances(model.Server.ServerConnection.Handle, checked((int)AggregateId), Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    // Here, with ThrowErrors false, the exception is dropped and the loop goes on
                    // to read the error code.
                    if (this.MThrowErrors)
                    {
                        MLastErrorCode = (int)edmiErrorQuery();
                        if (MLastErrorCode == 0)
                        {
                            MLastErrorText = "Abnormal failure in edmiSelectInstances()";
                        }
                        else
                        {
                            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                        }
                        //Error raising/handling is specified in common doc for all API classes, deprecated Throw errors on query object
                        throw new EDMException("soltaDex::Query:SelectAggrInstances. edmiSelectAggrInstances Failed" + MLastErrorText, MLastErrorCode, e);
                        
                            
                    }
                    
                }
                MLastErrorCode = edmiErrorQuery();
                if ((MLastErrorCode == 1082140486 | MLastErrorCode == 1082140485 | MLastErrorCode == 1075849030 | MLastErrorCode == 1075849036 | MLastErrorCode == 1084237637 | MLastErrorCode == 11560 | MLastErrorCode == 11022 | MLastErrorCode == 11496 | MLastErrorCode == 9447238 | MLastErrorCode == 9447237) & Retry == false)
                {
                    this.Model.Connect();
                    if (Retry)
                    {
                        break;
                    }
                    Retry = true;
                }
                else
                {
                    break;
                }
            }
            //Always empty orderby for next query/fetch instance 
            MOrderBy = "";
            if (MLastErrorCode != 0)
            {
                //Standard error text - a message is always set whenever an erroneous condition is encountered
                MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                edmiContext.RaiseQueryEndsEvent(this);
                MStartIndex = 0;
                MNumberOfHits = 0;
                //Thanks to VB, in VC and CS we have to add Throw Errors, in VC also declare Model parameter
                if (this.MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:SelectAggrInstances. " + MLastErrorText, MLastErrorCode);
                }
                return null;
                
            }
            //Unset error
            MLastErrorText = "";
            if (MResultType == ResultTypeEnum.ResultInDataTable)
            {
                try
                {
                    MResult = MapRowsToTable(MRst.Handle);
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    DataTable t = (DataTable)MResult;
                    return t;
                    
                }
                //An exception has been thrown, due to unsupported datatype or unexpected malfunction inside the mapping..
                catch (Exception e)
                {
                    MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                    MLastErrorText = "Unable to process query result";
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    if (this.MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:SelectAggrInstances. " + MLastErrorText, MLastErrorCode, e);
                    }
                    return null;
                    
                }
            }
            return null;
        }

        /// <summary>
        /// Using result in table from query of type selectInstances or selectAggrinstances, InstanceId from column _InstanceId in table will give you the entity instance, also use fetchInstance to get the one instance itself.
        /// </summary>
        public long InstanceId { get { return MInstanceId; } }
        /// <summary>
        /// Query to get references to an instance
        /// </summary>
        /// <param name="InstanceId"></param>
        /// <param name="Attributes"></param>
        /// <param name="Condition"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        public DataTable GetInstanceReferences(long InstanceId, string Attributes = "", string Condition = "", edmiContext.edmiSelectAggrInstancesOptions Options = 0)
        {
            NewTraceId();
            this.MAttributes = Attributes;
            this.MCondition = Condition;
            this.MInstanceId = InstanceId;
            Boolean Retry = false;
            while (true)
            {
                try
                {
                    MQueryType = edmiContext.QueryTypeEnum.GetInstanceReferences;
                    edmiContext.RaiseQueryBeginsEvent(this);
                    if (MQueryTargetType == QueryTargetTypeEnum.Model)
                    {
                        // The instance id is narrowed with a checked cast, so ids outside the int
                        // range throw OverflowException.
                        MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectInstanceReferences(MServer.ServerConnection.Handle, checked((int)InstanceId), Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                        
                    }
                    else
                    {
                        if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace && MModelScope.Length == 1)
                        {
                            //We use a list or scheme of modelscopes here , in case we want to search in several models a time
                            Model model = MModelScope[0];
                            MRst = new ResultHandle(this.Server.ServerConnection, edmiSelectInstanceReferences(model.Server.ServerConnection.Handle, checked((int)InstanceId), Condition, Attributes, this.MOrderBy, ref MStartIndex, ref MNumberOfHits, (int)Options, "", "", ""));
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    if (this.MThrowErrors)
                    {
                        MLastErrorCode = (int)edmiErrorQuery();
                        if (MLastErrorCode == 0)
                        {
                            MLastErrorText = "Abnormal failure in edmiSelectInstances()";
                        }
                        else
                        {
                            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                        }
                        //Error raising/handling is specified in common doc for all API classes, deprecated Throw errors on query object
                        throw new EDMException("soltaDex::Query:GetInstanceReferences edmiSelectInstanceReferences failed. " + MLastErrorText, MLastErrorCode, e);
                            
                    }
                    
                }
                MLastErrorCode = edmiErrorQuery();
                if ((MLastErrorCode == 1082140486 | MLastErrorCode == 1082140485 | MLastErrorCode == 1075849030 | MLastErrorCode == 1075849036 | MLastErrorCode == 1084237637 | MLastErrorCode == 11560 | MLastErrorCode == 11022 | MLastErrorCode == 11496 | MLastErrorCode == 9447238 | MLastErrorCode == 9447237) & Retry == false)
                {
                    this.Model.Connect();
                    if (Retry)
                    {
                        break;
                    }
                    Retry = true;
                }
                else
                {
                    break;
                }
            }
            //Always empty orderby for next query/fetch instance 
            MOrderBy = "";
            if (MLastErrorCode != 0)
            {
                //Standard error text - a message is always set whenever an erroneous condition is encountered
                MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                edmiContext.RaiseQueryEndsEvent(this);
                MStartIndex = 0;
                MNumberOfHits = 0;
                //Thanks to VB, in VC and CS we have to add Throw Errors, in VC also declare Model parameter
                if (this.MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:GetInstanceReferences. " + MLastErrorText, MLastErrorCode);
                }
                return null;
                
            }
            //Unset error
            MLastErrorText = "";
            if (MResultType == ResultTypeEnum.ResultInDataTable)
            {
                try
                {
                    MResult = MapRowsToTable(MRst.Handle);
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    DataTable t = (DataTable)MResult;
                    return t;
                    
                }
                //An exception has been thrown, due to unsupported datatype or unexpected malfunction inside the mapping..
                catch (Exception e)
                {
                    MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                    MLastErrorText = "Unable to process query result";
                    edmiContext.RaiseQueryEndsEvent(this);
                    MStartIndex = 0;
                    MNumberOfHits = 0;
                    if (this.MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:GetInstanceReferences. " + MLastErrorText, MLastErrorCode, e);
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Allows you to get a datatable back for an object with a certain InstanceId
        /// </summary>
        /// <param name="InstanceId"></param>
        /// <param name="Options"></param>
        /// <returns></returns>
        public DataTable GetInstance(long InstanceId, edmiContext.edmiGetInstanceOptions Options = 0)
        {
            NewTraceId();
            this.MInstanceId = InstanceId;
            Boolean Retry = false;
            while (true)
            {
                try
                {
                    MQueryType = edmiContext.QueryTypeEnum.GetInstance;
                    edmiContext.RaiseQueryBeginsEvent(this);
                    if (MQueryTargetType == QueryTargetTypeEnum.Model)
                    {
                        // GetInstance takes no paging or ordering arguments, so StartIndex and
                        // NumberOfHits are not reset on this path.
                        MRst = new ResultHandle(this.Server.ServerConnection, edmiGetInstance(MServer.ServerConnection.Handle, checked((int)InstanceId), (int)Options, "", ""));
                        
                    }
                    else
                    {
                        if (MQueryTargetType == QueryTargetTypeEnum.ModelSpace && MModelScope.Length == 1)
                        {
                            //We use a list or scheme of modelscopes here , in case we want to search in several models a time
                            Model model = MModelScope[0];
                            MRst = new ResultHandle(this.Server.ServerConnection, edmiGetInstance(model.Server.ServerConnection.Handle, checked((int)InstanceId), (int)Options, "", ""));
                            
                        }
                    }
                }
                catch (Exception e)
                {
                    edmiContext.RaiseQueryEndsEvent(this);
                    if (this.MThrowErrors)
                    {
                        MLastErrorCode = (int)edmiErrorQuery();
                        if (MLastErrorCode == 0)
                        {
                            MLastErrorText = "Abnormal failure in edmiSelectInstances()";
                        }
                        else
                        {
                            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                        }
                        //Error raising/handling is specified in common doc for all API classes, deprecated Throw errors on query object
                        throw new EDMException("soltaDex::Query:SelectAggrInstances. GetInstance Failed" + MLastErrorText, MLastErrorCode, e);
                    }
                    
                }
                MLastErrorCode = edmiErrorQuery();
                if ((MLastErrorCode == 1082140486 | MLastErrorCode == 1082140485 | MLastErrorCode == 1075849030 | MLastErrorCode == 1075849036 | MLastErrorCode == 1084237637 | MLastErrorCode == 11560 | MLastErrorCode == 11022 | MLastErrorCode == 11496 | MLastErrorCode == 9447238 | MLastErrorCode == 9447237) & Retry == false)
                {
                    this.Model.Connect();
                    if (Retry)
                    {
                        break;
                    }
                    Retry = true;
                }
                else
                {
                    break;
                }
            }
            //Always empty orderby for next query/fetch instance 
            MOrderBy = "";
            if (MLastErrorCode != 0)
            {
                //Standard error text - a message is always set whenever an erroneous condition is encountered
                MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                edmiContext.RaiseQueryEndsEvent(this);
                //Thanks to VB, in VC and CS we have to add Throw Errors, in VC also declare Model parameter
                if (this.MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:GetInstance. " + MLastErrorText, MLastErrorCode);
                }
                return null;
                
            }
            //Unset error
            MLastErrorText = "";
            if (MResultType == ResultTypeEnum.ResultInDataTable)
            {
                try
                {
                    MResult = MapRowsToTable(MRst.Handle);
                    edmiContext.RaiseQueryEndsEvent(this);
                    DataTable t = (DataTable)MResult;
                    return t;
                }
                //An exception has been thrown, due to unsupported datatype or unexpected malfunction inside the mapping..
                catch (Exception e)
                {
                    MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                    MLastErrorText = "Unable to process query result";
                    edmiContext.RaiseQueryEndsEvent(this);
                    // This failure path clears Options rather than the paging values.
                    MOptions = 0;
                    if (this.MThrowErrors)
                    {
                        throw new EDMException("soltaDex::Query:Execute. " + MLastErrorText, MLastErrorCode, e);
                    }
                    return null;
                    
                }
            }
            return null;
        }
        #region Collect result from query execute
        /// <summary>
        /// Returns a references to the result if the query has been performed. The result will be edmiCom.DataTable OR edmiCom.edmiTable depending on result mode, default edmiCom.DataTable
        /// </summary>
        /// <returns>DataTable or QueryResult</returns>
        public object Result { get { return MResult; } }
        /// <summary>
        /// Gives you number of rows in the result from the query if query has been performed. 
        /// </summary>
        /// <returns></returns>
        public object NumberOfRows { get
            {
                // The counts are returned as boxed int values. With no result they give 0.
                if ((ResultType == ResultTypeEnum.ResultInDataTable))
                {
                    // Using the DataTable in the query result
                    if (MResult != null)
                    {
                        DataTable Table = (DataTable) MResult;
                        return Table.Rows.Count;
                    }
                    return 0;
                }
                else
                {
                    //Using the QueryResult in the query result
                    if (this.ResultType == ResultTypeEnum.ResultInQueryResultObject)
                    {
                        edmiTable QueryResult = (edmiTable)MResult;
                        return QueryResult.NumberOfRows;
                    }
                    return 0;
                }
            } }
        /// <summary>
        /// Gives you number of columns in the result from the query if query has been performed. 
        /// </summary>
        /// <returns></returns>
        public object NumberOfColumns
        {
            get
            {
                if ((ResultType == ResultTypeEnum.ResultInDataTable))
                {
                    //Using the DataTable in the query result
                    if (MResult != null)
                    {
                        DataTable Table = (DataTable)MResult;
                        return Table.Columns.Count;
                    }
                    return 0;
                }
                else
                {
                    //Using the QueryResult in the query result
                    if (this.ResultType == ResultTypeEnum.ResultInQueryResultObject)
                    {
                        edmiTable QueryResult = (edmiTable)MResult;
                        return QueryResult.NumberOfColumns;
                    }
                    return 0;
                }
            }
        }
        /// <summary>
        ///  Get the last API error number from this object.
        /// </summary>
        /// <returns></returns>
        public int GetLastError { get { return MLastErrorCode; } }
        /// <summary>
        /// Get the last API error text from this object. Please refer to the API framework spesification for all errors <see cref="edmiContext.edmiError"/>
        /// </summary>
        public string GetLastErrorText { get { return MLastErrorText; } }
        #endregion

        //When you have errors in a Query.execute, for the moment VB will not show you the stack trace,
        //DebugAtFailure will signal if you want to try to open the DataTable to se the stack trace of the
        //error, in System.Data.DataTable or System.Data.DataTableReader (60s).
        //This however will be changed in the future when you get error numbers in Client API 20s
        internal bool DebugAtFailure { get { return MDebugAtFailure; } set { MDebugAtFailure = value; } }

        #region Mapping of query result
        /// <summary>
        /// Maps all rows of a query result into a new DataTable
        /// </summary>
        /// <param name="Rst">result handle</param>
        /// <returns>DataTable with the query result, or null on failure</returns>
        private DataTable MapRowsToTable(IntPtr Rst)
        {
            try
            {
                Table = new DataTable();
                RowsInQuery = edmiRowCount(Rst);
                ColumnsInQuery = edmiColumnCount(Rst);
                // Result columns are numbered from 1, so both arrays get one extra slot and index
                // 0 is never used. For example, 3 columns gives arrays of length 4.
                EDMColumnTypes = new int[checked((int)ColumnsInQuery + 1)];
                TableTypes = new Type[checked((int)ColumnsInQuery + 1)];
                // With no columns, an empty table is returned even if the server reports rows.
                if (ColumnsInQuery <= 0)
                {
                    return Table;
                }
                for (int ColumnIndex = 1; ColumnIndex <= ColumnsInQuery; ColumnIndex++)
                {
                    string ColumnName = Strings.Trim(Marshal.PtrToStringAnsi(edmiColumnName(Rst, ColumnIndex)));
                    if (ColumnName == null)
                    {
                        ColumnName = "Column_" + Conversion.Str(ColumnIndex);
                    }
                    //Column names must be unique in the table
                    bool Duplicate = true;
                    while (Duplicate)
                    {
                        Duplicate = false;
                        foreach (DataColumn Column in Table.Columns)
                        {
                            if (Column.ColumnName == ColumnName)
                            {
                                ColumnName += "_";
                                Duplicate = true;
                                break;
                            }
                        }
                    }
                    ConditionallyAddColumn(Table, ColumnName, MapCellTypeWithDeclarations(Rst, ColumnIndex));
                }
                // _InstanceId_ and _Type_ are added only when rows exist. ConditionallyAddColumn
                // reuses a server column of the same name, so a query that already returns
                // _InstanceId_ keeps its own values.
                if (RowsInQuery > 0)
                {
                    ConditionallyAddColumn(Table, "_InstanceId_", Type.GetType("System.Int64"));
                    ConditionallyAddColumn(Table, "_Type_", Type.GetType("System.String"));
                }
                for (long RowIndex = 1; RowIndex <= RowsInQuery; RowIndex++)
                {
                    DataRow Row = Table.NewRow();
                    for (int ColumnIndex = 1; ColumnIndex <= ColumnsInQuery; ColumnIndex++)
                    {
                        MapCell(Row, Rst, checked((int)RowIndex), ColumnIndex);
                    }
                    // The server's instance id is used only when the row left this column empty.
                    // If that id is 0, the 1-based row number is used instead. For example, the
                    // third row gets 3.
                    if (Information.IsDBNull(Row["_InstanceId_"]))
                    {
                        long RowInstanceId = (long)edmiRowInstanceId(Rst, checked((int)RowIndex));
                        if (RowInstanceId == 0)
                        {
                            Row["_InstanceId_"] = RowIndex;
                        }
                        else
                        {
                            Row["_InstanceId_"] = RowInstanceId;
                        }
                    }
                    // The type name is looked up in order: the row type, then a _Type_ cell, then
                    // an _InstanceType_ cell. If all of these are empty, the column stays empty or
                    // null.
                    string TypeName = Marshal.PtrToStringAnsi(edmiGetType(Rst, checked((int)RowIndex)));
                    if (string.IsNullOrEmpty(TypeName))
                    {
                        TypeName = Marshal.PtrToStringAnsi(edmiCellStringBN(Rst, checked((int)RowIndex), "_Type_"));
                    }
                    if (string.IsNullOrEmpty(TypeName))
                    {
                        TypeName = Marshal.PtrToStringAnsi(edmiCellStringBN(Rst, checked((int)RowIndex), "_InstanceType_"));
                    }
                    Row["_Type_"] = TypeName;
                    Table.Rows.Add(Row);
                    // Rows are accepted so that the returned table starts with every row in the
                    // Unchanged state, and GetChanges on it gives only the caller's own edits.
                    Row.AcceptChanges();
                }
                return Table;
            }
            catch (Exception e)
            {
                // The error code and text are set before the ThrowErrors check, so GetLastError
                // reports this failure even when null is returned.
                MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                MLastErrorText = "Mapping of query result to datatable failed.\r\n" + e.Message;
                if (MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:MapRowsToTable. " + MLastErrorText, MLastErrorCode, e);
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a column to the table if no column with that name exists
        /// </summary>
        private DataColumn ConditionallyAddColumn(DataTable ColTable, string ColumnName, Type ColumnType)
        {
            DataColumn Column;
            // An existing column with the same name is returned unchanged, even if its type
            // differs from ColumnType.
            if (ColTable.Columns[ColumnName] == null)
            {
                if (ColumnType != null)
                {
                    Column = new DataColumn(ColumnName, ColumnType);
                }
                else
                {
                    // When no type is given, the column is created as String.
                    Column = new DataColumn(ColumnName, Type.GetType("System.String"));
                }
                ColTable.Columns.Add(Column);
            }
            else
            {
                Column = ColTable.Columns[ColumnName];
            }
            return Column;
        }

        /// <summary>
        /// Finds the .NET type of a result column, looking at the cells when the column type is undetermined
        /// </summary>
        private Type MapCellTypeWithDeclarations(IntPtr Rst, int ColumnIndex)
        {
            int EDMType;
            Type CellType;
            // A column named _OBJECT_ (in any case) is forced to Object with type code 8, and the
            // server column type is not consulted.
            if (Strings.UCase(Marshal.PtrToStringAnsi(edmiColumnName(Rst, ColumnIndex))) == "_OBJECT_")
            {
                EDMType = 8;
                CellType = Type.GetType("System.Object");
            }
            else
            {
                EDMType = edmiColType(Rst, ColumnIndex);
                // When the column type is 10 or 21 and rows exist, cell types are read from row 1
                // down. The scan stops at the first cell of another type. If every cell is 10 or
                // 21, the type of the last row is kept.
                if ((EDMType == 10 | EDMType == 21) && RowsInQuery > 0)
                {
                    EDMType = edmiCellType(Rst, 1, ColumnIndex);
                    if ((EDMType == 21 | EDMType == 10) & RowsInQuery > 1)
                    {
                        for (int RowIndex = 2; RowIndex <= RowsInQuery; RowIndex++)
                        {
                            EDMType = edmiCellType(Rst, RowIndex, ColumnIndex);
                            if (!(EDMType == 21 | EDMType == 10))
                            {
                                break;
                            }
                        }
                    }
                }
                CellType = MapCellType(EDMType);
            }
            // MapCell reads TableTypes by column index later, so this must run for every column
            // before any row is mapped.
            TableTypes[ColumnIndex] = CellType;
            EDMColumnTypes[ColumnIndex] = EDMType;
            return CellType;
        }

        /// <summary>
        /// Maps an EDM primitive type number to a .NET type
        /// </summary>
        private Type MapCellType(int EDMType)
        {
            Type CellType;
            // Type codes not listed here fall back to string, so an unknown server type still maps
            // to a readable column.
            switch (EDMType)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                case 17:
                    CellType = typeof(string);
                    break;
                case 0:
                case 8:
                case 9:
                case 11:
                case 12:
                    CellType = typeof(long);
                    break;
                case 1:
                    CellType = typeof(double);
                    break;
                case 13:
                case 14:
                    CellType = typeof(DateTime);
                    break;
                case 2:
                    CellType = typeof(bool);
                    break;
                // Type 10 maps to Object. MapCell then resolves such cells one at a time from each
                // cell's own type.
                case 10:
                    CellType = typeof(object);
                    break;
                case 21:
                    CellType = typeof(string);
                    break;
                default:
                    CellType = typeof(string);
                    break;
            }
            return CellType;
        }

        /// <summary>
        /// Maps one cell of the query result into the row, converted to the column type
        /// </summary>
        private void MapCell(DataRow Row, IntPtr Rst, int RowIndex, int ColumnIndex)
        {
            try
            {
                // The column type decides the .NET form of the value, and the cell type decides
                // how it is read. The same cell can therefore be read as text, a number or a date
                // depending on the column.
                Type CellType = TableTypes[ColumnIndex];
                tagSdaiPrimitiveType EDMType = (tagSdaiPrimitiveType)edmiCellType(Rst, RowIndex, ColumnIndex);
                // The loop only repeats for Object columns: the cell's own type replaces CellType
                // and the checks run again.
                while (true)
                {
                    if (CellType == typeof(string))
                    {
                        if (EDMType == tagSdaiPrimitiveType.sdaiSTRING | EDMType == tagSdaiPrimitiveType.sdaiENUMERATION)
                        {
                            // DataRow indexes are 0-based while result columns are 1-based, which
                            // is why ColumnIndex - 1 is used.
                            Row[ColumnIndex - 1] = Marshal.PtrToStringAnsi(edmiCellString(Rst, RowIndex, ColumnIndex));
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiREAL)
                        {
                            Row[ColumnIndex - 1] = edmiCellReal(Rst, RowIndex, ColumnIndex).ToString();
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiINTEGER | EDMType == tagSdaiPrimitiveType.edmSEQUENCE_NUMBER)
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex).ToString();
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiBOOLEAN)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            // Booleans are read as integers, where 2 means true and 0 means false.
                            // Any other value leaves the cell DBNull.
                            if (Value == 2)
                            {
                                Row[ColumnIndex - 1] = "True";
                            }
                            else if (Value == 0)
                            {
                                Row[ColumnIndex - 1] = "False";
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiLOGICAL)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2)
                            {
                                Row[ColumnIndex - 1] = "True";
                            }
                            else if (Value == 0)
                            {
                                Row[ColumnIndex - 1] = "False";
                            }
                            else if (Value == 1)
                            {
                                // A logical adds 1 for unknown, which is written as the text
                                // "UnKnown".
                                Row[ColumnIndex - 1] = "UnKnown";
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmPACKED_DATE | EDMType == tagSdaiPrimitiveType.edmTIME_STAMP)
                        {
                            // Packed dates in a string column keep only the time-of-day text, in
                            // the current culture's long time format.
                            Row[ColumnIndex - 1] = edmiContext.UnpackEDMDate(edmiCellInt(Rst, RowIndex, ColumnIndex)).ToLongTimeString();
                        }
                        return;
                    }
                    if (CellType == typeof(long))
                    {
                        if (EDMType == tagSdaiPrimitiveType.sdaiINTEGER | EDMType == tagSdaiPrimitiveType.sdaiINSTANCE | EDMType == tagSdaiPrimitiveType.sdaiAGGR)
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex);
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiREAL)
                        {
                            // A real in an integer column is rounded with Math.Round, which rounds
                            // halves to even, so 2.5 becomes 2. The checked cast throws
                            // OverflowException outside the int range.
                            Row[ColumnIndex - 1] = checked((int)Math.Round(edmiCellReal(Rst, RowIndex, ColumnIndex)));
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiSTRING)
                        {
                            // Conversion.Val reads leading numeric characters and gives 0 when
                            // there are none. For example, "12abc" becomes 12.
                            Row[ColumnIndex - 1] = Conversion.Val(Marshal.PtrToStringAnsi(edmiCellString(Rst, RowIndex, ColumnIndex)));
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmTIME_STAMP | EDMType == tagSdaiPrimitiveType.edmPACKED_DATE)
                        {
                            // A date in a numeric column is stored as DateTime.ToBinary, which can
                            // be turned back with DateTime.FromBinary.
                            Row[ColumnIndex - 1] = edmiContext.UnpackEDMDate(edmiCellInt(Rst, RowIndex, ColumnIndex)).ToBinary();
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiBOOLEAN)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2 | Value == 0)
                            {
                                Row[ColumnIndex - 1] = Value;
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiLOGICAL)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2 | Value == 0 | Value == 1)
                            {
                                Row[ColumnIndex - 1] = Value;
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmUNIQUE_INDEX | EDMType == tagSdaiPrimitiveType.edmSEQUENCE_NUMBER)
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex);
                        }
                        return;
                    }
                    if (CellType == typeof(double))
                    {
                        if (EDMType == tagSdaiPrimitiveType.sdaiREAL)
                        {
                            Row[ColumnIndex - 1] = edmiCellReal(Rst, RowIndex, ColumnIndex);
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiINTEGER | EDMType == tagSdaiPrimitiveType.sdaiINSTANCE | EDMType == tagSdaiPrimitiveType.sdaiAGGR)
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex);
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiSTRING)
                        {
                            Row[ColumnIndex - 1] = Conversion.Val(Marshal.PtrToStringAnsi(edmiCellString(Rst, RowIndex, ColumnIndex)));
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmTIME_STAMP | EDMType == tagSdaiPrimitiveType.edmPACKED_DATE)
                        {
                            Row[ColumnIndex - 1] = edmiContext.UnpackEDMDate(edmiCellInt(Rst, RowIndex, ColumnIndex)).ToBinary();
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiBOOLEAN)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2 | Value == 0)
                            {
                                Row[ColumnIndex - 1] = Value;
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiLOGICAL)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2 | Value == 0 | Value == 1)
                            {
                                Row[ColumnIndex - 1] = Value;
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmUNIQUE_INDEX | EDMType == tagSdaiPrimitiveType.edmSEQUENCE_NUMBER)
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex);
                        }
                        return;
                    }
                    if (CellType == typeof(bool))
                    {
                        if (EDMType == tagSdaiPrimitiveType.sdaiBOOLEAN | EDMType == tagSdaiPrimitiveType.sdaiLOGICAL | EDMType == tagSdaiPrimitiveType.sdaiINTEGER | EDMType == tagSdaiPrimitiveType.sdaiREAL)
                        {
                            int Value = edmiCellInt(Rst, RowIndex, ColumnIndex);
                            if (Value == 2)
                            {
                                Row[ColumnIndex - 1] = true;
                            }
                            else if (Value == 0)
                            {
                                Row[ColumnIndex - 1] = false;
                            }
                        }
                        else if (EDMType == tagSdaiPrimitiveType.sdaiSTRING)
                        {
                            string Text = Marshal.PtrToStringAnsi(edmiCellString(Rst, RowIndex, ColumnIndex));
                            // Text is compared to True or False ignoring case. Otherwise its
                            // numeric value is used, with 2 for true and 0 for false, and anything
                            // else leaves the cell DBNull.
                            if (string.Compare(Text, "True", true) == 0)
                            {
                                Row[ColumnIndex - 1] = true;
                            }
                            else if (string.Compare(Text, "False", true) == 0)
                            {
                                Row[ColumnIndex - 1] = false;
                            }
                            else if (Conversion.Val(Text) == 2.0)
                            {
                                Row[ColumnIndex - 1] = true;
                            }
                            else if (Conversion.Val(Text) == 0.0)
                            {
                                Row[ColumnIndex - 1] = false;
                            }
                        }
                        return;
                    }
                    if (CellType == typeof(DateTime))
                    {
                        if (EDMType == tagSdaiPrimitiveType.sdaiINDETERMINATE)
                        {
                            // An indeterminate date cell becomes DateTime.MinValue, not DBNull.
                            Row[ColumnIndex - 1] = default(DateTime);
                        }
                        else if (EDMType == tagSdaiPrimitiveType.edmTIME_STAMP | EDMType == tagSdaiPrimitiveType.edmPACKED_DATE)
                        {
                            Row[ColumnIndex - 1] = edmiContext.UnpackEDMDate(edmiCellInt(Rst, RowIndex, ColumnIndex));
                        }
                        else
                        {
                            Row[ColumnIndex - 1] = edmiCellInt(Rst, RowIndex, ColumnIndex);
                        }
                        return;
                    }
                    if (CellType != typeof(object))
                    {
                        break;
                    }
                    //Untyped column, use the type of the cell itself
                    CellType = MapCellType(edmiCellType(Rst, RowIndex, ColumnIndex));
                }
            }
            catch (Exception e)
            {
                MLastErrorCode = (int)edmiContext.edmiError.EDMI_E_INTERNAL_CLASS;
                // The message names the 1-based row, the 1-based column and the column name, so
                // the failing cell can be found in the result.
                MLastErrorText = "Failed to map cell[" + RowIndex + ", " + ColumnIndex + "(" + Table.Columns[ColumnIndex - 1].ColumnName + ")]";
                if (MThrowErrors)
                {
                    throw new EDMException("soltaDex::Query:MapRowsToTable. " + MLastErrorText, MLastErrorCode, e);
                }
            }
        }
        #endregion

        #region Member variabels filled by the backend
        // An enum of the ExpressX LOG options
        internal edmiContext.edmiExpressXLogOptions MExpressXLogOptions;
        //Result type 
        private ResultTypeEnum MResultType;
        // The output of the result from a query, as DataTable or QueryResult
        internal object MResult;
        // The source schema of a function extension
        private string MQuerySchema;
        // The function name in a specifik schema of a Function Extension Methods of type QueryFunction
        private string MQueryFunction;
        // Attributes returned by a query, passed in calling a ExpressX method
        internal string MAttributes;
        // Consept of user defined query type
        internal edmiContext.QueryTypeEnum MQueryType;
        // consept of user defined condition
        internal string MCondition;
        // Entity for select instances query
        internal string MEntity;
        // AggregateId parameter input
        internal long MAggregateId;
        // Id on instance parameter input
        internal long MInstanceId;
        // The EDM types of the columns in the last query
        private int[] EDMColumnTypes; //extra added for ALL instances of .NET which uses 32- and 64bit integers
        // The column tables in query
        private Type[] TableTypes;
        // The row count in result
        private long RowsInQuery;
        // The column count in result
        private long ColumnsInQuery;

        // Order of the query result, emptied after each query
        private string MOrderBy;
        // The encoding of the interface data format (labels,comment) of the source model according  to the interface encoding definition. 
        private string MSourceEncoding;
        // The encoding of the interface data format (labels,comment) of the target model according  to the interface encoding definition.
        private string MTargetEncoding;
        // Name of XML-file for config definition 
        private string MXMLConfigName;
        // Name of XML-file for user defined context data
        private string MXMLFileName;
        // Workspace name, used in getheader query
        private string MHeaderWorkspaceName;
        // Model name, used in getheader query
        private string MHeaderModelName;
        //File name to be used as ExpressX diagnostic log file in immediate queries.
        private string MExpressXLogFilename;
        //Local file to be used as user diagnostic ouput file used in ExpressX queries.
        private string MUserOutputFilename;
        //start index in multiple instance queries
        private int MStartIndex;
        //number of hits in multiple instance queries
        private int MNumberOfHits;
        //option set before query of type query, execute query or insert instance
        private int MOptions;
        //options that influence on encoding dictionary-to-model
        private int MSourceOptions;
        //options that influence on encoding model-to-dictionary
        private int MTargetOptions;
        // Max instances in query if time constraint exceeded and connection abandoned
        private int MMaxHits;
        // Table filled with the query result
        private DataTable Table;
        // The input encoding of arguments that are expected as in the P28 input to ExecuteQuery etc.
        private string MXMLInputEncoding;
        //Option for log on postevent only
        private Boolean MLogMessages;
        //Option for log on ExpressX Log file
        private Boolean MLogExpressX;
        //support for open dialog at failure
        private Boolean MDebugAtFailure;
        //ExpressX log options override global ExpressXLogOptions
        private int MLogExpressXOptions;
        private Boolean MThrowErrors;
        #endregion
    }
}
