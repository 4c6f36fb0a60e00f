/*
 * Presents a model server through one stateful object. A Server is bound first, through
 * InitialiseForTCP, InitialiseForLocalDB, the Connection setter or UseSettings. The Repository and
 * Model setters then pick a current workspace and model, and later calls use those stored names
 * and objects whenever their own arguments are empty. Operations hand ServerConnection.Handle to
 * native edmi functions and record a status in MMErrno, which GetLastError and GetLastErrorText
 * read back. Query methods derive option bits from ResultFormat, OrderBy and Include/Exclude, keep
 * the result in MRstPtr and MRst for the row helpers, raise query begin/end and TraceCall events,
 * and then clear the one-shot Index and OrderBy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;
using Strings = Microsoft.VisualBasic.Strings;
using DateAndTime = Microsoft.VisualBasic.DateAndTime;
using edmiCOMContext = soltaDex.garvotoCOM.garvotoCOMContext;

namespace soltaDex.edmiCOM{
    public partial class edmiCOMapi : edmiClass {

        // Events
        public delegate void TraceCallEventHandler(ref string Message, ref string TimeStamp);

        // Fields
        private Server _MServerObj;

        /// <summary>
        /// Current workspace object. The Repository setter, CreateRepository, CreateModel,
        /// ModelObject and the UseSettings family set it. RepositoryInstanceId, ModelNames,
        /// DeleteModel and the Model setter read it, and the Model setter reports 700008 while it
        /// is null.
        /// </summary>
        internal Workspace MWorkspaceObj;

        /// <summary>
        /// Current model object. When UseSettings, UseSettingsFromModel, ModelObject or the Model
        /// setter replace it, they also repoint an existing MQuery at it. The Repository setter
        /// clears it when it belongs to another workspace, and CreateRepository clears it after a
        /// successful create.
        /// </summary>
        internal Model MModelObj;

        /// <summary>
        /// Result object of the latest SelectInstances, QueryAggregate, GetInstanceReferences or
        /// QueryInstance call. Cell, CellByName, RowInstanceId and ColumnText delegate to it, and
        /// the row and column counts test it for null before asking MRstPtr.
        /// </summary>
        internal edmiTable MRst;

        /// <summary>
        /// Query description, created from MModelObj on first use by the query properties and the
        /// query methods. Each query overwrites its type, entity or id, attributes and condition,
        /// then passes it to the edmiContext begin and end events along with the result and status.
        /// </summary>
        internal Query MQuery;

        /// <summary>
        /// Native result handle behind MRst. NumberOfRows, NumberOfColumns and UserDefinedStatus
        /// query it directly. A query that is skipped for lack of a connected server leaves the
        /// previous handle in place, and that handle is what the new QueryResult then wraps.
        /// </summary>
        private ResultHandle MRstPtr;

        private int MInvocationId;

        /// <summary>
        /// Receives the DatasetName of the last CheckoutToFile call that reached its end without an
        /// exception.
        /// </summary>
        private string CheckoutToFileSI;

        /// <summary>
        /// Backing delegate for the TraceCall event. The query methods test it for null, so trace
        /// strings are only built while a handler is attached. The handler's arguments are passed
        /// by ref, but the values written back are not read again.
        /// </summary>
        private TraceCallEventHandler TraceCallEvent;

        private bool _bCheckOutAndReserve;

        /// <summary>
        /// Status of the last operation, 0 for success, read by GetLastError. Numbers from 19999
        /// through 100000000 get their text from edmiContext.LastErrorText rather than from the
        /// native message table; see GetErrorText.
        /// </summary>
        private int MMErrno;

        /// <summary>
        /// Current workspace name, the fallback for empty Repository arguments in repository,
        /// model, load, save and query calls. The Repository setter stores it before the workspace
        /// is looked up, so it keeps the name when the lookup reports 700008. The exception path of
        /// that setter clears it to an empty string.
        /// </summary>
        private string MRepository;

        /// <summary>
        /// Current model name, the fallback for empty Model arguments. As with MRepository, the
        /// Model setter stores the name before the model object is resolved, so the name survives a
        /// failed lookup.
        /// </summary>
        private string MModel;

        /// <summary>
        /// Default file for LoadFile, SaveModelToFile, DefineSchema, GetSchema and CheckoutToFile;
        /// it is also passed as the output file to the query calls. DefineSchema replaces it
        /// whenever it receives a non-empty file name.
        /// </summary>
        private string MFilename;

        /// <summary>
        /// Diagnostics target for schema definition, saving and checkout. The Compile* and Define*
        /// wrappers overwrite it when given a non-empty name, and the Diagnostics property reads
        /// the file back.
        /// </summary>
        private string MDiagnosticFileName;

        /// <summary>
        /// Default configuration name used by XML saving, checkout and the query calls when their
        /// Configuration argument is empty.
        /// </summary>
        private string MConfiguration;

        /// <summary>
        /// Current schema name. The Model setter, ModelObject and LoadFile refresh it from the
        /// model object. CreateModel, GetSchema, CheckoutToFile and the query and rule schema
        /// deletes fall back to it.
        /// </summary>
        private string MSchema;

        /// <summary>
        /// Together with MHeaderModelName, names the header model that is passed to the native file
        /// read, write and checkout calls.
        /// </summary>
        internal string MHeaderModelRepositoryName;

        internal string MHeaderModelName;

        /// <summary>
        /// Log target for LoadFile and CheckoutToFile; a non-empty value adds the 33554432 bit to
        /// their options. SystemOutputFileName and LogFileName both read and write this same field.
        /// </summary>
        internal string MLogFileName;

        /// <summary>
        /// Numeric input format. LoadFile acts only on 2 and 6, and for any other value it picks
        /// one of them from the file extension.
        /// </summary>
        public SourceFormat MSourceFormat;

        /// <summary>
        /// Numeric output format. The query methods turn it into option bits, and CheckoutToFile
        /// uses it when its Format argument is FormatAsResultset, then resets it to
        /// FormatAsResultset.
        /// </summary>
        public ResultFormat MResultFormat;

        /// <summary>
        /// Source encoding passed to the XML writer and to the checkout call.
        /// </summary>
        private string MSourceEncoding;

        private string MTargetEncoding;

        /// <summary>
        /// Text copy of the last value given to the ResultFormat setter; SaveModelToFile parses it
        /// when its own Format argument is 0.
        /// </summary>
        public string FileFormat;

        /// <summary>
        /// Error and warning counters that the native load, write, schema and checkout calls fill
        /// through ref arguments. Errors and CompilerErrors expose MErrors; Warnings and
        /// CompilerWarnings expose MWarnings.
        /// </summary>
        private int MErrors;

        private int MWarnings;

        /// <summary>
        /// Kept as repository.model by the TargetRepository and TargetModel setters, or set
        /// directly through TargetFullName.
        /// </summary>
        private string MTargetFullName;

        private string MTargetRepository;

        private string MTargetModel;

        private string MRuleDiagFileName;

        private string MRuleSchema;

        private string MRuleDiagnostics;

        /// <summary>
        /// Native query handle used by SetFileMapping, the query argument setters and
        /// CheckoutToFile. Each of them creates a new handle when it is missing or when
        /// edmiGetQueryServerContext shows it belongs to another connection. File mappings and
        /// arguments stored on the old handle are therefore not carried over after a server switch.
        /// </summary>
        private QueryHandle MQryPtr;

        /// <summary>
        /// Base option bits. Load, save, query and checkout calls start from these when their own
        /// options argument is 0 or omitted. CheckoutToFile sets it back to 0 after it completes.
        /// </summary>
        private int MOptions;

        /// <summary>
        /// Log option bits. LogMessages and LogExpressX change them, and CheckoutToFile passes them
        /// to the native call, adding a log-file bit when a log file is named.
        /// </summary>
        private int MLogOptions;

        /// <summary>
        /// Copied between instances by UseSettings and exposed through MaxHits.
        /// </summary>
        internal int MMaxHits;

        /// <summary>
        /// Start index used by the query methods when their index argument is 0. Each query resets
        /// it to 0 afterwards, so a value set here affects one call only.
        /// </summary>
        internal int MIndex;

        /// <summary>
        /// Sort specification for the next query. A non-empty value adds the 8192 bit, and every
        /// query method clears it afterwards, as it does MIndex.
        /// </summary>
        internal string MOrderBy;

        /// <summary>
        /// Exclude list. When it is non-empty it takes precedence over MInclude and is sent in the
        /// query's include argument with bits 524288 and 4194304. Unlike index and order, it stays
        /// set across queries.
        /// </summary>
        private string MExclude;

        /// <summary>
        /// Include list, used only while MExclude is empty, with bits 262144 and 4194304.
        /// </summary>
        private string MInclude;

        /// <summary>
        /// Target schema for CheckoutToFile. When it is empty, the checkout fills it from MSchema
        /// and leaves that value set for later calls. UseSettings copies it from another instance.
        /// </summary>
        internal string MTargetSchema;

        // Properties
        internal virtual Server MServerObj {
            get { return _MServerObj; }
            // MethodImplOptions.Synchronized on an instance accessor locks on this object for the
            // setter only; the getter reads the field without taking the lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _MServerObj = value; }
        }

        // Events
        public event TraceCallEventHandler TraceCall {
            // Both accessors take the instance lock, so two subscriptions cannot overwrite each
            // other during the read, combine and write of TraceCallEvent.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { TraceCallEvent = (TraceCallEventHandler)Delegate.Combine(TraceCallEvent, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { TraceCallEvent = (TraceCallEventHandler)Delegate.Remove(TraceCallEvent, value); }
        }

        private bool bCheckOutAndReserve {
            get { return _bCheckOutAndReserve; }
            set { _bCheckOutAndReserve = value; }
        }

        // Methods
        public int EDMITrace(int lFunction, int lCondition = 0, string sFilename = "", int lFileSize = 0) {
            // The native function takes the file size before the file name, the reverse of this
            // method's parameter order.
            return Convert.ToInt32(edmiDefineTrace(lFunction, lCondition, lFileSize, sFilename));
        }

        internal int MErrno {
            get { return this.MMErrno; }
            set { this.MMErrno = value; }
        }

        public int GetLastError {
            get { return this.MMErrno; }
        }

        /// <summary>
        /// Converts the current MMErrno through GetErrorText, so it shows the text for whatever
        /// status the last operation left.
        /// </summary>
        public string GetLastErrorText => Convert.ToString(this.GetErrorText(this.MMErrno));

        /// <summary>
        /// Chooses the text source by range. Numbers below 19999 or above 100000000 are looked up
        /// in the native table and marshalled from an ANSI pointer. Any number from 19999 through
        /// 100000000 returns whatever edmiContext.LastErrorText currently holds. Example: 700008,
        /// set by the Repository and Model setters, falls inside the range and yields
        /// LastErrorText. 19005 and 19015 are below 19999 and are read from the native table.
        /// </summary>
        public object GetErrorText(int ErrorNumber) {
            object GetErrorText;
            if (ErrorNumber < 19999 | ErrorNumber > 100000000) {
                GetErrorText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiErrorText(ErrorNumber));
            } else {
                GetErrorText = edmiContext.LastErrorText;
            }
            return GetErrorText;
        }

        /// <summary>
        /// Reads the user-defined status from the last query result handle, and returns 0 while no
        /// query has produced a handle.
        /// </summary>
        public int UserDefinedStatus {
            get {
                int UserDefinedStatus;
                if (this.MRstPtr != null) {
                    UserDefinedStatus = edmiUserDefinedStatus(this.MRstPtr.Handle);
                } else {
                    UserDefinedStatus = 0;
                }
                return UserDefinedStatus;
            }
        }

        public string Protocol => this.EProtocol.ToString();

        /// <summary>
        /// Reads MServerObj without a null check, so a server must be bound. Any connection type
        /// other than TCP is reported as LOCAL_CONTEXT.
        /// </summary>
        public ProtocolEnum EProtocol {
            get {
                ProtocolEnum EProtocol;
                if (this.MServerObj.ConnectionType == Server.EDMConnectionType.TCP) {
                    EProtocol = ProtocolEnum.TCP;
                } else {
                    EProtocol = ProtocolEnum.LOCAL_CONTEXT;
                }
                return EProtocol;
            }
        }

        /// <summary>
        /// This property and the connection properties that follow return an empty string, "0" or
        /// false when no server is bound, instead of dereferencing MServerObj.
        /// </summary>
        public string ServerName {
            get {
                string ServerName;
                if (this.MServerObj == null) {
                    ServerName = "";
                } else {
                    ServerName = this.MServerObj.ServerName;
                }
                return ServerName;
            }
        }

        public string PortNumber {
            get {
                string PortNumber;
                if (this.MServerObj == null) {
                    PortNumber = Convert.ToString(0);
                } else {
                    PortNumber = Convert.ToString(this.MServerObj.Portnumber);
                }
                return PortNumber;
            }
        }

        public string DatabaseName {
            get {
                string DatabaseName;
                if (this.MServerObj == null) {
                    DatabaseName = "";
                } else {
                    DatabaseName = this.MServerObj.DBName;
                }
                return DatabaseName;
            }
        }

        public string Location {
            get {
                string Location;
                if (this.MServerObj == null) {
                    Location = "";
                } else {
                    Location = this.MServerObj.DBLocation;
                }
                return Location;
            }
        }

        public bool UseSSO {
            get {
                bool UseSSO;
                if (this.MServerObj == null) {
                    UseSSO = false;
                } else {
                    UseSSO = this.MServerObj.UseSSO;
                }
                return UseSSO;
            }
        }

        /// <summary>
        /// Returns a fixed message; no tunnel port is kept.
        /// </summary>
        public string TunnelPortNumber {
            get {
                string TunnelPortNumber = "This functionality is not available";
                return TunnelPortNumber;
            }
        }

        public string UserName {
            get {
                string UserName;
                if (this.MServerObj == null) {
                    UserName = "";
                } else {
                    UserName = this.MServerObj.User;
                }
                return UserName;
            }
        }

        public string GroupName {
            get {
                string GroupName;
                if (this.MServerObj == null) {
                    GroupName = "";
                } else {
                    GroupName = this.MServerObj.Group;
                }
                return GroupName;
            }
        }

        /// <summary>
        /// Reading the getter publishes the current server in the shared edmiCOMContext.Connections
        /// collection, keyed by its native handle number as text. Another instance can then attach
        /// to the same server by assigning that number to its own Connection. With no server the
        /// getter returns 0 and adds nothing.
        /// </summary>
        public long Connection {
            get {
                long Connection;
                if (this.MServerObj == null) {
                    Connection = 0L;
                } else {
                    Connection = (long)this.MServerObj.ServerConnection.Handle;
                    edmiCOMContext.Connections.Add(this.MServerObj, Connection.ToString());
                }
                return Connection;
            }
            // A value of 0 is ignored. A number not found in the shared collection leaves
            // MServerObj unchanged, stores a message asking for initialisation in LastErrorText,
            // and takes the final status from MLastErrorCode.
            set {
                if (value != 0L) {
                    if (edmiCOMContext.Connections.Contains(value.ToString())) {
                        this.MServerObj = (Server)edmiCOMContext.Connections[value.ToString()];
                    } else {
                        this.MMErrno = 19005;
                        edmiContext.LastErrorText = "Wrong connection number or missing initialisation. Call InitialiseForTCP or InitialiseForLocalDB to connect";
                        this.MMErrno = this.MLastErrorCode;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any current server with a new local one, opened with ConnectLocal.
        /// ServerConnectionName only becomes ServerName. The status is copied from the server's
        /// LastErrorCode. The catch can also read it, because MServerObj is assigned before
        /// ConnectLocal runs.
        /// </summary>
        public void InitialiseForLocalDB(string Location, string DatabaseName, string DBPassword, string ServerConnectionName = "", string UserName = "superuser", string GroupName = "", string Password = "db1") {
            try {
                this.MServerObj = new Server();
                this.MServerObj.ConnectLocal(Location, DatabaseName, DBPassword, UserName, GroupName, Password);
                this.MServerObj.ServerName = ServerConnectionName;
                this.MMErrno = this.MServerObj.LastErrorCode;
            } catch (Exception exception) {
                this.MMErrno = this.MServerObj.LastErrorCode;
            }
        }

        /// <summary>
        /// Connects to a model server over TCP (host and port, the user's name, group and password);
        /// the connection is known by ServerConnectionName. GetLastError tells whether it succeeded.
        /// </summary>
        public void InitialiseForTCP(string UserName, string GroupName, string Password, string EdmServerPortNumber, string EdmServerHostName, string ServerConnectionName = "") {
            // Cleared first so that, if the Server constructor throws, the catch sees null and
            // takes the status from edmiErrorQuery instead of from a server object.
            this.MServerObj = null;
            try {
                // EdmServerPortNumber must parse as an integer. Convert.ToInt32 throws otherwise,
                // and the catch then runs with MServerObj still null.
                this.MServerObj = new Server(EdmServerHostName, Convert.ToInt32(EdmServerPortNumber), UserName, GroupName, Password);
                this.MServerObj.ServerName = ServerConnectionName;
                this.MMErrno = this.MServerObj.LastErrorCode;
            } catch (Exception exception) {
                this.MMErrno = this.MServerObj == null ? edmiErrorQuery() : this.MServerObj.LastErrorCode;
            }
        }

        /// <summary>
        /// Does not connect. It sets status 19015 with a text saying the function is unsupported,
        /// and returns 0.
        /// </summary>
        public long InitialiseForHTTP(string UserName, string GroupName, string Password, string EdmServerPortNumber, string EdmServerHostName, string TunnelName, string TunnelPortNumber, string TunnelHostName, string ServerPortNumber, string ProxyServerName, string ServerConnectionName = "") {
            this.MMErrno = 19015;
            edmiContext.LastErrorText = "This function is not supported any more";
            this.MMErrno = this.MLastErrorCode;
            long InitialiseForHTTP = 0L;
            return InitialiseForHTTP;
        }

        public Server ServerObject {
            get { return this.MServerObj; }
        }

        /// <summary>
        /// The native test result is neither returned nor stored, and MMErrno is left as it was.
        /// </summary>
        public void TestConnection() {
            edmiTestConnection(this.MServerObj.ServerConnection.Handle);
        }

        /// <summary>
        /// Does nothing beyond setting status 19015 and its text; no connection is removed.
        /// </summary>
        public void DeleteConnectionBN(string Connection) {
            this.MMErrno = 19015;
            edmiContext.LastErrorText = "The function is obsolete since this is done automatically when managed objects are released";
            this.MMErrno = this.MLastErrorCode;
        }

        /// <summary>
        /// Without a bound server, a new local context with a unique name is created just to issue
        /// the close. With a bound server, an empty Password falls back to the password stored by
        /// OpenDatabase or CreateDatabase. The native return value is passed back unchanged, and
        /// the status comes from edmiErrorQuery.
        /// </summary>
        public int CloseDatabase(string Password = "") {
            int CloseDatabase = 0;
            try {
                IntPtr hContext;
                if (this.MServerObj == null) {
                    var contextName = edmiContext.MakeUniqueEDMContextName();
                    hContext = edmiDefineServerContextLocalContext(contextName);
                } else {
                    // Operators.CompareString treats null as an empty string. Here and in the
                    // similar checks throughout the class, both null and "" therefore take the
                    // fallback.
                    if (Operators.CompareString(Password, "", false) == 0) {
                        Password = this.MServerObj.MDBPassword;
                    }
                    hContext = this.MServerObj.ServerConnection.Handle;
                }
                CloseDatabase = edmiCloseDatabase(hContext, Password);
                this.MMErrno = edmiErrorQuery();
            } catch (Exception exception) {
                this.MMErrno = edmiErrorQuery();
            }
            return CloseDatabase;
        }

        /// <summary>
        /// Returns a status, not a handle: 0 on success. On success the location, name and password
        /// are stored on the server object, so later OpenDatabase, CloseDatabase and DeleteDatabase
        /// calls can be made with empty arguments.
        /// </summary>
        public int OpenDatabase(string Location = "", string DatabaseName = "", string Password = "") {
            // Set to false when there is no server or no connection, which sends the call down the
            // path that first creates a local context.
            bool logic = true;
            int OpenDatabase = 0;
            try {
                if (this.MServerObj == null) {
                    logic = false;
                } else if (this.MServerObj.ServerConnection == null) {
                    logic = false;
                }
                if (!(logic == false)) {
                    if (Operators.CompareString(Location, "", false) == 0) {
                        Location = this.MServerObj.DBLocation;
                    }
                    if (Operators.CompareString(DatabaseName, "", false) == 0) {
                        DatabaseName = this.MServerObj.DBName;
                    }
                    if (Operators.CompareString(Password, "", false) == 0) {
                        Password = this.MServerObj.MDBPassword;
                    }
                    // The native return value is replaced two lines later by the status from
                    // edmiErrorQuery.
                    OpenDatabase = this.MServerObj.OpenDatabase(Location, DatabaseName, Password);
                    this.MMErrno = edmiErrorQuery();
                    OpenDatabase = this.MMErrno;
                    if (this.MMErrno == 0) {
                        this.MServerObj.DBLocation = Location;
                        this.MServerObj.DBName = DatabaseName;
                        this.MServerObj.MDBPassword = Password;
                    }
                } else {
                    // No usable connection: binds a new local server under a unique context name.
                    // It passes empty user, group and password in place of InitialiseForLocalDB's
                    // defaults, then opens the database through that server.
                    var contextName = edmiContext.MakeUniqueEDMContextName();
                    this.InitialiseForLocalDB(Location, DatabaseName, Password, contextName, "", "", "");
                    this.MMErrno = edmiErrorQuery();
                    if (this.MMErrno == 0) {
                        OpenDatabase = this.MServerObj.OpenDatabase(Location, DatabaseName, Password);
                        this.MMErrno = edmiErrorQuery();
                        OpenDatabase = this.MMErrno;
                        if (this.MMErrno == 0) {
                            this.MServerObj.DBLocation = Location;
                            this.MServerObj.DBName = DatabaseName;
                            this.MServerObj.MDBPassword = Password;
                        }
                    } else {
                        OpenDatabase = 0;
                    }
                }
            } catch (Exception exception) {
                this.MMErrno = edmiErrorQuery();
            }
            return OpenDatabase;
        }

        /// <summary>
        /// Without a connection, creates the database through a temporary local context, then binds
        /// this instance to it with InitialiseForLocalDB under the same context name. With a
        /// connection, the server creates it. Returns the native value on success and 0 on any
        /// failure; the status is in MMErrno.
        /// </summary>
        public int CreateDatabase(string Location, string DatabaseName, string Password) {
            bool logic = true;
            int CreateDatabase = 0;
            try {
                if (this.MServerObj == null) {
                    logic = false;
                } else if (this.MServerObj.ServerConnection == null) {
                    logic = false;
                }
                if (logic == false) {
                    var contextName = edmiContext.MakeUniqueEDMContextName();
                    // The context name made above is reused by InitialiseForLocalDB after a
                    // successful create.
                    IntPtr hContext = edmiDefineServerContextLocalContext(contextName);
                    CreateDatabase = edmiCreateDatabase(hContext, Location, DatabaseName, Password);
                    this.MMErrno = edmiErrorQuery();
                    if (this.MMErrno == 0) {
                        this.InitialiseForLocalDB(Location, DatabaseName, Password, contextName, "", "", "");
                        this.MMErrno = edmiErrorQuery();
                        if (this.MMErrno == 0) {
                            this.MServerObj.DBLocation = Location;
                            this.MServerObj.DBName = DatabaseName;
                            this.MServerObj.MDBPassword = Password;
                        } else {
                            CreateDatabase = 0;
                        }
                    } else {
                        CreateDatabase = 0;
                    }
                } else {
                    CreateDatabase = this.MServerObj.CreateDatabase(Location, DatabaseName, Password);
                    this.MMErrno = edmiErrorQuery();
                    if (this.MMErrno != 0) {
                        CreateDatabase = 0;
                    }
                }
            } catch (Exception exception) {
                this.MMErrno = edmiErrorQuery();
            }
            return CreateDatabase;
        }

        /// <summary>
        /// Empty arguments fall back to the stored database settings only when a server is bound.
        /// Without one, a new local context is created and the arguments are used exactly as given.
        /// Returns the status from edmiErrorQuery rather than the native return value.
        /// </summary>
        public int DeleteDatabase(string Location = "", string DatabaseName = "", string Password = "") {
            int DeleteDatabase = 0;
            try {
                IntPtr hContext;
                if (this.MServerObj == null) {
                    var contextName = edmiContext.MakeUniqueEDMContextName();
                    hContext = edmiDefineServerContextLocalContext(contextName);
                } else {
                    if (Operators.CompareString(Location, "", false) == 0) {
                        Location = this.MServerObj.DBLocation;
                    }
                    if (Operators.CompareString(DatabaseName, "", false) == 0) {
                        DatabaseName = this.MServerObj.DBName;
                    }
                    if (Operators.CompareString(Password, "", false) == 0) {
                        Password = this.MServerObj.MDBPassword;
                    }
                    hContext = this.MServerObj.ServerConnection.Handle;
                }
                DeleteDatabase = edmiDeleteDatabase(hContext, Location, DatabaseName, Password);
                this.MMErrno = edmiErrorQuery();
                DeleteDatabase = this.MMErrno;
            } catch (Exception exception) {
                this.MMErrno = edmiErrorQuery();
            }
            return DeleteDatabase;
        }

        public string DBVersion {
            get {
                string DBVersion;
                if (this.MServerObj == null) {
                    DBVersion = "";
                } else {
                    DBVersion = this.MServerObj.MDBVersion;
                }
                return DBVersion;
            }
        }

        /// <summary>
        /// ServerVersion and ServerVersionText marshal the same native version string, fetched anew
        /// on each read.
        /// </summary>
        public string ServerVersion {
            get {
                string ServerVersion;
                if (this.MServerObj == null) {
                    ServerVersion = "";
                } else {
                    ServerVersion = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Server.edmiServerVersion(this.MServerObj.ServerConnection.Handle));
                }
                return ServerVersion;
            }
        }

        public string LocalEdmiVersion {
            get {
                string LocalEdmiVersion;
                if (this.MServerObj == null) {
                    LocalEdmiVersion = "";
                } else {
                    LocalEdmiVersion = this.MServerObj.MLocalEdmiVersion;
                }
                return LocalEdmiVersion;
            }
        }

        public string ServerVersionText {
            get {
                string ServerVersionText;
                if (this.MServerObj == null) {
                    ServerVersionText = "";
                } else {
                    ServerVersionText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Server.edmiServerVersion(this.MServerObj.ServerConnection.Handle));
                }
                return ServerVersionText;
            }
        }

        /// <summary>
        /// Unlike LocalEdmiVersion, which returns the value cached on the server object, this asks
        /// the native library on every read.
        /// </summary>
        public string LocalEdmiVersionText {
            get {
                string LocalEdmiVersionText;
                if (this.MServerObj == null) {
                    LocalEdmiVersionText = "";
                } else {
                    LocalEdmiVersionText = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Server.edmiVersion(this.MServerObj.ServerConnection.Handle));
                }
                return LocalEdmiVersionText;
            }
        }

        /// <summary>
        /// UseRemoteLoadSettings, UseRemoteQuerySettings and UseRemoteAdminSettings all copy the
        /// same settings through UseSettings(edmiCOMapi), and each returns 0.
        /// </summary>
        public int UseRemoteLoadSettings(edmiCOMapi EDMIInstance) {
            this.UseSettings(EDMIInstance);
            return 0;
        }

        public int UseRemoteQuerySettings(edmiCOMapi EDMIInstance) {
            this.UseSettings(EDMIInstance);
            return 0;
        }

        public int UseRemoteAdminSettings(edmiCOMapi EDMIInstance) {
            this.UseSettings(EDMIInstance);
            return 0;
        }

        /// <summary>
        /// Adopts the given server and connects it when it is not yet connected. The assignment
        /// happens before the connect, so the server stays bound even if Connect fails. Every
        /// exception, including a null Server, is swallowed, and MMErrno is not updated.
        /// </summary>
        public void UseSettings(Server Server) {
            try {
                this.MServerObj = Server;
                if (!(Server.Connected)) {
                    Server.Connect();
                }
            } catch (Exception exception) {
            }
        }

        /// <summary>
        /// Takes server, workspace, model and schema from an existing model object, with no server
        /// call beyond connecting. An exception part-way is swallowed and leaves the fields
        /// assigned up to that point.
        /// </summary>
        public void UseSettingsFromModel(Model Model) {
            try {
                this.UseSettings(Model.Server);
                this.MRepository = Model.Workspace.WorkspaceName;
                this.MModel = Model.ModelName;
                this.MSchema = Model.SchemaName;
                this.MWorkspaceObj = Model.Workspace;
                this.MModelObj = Model;
                if (this.MQuery != null) {
                    this.MQuery.Model = this.MModelObj;
                }
            } catch (Exception exception) {
            }
        }

        /// <summary>
        /// Copies connection and session settings from another instance, sharing its server,
        /// workspace and model objects rather than copying them. Options, log settings, source and
        /// result formats, include and exclude lists, and the diagnostic and log file names are not
        /// copied.
        /// </summary>
        public void UseSettings(edmiCOMapi EDMIInstance) {
            try {
                this.UseSettings(EDMIInstance.MServerObj);
                // Repository and Model here are the other instance's getters. Only the stored
                // names are read, and this instance's setters, with their server lookups, are not
                // run.
                this.MRepository = EDMIInstance.Repository;
                this.MModel = EDMIInstance.Model;
                this.MConfiguration = EDMIInstance.MConfiguration;
                this.MSchema = EDMIInstance.Schema;
                this.MSourceEncoding = EDMIInstance.MSourceEncoding;
                this.MTargetEncoding = EDMIInstance.MTargetEncoding;
                this.MFilename = EDMIInstance.MFilename;
                this.MMaxHits = EDMIInstance.MMaxHits;
                this.MIndex = EDMIInstance.MIndex;
                this.MOrderBy = EDMIInstance.MOrderBy;
                this.MHeaderModelRepositoryName = EDMIInstance.MHeaderModelRepositoryName;
                this.MHeaderModelName = EDMIInstance.MHeaderModelName;
                this.MTargetSchema = EDMIInstance.MTargetSchema;
                this.MWorkspaceObj = EDMIInstance.MWorkspaceObj;
                this.MModelObj = EDMIInstance.MModelObj;
                if (this.MQuery != null) {
                    this.MQuery.Model = this.MModelObj;
                }
            } catch (Exception exception) {
            }
        }

        public string Repository {
            get { return this.MRepository; }
            // A null value leaves everything unchanged except that MMErrno is cleared. The name is
            // stored before anything else, and with no server bound nothing more happens.
            set {
                this.MMErrno = 0;
                if (value == null) {
                    return;
                }
                this.MRepository = value;
                if (this.MServerObj == null) {
                    return;
                }
                try {
                    // A workspace already cached on the server is reused. If the current model
                    // belongs to a different workspace object it is dropped, so Repository and
                    // Model do not point at different workspaces.
                    if (this.MServerObj.MWorkspacesCollection.Contains(value)) {
                        this.MWorkspaceObj = (Workspace)this.MServerObj.MWorkspacesCollection[value];
                        if (this.MModelObj != null) {
                            if (Conversions.ToBoolean(!ReferenceEquals(this.MModelObj.MWorkspace, this.MWorkspaceObj))) {
                                this.MModelObj = null;
                            }
                        }
                    } else {
                        // Unknown names get a new Workspace object; the Refresh below then loads
                        // its data from the server.
                        this.MWorkspaceObj = new Workspace(this.MServerObj, value);
                    }
                    this.MWorkspaceObj.Refresh();
                    // A workspace error of 19006 is reported as 700008; the name remains in
                    // MRepository and the workspace stays current.
                    if (this.MWorkspaceObj.LastErrorCode == 19006) {
                        this.MMErrno = 700008;
                        return;
                    }
                    this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                } catch (Exception exception) {
                    // On an exception the name is cleared and the workspace is removed from the
                    // server cache, so the next set with that name builds a fresh Workspace
                    // object.
                    this.MMErrno = 700008;
                    this.MRepository = "";
                    if (this.MServerObj.MWorkspacesCollection.Contains(value)) {
                        this.MServerObj.MWorkspacesCollection.Remove(value);
                    }
                }
            }
        }

        public Workspace WorkspaceObject {
            get { return this.MWorkspaceObj; }
        }

        public long RepositoryInstanceId {
            get {
                long RepositoryInstanceId;
                if (this.MWorkspaceObj != null) {
                    RepositoryInstanceId = this.MWorkspaceObj.MWorkspaceId;
                } else {
                    RepositoryInstanceId = 0L;
                }
                return RepositoryInstanceId;
            }
        }

        /// <summary>
        /// Copies the names of the server's workspaces into an array of matching length. An
        /// EDMException yields an empty array with its code in MMErrno; other exceptions, such as
        /// one caused by no bound server, are not caught.
        /// </summary>
        public string[] RepositoryNames() {
            var result = new string[0];
            try {
                result = new string[this.MServerObj.Workspaces.Length - 1 + 1];
                int Index = 0;
                var names = this.MServerObj.Workspaces;

                foreach (Workspace name in names) {
                    result[Index] = name.Name;
                    Index = Index + 1;
                }
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                return result;
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                result = new string[0];
                return result;
            }
        }

        /// <summary>
        /// Returns 19005 without a server, and does not set MMErrno in that case. Exceptions from
        /// CreateWorkspace are swallowed and the connection status decides the outcome. On success
        /// the new workspace becomes current and the current model is cleared, while MRepository
        /// keeps its value.
        /// </summary>
        public long CreateRepository(string RepositoryName = "") {
            long CreateRepository;
            if (this.MServerObj == null) {
                return 19005;
            }
            if (Operators.CompareString(RepositoryName, "", false) == 0) {
                RepositoryName = this.MRepository;
            }
            try {
                this.MWorkspaceObj = this.MServerObj.CreateWorkspace(RepositoryName);
            } catch (Exception exception) {
            }
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            if (this.MMErrno == 0) {
                this.MModelObj = null;
            }
            CreateRepository = this.MMErrno;
            return CreateRepository;
        }

        public long RepositoryModelsAggr {
            get {
                long RepositoryModelsAggr;
                if (this.MWorkspaceObj == null) {
                    RepositoryModelsAggr = 0L;
                } else {
                    RepositoryModelsAggr = this.MWorkspaceObj.ModelsAggrId;
                }
                return RepositoryModelsAggr;
            }
        }

        /// <summary>
        /// Opens only through the current workspace object. With none, nothing is opened and 0 is
        /// returned, with MMErrno taken from the connection. The return value is the workspace id,
        /// not a status.
        /// </summary>
        public long OpenRepository(string RepositoryName = "", int OpenMode = 1) {
            long OpenRepository;
            if (Operators.CompareString(RepositoryName, "", false) == 0) {
                RepositoryName = this.MRepository;
            }
            if (this.MWorkspaceObj != null) {
                try {
                    this.MWorkspaceObj.OpenWorkspace(RepositoryName, OpenMode);
                } catch (Exception exception) {
                }
            }
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            OpenRepository = this.MWorkspaceObj != null ? this.MWorkspaceObj.MWorkspaceId : 0L;
            return OpenRepository;
        }

        /// <summary>
        /// Closes by name with the stored database password. The two numeric arguments are 0,
        /// because CloseRepository still holds 0 when it is converted. Returns the native status;
        /// only EDMException is caught.
        /// </summary>
        public long CloseRepository(string Repository = "") {
            long CloseRepository = 0L;
            long Options = 0L;
            try {
                string RepName = "";
                if (Operators.CompareString(Repository, "", false) != 0) {
                    RepName = Repository;
                } else {
                    RepName = this.MRepository;
                }
                this.MMErrno = edmiCloseWorkspace(this.MServerObj.ServerConnection.Handle, RepName, this.MServerObj.MDBPassword, Convert.ToInt32(CloseRepository), Convert.ToInt32(Options));
                CloseRepository = this.MMErrno;
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                CloseRepository = this.MMErrno;
            }
            return CloseRepository;
        }
        /// <summary>
        /// Deletes by name through the native call and returns its status. MWorkspaceObj, MModelObj
        /// and MRepository are not touched.
        /// </summary>
        public long DeleteRepository(string Repository = "") {
            long DeleteRepository = 0L;
            if (Operators.CompareString(Repository, "", false) == 0) {
                Repository = this.MRepository;
            }
            try {
                this.MMErrno = edmiDeleteWorkspace(this.MServerObj.ServerConnection.Handle, Repository);
                DeleteRepository = this.MMErrno;
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                DeleteRepository = this.MMErrno;
            }
            return DeleteRepository;
        }

        public string Model {
            get { return this.MModel; }
            // As with Repository, a null value only clears MMErrno, and the name is stored before
            // it is resolved. Without a current workspace the status is 700008 and no model object
            // is created.
            set {
                this.MMErrno = 0;
                if (value == null) {
                    return;
                }
                this.MModel = value;
                if (this.MWorkspaceObj != null) {
                    try {
                        // Reuses a cached model or creates one, then points MQuery at it, creating
                        // MQuery on first use. This happens before the model data is loaded, so
                        // later queries use this model even if the refresh fails.
                        if (this.MWorkspaceObj.MModelsCollection.Contains(value)) {
                            this.MModelObj = (Model)this.MWorkspaceObj.MModelsCollection[value];
                        } else {
                            this.MModelObj = new Model(this.MWorkspaceObj, value);
                        }
                        if (this.MQuery == null) {
                            this.MQuery = new Query(this.MModelObj);
                        } else {
                            this.MQuery.Model = this.MModelObj;
                        }
                        this.MModelObj.RefreshModelData();
                        this.MSchema = this.MModelObj.SchemaName;
                        // A model error of 19007 is reported as 700008; any other outcome takes
                        // the connection's status.
                        if (this.MModelObj.LastErrorCode == 19007) {
                            this.MMErrno = 700008;
                            return;
                        } else {
                            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                        }
                    } catch (Exception exception) {
                        // Uses the model's own error code when it is nonzero, and 700008
                        // otherwise. Conversions.ToBoolean is true for any nonzero int. The name
                        // is then evicted from the workspace's model cache, so the next set builds
                        // a new Model.
                        if (this.ModelObject != null) {
                            if (Conversions.ToBoolean(this.MModelObj.MLastErrorCode)) {
                                this.MMErrno = this.MModelObj.MLastErrorCode;
                            } else {
                                this.MMErrno = 700008;
                            }
                        } else {
                            this.MMErrno = 700008;
                        }
                        if (this.MWorkspaceObj.MModelsCollection.Contains(value)) {
                            this.MWorkspaceObj.MModelsCollection.Remove(value);
                        }
                    }
                } else {
                    this.MMErrno = 700008;
                }
            }
        }

        /// <summary>
        /// Null is ignored. Assigning a model adopts its server (connecting if needed), workspace,
        /// names and schema, and repoints MQuery. This matches UseSettingsFromModel except that
        /// exceptions are not caught here.
        /// </summary>
        public Model ModelObject {
            get { return this.MModelObj; }
            set {
                if (value != null) {
                    this.MModelObj = value;
                    this.UseSettings(this.MModelObj.Server);
                    this.MRepository = this.MModelObj.Workspace.Name;
                    this.MModel = this.MModelObj.MModelName;
                    this.MSchema = this.MModelObj.SchemaName;
                    this.MWorkspaceObj = this.MModelObj.Workspace;
                    if (this.MQuery != null) {
                        this.MQuery.Model = this.MModelObj;
                    }
                }
            }
        }

        /// <summary>
        /// Convert.ToInt32 throws an OverflowException for ids outside the int range; this method
        /// has no signed wrap step like the one in the query methods.
        /// </summary>
        public long GetModelIndex(long InstanceId) {
            long GetModelIndex = edmiGetModelIndex(Convert.ToInt32(InstanceId));
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            return GetModelIndex;
        }

        /// <summary>
        /// This id property and the id and name properties after it return 0 or an empty name until
        /// a model object is current.
        /// </summary>
        public long ModelInstanceId {
            get {
                long ModelInstanceId;
                if (this.MModelObj == null) {
                    ModelInstanceId = 0L;
                } else {
                    ModelInstanceId = this.MModelObj.ModelId;
                }
                return ModelInstanceId;
            }
        }

        public long EDMModelInstanceId {
            get {
                long EDMModelInstanceId;
                if (this.MModelObj == null) {
                    EDMModelInstanceId = 0L;
                } else {
                    EDMModelInstanceId = this.MModelObj.MEDMModelId;
                }
                return EDMModelInstanceId;
            }
        }

        public long SchemaInstanceId {
            get {
                long SchemaInstanceId;
                if (this.MModelObj == null) {
                    SchemaInstanceId = 0L;
                } else {
                    SchemaInstanceId = this.MModelObj.SchemaId;
                }
                return SchemaInstanceId;
            }
        }

        public long DictionaryModel {
            get {
                long DictionaryModel;
                if (this.MModelObj == null) {
                    DictionaryModel = 0L;
                } else {
                    DictionaryModel = this.MModelObj.MEDMDictionaryModelId;
                }
                return DictionaryModel;
            }
        }

        public string DictionaryModelName {
            get {
                string DictionaryModelName;
                if (this.MModelObj == null) {
                    DictionaryModelName = "";
                } else {
                    DictionaryModelName = this.MModelObj.MEDMDictionaryModelName;
                }
                return DictionaryModelName;
            }
        }

        public long LockedContainersAggregateId {
            get {
                long LockedContainersAggregateId;
                if (this.MModelObj == null) {
                    LockedContainersAggregateId = 0L;
                } else {
                    LockedContainersAggregateId = this.MModelObj.MEDMLockedContainersAggregateId;
                }
                return LockedContainersAggregateId;
            }
        }

        /// <summary>
        /// Same pattern as RepositoryNames, over the current workspace's models.
        /// </summary>
        public string[] ModelNames() {
            var result = new string[0];
            try {
                result = new string[this.MWorkspaceObj.Models.Length - 1 + 1];
                int Index = 0;
                var names = this.MWorkspaceObj.Models;

                foreach (Model name in names) {
                    result[Index] = name.Name;
                    Index = Index + 1;
                }
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                return result;
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                result = new string[0];
                return result;
            }
        }

        /// <summary>
        /// An empty Repository falls back to MRepository. The Repository and Model setters are then
        /// run when no object is current or when the stored name differs; Conversions.ToBoolean of
        /// CompareString is true when the strings differ. The branch below is chosen by which names
        /// are still empty, and the status comes from the connection.
        /// </summary>
        public int RenameModel(string NewModelName, string Repository = "", string OldModelName = "") {
            int RenameModel;
            try {
                if (Operators.CompareString(Repository, "", false) == 0) {
                    Repository = this.MRepository;
                }
                if (this.MServerObj == null) {
                    RenameModel = 19005;
                    return RenameModel;
                } else {
                    if (this.MWorkspaceObj == null) {
                        this.Repository = Repository;
                    } else if (Conversions.ToBoolean(Operators.CompareString(this.Repository, Repository, false))) {
                        this.Repository = Repository;
                    }
                    if (this.MModelObj == null) {
                        this.Model = OldModelName;
                    } else if (Conversions.ToBoolean(Operators.CompareString(this.Model, OldModelName, false))) {
                        this.Model = OldModelName;
                    }
                    // With OldModelName empty, the current model object is renamed, either by
                    // itself or through the server by its name. With Repository empty, which can
                    // only happen when MRepository was empty too, the model or workspace object
                    // performs the rename.
                    if (Operators.CompareString(OldModelName, "", false) == 0) {
                        if (Operators.CompareString(Repository, "", false) == 0) {
                            this.MModelObj.RenameModel(NewModelName);
                        } else {
                            this.MServerObj.RenameModel(Repository, this.MModelObj.ModelName, NewModelName);
                        }
                    } else if (Operators.CompareString(Repository, "", false) == 0) {
                        this.MWorkspaceObj.RenameModel(OldModelName, NewModelName);
                    } else {
                        this.MServerObj.RenameModel(Repository, OldModelName, NewModelName);
                    }
                }
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                RenameModel = this.MMErrno;
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                RenameModel = this.MMErrno;
            }
            return RenameModel;
        }

        /// <summary>
        /// Empty arguments fall back to the current schema, repository and model, and the call
        /// returns 19005 without a server. Exceptions from the create are swallowed, and the
        /// connection status decides success. After that, the new model's workspace and the model
        /// become current through the setters.
        /// </summary>
        public long CreateModel(string Repository = "", string Model = "", string Schema = "") {
            long CreateModel;
            if (Operators.CompareString(Schema, "", false) == 0) {
                Schema = this.MSchema;
            }
            Workspace WsObj = this.MWorkspaceObj;
            if (Operators.CompareString(Repository, "", false) == 0) {
                Repository = this.MRepository;
            }
            if (Operators.CompareString(Model, "", false) == 0) {
                Model = this.MModel;
            }
            if (this.MServerObj == null) {
                return 19005;
            }
            try {
                // With no repository named or current, "DataRepository" is used. A named
                // repository has to be in the server's workspace cache, or 19006 is returned.
                // After a successful create, Repository and Model are set so that the new model
                // becomes current.
                if (Operators.CompareString(Repository, "", false) == 0 && WsObj == null) {
                    Repository = "DataRepository";
                }
                if (Conversions.ToBoolean(Operators.CompareString(Repository, "", false))) {
                    if (this.MServerObj.WorkspacesCollection.Contains(Repository)) {
                        WsObj = (Workspace)this.MServerObj.WorkspacesCollection[Repository];
                        this.MWorkspaceObj = WsObj;
                    } else {
                        CreateModel = 19006;
                        return CreateModel;
                    }
                }
                WsObj.CreateModel(Model, Schema, edmiContext.edmiCreatModelOptions.DEFAULT_CREATE_MODEL_OPTIONS);
            } catch (Exception exception) {
            }
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            if (this.MMErrno == 0) {
                // The Repository setter runs only when the workspace name differs from the current
                // one. Its status is read again before the Model setter runs, and the returned
                // value is whatever status is left at the end.
                if (Conversions.ToBoolean(Operators.CompareString(this.Repository, WsObj.WorkspaceName, false))) {
                    this.Repository = WsObj.WorkspaceName;
                    this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                }
                if (this.MMErrno == 0) {
                    this.Model = Model;
                }
            }
            CreateModel = this.MMErrno;
            return CreateModel;
        }

        /// <summary>
        /// Needs a server (19005) and a current workspace (19027). Null or empty names fall back to
        /// the current ones. With both a repository and a model name, the server deletes by name; a
        /// repository with no model name deletes nothing and only reports the connection status. On
        /// success the workspace's model list is refreshed, while MModelObj and MModel are left as
        /// they were.
        /// </summary>
        public int DeleteModel(string Repository = null, string Model = null) {
            if (this.MServerObj == null) {
                return 19005;
            }
            if (this.MWorkspaceObj == null) {
                return 19027;
            }
            if (Operators.CompareString(Repository, "", false) == 0) {
                Repository = this.MRepository;
            }
            if (Operators.CompareString(Model, "", false) == 0) {
                Model = this.MModel;
            }
            // Exceptions from any of the delete paths are swallowed; the connection status read
            // afterwards decides the result.
            try {
                if (Operators.CompareString(Repository, "", false) == 0) {
                    if (Operators.CompareString(Model, "", false) == 0) {
                        this.MModelObj.DeleteModel();
                    } else {
                        this.MWorkspaceObj.DeleteModel(Model);
                    }
                } else if (Conversions.ToBoolean(Operators.CompareString(Model, "", false))) {
                    this.MServerObj.DeleteModel(Repository, Model);
                }
            } catch (Exception exception) {
            }
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            if (this.MMErrno == 0) {
                this.MWorkspaceObj.RefreshModelsData();
            }
            int DeleteModel = this.MMErrno;
            return DeleteModel;
        }

        public long DeleteModelContents(string Repository = "", string Model = "") {
            long DeleteModelContents = 0L;
            if (this.MServerObj == null) {
                return 19005;
            }
            // These checks run before the fallbacks below. 19027 means neither a current workspace
            // nor a repository name is available, and 19028 means the same for the model.
            if (this.MWorkspaceObj == null && Operators.CompareString(Repository, "", false) == 0) {
                return 19027;
            }
            if (this.MModelObj == null && Operators.CompareString(Model, "", false) == 0) {
                return 19028;
            }
            if (Operators.CompareString(Repository, "", false) == 0) {
                Repository = this.MRepository;
            }
            if (Operators.CompareString(Model, "", false) == 0) {
                Model = this.MModel;
            }
            try {
                // The given or current repository has to be cached. When the named model is not
                // cached, the current model object is used only if it is that model, and
                // otherwise 19007 is returned.
                if (Conversions.ToBoolean(Operators.CompareString(Repository, "", false))) {
                    if (this.MServerObj.WorkspacesCollection.Contains(Repository)) {
                        Workspace Ws = (Workspace)this.MServerObj.WorkspacesCollection[Repository];
                        if (Conversions.ToBoolean(Operators.CompareString(Model, "", false))) {
                            if (Ws.ModelsCollection.Contains(Model)) {
                                soltaDex.Model Mdl = (soltaDex.Model)Ws.ModelsCollection[Model];
                                Mdl.DeleteModelContents();
                            } else if (this.MModelObj != null && Operators.CompareString(Model, this.MModel, false) == 0 && Operators.CompareString(Repository, this.MRepository, false) == 0) {
                                this.MModelObj.DeleteModelContents();
                            } else {
                                return 19007L;
                            }
                            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                            DeleteModelContents = this.MMErrno;
                        } else {
                            DeleteModelContents = 19007L;
                        }
                    } else {
                        DeleteModelContents = 19006L;
                    }
                } else {
                    DeleteModelContents = 19006L;
                }
            } catch (EDMException e) {
                this.MMErrno = (int)e.ErrorCode;
                DeleteModelContents = this.MMErrno;
            }
            return DeleteModelContents;
        }

        /// <summary>
        /// Opens by name with the stored database password. On success the pair is made current
        /// through the Repository and Model setters. The Model setter runs only if the Repository
        /// setter left MMErrno at 0, and the returned value is the final status, which may come
        /// from either setter.
        /// </summary>
        public long OpenModel(string Repository = "", string Model = "", OpenMode Mode = OpenMode.sdaiRW) {
            long OpenModel = 0L;

            string ModelName = Conversions.ToBoolean(Operators.CompareString(Model, "", false)) ? Model : this.MModel;
            string RepName = Conversions.ToBoolean(Operators.CompareString(Repository, "", false)) ? Repository : this.MRepository;
            this.MMErrno = edmiOpenModel(this.MServerObj.ServerConnection.Handle, RepName, ModelName, Convert.ToInt32(Mode), this.MServerObj.MDBPassword, Convert.ToInt32(OpenModel), 0);
            if (this.MMErrno == 0) {
                this.Repository = RepName;
                if (this.MMErrno == 0) {
                    this.Model = ModelName;
                }
            }
            OpenModel = this.MMErrno;
            return OpenModel;
        }

        /// <summary>
        /// Closes by name with the stored database password; current objects and names are left
        /// unchanged.
        /// </summary>
        public long CloseModel(string Repository = "", string Model = "") {
            long CloseModel = 0L;
            string ModelName = Conversions.ToBoolean(Operators.CompareString(Model, "", false)) ? Model : this.MModel;
            string RepName = Conversions.ToBoolean(Operators.CompareString(Repository, "", false)) ? Repository : this.MRepository;

            this.MMErrno = edmiCloseModel(this.MServerObj.ServerConnection.Handle, RepName, ModelName, this.MServerObj.MDBPassword, Convert.ToInt32(CloseModel), 0);
            CloseModel = this.MMErrno;
            return CloseModel;
        }

        public string Filename {
            get { return this.MFilename; }
            set { this.MFilename = value; }
        }

        public string GetFilename {
            get { return this.MFilename; }
        }

        public string SystemOutputFileName {
            get { return this.MLogFileName; }
            set { this.MLogFileName = value; }
        }

        /// <summary>
        /// Reads the whole log file through the native reader and marshals it from ANSI.
        /// File.Exists returns false for a null or empty name, so a missing name, a missing file or
        /// any exception gives an empty string.
        /// </summary>
        public string SystemOutput {
            get {
                try {
                    if (System.IO.File.Exists(this.MLogFileName)) {
                        return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiReadFile(this.MLogFileName));
                    } else {
                        return "";
                    }
                } catch (Exception exception) {
                    return "";
                }
            }
        }

        public string DiagnosticFileName {
            get { return this.MDiagnosticFileName; }
            set { this.MDiagnosticFileName = value; }
        }

        /// <summary>
        /// Same pattern as SystemOutput, for the diagnostics file.
        /// </summary>
        public string Diagnostics {
            get {
                try {
                    if (System.IO.File.Exists(this.MDiagnosticFileName)) {
                        return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(edmiReadFile(this.MDiagnosticFileName));
                    } else {
                        return "";
                    }
                } catch (Exception exception) {
                    return "";
                }
            }
        }

        public string Configuration {
            get { return this.MConfiguration; }
            set { this.MConfiguration = value; }
        }

        public string Schema {
            get { return this.MSchema; }
            set { this.MSchema = value; }
        }

        public string HeaderModelRepositoryName {
            get { return this.MHeaderModelRepositoryName; }
            set { this.MHeaderModelRepositoryName = value; }
        }

        public string HeaderModelName {
            get { return this.MHeaderModelName; }
            set { this.MHeaderModelName = value; }
        }

        public string LogFileName {
            get { return this.MLogFileName; }
            set { this.MLogFileName = value; }
        }

        /// <summary>
        /// Exposed as the decimal text of the enum value. The setter parses text with
        /// Conversions.ToInteger, so "2" and "6" are the forms LoadFile acts on directly.
        /// </summary>
        public string SourceFormat {
            get { return Conversions.ToString((int)this.MSourceFormat); }
            set { this.MSourceFormat = (SourceFormat)(uint)Conversions.ToInteger(value); }
        }

        /// <summary>
        /// The setter also copies the text into FileFormat, so SaveModelToFile's default format
        /// follows the last value set here.
        /// </summary>
        public string ResultFormat {
            get { return Conversions.ToString((int)this.MResultFormat); }
            set {
                this.MResultFormat = (ResultFormat)(uint)Conversions.ToInteger(value);
                this.FileFormat = value;
            }
        }

        public string SourceEncoding {
            get { return this.MSourceEncoding; }
            set { this.MSourceEncoding = value; }
        }

        public string TargetEncoding {
            get { return this.MTargetEncoding; }
            set { this.MTargetEncoding = value; }
        }

        /// <summary>
        /// Requires a bound, connected server; otherwise it returns 19005 and sets a matching
        /// LastErrorText. Loads MFilename into MRepository.MModel with the header model, schema and
        /// log settings, and the counts go to Errors and Warnings. After a successful load, the
        /// model data and schema name are refreshed from MModelObj.
        /// </summary>
        public long LoadFile(bool ReplaceExisting = false, bool AddToExisting = false, bool ContinueOnErrors = false, bool ParseOnly = false, bool LogErrorsAndWarningsOnly = false, bool CreateAsTemporaryModel = false) {
            if (this.MServerObj == null) {
                this.MMErrno = 19005;
                edmiContext.LastErrorText = "No server context has been established. Initialise function must be called first";
                return this.MMErrno;
            } else if (this.MServerObj.Connected == false) {
                this.MMErrno = 19005;
                edmiContext.LastErrorText = "Server context '" + this.ServerName + "' is not connected. Initialise function must be called first";
                return this.MMErrno;
            } else {
                // Runs at most twice. When SourceFormat is neither 2 nor 6, the extension chooses
                // one (.xml in any case gives 2, anything else gives 6), and the next pass
                // rebuilds the options from MOptions. Example: SourceFormat 0 with file a.XML sets
                // 2, and the second pass reads XML.
                while (true) {
                    long Options = this.MOptions;
                    if (ReplaceExisting) {
                        Options |= 64L;
                    }
                    if (AddToExisting) {
                        Options |= 2097152L;
                    }
                    // The flag is tested for formats 1 and 2. Since only 2 and 6 reach a native
                    // call, only the XML read receives this bit. & and | here are
                    // non-short-circuit boolean operators.
                    if (Conversions.ToBoolean(ContinueOnErrors & (Conversions.ToDouble(this.SourceFormat) == 2d | Conversions.ToDouble(this.SourceFormat) == 1d))) {
                        Options |= 536870912L;
                    }
                    if (ParseOnly) {
                        Options |= 134217728L;
                    }
                    if (CreateAsTemporaryModel) {
                        Options |= 4194304L;
                    }
                    // A non-empty log file name adds 33554432. The STEP branch sets the same bit
                    // again, and only there does LogErrorsAndWarningsOnly add 1073741824.
                    if (Conversions.ToBoolean(Operators.CompareString(this.MLogFileName, "", false))) {
                        Options |= 33554432L;
                    }
                    if (Conversions.ToDouble(this.SourceFormat) == 2d) {
                        Options |= 32768L;
                        // The native return value is assigned to MMErrno after the call, so it
                        // replaces whatever was written back through the ref status argument.
                        this.MMErrno = edmiReadXMLFile(this.MServerObj.ServerConnection.Handle, this.MRepository, this.MModel, this.MHeaderModelRepositoryName, this.MHeaderModelName, this.MFilename, this.MLogFileName, this.MSchema, Convert.ToInt32(Options), ref this.MWarnings, ref this.MErrors, ref this.MMErrno);
                        break;
                    } else if (Conversions.ToDouble(this.SourceFormat) == 6d) {
                        if (Conversions.ToBoolean(Operators.CompareString(this.MLogFileName, "", false))) {
                            Options |= 33554432L;
                            if (LogErrorsAndWarningsOnly == true) {
                                Options |= 1073741824L;
                            }
                        }
                        this.MMErrno = edmiReadStepFile(this.MServerObj.ServerConnection.Handle, this.MRepository, this.MModel, this.HeaderModelRepositoryName, this.MHeaderModelName, this.MFilename, this.MLogFileName, this.MSchema, "", Convert.ToInt32(Options), ref this.MWarnings, ref this.MErrors, ref this.MMErrno);
                        break;
                    } else {
                        if (this.MFilename.EndsWith(".XML", StringComparison.CurrentCultureIgnoreCase) == true) {
                            this.SourceFormat = Conversions.ToString(2);
                        } else {
                            this.SourceFormat = Conversions.ToString(6);
                        }
                    }
                }
                // The refresh needs a current model object. An exception there, for instance when
                // none is set, turns into the connection's status.
                if (this.MMErrno == 0) {
                    try {
                        this.MModelObj.RefreshModelData();
                        this.MSchema = this.MModelObj.SchemaName;
                    } catch (Exception exception) {
                        this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                    }
                }
                return this.MMErrno;
            }
        }

        /// <summary>
        /// Empty or zero arguments fall back to the instance settings: repository, model, file,
        /// diagnostics file, configuration and options (which must be greater than 0 to count).
        /// Format 0 parses the FileFormat text set through ResultFormat.
        /// </summary>
        public long SaveModelToFile(string Repository = "", string Model = "", long AggregateOrInstance = 0L, FileFormat Format = 0, string Filename = "", string DiagFilename = "", string Configuration = "", long Options = 0L) {
            string ConfigName = "";
            string FName = "";
            long OptionsI;
            var FormatI = default(FileFormat);

            string TargetRepository = Conversions.ToBoolean(Operators.CompareString(Repository, "", false)) ? Repository : this.MRepository;
            if (Format != 0) {
                FormatI = Format;
            } else {
                FormatI = (FileFormat)Conversions.ToInteger(this.FileFormat);
            }
            string TargetModel = Conversions.ToBoolean(Operators.CompareString(Model, "", false)) ? Model : this.MModel;
            if (Conversions.ToBoolean(Operators.CompareString(Filename, "", false))) {
                FName = Filename;
            } else {
                FName = this.MFilename;
            }
            string DiagFile = "";
            if (Conversions.ToBoolean(Operators.CompareString(DiagFilename, "", false))) {
                DiagFile = DiagFilename;
            } else {
                DiagFile = this.MDiagnosticFileName;
            }
            if (Options > 0L) {
                OptionsI = Options;
            } else {
                OptionsI = this.MOptions;
            }
            // Runs at most twice. Any format other than XML file or STEP file is replaced by STEP
            // file, and MResultFormat is also set to FormatAsText, which affects later queries.
            while (true) {
                if ((int)FormatI == (int)edmiCOM.FileFormat.FormatAsXMLFile) {
                    if (Conversions.ToBoolean(Operators.CompareString(Configuration, "", false))) {
                        ConfigName = Configuration;
                    } else {
                        ConfigName = this.MConfiguration;
                    }
                    // When an aggregate or instance id is given, the XML writer receives empty
                    // repository and model names together with that id.
                    if (AggregateOrInstance != 0L) {
                        TargetModel = "";
                        TargetRepository = "";
                    }
                    this.MMErrno = edmiWriteXMLFile(this.MServerObj.ServerConnection.Handle, TargetRepository, TargetModel, (int)AggregateOrInstance, this.MHeaderModelRepositoryName, this.MHeaderModelName, ConfigName, FName, DiagFile, this.MSourceEncoding, this.MTargetEncoding, (int)OptionsI, ref this.MWarnings, ref this.MErrors, ref this.MMErrno);
                    break;
                } else if ((int)FormatI == (int)edmiCOM.FileFormat.FormatAsSTEPFile) {
                    // The STEP writer receives no aggregate id, an empty string argument and a
                    // fixed 8 as its second numeric argument.
                    this.MMErrno = edmiWriteStepFile(this.MServerObj.ServerConnection.Handle, TargetRepository, TargetModel, this.MHeaderModelRepositoryName, this.MHeaderModelName, FName, DiagFile, "", (int)OptionsI, 8, ref this.MWarnings, ref this.MErrors, ref this.MMErrno);
                    break;
                } else {
                    FormatI = edmiCOM.FileFormat.FormatAsSTEPFile;
                    this.MResultFormat = edmiCOM.ResultFormat.FormatAsText;
                }
            }
            long SaveModelToFile = this.MMErrno;
            return SaveModelToFile;
        }

        /// <summary>
        /// Copies the COM select value into the context's select type by type code. Codes 0 and
        /// 11–14 use intVal; 8, 3, 2 and 9 use their own int members; 1 uses realVal; 4 and 17, 6
        /// and 5 use string members. Any other code sends only the type. The value is set locally
        /// with no options, and the status comes from edmiErrorQuery.
        /// </summary>
        public long SetInternalData(string QualifiedString, string UserName, string Password, EDMIVBLib.tagSdaiSelect lCell) {
            var aCell = new edmiContext.soltaDexSelectType();
            aCell.Type = (int) lCell.Type;

            switch ((int)lCell.Type) {
                case 0:
                case 11:
                case 12:
                case 13:
                case 14: {
                    aCell.IntVal = Convert.ToInt32(lCell.Value.intVal);
                    break;
                }
                case 8: {
                    aCell.IntVal = lCell.Value.instVal;
                    break;
                }
                case 3: {
                    aCell.IntVal = lCell.Value.logicalVal;
                    break;
                }
                case 2: {
                    aCell.IntVal = lCell.Value.boolVal;
                    break;
                }
                case 9: {
                    aCell.IntVal = lCell.Value.aggrVal;
                    break;
                }
                case 1: {
                    aCell.RealVal = lCell.Value.realVal;
                    break;
                }
                case 4:
                case 17: {
                    aCell.StringVal = lCell.Value.stringVal;
                    break;
                }
                case 6: {
                    aCell.StringVal = lCell.Value.enumVal;
                    break;
                }
                case 5: {
                    aCell.StringVal = lCell.Value.binVal;
                    break;
                }
                default: {
                    break;
                }
            }

            edmiContext.SetInternalData(QualifiedString, UserName, Password, edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS, aCell);
            this.MMErrno = edmiContext.edmiErrorQuery();
            return this.MMErrno;
        }

        /// <summary>
        /// Sends type code 4 with the string value, skipping the type mapping of SetInternalData.
        /// </summary>
        public long SetInternalDataString(string QualifiedString, string UserName, string Password, string StringValue) {
            var aCell = new edmiContext.soltaDexSelectType();
            aCell.Type = 4;
            aCell.StringVal = StringValue;
            edmiContext.SetInternalData(QualifiedString, UserName, Password, edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS, aCell);
            this.MMErrno = edmiContext.edmiErrorQuery();
            return this.MMErrno;
        }

        /// <summary>
        /// Reverse of SetInternalData. It reads through the local context with option 0 and copies
        /// the member chosen by the type code into a new COM select value. The status comes from
        /// the connection when a server is bound, and from edmiErrorQuery otherwise.
        /// </summary>
        public EDMIVBLib.tagSdaiSelect GetInternalData(string qualifiedString, string UserName, string Password) {
            var aCell = new edmiContext.soltaDexSelectType();
            
            aCell = edmiContext.GetInternalData(qualifiedString, UserName, Password, 0);
            if (this.MServerObj != null) {
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            } else {
                this.MMErrno = edmiContext.edmiErrorQuery();
            }
            var rCell = new EDMIVBLib.tagSdaiSelect();
            rCell.Type = aCell.Type;
            switch ((int)aCell.Type) {
                case 0:
                case 11:
                case 12:
                case 13:
                case 14: {
                    rCell.Value.intVal = aCell.IntVal;
                    break;
                }
                case 8: {
                    rCell.Value.instVal = aCell.IntVal;
                    break;
                }
                case 3: {
                    rCell.Value.logicalVal = aCell.IntVal;
                    break;
                }
                case 2: {
                    rCell.Value.boolVal = aCell.IntVal;
                    break;
                }
                case 9: {
                    rCell.Value.aggrVal = aCell.IntVal;
                    break;
                }
                case 1: {
                    rCell.Value.realVal = aCell.RealVal;
                    break;
                }
                case 4:
                case 17: {
                    rCell.Value.stringVal = aCell.StringVal;
                    break;
                }
                case 6: {
                    rCell.Value.enumVal = aCell.StringVal;
                    break;
                }
                case 5: {
                    rCell.Value.binVal = aCell.StringVal;
                    break;
                }
                default: {
                    break;
                }
            }

            return rCell;
        }

        /// <summary>
        /// Same mapping as SetInternalData, but the value is set through the bound server's remote
        /// call, so MServerObj must be set before this runs.
        /// </summary>
        public long RemoteSetInternalData(string qualifiedString, string UserName, string Password, EDMIVBLib.tagSdaiSelect lCell) {
            var aCell = new edmiContext.soltaDexSelectType();  
            aCell.Type = (int)lCell.Type;

            switch ((int)lCell.Type) {
                case 0:
                case 11:
                case 12:
                case 13:
                case 14: {
                    aCell.IntVal = Convert.ToInt32(lCell.Value.intVal);
                    break;
                }
                case 8: {
                    aCell.IntVal = lCell.Value.instVal;
                    break;
                }
                case 3: {
                    aCell.IntVal = lCell.Value.logicalVal;
                    break;
                }
                case 2: {
                    aCell.IntVal = lCell.Value.boolVal;
                    break;
                }
                case 9: {
                    aCell.IntVal = lCell.Value.aggrVal;
                    break;
                }
                case 1: {
                    aCell.RealVal = lCell.Value.realVal;
                    break;
                }
                case 4:
                case 17: {
                    aCell.StringVal = lCell.Value.stringVal;
                    break;
                }
                case 6: {
                    aCell.StringVal = lCell.Value.enumVal;
                    break;
                }
                case 5: {
                    aCell.StringVal = lCell.Value.binVal;
                    break;
                }
                default: {
                    break;
                }
            }
            
            // MServerObj is used here before the null test below, so the edmiErrorQuery branch is
            // reached only through a bound server.
            this.MServerObj.RemoteSetInternalData(qualifiedString, UserName, Password, 0, aCell);
            if (this.MServerObj != null) {
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            } else {
                this.MMErrno = edmiContext.edmiErrorQuery();
            }
            return this.MMErrno;
        }

        /// <summary>
        /// Remote counterpart of GetInternalData through the bound server. MMErrno is read from the
        /// connection both before and after the value is copied.
        /// </summary>
        public EDMIVBLib.tagSdaiSelect RemoteGetInternalData(string qualifiedString, string UserName, string Password) {
            var aCell = new edmiContext.soltaDexSelectType();
            aCell = this.MServerObj.RemoteGetInternalData(qualifiedString, UserName, Password, 0);
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            var rCell = new EDMIVBLib.tagSdaiSelect();

            rCell.Type = aCell.Type;
            switch ((int)aCell.Type) {
                case 0:
                case 11:
                case 12:
                case 13:
                case 14: {
                    rCell.Value.intVal = aCell.IntVal;
                    break;
                }
                case 8: {
                    rCell.Value.instVal = aCell.IntVal;
                    break;
                }
                case 3: {
                    rCell.Value.logicalVal = aCell.IntVal;
                    break;
                }
                case 2: {
                    rCell.Value.boolVal = aCell.IntVal;
                    break;
                }
                case 9: {
                    rCell.Value.aggrVal = aCell.IntVal;
                    break;
                }
                case 1: {
                    rCell.Value.realVal = aCell.RealVal;
                    break;
                }
                case 4:
                case 17: {
                    rCell.Value.stringVal = aCell.StringVal;
                    break;
                }
                case 6: {
                    rCell.Value.enumVal = aCell.StringVal;
                    break;
                }
                case 5: {
                    rCell.Value.binVal = aCell.StringVal;
                    break;
                }
                default: {
                    break;
                }
            }

            if (this.MServerObj != null) {
                this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            } else {
                this.MMErrno = edmiContext.edmiErrorQuery();
            }
            return rCell;
        }

        /// <summary>
        /// The server call receives EntityId by reference; because it is a value parameter here,
        /// any update to it stays inside this method.
        /// </summary>
        public string GetInstanceType(long InstanceId, long EntityId = 0L, string TypeName = "") {
            string GetInstanceType = this.MServerObj.GetInstanceType(InstanceId, ref EntityId);
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            return GetInstanceType;
        }
        
        /// <summary>
        /// Returns the native value unchanged and reads the status from the connection.
        /// </summary>
        public long CreateXMLConfiguration(string Schema, string xmlConfigurationString, string pNamespace = "", string namespaceAlias = "", string xmlSchemaURL = "", string parserMessages = "") {
            long CreateXMLConfiguration = edmiCreateXMLConfiguration(this.MServerObj.ServerConnection.Handle, Schema, xmlConfigurationString, pNamespace, namespaceAlias, xmlSchemaURL);
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            return CreateXMLConfiguration;
        }

        /// <summary>
        /// The id goes through an int local because the native function takes an int by ref; the
        /// possibly updated id is copied back to the caller's long. The configuration text is
        /// marshalled from an ANSI pointer.
        /// </summary>
        public string GetXMLConfiguration(string Schema, string xmlConfigurationName, [Optional] [DefaultParameterValue(0L)] ref long xmlConfigurationId) {
            int configurationId = Convert.ToInt32(xmlConfigurationId);
            IntPtr configurationPtr = edmiGetXMLConfiguration(this.MServerObj.ServerConnection.Handle, Schema, xmlConfigurationName, ref configurationId);
            xmlConfigurationId = configurationId;
            string configurationText = Marshal.PtrToStringAnsi(configurationPtr);
            this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
            return configurationText;
        }
        /// <summary>
        /// Returns the native result directly and does not update MMErrno.
        /// </summary>
        public long DeleteXMLConfiguration(string Schema, string xmlConfigurationName) {
            return edmiDeleteXMLConfiguration(this.MServerObj.ServerConnection.Handle, Schema, xmlConfigurationName);
        }

        /// <summary>
        /// CompilerErrors and Errors return the same counter, as do CompilerWarnings and Warnings.
        /// </summary>
        public int CompilerErrors {
            get { return this.MErrors; }
        }

        public int Errors {
            get { return this.MErrors; }
        }

        public int CompilerWarnings {
            get { return this.MWarnings; }
        }

        public int Warnings {
            get { return this.MWarnings; }
        }

        /// <summary>
        /// Builds option bits from the flags: StoreSource 33554432, ParseOnly 134217728,
        /// ContinueStoringOnError 536870912, ReplaceExisting 67108864, HTMLErrorListing 4096,
        /// Express_Extenions 4. Example: the defaults turn on StoreSource, ReplaceExisting and
        /// Express_Extenions, giving 33554432 | 67108864 | 4 = 100663300. The native status goes to
        /// MMErrno and is returned.
        /// </summary>
        public int DefineSchema(EDMIVBLib.tagEdmiSchemaType SchemaType, string Filename = "", bool ParseOnly = false, bool ContinueStoringOnError = false, bool ReplaceExisting = true, bool StoreSource = true, bool HTMLErrorListing = false, bool Encrypt = false, bool Express_Extenions = true) {
            int DefineSchema;
            long Options = 0L;
            // The first flag assigns and the later ones OR onto it, so this statement has to stay
            // first.
            if (StoreSource == true) {
                Options = 33554432;
            }
            if (ParseOnly == true) {
                Options = Options | 134217728;
            }
            if (ContinueStoringOnError == true) {
                Options = Options | 536870912;
            }
            if (ReplaceExisting == true) {
                Options = Options | 67108864;
            }
            if (HTMLErrorListing == true) {
                Options = Options | 4096;
            }
            if (Express_Extenions == true) {
                Options = Options | 4;
            }
            // A non-empty Filename replaces MFilename for this call and for later calls that fall
            // back to it.
            if (Conversions.ToBoolean(Operators.CompareString(Filename, "", false))) {
                this.MFilename = Filename;
            }
            DefineSchema = edmiDefineSchema(this.MServerObj.ServerConnection.Handle, (int)SchemaType, this.MFilename, this.MDiagnosticFileName, (int)Options, ref this.MWarnings, ref this.MErrors);
            this.MMErrno = DefineSchema;
            return DefineSchema;
        }

        /// <summary>
        /// The Compile* wrappers call DefineSchema with ParseOnly and ContinueStoringOnError on and
        /// ReplaceExisting off; the Define* wrappers below use the opposite three values. Both keep
        /// HTMLErrorListing off and Express_Extenions on, and differ only in schema type.
        /// CompileMapSchema and DefineMapSchema use ExpressXSchemaType.
        /// </summary>
        public int CompileExpressSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int CompileExpressSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            CompileExpressSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.ExpressSchemaType, Filename, true, true, false, StoreSource, false, Encrypt, true);
            this.MMErrno = CompileExpressSchema;
            return CompileExpressSchema;
        }

        public int CompileQuerySchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int CompileQuerySchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            CompileQuerySchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.QuerySchemaType, Filename, true, true, false, StoreSource, false, Encrypt, true);
            this.MMErrno = CompileQuerySchema;
            return CompileQuerySchema;
        }

        public int CompileMapSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int CompileMapSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            CompileMapSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.ExpressXSchemaType, Filename, true, true, false, StoreSource, false, Encrypt, true);
            this.MMErrno = CompileMapSchema;
            return CompileMapSchema;
        }

        public int CompileRuleSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int CompileRuleSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            CompileRuleSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.RuleSchemaType, Filename, true, true, false, StoreSource, false, Encrypt, true);
            this.MMErrno = CompileRuleSchema;
            return CompileRuleSchema;
        }

        public int DefineExpressSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int DefineExpressSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            DefineExpressSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.ExpressSchemaType, Filename, false, false, true, StoreSource, false, Encrypt, true);
            this.MMErrno = DefineExpressSchema;
            return DefineExpressSchema;
        }

        public int DefineQuerySchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int DefineQuerySchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            DefineQuerySchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.QuerySchemaType, Filename, false, false, true, StoreSource, false, Encrypt, true);
            this.MMErrno = DefineQuerySchema;
            return DefineQuerySchema;
        }

        public int DefineMapSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int DefineMapSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            DefineMapSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.ExpressXSchemaType, Filename, false, false, true, StoreSource, false, Encrypt, true);
            this.MMErrno = DefineMapSchema;
            return MErrno;
        }

        public int DefineRuleSchema(string Filename = "", string DiagnosticFileName = "", bool StoreSource = true, bool Encrypt = false) {
            int DefineRuleSchema;
            if (Conversions.ToBoolean(Operators.CompareString(DiagnosticFileName, "", false))) {
                this.MDiagnosticFileName = DiagnosticFileName;
            }
            DefineRuleSchema = this.DefineSchema(EDMIVBLib.tagEdmiSchemaType.RuleSchemaType, Filename, false, false, true, StoreSource, false, Encrypt, true);
            this.MMErrno = DefineRuleSchema;
            return MErrno;
        }

        /// <summary>
        /// Deletes SchemaToDelete within SchemaName for the given schema type with no options, and
        /// returns the native status.
        /// </summary>
        public int DeleteSchema(EDMIVBLib.tagEdmiSchemaType SchemaType, string SchemaName, string SchemaToDelete) {
            int DeleteSchema;
            DeleteSchema = edmiDeleteSchema(this.MServerObj.ServerConnection.Handle, (int)SchemaType, SchemaName, SchemaToDelete, 0);
            this.MMErrno = DeleteSchema;
            return MErrno;
        }

        /// <summary>
        /// Passes schema type code 1 directly, with an empty name for the second schema argument.
        /// </summary>
        public int DeleteExpressSchema(string Schema) {
            this.MMErrno = edmiDeleteSchema(this.MServerObj.ServerConnection.Handle, 1, Schema, "", 0);
            return MErrno;
        }

        /// <summary>
        /// The owning schema defaults to MSchema. DeleteRuleSchema below follows the same pattern
        /// with the rule schema type.
        /// </summary>
        public int DeleteQuerySchema(string QuerySchemaName, string Schema = "") {
            string Sch;
            int DeleteQuerySchema;
            if (Conversions.ToBoolean(Operators.CompareString(Schema, "", false))) {
                Sch = Schema;
            } else {
                Sch = this.MSchema;
            }
            DeleteQuerySchema = this.DeleteSchema(EDMIVBLib.tagEdmiSchemaType.QuerySchemaType, Sch, QuerySchemaName);
            this.MMErrno = DeleteQuerySchema;
            return MErrno;
        }

        public int DeleteRuleSchema(string RuleSchemaName, string Schema = "") {
            string Sch;
            int DeleteRuleSchema;
            if (Conversions.ToBoolean(Operators.CompareString(Schema, "", false))) {
                Sch = Schema;
            } else {
                Sch = this.MSchema;
            }
            DeleteRuleSchema = this.DeleteSchema(EDMIVBLib.tagEdmiSchemaType.RuleSchemaType, Sch, RuleSchemaName);
            this.MMErrno = DeleteRuleSchema;
            return MErrno;
        }

        /// <summary>
        /// Passes schema type code 2, the map name in both name arguments, and MOptions.
        /// </summary>
        public int DeleteMapSchema(string MapSchemaName) {
            int DeleteMapSchema;
            DeleteMapSchema = edmiDeleteSchema(this.MServerObj.ServerConnection.Handle, 2, MapSchemaName, MapSchemaName, Convert.ToInt32(this.MOptions));
            this.MMErrno = DeleteMapSchema;
            return MErrno;
        }

        /// <summary>
        /// Writes a schema's source to a file and returns its text, or an empty string on a nonzero
        /// status. Express schemas use Schema, defaulting to MSchema. ExpressX uses Schema as
        /// given. Other types send ParentSchema (default MSchema) as the schema and Schema as the
        /// child name.
        /// </summary>
        public string GetSchema(string Schema = "", EDMIVBLib.tagEdmiSchemaType SchemaType = EDMIVBLib.tagEdmiSchemaType.ExpressSchemaType, string ParentSchema = "", string Filename = "", bool MakeLineNumbers = false, bool HTMLListing = false) {
            string sParentSchema, sSchema;
            string Filen;

            if (Conversions.ToBoolean(Operators.CompareString(Filename, "", false))) {
                Filen = Filename;
            } else {
                Filen = this.MFilename;
            }
            if (SchemaType == EDMIVBLib.tagEdmiSchemaType.ExpressSchemaType) {
                if (Operators.CompareString(Schema, "", false) == 0) {
                    sSchema = this.MSchema;
                } else {
                    sSchema = Schema;
                }
                sParentSchema = "";
            } else if (SchemaType == EDMIVBLib.tagEdmiSchemaType.ExpressXSchemaType) {
                sSchema = Schema;
                sParentSchema = "";
            } else {
                if (Conversions.ToBoolean(Operators.CompareString(ParentSchema, "", false))) {
                    sSchema = ParentSchema;
                } else {
                    sSchema = this.MSchema;
                }
                sParentSchema = Schema;
            }
            // With neither a Filename argument nor MFilename, Path.GetTempFileName supplies an
            // empty temporary file for the native call to fill before it is read back.
            if (Operators.CompareString(Filen, "", false) == 0) {
                Filen = System.IO.Path.GetTempFileName();
            }
            long Options;
            // MakeLineNumbers sets 268435456 and HTMLListing adds 536870912. DefineSchema pairs
            // the value 536870912 with a different flag, so option values are specific to each
            // native call and cannot be shared between them.
            if (MakeLineNumbers == true) {
                Options = 268435456;
            } else {
                Options = 0;
            }
            if (HTMLListing == true) {
                Options = Options | 536870912;
            }

            this.MMErrno = edmiGetSchemaSource(this.MServerObj.ServerConnection.Handle, (int)SchemaType, sSchema, sParentSchema, Convert.ToInt32(Options), Filen);
            if (this.MMErrno == 0) {
                return System.IO.File.ReadAllText(Filen);
            } else {
                return "";
            }
        }

        public string ValidateModel(string sRuleSchema = "", long lOptions = 0L, string sRuleDiagnosticsFile = "", string sRepository = "", string sModel = "") {
            return Conversions.ToString(0);
        }

        public string TargetFullName {
            get { return this.MTargetFullName; }
            set { this.MTargetFullName = value; }
        }

        /// <summary>
        /// Either target setter recomputes TargetFullName as repository.model. With the model still
        /// unset the result ends in a dot, for example "Repo.".
        /// </summary>
        public string TargetRepository {
            get { return this.MTargetRepository; }
            set {
                this.MTargetRepository = value;
                this.MTargetFullName = this.MTargetRepository + "." + this.MTargetModel;
            }
        }

        public string TargetModel {
            get { return this.MTargetModel; }
            set {
                this.MTargetModel = value;
                this.MTargetFullName = this.MTargetRepository + "." + this.MTargetModel;
            }
        }

        public long ConvertModels(string SchemaMap = "", string TargetFullName = "", bool UseExistingTargetModel = false, bool ReplaceExistingModel = false) {
            return 0L;
        }

        public string RuleDiagFilename {
            get { return this.MRuleDiagFileName; }
            set { this.MRuleDiagFileName = value; }
        }

        public string RuleSchema {
            get { return this.MRuleSchema; }
            set { this.MRuleSchema = value; }
        }

        public string RuleDiagnostics {
            get { return this.MRuleDiagnostics; }
            set { this.MRuleDiagnostics = value; }
        }

        public Query Query {
            get { return this.MQuery; }
        }

        /// <summary>
        /// The query properties create MQuery from the current model on first access, so reading
        /// one before a model is chosen builds a Query whose model is null. The setters swallow
        /// exceptions and leave MMErrno unchanged.
        /// </summary>
        public edmiContext.QueryTypeEnum QueryType {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.QueryType;
            }
            set {
                try {
                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.Query.MQueryType = value;
                } catch (Exception exception) {
                }
            }
        }

        public string QuerySchema {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.QuerySchema;
            }
            set {
                try {
                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.Query.SetQuerySchema = value;
                } catch (Exception exception) {
                }
            }
        }

        public string QueryFunction {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.QueryFunction;
            }
            set {
                try {
                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.Query.SetQueryFunction = value;
                } catch (Exception exception) {
                }
            }
        }

        /// <summary>
        /// Attributes, Condition and Entity are read-only views of what the last query stored on
        /// MQuery.
        /// </summary>
        public string Attributes {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.Attributes;
            }
        }

        public string Condition {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.Condition;
            }
        }

        public string Entity {
            get {
                if (this.MQuery == null) {
                    this.MQuery = new Query(this.MModelObj);
                }
                return this.Query.Entity;
            }
        }

        /// <summary>
        /// Registers a local/remote file pair on MQryPtr, the handle CheckoutToFile later uses. The
        /// handle is recreated when it belongs to another connection, and every exception is
        /// swallowed.
        /// </summary>
        public void SetFileMapping(string LocalFileName, string RemoteFileName, bool IsInputFile) {
            try {
                if (this.MQryPtr == null) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                } else if (edmiGetQueryServerContext(this.MQryPtr.Handle) != this.MServerObj.ServerConnection.Handle) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                }

                edmiSetFileMapping(this.MQryPtr.Handle, LocalFileName, RemoteFileName, IsInputFile);
            } catch (Exception exception) {
            }
        }

        /// <summary>
        /// Stores a typed argument at Index on MQryPtr for the next call that uses that handle,
        /// such as CheckoutToFile. Each type code sends its value in the int, real or string slot
        /// of edmiSetTypedArgument, with the other slots zeroed. Any code not listed, including
        /// 11–14 and 17, is sent as 21 with no value.
        /// </summary>
        public void SetQueryArgument(long Index, EDMIVBLib.tagSdaiSelect Argument) {
            try {
                this.MMErrno = 0;
                if (this.MQryPtr == null) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                } else if (edmiGetQueryServerContext(this.MQryPtr.Handle) != this.MServerObj.ServerConnection.Handle) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                }

                switch ((int)Argument.Type) {
                    case 0: {
                        // Values above 2^31 are wrapped to their signed 32-bit form so
                        // Convert.ToInt32 accepts them. Example: 4294967295 becomes -1, and
                        // 3000000000 becomes -1294967296.
                        if (Argument.Value.intVal > 2147483648L) {
                            Argument.Value.intVal = Argument.Value.intVal - 4294967296L;
                        }
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 0, Convert.ToInt32(Argument.Value.intVal), 0.0d, "");
                        break;
                    }
                    case 8: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 8, Argument.Value.instVal, 0.0d, "");
                        break;
                    }
                    case 3: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 3, Argument.Value.logicalVal, 0.0d, "");
                        break;
                    }
                    case 2: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 2, Argument.Value.boolVal, 0.0d, "");
                        break;
                    }
                    case 9: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 9, Argument.Value.aggrVal, 0.0d, "");
                        break;
                    }
                    case 1: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 1, 0, Argument.Value.realVal, "");
                        break;
                    }
                    case 6: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 6, 0, 0.0d, Argument.Value.enumVal);
                        break;
                    }
                    case 5: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 5, 0, 0.0d, Argument.Value.binVal);
                        break;
                    }
                    case 4: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 4, 0, 0.0d, Argument.Value.stringVal);
                        break;
                    }
                    default: {
                        edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), 21, 0, 0.0d, "");
                        break;
                    }
                }

            } catch (Exception exception) {
            }
        }

        /// <summary>
        /// Sends the text in the string slot under the caller's type code, whatever that type is;
        /// the int and real slots are zero. Exceptions are swallowed.
        /// </summary>
        public void SetQueryArgumentString(long Index, string Argument, EDMIVBLib.tagSdaiPrimitiveType ArgType = EDMIVBLib.tagSdaiPrimitiveType.sdaiINDETERMINATE) {
            try {
                this.MMErrno = 0;
                if (this.MQryPtr == null) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                } else if (edmiGetQueryServerContext(this.MQryPtr.Handle) != this.MServerObj.ServerConnection.Handle) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                }

                if (ArgType == EDMIVBLib.tagSdaiPrimitiveType.sdaiSTRING | ArgType == EDMIVBLib.tagSdaiPrimitiveType.sdaiBINARY | ArgType == EDMIVBLib.tagSdaiPrimitiveType.sdaiENUMERATION) {
                    edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), (int)ArgType, 0, 0.0d, Argument);
                } else {
                    edmiSetTypedArgument(this.MQryPtr.Handle, Convert.ToInt32(Index), (int)ArgType, 0, 0.0d, Argument);
                }
            } catch (Exception exception) {
            }
        }

        public void SetArgument(long Index, EDMIVBLib.tagSdaiSelect Argument) {
            this.SetQueryArgument(Index, Argument);
        }

        public int Options {
            get { return this.MOptions; }
            set { this.MOptions = value; }
        }

        public int LogOptions {
            get { return this.MLogOptions; }
            set { this.MLogOptions = value; }
        }

        /// <summary>
        /// The getter tests bit 32768. The setter ORs that bit in, or ANDs the options with a fixed
        /// mask to clear it.
        /// </summary>
        public bool LogMessages {
            get {
                bool LogMessages;
                if ((this.MLogOptions & 32768) != 0) {
                    LogMessages = true;
                } else {
                    LogMessages = false;
                }
                return LogMessages;
            }
            set {
                if (value == true) {
                    this.MLogOptions = this.MLogOptions | 32768;
                } else {
                    this.MLogOptions = this.MLogOptions & -572039678;
                }
            }
        }

        /// <summary>
        /// The getter tests the options against a fixed mask. The setter ORs in int.MinValue, the
        /// top bit, or ANDs the options with 114690.
        /// </summary>
        public bool LogExpressX {
            get {
                bool LogExpressX;
                if ((this.MLogOptions & -572121600) != 0) {
                    LogExpressX = true;
                } else {
                    LogExpressX = false;
                }
                return LogExpressX;
            }
            set {
                if (value == true) {
                    this.MLogOptions = this.MLogOptions | int.MinValue;
                } else {
                    this.MLogOptions = this.MLogOptions & 114690;
                }
            }
        }

        public int MaxHits {
            get { return this.MMaxHits; }
            set { this.MMaxHits = value; }
        }

        public int Index {
            get { return this.MIndex; }
            set { this.MIndex = value; }
        }

        public string OrderBy {
            get { return this.MOrderBy; }
            set { this.MOrderBy = value; }
        }

        public string Exclude {
            get { return this.MExclude; }
            set { this.MExclude = value; }
        }

        public string Include {
            get { return this.MInclude; }
            set { this.MInclude = value; }
        }

        /// <summary>
        /// Runs an entity query and returns a QueryResult, which is also kept in MRst for the row
        /// helpers. Empty or zero arguments fall back to MIndex, MConfiguration, MRepository,
        /// MModel and MOptions. lHits is passed through as given.
        /// </summary>
        public QueryResult SelectInstances(string Entity = "", string Attributes = "", string Condition = "", long lIndex = 0L, long lHits = 0L, string Configuration = "", string Repository = "", string Model = "", long lOptions = 0L) {
            try {
                long lIndxI;
                string ConfigName;
                string Include;
                string EName;
                long Options;

                // Without a bound, connected server the query is skipped and 19005 is set with its
                // text. The code after this block still builds the returned QueryResult.
                if (this.MServerObj == null) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "No server context has been established. Initialise function must be called first";
                } else if (this.MServerObj.Connected == false) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "Server context '" + this.ServerName + "' is not connected. Initialise function must be called first";
                } else {
                    if (lIndex > 0L) {
                        lIndxI = lIndex;
                    } else {
                        lIndxI = this.MIndex;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(Configuration, "", false))) {
                        ConfigName = Configuration;
                    } else {
                        ConfigName = this.MConfiguration;
                    }

                    string RepName;
                    if (Conversions.ToBoolean(Operators.CompareString(Repository, "", false))) {
                        RepName = Repository;
                    } else {
                        RepName = this.MRepository;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(Model, "", false))) {
                        EName = Model;
                    } else {
                        EName = this.MModel;
                    }

                    if (lOptions > 0L) {
                        Options = lOptions;
                    } else {
                        Options = this.MOptions;
                    }

                    // ResultFormat 0 adds nothing; 2, 4 and 8 add 1048576; every other value adds
                    // 512. The next test adds 268435456 and 2097152 for 1 and 2, 33554432 for 7
                    // and 8, and 16777216 for 3 and 4. Example: format 2 with MOptions 0 gives
                    // 1048576 | 268435456 | 2097152 = 271581184, and format 7 gives 512 | 33554432
                    // = 33554944.
                    if (Conversions.ToDouble(this.ResultFormat) == 0d) {
                        // FormatAsResultset
                    } else if (Conversions.ToDouble(this.ResultFormat) == 8d | Conversions.ToDouble(this.ResultFormat) == 4d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 1048576L;
                    } else {
                        Options = Options | 512L;
                    }

                    if (Conversions.ToDouble(this.ResultFormat) == 1d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 268435456L;
                        Options = Options | 2097152L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 7d | Conversions.ToDouble(this.ResultFormat) == 8d) {
                        Options = Options | 33554432L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 3d | Conversions.ToDouble(this.ResultFormat) == 4d) {
                        Options = Options | 16777216L;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(this.MOrderBy, "", false))) {
                        Options = Options | 8192L;
                    }

                    // Exclude takes precedence over Include. Whichever list is used travels in the
                    // same Include argument, and the two are told apart by 524288 versus 262144.
                    if (Conversions.ToBoolean(Operators.CompareString(this.MExclude, "", false))) {
                        Options = Options | 524288L;
                        Options = Options | 4194304L;
                        Include = this.MExclude;
                    } else if (Conversions.ToBoolean(Operators.CompareString(this.MInclude, "", false))) {
                        Options = Options | 262144L;
                        Options = Options | 4194304L;
                        Include = this.MInclude;
                    } else {
                        Include = "";
                    }

                    // MQuery is filled with this query's type, entity, attributes and condition,
                    // and its function and schema are cleared, before the begin event is raised.
                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.MQuery.NewTraceId();
                    this.MQuery.MQueryType = edmiContext.QueryTypeEnum.SelectInstances;
                    this.MQuery.MEntity = Entity;
                    this.MQuery.MAttributes = Attributes;
                    this.MQuery.MCondition = Condition;
                    this.MQuery.SetQueryFunction = "";
                    this.MQuery.SetQuerySchema = "";
                    edmiContext.RaiseQueryBeginsEvent(this.MQuery);
                    if (this.TraceCallEvent != null) {
                        // The trace reads group.user@server:port followed by the call. It shows
                        // the Repository argument as passed, so a call that relies on MRepository
                        // traces an empty repository name.
                        string TraceMessage = this.GroupName + "." + this.UserName + "@" + this.ServerName + ":" + this.PortNumber + "  " + @"edmiRemoteSelectInstances('" + Repository + @"', '" + this.MModel + @"', '" + Entity + @"', '" + Condition + @"', '" + Attributes + @"')";
                        string TraceTime = Conversions.ToString(DateAndTime.Now);
                        this.TraceCallEvent(ref TraceMessage, ref TraceTime);
                    }
                    // Index and hit count go to the native call by ref and are copied back, so
                    // lHits holds the server's count for the result trace below.
                    int IndexArg = Convert.ToInt32(lIndxI);
                    int HitsArg = Convert.ToInt32(lHits);
                    this.MRstPtr = new ResultHandle(this.MServerObj.ServerConnection, edmiSelectInstances(this.MServerObj.ServerConnection.Handle, RepName, EName, Entity, Condition, Attributes, this.MOrderBy, ref IndexArg, ref HitsArg, Convert.ToInt32(Options), Include, ConfigName, this.MFilename));
                    lHits = HitsArg;
                    lIndxI = IndexArg;
                }
                // The result object is built whether or not the query ran, then receives the
                // status, the query and the error text before it is returned.
                this.MRst = new QueryResult(this, this.MRstPtr);
                if (this.MServerObj.ServerConnection != null) {
                    this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                }
                if (this.MQuery != null) {
                    this.MQuery.MLastErrorCode = this.MMErrno;
                    this.MQuery.MLastErrorText = this.GetLastErrorText;
                }
                this.MRst.MErrno = this.MMErrno;
                if (this.TraceCallEvent != null) {
                    string ResultMessage = this.GetLastErrorText + ", Hits: " + Conversions.ToString(lHits);
                    string ResultTime = Conversions.ToString(DateAndTime.Now);
                    this.TraceCallEvent(ref ResultMessage, ref ResultTime);
                }

                // Index and OrderBy are cleared after each query, so they apply to one call only;
                // Exclude and Include are kept.
                this.MIndex = 0;
                this.MOrderBy = "";
                if (this.MQuery != null) {
                    this.MQuery.MResult = this.MRst;
                    this.MQuery.SetResultType = soltaDex.Query.ResultTypeEnum.ResultInQueryResultObject;
                    edmiContext.RaiseQueryEndsEvent(this.MQuery);
                }
                this.MRst.MQuery = this.MQuery;
                this.MRst.MErrno = this.MMErrno;
                this.MRst.LastErrorText = this.MLastErrorText;
                return (QueryResult)this.MRst;
            } catch (Exception exception) {
                this.MIndex = 0;
                this.MOrderBy = "";
                if (this.MQuery != null) {
                    this.MQuery.MResult = this.MRst;
                    this.MQuery.SetResultType = soltaDex.Query.ResultTypeEnum.ResultInQueryResultObject;
                    edmiContext.RaiseQueryEndsEvent(this.MQuery);
                }
                this.MRst.MQuery = this.MQuery;
                this.MRst.MErrno = this.MMErrno;
                this.MRst.LastErrorText = this.MLastErrorText;
                return (QueryResult)this.MRst;
            }
        }

        /// <summary>
        /// Shares InternalQueryAggregate with QueryAggregate; the false flag selects the
        /// instance-references call instead of the aggregate call.
        /// </summary>
        public QueryResult GetInstanceReferences(long iInstance, string sAttributes = "", string sCondition = "", long lIndex = 0L, long lHits = 0L, string sConfiguration = "", long lOptions = 0L) {
            QueryResult GetInstanceReferences = this.InternalQueryAggregate(iInstance, sAttributes, sCondition, lIndex, lHits, sConfiguration, lOptions, false);

            return GetInstanceReferences;
        }

        public QueryResult QueryAggregate(long iAggregate, string sAttributes = "", string sCondition = "", long lIndex = 0L, long lHits = 0L, string sConfiguration = "", long lOptions = 0L) {
            QueryResult QueryAggregate = this.InternalQueryAggregate(iAggregate, sAttributes, sCondition, lIndex, lHits, sConfiguration, lOptions, true);
            return QueryAggregate;
        }

        /// <summary>
        /// Uses the same server checks, fallbacks and option bits as SelectInstances, but passes no
        /// repository or model: the aggregate or instance id alone selects the data.
        /// </summary>
        private QueryResult InternalQueryAggregate(long AggregateOrInstance, string Attributes = "", string Condition = "", long lIndex = 0L, long lHits = 0L, string Configuration = "", long lOptions = 0L, bool isAggregate = true) {
            try {
                string ConfigName;
                long idx;
                long Options;
                string Include;
                if (this.MServerObj == null) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "No server context has been established. Initialise function must be called first";
                } else if (this.MServerObj.Connected == false) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "Server context '" + this.ServerName + "' is not connected. Initialise function must be called first";
                } else {
                    if (Conversions.ToBoolean(Operators.CompareString(Configuration, "", false))) {
                        ConfigName = Configuration;
                    } else {
                        ConfigName = this.MConfiguration;
                    }

                    if (lIndex > 0L) {
                        idx = lIndex;
                    } else {
                        idx = this.MIndex;
                    }

                    if (lOptions > 0L) {
                        Options = lOptions;
                    } else {
                        Options = this.MOptions;
                    }

                    if (Conversions.ToDouble(this.ResultFormat) == 0d) {
                        // FormatAsResultset
                    } else if (Conversions.ToDouble(this.ResultFormat) == 8d | Conversions.ToDouble(this.ResultFormat) == 4d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 1048576L;
                    } else {
                        Options = Options | 512L;
                    }

                    if (Conversions.ToDouble(this.ResultFormat) == 1d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 268435456L;
                        Options = Options | 2097152L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 7d | Conversions.ToDouble(this.ResultFormat) == 8d) {
                        Options = Options | 33554432L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 3d | Conversions.ToDouble(this.ResultFormat) == 4d) {
                        Options = Options | 16777216L;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(this.MOrderBy, "", false))) {
                        Options = Options | 8192L;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(this.MExclude, "", false))) {
                        Options = Options | 524288L;
                        Options = Options | 4194304L;
                        Include = this.MExclude;
                    } else if (Conversions.ToBoolean(Operators.CompareString(this.MInclude, "", false))) {
                        Options = Options | 262144L;
                        Options = Options | 4194304L;
                        Include = this.MInclude;
                    } else {
                        Include = "";
                    }

                    // Ids above 2^31 wrap to signed 32-bit values so Conversions.ToInteger accepts
                    // them. Example: 2147483649 becomes -2147483647.
                    if (AggregateOrInstance > 2147483648L) {
                        AggregateOrInstance = AggregateOrInstance - 4294967296L;
                    }

                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.MQuery.NewTraceId();
                    if (isAggregate) {
                        this.MQuery.MQueryType = edmiContext.QueryTypeEnum.SelectAggrinstances;
                        this.MQuery.MAggregateId = AggregateOrInstance;
                        this.MQuery.MAttributes = Attributes;
                        this.MQuery.MCondition = Condition;
                        this.MQuery.MEntity = "";
                        this.MQuery.SetQueryFunction = "";
                        this.MQuery.SetQuerySchema = "";
                        edmiContext.RaiseQueryBeginsEvent(this.MQuery);
                        if (this.TraceCallEvent != null) {
                            string TraceMessage = this.GroupName + "." + this.UserName + "@" + this.ServerName + ":" + this.PortNumber + " edmiRemoteSelectAggrInstances(" + Conversions.ToString(AggregateOrInstance) + ", " + Condition + @"', '" + Attributes + @"')";
                            string TraceTime = Conversions.ToString(DateAndTime.Now);
                            this.TraceCallEvent(ref TraceMessage, ref TraceTime);
                        }

                        int IndexArg = Convert.ToInt32(idx);
                        int HitsArg = Convert.ToInt32(lHits);
                        // Aggregate results are wrapped in a ResultHandle bound to the connection,
                        // while the references branch gets its handle from NewNativeResultHandle.
                        this.MRstPtr = new ResultHandle(this.MServerObj.ServerConnection, edmiSelectAggrInstances(this.MServerObj.ServerConnection.Handle, Conversions.ToInteger(AggregateOrInstance), Condition, Attributes, this.MOrderBy, ref IndexArg, ref HitsArg, Convert.ToInt32(Options), Include, ConfigName, this.MFilename));
                        lHits = HitsArg;
                        idx = IndexArg;
                    } else {
                        // The references query is recorded on MQuery with aggregate id 0. Its
                        // trace text is the same as the one used for aggregates.
                        this.MQuery.MQueryType = edmiContext.QueryTypeEnum.GetInstanceReferences;
                        this.MQuery.MAggregateId = 0L;
                        this.MQuery.MAttributes = Attributes;
                        this.MQuery.MCondition = Condition;
                        this.MQuery.MEntity = "";
                        this.MQuery.SetQueryFunction = "";
                        this.MQuery.SetQuerySchema = "";
                        edmiContext.RaiseQueryBeginsEvent(this.MQuery);
                        if (this.TraceCallEvent != null) {
                            string TraceMessage = this.GroupName + "." + this.UserName + "@" + this.ServerName + ":" + this.PortNumber + " edmiRemoteSelectAggrInstances(" + Conversions.ToString(AggregateOrInstance) + ", " + Condition + @"', '" + Attributes + @"')";
                            string TraceTime = Conversions.ToString(DateAndTime.Now);
                            this.TraceCallEvent(ref TraceMessage, ref TraceTime);
                        }

                        int IndexArg = Convert.ToInt32(idx);
                        int HitsArg = Convert.ToInt32(lHits);
                        this.MRstPtr = this.MServerObj.NewNativeResultHandle(edmiSelectInstanceReferences(this.MServerObj.ServerConnection.Handle, Conversions.ToInteger(AggregateOrInstance), Condition, Attributes, this.MOrderBy, ref IndexArg, ref HitsArg, Convert.ToInt32(Options), Include, ConfigName, this.MFilename));
                        lHits = HitsArg;
                        idx = IndexArg;
                    }
                }
                this.MRst = new QueryResult(this, this.MRstPtr);
                if (this.MServerObj.ServerConnection != null) {
                    this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                }
                this.MRst.MErrno = this.MMErrno;
                if (this.MQuery != null) {
                    this.MQuery.MLastErrorCode = this.MMErrno;
                    this.MQuery.MLastErrorText = this.GetLastErrorText;
                }
                if (this.TraceCallEvent != null) {
                    string ResultMessage = this.GetLastErrorText + ", Hits: " + Conversions.ToString(lHits);
                    string ResultTime = Conversions.ToString(DateAndTime.Now);
                    this.TraceCallEvent(ref ResultMessage, ref ResultTime);
                }

                // InstanceId on the result holds the wrapped signed value as text, for example
                // "-2147483647" for an input of 2147483649.
                this.MRst.InstanceId = Conversions.ToString(AggregateOrInstance);
                this.MIndex = 0;
                this.MOrderBy = "";
                this.MRst.MQuery = this.MQuery;
                if (this.MQuery != null) {
                    this.MQuery.MResult = this.MRst;
                    this.MQuery.SetResultType = soltaDex.Query.ResultTypeEnum.ResultInQueryResultObject;
                }
                edmiContext.RaiseQueryEndsEvent(this.MQuery);
                this.MRst.MErrno = this.MMErrno;
                this.MRst.LastErrorText = this.MLastErrorText;
                return (QueryResult)this.MRst;
            } catch (Exception exception) {
                this.MIndex = 0;
                this.MOrderBy = "";
                this.MRst.MQuery = this.MQuery;
                if (this.MQuery != null) {
                    this.MQuery.MResult = this.MRst;
                    this.MQuery.SetResultType = soltaDex.Query.ResultTypeEnum.ResultInQueryResultObject;
                }
                edmiContext.RaiseQueryEndsEvent(this.MQuery);
                this.MRst.MErrno = this.MMErrno;
                this.MRst.LastErrorText = this.MLastErrorText;
                return (QueryResult)this.MRst;
            }
        }

        /// <summary>
        /// Fetches one instance with the same ResultFormat option bits as the other queries. It is
        /// recorded on MQuery as GetInstanceReferences with the instance id. The hit count in the
        /// result trace comes from NumberOfRows on the new result.
        /// </summary>
        public QueryResult QueryInstance(long InstanceId, string Configuration = "", long lOptions = 0L) {
            try {
                long Options;
                string ConfigName;
                if (this.MServerObj == null) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "No server context has been established. Initialise function must be called first";
                } else if (this.MServerObj.Connected == false) {
                    this.MMErrno = 19005;
                    edmiContext.LastErrorText = "Server context '" + this.ServerName + "' is not connected. Initialise function must be called first";
                } else {
                    if (lOptions > 0L) {
                        Options = lOptions;
                    } else {
                        Options = this.MOptions;
                    }

                    if (Conversions.ToBoolean(Operators.CompareString(Configuration, "", false))) {
                        ConfigName = Configuration;
                    } else {
                        ConfigName = this.MConfiguration;
                    }

                    if (Conversions.ToDouble(this.ResultFormat) == 0d) {
                        // FormatAsResultset
                    } else if (Conversions.ToDouble(this.ResultFormat) == 8d | Conversions.ToDouble(this.ResultFormat) == 4d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 1048576L;
                    } else {
                        Options = Options | 512L;
                    }

                    if (Conversions.ToDouble(this.ResultFormat) == 1d | Conversions.ToDouble(this.ResultFormat) == 2d) {
                        Options = Options | 268435456L;
                        Options = Options | 2097152L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 7d | Conversions.ToDouble(this.ResultFormat) == 8d) {
                        Options = Options | 33554432L;
                    } else if (Conversions.ToDouble(this.ResultFormat) == 3d | Conversions.ToDouble(this.ResultFormat) == 4d) {
                        Options = Options | 16777216L;
                    }

                    // This trace is sent before the id is wrapped, so it shows the caller's
                    // unsigned value.
                    if (this.TraceCallEvent != null) {
                        string TraceMessage = this.GroupName + "." + this.UserName + "@" + this.ServerName + ":" + this.PortNumber + " QueryInstance(" + Conversions.ToString(InstanceId) + @"')";
                        string TraceTime = Conversions.ToString(DateAndTime.Now);
                        this.TraceCallEvent(ref TraceMessage, ref TraceTime);
                    }

                    if (InstanceId > 2147483648L) {
                        InstanceId = InstanceId - 4294967296L;
                    }

                    if (this.MQuery == null) {
                        this.MQuery = new Query(this.MModelObj);
                    }
                    this.MQuery.NewTraceId();
                    this.MQuery.MQueryType = edmiContext.QueryTypeEnum.GetInstanceReferences;
                    this.MQuery.MInstanceId = InstanceId;
                    this.MQuery.MAggregateId = 0L;
                    this.MQuery.MAttributes = "";
                    this.MQuery.MCondition = "";
                    this.MQuery.MEntity = "";
                    this.MQuery.SetQueryFunction = "";
                    this.MQuery.SetQuerySchema = "";
                    edmiContext.RaiseQueryBeginsEvent(this.MQuery);
                    this.MRstPtr = this.MServerObj.NewNativeResultHandle(edmiGetInstance(this.MServerObj.ServerConnection.Handle, Conversions.ToInteger(InstanceId), Convert.ToInt32(Options), ConfigName, this.MFilename));

                }
                this.MRst = new QueryResult(this, this.MRstPtr);
                if (this.MServerObj.ServerConnection != null) {
                    this.MMErrno = edmiContextErrorCode(this.MServerObj.ServerConnection.Handle);
                }
                if (this.MRst != null) {
                    this.MRst.MErrno = this.MMErrno;
                }
                if (this.MQuery != null) {
                    this.MQuery.MLastErrorCode = this.MMErrno;
                    this.MQuery.MLastErrorText = this.GetLastErrorText;
                }
                if (this.TraceCallEvent != null) {
                    string ResultMessage = this.GetLastErrorText + ", Hits: " + Conversions.ToString(this.NumberOfRows);
                    string ResultTime = Conversions.ToString(DateAndTime.Now);
                    this.TraceCallEvent(ref ResultMessage, ref ResultTime);
                }

                this.MRst.InstanceId = Conversions.ToString(InstanceId);
                this.MRst.MQuery = this.MQuery;
                if (this.MQuery != null) {
                    this.MQuery.MResult = this.MRst;
                    this.MQuery.SetResultType = soltaDex.Query.ResultTypeEnum.ResultInQueryResultObject;
                }
                edmiContext.RaiseQueryEndsEvent(this.MQuery);
                if (this.MRst != null) {
                    this.MRst.MErrno = this.MMErrno;
                    this.MRst.LastErrorText = this.MLastErrorText;
                }
                return (QueryResult)this.MRst;
            } catch (Exception exception) {
                // Any exception returns MRst as it stands, without updating the status, the query
                // or the end event.
                return (QueryResult)this.MRst;
            }
        }

        public string TargetSchema {
            get { return this.MTargetSchema; }
            set { this.MTargetSchema = value; }
        }

        /// <summary>
        /// Checks out MRepository.MModel through the native checkout on MQryPtr. It passes the
        /// dataset and method names, the file mappings and arguments stored on that handle, the
        /// target schema, encodings, configuration and protection mode. Returns the status, and
        /// returns 0 when an exception occurs.
        /// </summary>
        public long CheckoutToFile(string MethodName, string DatasetName = "", string Filename = "", ResultFormat Format = soltaDex.edmiCOM.ResultFormat.FormatAsResultset, CommonProtectionModes Protection = CommonProtectionModes.OwnerReadWriteOtherRead, string Configuration = "", string FileMappings = "", bool CheckOutAndReserve = true, bool StopOnWaring = false, long lTargetOptions = 0L) {
            try {
                long CheckoutToFile = 0L;

                long
                Options = this.MOptions,
                TargetOptions = lTargetOptions;
                // CheckOutAndReserve adds 268435456 and StopOnWaring adds 1073741824 to the base
                // options; a log file name adds 33554432 to the log options.
                if (CheckOutAndReserve) {
                    Options = Options | 268435456L;
                }
                if (StopOnWaring) {
                    Options = Options | 1073741824L;
                }

                long LogOpt = this.MLogOptions;
                if (Conversions.ToBoolean(Operators.CompareString(this.MLogFileName, "", false))) {
                    LogOpt = LogOpt | 33554432L;
                }

                string FName;
                if (Operators.CompareString(Filename, "", false) == 0) {
                    FName = this.MFilename;
                } else {
                    FName = Filename;
                }

                // An empty Filename becomes server_port_repository.model_dataset and then gets an
                // .xml or .stp extension below. The native call receives FName, which is the
                // caller's Filename or MFilename.
                if (Operators.CompareString(Filename, "", false) == 0) {
                    Filename = this.MServerObj.ServerName + "_" + Conversions.ToString(this.MServerObj.Portnumber) + "_" + this.MRepository + "." + this.MModel + "_" + DatasetName;
                }

                // FormatAsResultset is replaced by MResultFormat, and any format other than STEP
                // file or XML file then becomes STEP file.
                if (Format == soltaDex.edmiCOM.ResultFormat.FormatAsResultset) {
                    Format = this.MResultFormat;
                }

                if (Format != soltaDex.edmiCOM.ResultFormat.FormatAsSTEPFile & Format != soltaDex.edmiCOM.ResultFormat.FormatAsXMLFile) {
                    Format = soltaDex.edmiCOM.ResultFormat.FormatAsSTEPFile;
                }

                // XML output adds 134217728 to the target options and STEP output adds 16777216. A
                // name already ending in .xml, .stp or .ifc, in any case, keeps its extension.
                if (Format == soltaDex.edmiCOM.ResultFormat.FormatAsXML | Format == soltaDex.edmiCOM.ResultFormat.FormatAsXMLFile) {
                    TargetOptions = TargetOptions | 134217728L;
                    if (Conversions.ToBoolean(Operators.CompareString(Strings.UCase(Strings.Mid(Filename, Strings.Len(Filename) - 3)), ".XML", false))) {
                        Filename = Filename + ".xml";
                    }
                } else {
                    TargetOptions = TargetOptions | 16777216L;
                    if (Conversions.ToBoolean(!(Operators.CompareString(Strings.UCase(Strings.Mid(Filename, Strings.Len(Filename) - 3)), ".STP", false) == 0 ? true : false) && !(Operators.CompareString(Strings.UCase(Strings.Mid(Filename, Strings.Len(Filename) - 3)), ".IFC", false) == 0 ? true : false))) {
                        Filename = Filename + ".stp";
                    }
                }

                string ConfigName;
                if (Conversions.ToBoolean(Operators.CompareString(Configuration, "", false))) {
                    ConfigName = Configuration;
                } else {
                    ConfigName = this.MConfiguration;
                }

                // An empty target schema takes MSchema, and the field keeps that value for later
                // checkouts.
                if (Operators.CompareString(this.MTargetSchema, "", false) == 0) {
                    this.MTargetSchema = this.MSchema;
                }

                if (this.MQryPtr == null) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                } else if (edmiGetQueryServerContext(this.MQryPtr.Handle) != this.MServerObj.ServerConnection.Handle) {
                    this.MQryPtr = new QueryHandle(this.MServerObj.ServerConnection);
                }
                int CheckoutResult = 0;
                // The third argument is CheckoutToFile, still 0 here; error and warning counts
                // land in the instance counters through ref.
                this.MMErrno = edmiCheckOut(this.MQryPtr.Handle, this.MRepository, this.MModel, Convert.ToInt32(CheckoutToFile), this.MSourceEncoding, this.MHeaderModelRepositoryName, this.MHeaderModelName, FName, -1, "", "", this.MTargetSchema, Convert.ToInt32(TargetOptions), this.MTargetEncoding, ConfigName, DatasetName, MethodName, (int)Protection, FileMappings, Convert.ToInt32(Options), Convert.ToInt32(LogOpt), this.MLogFileName, this.MDiagnosticFileName, ref this.MErrors, ref this.MWarnings, ref CheckoutResult);
                // A zero native status defers to the checkout's own result code, so a failure from
                // either one is returned.
                if (this.MMErrno == 0) {
                    this.MMErrno = CheckoutResult;
                }
                CheckoutToFile = this.MMErrno;

                // Options and result format are reset after every checkout that completes, so they
                // have to be set again before the next one.
                this.MOptions = 0;
                this.MResultFormat = soltaDex.edmiCOM.ResultFormat.FormatAsResultset;
                this.CheckoutToFileSI = DatasetName;
                return CheckoutToFile;
            } catch (Exception exception) {
                return 0L;
            }
        }

        public void PreserveResultset() {
        }

        /// <summary>
        /// Cell and the row helpers below delegate to MRst, the last query result. With no result
        /// they return an empty value, 0 or an empty array.
        /// </summary>
        public EDMIVBLib.tagSdaiSelect Cell(int RowIndex, int ColumnIndex) {
            if (this.MRst != null) {
                return this.MRst.Cell(RowIndex, ColumnIndex);
            } else {
                return new EDMIVBLib.tagSdaiSelect();
            }
        }

        public EDMIVBLib.tagSdaiSelect CellByName(int RowIndex, string ColumnName) {
            if (this.MRst != null) {
                return this.MRst.CellByName(RowIndex, ColumnName);
            } else {
                return new EDMIVBLib.tagSdaiSelect();
            }
        }

        /// <summary>
        /// Asks the native result handle directly and returns the count boxed as object.
        /// </summary>
        public object NumberOfRows {
            get {
                if (this.MRst != null) {
                    return edmiRowCount(this.MRstPtr.Handle);
                } else {
                    return 0;
                }
            }
        }

        public object NumberOfColumns {
            get {
                if (this.MRst != null) {
                    return edmiColumnCount(this.MRstPtr.Handle);
                } else {
                    return 0;
                }
            }
        }

        public long RowInstanceId(int RowIndex) {
            if (this.MRst != null) {
                return this.MRst.RowInstanceId(RowIndex);
            } else {
                return 0L;
            }
        }

        /// <summary>
        /// RuntimeHelpers.GetObjectValue passes a copy of a boxed value type, so the callee works
        /// on its own box rather than the caller's.
        /// </summary>
        public string[] ColumnText(object ColumnNumber) {
            if (this.MRst != null) {
                return this.MRst.ColumnText(RuntimeHelpers.GetObjectValue(ColumnNumber));
            } else {
                string[] ColumnText = new string[0];
                return ColumnText;
            }
        }

    }

}
