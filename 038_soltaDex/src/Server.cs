/*
 * Wraps a connection to an EDM database server, reached over TCP, as a local database, or as a
 * bare local context, on top of native calls from edmiClass and the DllImport declarations here. A
 * connect call stores the target and credentials in fields, checks them in Validate, then
 * CreateConncetion defines a server context handle, reads the data manager row and fills the
 * workspace list. Schemata are loaded lazily by LoadScemata on first use. Most operations call a
 * native function with ServerConnection.Handle, then hand an error message to edmiErrorTest.
 * Workspace and schema wrappers are looked up by UID in MEDMInstancesByUIDTable, and connection
 * changes are reported through four events.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using Microsoft.VisualBasic;

namespace soltaDex
{
    /// <summary>
    /// Inherits MLastErrorCode, MLastErrorText and the edmi native calls from edmiClass. Most
    /// failure paths here set these two fields before throwing EDMException, so GetLastError and
    /// GetLastErrorText report the most recent failure.
    /// </summary>
    public class Server : edmiClass
    {
        /// <summary>
        /// Holds the native server context. It is null until a context is defined, and
        /// CreateConncetion sets it back to null when the define call yields a zero pointer. Almost
        /// every operation passes its Handle to the native layer, so a connect call, or
        /// TestServerConnection for the database methods, has to run first.
        /// </summary>
        private ServerHandle MServerConnectionHandle = default(ServerHandle);
        /// <summary>
        /// Context name given to the native define call. It is made once by
        /// edmiContext.MakeUniqueEDMContextName and replaced only when a define attempt ends with
        /// code 11486 or 11487.
        /// </summary>
        private string MEDMServerContextName;
        /// <summary>
        /// Explicit display name. When it is null or empty, ServerName derives a name from the
        /// connection target instead.
        /// </summary>
        private string MServerName;
        internal string MHostname;
        internal int MPortNumber;
        public string MDBLocation;
        public string MDBName;
        internal string MDBPassword;
        public string MUser;
        public string MGroup;
        internal string MPassword;
        /// <summary>
        /// Instance ids of the Users, Groups, Repositories and Schemas aggregates, read from cells
        /// 2 to 5 of the first result row in CreateConncetion.
        /// </summary>
        internal Int64 MUsersAggrId;
        internal Int64 MGroupsAggrId;
        internal Int64 MRepositoriesAggrId;
        internal Int64 MSchemasAggrId;
        internal string MDBVersion;
        internal string MLocalEdmiVersion;
        internal string MLocalEdmiVersionText;
        internal string MEDMIVersion;
        internal string MServerVersionText;
        /// <summary>
        /// Set only by Validate after every check for the current connection type passes. Validate
        /// clears it at its start, so a Validate that throws leaves it false.
        /// </summary>
        private bool MValidated = false;
        /// <summary>
        /// True while the context is taken as usable. CreateConncetion sets it before the first
        /// select because LoadWorkspaces refuses to run otherwise. Failure paths clear it and raise
        /// ConnectionFailed or ConnectionLost only when it was true.
        /// </summary>
        private bool MConnected = false;
        /// <summary>
        /// When true, ConnectionEstablished is not raised, but edmiContext.RaiseServerConnectEvent
        /// still is. The failure and loss events do not look at this flag.
        /// </summary>
        internal bool MNoEvents = false;
        /// <summary>
        /// Model over SystemRepository/ExpressDataManager, built at the end of a TCP or local
        /// connect. LoadScemata runs its query through this model.
        /// </summary>
        internal Model MExpressDataManager;
        internal ExpressSchema[] MSchemata;
        /// <summary>
        /// Express schemata by name, rebuilt by LoadScemata. It is filled only from query schema
        /// rows that point at an express schema.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ExpressSchema> MSchemataDictionary = new System.Collections.Generic.Dictionary<string, ExpressSchema>();
        /// <summary>
        /// Raw EDM_QUERY_SCHEMA rows from the last LoadScemata, with _InstanceId_ set as the
        /// primary key.
        /// </summary>
        internal DataTable MServiceSchemataTable = new DataTable();
        internal ServiceSchema[] MServiceSchemata;
        /// <summary>
        /// Service schemata keyed as express schema name, dot, query schema name, both taken as
        /// stored in the repository.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ServiceSchema> MServiceSchemataDictionary = new System.Collections.Generic.Dictionary<string, ServiceSchema>();
        internal DataTable MServices = new DataTable();
        /// <summary>
        /// Cache of wrapper objects keyed by UID strings. Workspaces and query schemata use
        /// instance id plus creation time, and express schemata use instance id plus name. Lookups
        /// here let a reload hand back the same objects, and DeleteWorkspace removes entries.
        /// </summary>
        internal System.Collections.Hashtable MEDMInstancesByUIDTable = new System.Collections.Hashtable();

        /// <summary>
        /// Selects which native define call CreateConncetion makes. NotSpecified and HTTP reach its
        /// illegal-type branch, and Validate accepts only TCP and Local.
        /// </summary>
        public enum EDMConnectionType
        {
            NotSpecified = 0,
            TCP = 1,
            Local = 2,
            Local_Context = 3,
            HTTP = 4
        }

        /// <summary>
        /// Starts as TCP, but each constructor overwrites it, either directly or through the
        /// connect method it calls.
        /// </summary>
        private EDMConnectionType MConnectionType = EDMConnectionType.TCP;
        /// <summary>
        /// Bit flags for the native define call. Validate and CreateConncetion store their Options
        /// argument here unless it is UNSPECIFIED, and UseSSO reads and edits the single sign-on
        /// bit.
        /// </summary>
        private edmiContext.edmiDefineServerContextOptions MConnectOptions;
        /// <summary>
        /// Default messages file for STEP and XML reads and writes, exposed as MessagesFilename.
        /// </summary>
        private string MDiagnosticsFileName;
        private string MEncodingEDM;
        private string MEncodingXML;
        private string MEncoding;
        /// <summary>
        /// False until LoadWorkspaces completes. While it is false the workspace properties load on
        /// demand; Refresh and CreateConncetion reset it to force a reload.
        /// </summary>
        private bool MWorkspacesLoaded = false;
        private System.Collections.Generic.Dictionary<string, Workspace> MWorkspacesDictionary = new System.Collections.Generic.Dictionary<string, Workspace>();
        /// <summary>
        /// Workspaces by name in a Visual Basic Collection, kept in step with
        /// MWorkspacesDictionary. When names repeat, only the first object is stored.
        /// </summary>
        internal Microsoft.VisualBasic.Collection MWorkspacesCollection = new Microsoft.VisualBasic.Collection();
        /// <summary>
        /// Set at the end of a LoadScemata that passes its error check. Refresh resets it so the
        /// next schema read reloads.
        /// </summary>
        private bool MSchemataLoaded = false;
        private Workspace[] MWorkspaces;
        /// <summary>
        /// Header model repository and name, passed to every STEP and XML read and write. Both may
        /// stay null.
        /// </summary>
        internal string MHeaderModelRepositoryName;
        internal string MHeaderModelName;

        /// <summary>
        /// Backing delegates for the four public events. The add and remove accessors combine
        /// handlers into these fields, and the raising code tests each one for null before invoking
        /// it.
        /// </summary>
        private ConnectionEstablishedEventHandler ConnectionEstablishedEvent;
        private ConnectionFailedEventHandler ConnectionFailedEvent;
        private ConnectionLostEventHandler ConnectionLostEvent;
        private ConnectionClosingEventHandler ConnectionClosingEvent;

        /// <summary>
        /// Event raised after a connection to a server has been established.
        /// </summary>
        public event ConnectionEstablishedEventHandler ConnectionEstablished
        {
            add { ConnectionEstablishedEvent += value; }
            remove { ConnectionEstablishedEvent -= value; }
        }
        /// <summary>
        /// Handler for the event raised every time the client establishes a connection to a server.
        /// </summary>
        public delegate void ConnectionEstablishedEventHandler(Server EstablishedConnectionServerObject);

        /// <summary>
        /// Event raised after a connection to a server failed.
        /// </summary>
        public event ConnectionFailedEventHandler ConnectionFailed
        {
            add { ConnectionFailedEvent += value; }
            remove { ConnectionFailedEvent -= value; }
        }
        /// <summary>
        /// Handler for the event raised every time a connection to a server fails.
        /// </summary>
        public delegate void ConnectionFailedEventHandler(Server FailingConnectionServerObject);

        /// <summary>
        /// Event raised after a connection to a server has been lost.
        /// </summary>
        public event ConnectionLostEventHandler ConnectionLost
        {
            add { ConnectionLostEvent += value; }
            remove { ConnectionLostEvent -= value; }
        }
        /// <summary>
        /// Handler for the event raised every time the client loses a connection to a server.
        /// </summary>
        public delegate void ConnectionLostEventHandler(Server LostConnectionServerObject);

        /// <summary>
        /// Event raised when a client is closing a connection to a server.
        /// </summary>
        public event ConnectionClosingEventHandler ConnectionClosing
        {
            add { ConnectionClosingEvent += value; }
            remove { ConnectionClosingEvent -= value; }
        }
        /// <summary>
        /// Event raised when a client is closing a connection to a server.
        /// </summary>
        public delegate void ConnectionClosingEventHandler(Server ClosingServer);

        /// <summary>
        /// Default server constructor.
        /// </summary>
        public Server()
        {
            // Local_Context needs no credentials. CreateConncetion defines a bare local context
            // and returns before the data manager query, so workspaces and ExpressDataManager are
            // not loaded by this constructor.
            MConnectionType = EDMConnectionType.Local_Context;
            CreateConncetion();
        }

        /// <summary>
        /// Server constructor with another server object as input.
        /// </summary>
        public Server(Server Server)
        {
            // The copy starts as NotSpecified and takes over the source's ServerConnection, its
            // Validated and Connected flags, its credentials and its version strings.
            MConnectionType = EDMConnectionType.NotSpecified;
            // IsAssignableFrom accepts a Server or any derived type. A null source leaves every
            // field at its default.
            if (Server != null && typeof(Server).IsAssignableFrom(Server.GetType()))
            {
                ServerConnection = Server.ServerConnection;
                MValidated = Server.MValidated;
                MConnected = Server.MConnected;
                MUser = Server.User;
                MGroup = Server.Group;
                MPassword = Server.MPassword;
                MLocalEdmiVersion = Server.MLocalEdmiVersion;
                MLocalEdmiVersionText = Server.MLocalEdmiVersionText;
                MEDMIVersion = Server.MEDMIVersion;
                MServerVersionText = Server.MServerVersionText;
                this.Password = Server.FriendPassword;
                if (ConnectionType == EDMConnectionType.TCP)
                {
                    MHostname = Server.Hostname;
                    MPortNumber = Server.Portnumber;
                }

                else if (ConnectionType == EDMConnectionType.Local)
                {
                    MDBLocation = Server.DBLocation;
                    MDBName = Server.DBName;
                    MDBPassword = Server.FriendDBPassword;
                }

            }

        }

        /// <summary>
        /// Server constructor with servername and portnumber as input.
        /// </summary>
        public Server(string ServerName, int PortNumber)
        {
            // Connects over TCP with single sign-on and empty user and password, through
            // Connect(string, int).
            Connect(ServerName, PortNumber);
        }

        /// <summary>
        /// Server constructor with hostname, portnumber, user, group and password as input.
        /// </summary>
        public Server(string Hostname, int Portnumber, string User, string Group, string Password)
        {
            // The fields are set before Validate runs, because Validate checks the stored fields
            // and not the arguments.
            this.Hostname = Hostname;
            this.Portnumber = Portnumber;
            this.User = User;
            this.Group = Group;
            this.Password = Password;
            MConnectionType = EDMConnectionType.TCP;
            // Validate throws EDMException for a missing user, password or host, or for a port
            // below 1000, so no context is defined for such input.
            this.Validate(edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON);
            CreateConncetion(edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON);
        }


        /// <summary>
        /// Server constructor with DatabaseLocation, DatabaseName, DBPassword, User, Group and Password as input.
        /// </summary>
        public Server(string DatabaseLocation, string DatabaseName, string DBPassword, string User, string Group, string Password)
        {
            // Uses ordinary sign-on: ConnectLocal substitutes superuser for an empty user and the
            // database password for an empty password.
            ConnectLocal(DatabaseLocation, DatabaseName, DBPassword, User, Group, Password, edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON);
        }

        /// <summary>
        /// Server constructor with DatabaseLocation, DatabaseName, DBPassword and Group, connecting with single sign-on.
        /// </summary>
        public Server(string DatabaseLocation, string DatabaseName, string DBPassword, string Group)
        {
            // Under single sign-on the empty user and password are not used, and Validate blanks
            // both fields anyway.
            ConnectLocal(DatabaseLocation, DatabaseName, DBPassword, "", Group, "", edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON);
        }

        /// <summary>
        /// Returns the error code of the last EDM call made through this object.
        /// </summary>
        public int GetLastError
        {
            get
            {
                return MLastErrorCode;
            }
        }
        /// <summary>
        /// Returns the error text of the last EDM call made through this object.
        /// </summary>
        public string GetLastErrorText
        {
            get
            {
                return MLastErrorText;
            }
        }
        public string Hostname
        {
            get
            {
                return MHostname;
            }
            set
            {
                MHostname = value;
            }
        }

        public int Portnumber
        {
            get
            {
                return MPortNumber;
            }
            set
            {
                MPortNumber = value;
            }
        }

        public string User
        {
            get
            {
                return MUser;
            }
            set
            {
                MUser = value;
            }
        }

        public string Group
        {
            get
            {
                return MGroup;
            }
            set
            {
                MGroup = value;
            }
        }

        public string DBLocation
        {
            get
            {
                return MDBLocation;
            }
            set
            {
                MDBLocation = value;
            }
        }

        public string DBName
        {
            get
            {
                return MDBName;
            }
            set
            {
                MDBName = value;
            }
        }
        /// <summary>
        /// Setting the type only changes which branch the next Validate and CreateConncetion take.
        /// No context is redefined.
        /// </summary>
        public EDMConnectionType ConnectionType
        {
            get
            {
                return MConnectionType;
            }
            set
            {
                MConnectionType = value;
            }
        }

        /// <summary>
        /// Reads the bit from the options last stored by Validate or CreateConncetion, so it
        /// reflects the most recent connect call, not the connection type.
        /// </summary>
        public bool UseSSO
        {
            get
            {
                return (MConnectOptions & edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON) != 0;
            }
            // Changing the flag affects only the next connect call. The current context is left as
            // it is.
            set
            {
                if (value)
                {
                    MConnectOptions = MConnectOptions | edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON;
                }
                else
                {
                    MConnectOptions = MConnectOptions & edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON;
                }
            }
        }

        /// <summary>
        /// Builds an identifier from the connection type and fields. For example, TCP with host srv
        /// and port 4000 gives TCP:srv:4000, and Local with location d:/db and name mydb gives
        /// Local:d:/db:mydb. Local_Context, NotSpecified and HTTP give the fixed unknown text.
        /// </summary>
        public string ServerIdentifier
        {
            get
            {
                if (ConnectionType == EDMConnectionType.TCP)
                {
                    return "TCP:" + Hostname + ":" + Portnumber.ToString();
                }
                else if (ConnectionType == EDMConnectionType.Local)
                {
                    return "Local:" + DBLocation + ":" + DBName;
                }
                else
                {
                    return "Unknown server type";
                }
            }
        }

        /// <summary>
        /// Return the EDMi Data manager object
        /// </summary>
        public Model ExpressDataManager
        {
            get
            {
                return MExpressDataManager;
            }
        }

        /// <summary>
        /// An explicitly set name wins, with null and empty treated alike. Otherwise TCP gives
        /// host:port such as srv:4000, Local gives location/name, and the other types give an empty
        /// string.
        /// </summary>
        public string ServerName
        {
            get
            {
                if ((MServerName ?? "") != (""))
                {
                    return MServerName;
                }
                else if (ConnectionType == EDMConnectionType.TCP)
                {
                    return Hostname + ":" + Portnumber.ToString();
                }
                else if (ConnectionType == EDMConnectionType.Local)
                {
                    return DBLocation + "/" + DBName;
                }
                else
                {
                    return "";
                }
            }
            set
            {
                MServerName = value;
            }
        }

        /// <summary>
        /// Returns the same value as ServerName, typed as object.
        /// </summary>
        public object Text
        {
            get
            {
                return ServerName;
            }
        }

        /// <summary>
        /// Reading Workspaces runs LoadWorkspaces when needed, and the local variable exists only
        /// to force that load. WorkspacesList below returns this same dictionary instance.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, Workspace> WorkspacesDictionary
        {
            get
            {
                if (MWorkspacesLoaded == false)
                {
                    Workspace[] LoadedWorkspaces = Workspaces;
                }
                return MWorkspacesDictionary;
            }
        }

        public System.Collections.Generic.Dictionary<string, Workspace> WorkspacesList
        {
            get
            {
                if (MWorkspacesLoaded == false)
                {
                    Workspace[] LoadedWorkspaces = Workspaces;
                }
                return MWorkspacesDictionary;
            }
        }

        /// <summary>
        /// Reloads workspaces before schemata. If the workspace load throws, the schema reload
        /// never runs and MSchemataLoaded stays false.
        /// </summary>
        public void Refresh()
        {
            MWorkspacesLoaded = false;
            Workspace[] LoadedWorkspaces = Workspaces;
            MSchemataLoaded = false;
            LoadScemata();
        }

        /// <summary>
        ///  Return all the workspaces on the server.
        /// </summary>
        public Workspace[] Workspaces
        {
            // Once loaded, this returns the cached array without contacting the server.
            // LoadWorkspaces requires MConnected, so a first read before a TCP or local connect
            // throws with code 19009.
            get
            {
                if (!MWorkspacesLoaded)
                {
                    LoadWorkspaces();
                }
                return MWorkspaces;
            }
        }

        /// <summary>
        /// Create a new EDM workspace on the server.
        /// </summary>
        /// <param name="WorkspaceName">EDM workspace name</param>
        public Workspace CreateWorkspace(string WorkspaceName)
        {
            // After the native create, MLastErrorCode decides the result. If edmiErrorTest returns
            // with code zero, the list is reloaded so the new workspace can be fetched by name; a
            // nonzero code returns null.
            edmiCreateWorkspace(ServerConnection.Handle, WorkspaceName);
            string ErrorText = "Server:CreateWorkspace. Failed to create workspace" + WorkspaceName + ".";
            edmiErrorTest(ref ErrorText);
            if (MLastErrorCode == 0)
            {
                LoadWorkspaces();
                // WorkspacesCollection does not reload here because LoadWorkspaces has just set
                // MWorkspacesLoaded. A name missing from the Collection makes its indexer throw.
                return (Workspace)WorkspacesCollection[WorkspaceName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Delete an EDM workspace on the server.
        /// </summary>
        /// <param name="WorkspaceName">EDM workspace name</param>
        public void DeleteWorkspace(string WorkspaceName)
        {
            // Deletes first, then looks up the old object under its name in the collection, which
            // is not yet refreshed, so its UID entry can be dropped from the cache.
            edmiDeleteWorkspace(ServerConnection.Handle, WorkspaceName);
            Workspace OldWorkspaceObject;
            string ErrorText = "Server:DeleteWorkspace. Failed to delete workspace" + WorkspaceName + ".";
            edmiErrorTest(ref ErrorText);
            // The collection holds Workspace objects, and the cache is keyed by their UID.
            OldWorkspaceObject = (Workspace)WorkspacesCollection[WorkspaceName];
            if (OldWorkspaceObject != null)
            {
                MEDMInstancesByUIDTable.Remove(OldWorkspaceObject.WorkspaceUID);
            }
            // Reloading last removes the deleted name from the collection, dictionary and array.
            // Reloading before the lookup above would lose the object whose UID has to be removed.
            LoadWorkspaces();
        }

        /// <summary>
        /// Delete an EDM workspace on the server.
        /// </summary>
        /// <param name="Workspace">EDM workspace object</param>
        public void DeleteWorkspace(Workspace Workspace)
        {
            // The caller's object supplies both the name for the native call and the UID to drop
            // from the cache; the object itself is not modified.
            edmiDeleteWorkspace(ServerConnection.Handle, Workspace.WorkspaceName);
            string ErrorText = "Server:DeleteWorkspace. Failed to delete workspace" + Workspace.WorkspaceName + ".";
            edmiErrorTest(ref ErrorText);
            MEDMInstancesByUIDTable.Remove(Workspace.WorkspaceUID);
            LoadWorkspaces();
        }

        /// <summary>
        /// Reports MConnected only and does not check the server again; TestConnection asks the
        /// native layer.
        /// </summary>
        public bool Connected
        {
            get
            {
                return MConnected;
            }
        }

        public string EDMInterfaceVersion
        {
            get
            {
                return MEDMIVersion;
            }
        }

        public string ServerVersion
        {
            get
            {
                return MServerVersionText;
            }
        }

        /// <summary>
        /// This variable contains the server password used when connecting to a server.
        /// </summary>
        public string Password
        {
            get
            {
                return MPassword;
            }
            set
            {
                MPassword = value;
            }
        }

        public string GetPassword
        {
            get
            {
                return MPassword;
            }
        }

        /// <summary>
        ///  Return the DBPassword property.
        /// </summary>
        public string DBPassword
        {
            get
            {
                return MDBPassword;
            }
            set
            {
                MDBPassword = value;
            }
        }

        /// <summary>
        ///   Connect to a TCP server using the Hostname, Portnumber, User, Group and Password already set on this object.
        /// </summary>
        public void Connect()
        {
            // Uses the fields already set. Validate receives UNSPECIFIED, so MConnectOptions keeps
            // its previous value and CreateConncetion reuses it.
            MConnectionType = EDMConnectionType.TCP;
            Validate();
            CreateConncetion();
        }

        /// <summary>
        ///   Connect to a server server with the port id specified
        /// </summary>
        public void Connect(string Hostname, int Portnumber)
        {
            // Prepares a single sign-on TCP connection. User and password are blanked and Validate
            // is not called, so MValidated keeps whatever value it had.
            this.Hostname = Hostname;
            this.Portnumber = Portnumber;
            this.Portnumber = Portnumber;
            User = "";
            Group = Group;
            Password = "";
            MConnectionType = EDMConnectionType.TCP;
            CreateConncetion(edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON);
        }

        /// <summary>
        ///   Connect to a server with the Hostname, Portnumber, User, Group and Password specified.
        /// </summary>
        public void Connect(string Hostname, int Portnumber, string User, string Group, string Password, edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON)
        {
            // Options defaults to ordinary sign-on. Passing USE_SINGLE_SIGN_ON makes Validate skip
            // the user and password checks and blank both fields before CreateConncetion sends
            // them.
            this.Hostname = Hostname;
            this.Portnumber = Portnumber;
            this.User = User;
            this.Group = Group;
            this.Password = Password;
            MConnectionType = EDMConnectionType.TCP;
            Validate(Options);
            CreateConncetion(Options);
        }

        /// <summary>
        /// Connect to a local server using the DBLocation, DBName, DBPassword, User, Group and Password already set on this object.
        /// </summary>
        public void ConnectLocal(edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON)
        {
            // Sends the stored fields through the full ConnectLocal, so its empty-user and
            // empty-password substitutions apply again.
            ConnectLocal(MDBLocation, MDBName, MDBPassword, MUser, MGroup, MPassword, Options);
        }

        /// <summary>
        ///   Connect to a server with the DatabaseLocation, DatabaseName, DBPassword, User, Group and Password specified.
        /// </summary>
        public void ConnectLocal(string DatabaseLocation, string DatabaseName, string DBPassword, string User, string Group, string Password, edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON)
        {
            DBLocation = DatabaseLocation;
            DBName = DatabaseName;
            this.DBPassword = DBPassword;
            // Under single sign-on the User and Password arguments are not stored here, and
            // Validate later blanks the fields.
            if ((Options & edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON) == 0)
            {
                // Worked case: database location d:/db, name mydb, database password pw, with
                // empty user and password, stores user superuser and password pw. Validate then
                // passes because location, name and database password are all set.
                if ((User ?? "") == (""))
                {
                    this.User = "superuser";
                }
                else
                {
                    this.User = User;
                }
                if ((Password ?? "") == (""))
                {
                    this.Password = DBPassword;
                }
                else
                {
                    this.Password = Password;
                }
            }
            // Group is stored as given, even when empty, because Validate does not check it.
            this.Group = Group;
            MConnectionType = EDMConnectionType.Local;
            Validate(Options);
            CreateConncetion(Options);
        }

        /// <summary>
        ///   Connect to a server with the DatabaseLocation, DatabaseName, DBPassword, User, Group and Password specified.
        /// </summary>
        public void Connect(string DatabaseLocation, string DatabaseName, string DBPassword, string User, string Group, string Password, edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON)
        {
            // Despite its generic name, this overload always takes the local path through
            // ConnectLocal.
            ConnectLocal(DatabaseLocation, DatabaseName, DBPassword, User, Group, Password, Options);
        }

        /// <summary>
        /// Any nonzero status from edmiTestConnection counts as reachable. The result does not pass
        /// through edmiErrorTest, so MLastErrorCode is left unchanged.
        /// </summary>
        public bool TestConnection()
        {
            int Status;
            Status = (int)edmiTestConnection(ServerConnection.Handle);
            if (Status != 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Return a Query object
        /// </summary>
        public Query NewQuery()
        {
            // Each call returns a new Query that receives this server object. No query state is
            // kept here.
            Query Query = new Query(this);
            return Query;
        }
        /// <summary>
        /// Open a local EDMi database. The database opened with DatabaseLocation and DatabaseName remains open until opened 
        /// at a later point with different location and/or name or if the database is created with <see cref="CreateDatabase">CreateDatabase</see>. 
        ///  The opened database remains open until explisit closed with <see cref="CloseDatabase">CloseDatabase</see>.
        /// Not allowed when the property ConnectionType is TCP. 
        /// </summary>
        /// <param name="DatabaseLocation"> Name of the database directory.</param>
        /// <param name="DatabaseName"> Name of the database file.</param>
        /// <param name="Password"> Database password.</param>
        public int OpenDatabase(string DatabaseLocation = "", string DatabaseName = "", string Password = "")
        {
            int Result = 0;
            // Every mode except TCP is accepted, so a server built by the default constructor in
            // Local_Context can open a database. Once the error test returns, the mode becomes
            // Local, so ServerIdentifier and ServerName then describe the database.
            if (MConnectionType == EDMConnectionType.TCP)
            {
                MLastErrorCode = 19025;
                MLastErrorText = "This edmiCOMapi object is not in local context mode";
                throw new EDMException("soltaDex::edmiCOMapi:OpenDatabase. " + MLastErrorText, MLastErrorCode);
            }

            // Null or empty arguments keep the stored values, so OpenDatabase() with no arguments
            // reopens the last location, name and password.
            if ((DatabaseLocation ?? "") != (""))
            {
                MDBLocation = DatabaseLocation;
            }
            if ((DatabaseName ?? "") != (""))
            {
                MDBName = DatabaseName;
            }
            if ((Password ?? "") != (""))
            {
                MDBPassword = Password;
            }
            // Defines a local context only when none exists. An existing context is used as it is,
            // whatever its type.
            TestServerConnection("Open");
            Result = edmiOpenDatabase(ServerConnection.Handle, MDBLocation, MDBName, MDBPassword);
            string ErrorText = "Server:OpenDatabase. Unable to open database: '" + MDBLocation + "/" + DBName;
            edmiErrorTest(ref ErrorText);
            MConnectionType = EDMConnectionType.Local;
            return Result;
        }

        /// <summary>
        /// Close the opened database. When performing CloseDatabase the datbase locks are released and the database
        /// can now be deleted or oopened by any other EDMi instance program.
        /// </summary>
        /// <param name="Password"> Database password.</param>
        public int CloseDatabase(string Password = "")
        {
            int Result = 0;
            if (MConnectionType == EDMConnectionType.TCP)
            {
                MLastErrorCode = 19025;
                MLastErrorText = "This edmiCOMapi object is not in local context mode";
                throw new EDMException("soltaDex::edmiCOMapi:CloseDatabase. " + MLastErrorText, MLastErrorCode);
            }
            TestServerConnection("Close");
            // An empty password falls back to the stored database password; the stored value
            // itself is not changed.
            if ((Password ?? "") == (""))
            {
                Password = MDBPassword;
            }
            Result = edmiClass.edmiCloseDatabase(ServerConnection.Handle, Password);
            string ErrorText = "Server:CloseDatabase. Unable to close database: '" + MDBLocation + "/" + MDBName;
            edmiErrorTest(ref ErrorText);
            return Result;
        }

        /// <summary>
        /// Create a Local EDMI database. If it exists already it is closed and the creation is retried. DBLocation, DBName and MDBPassword
        /// shall have been specified previously. It it has not been specified MDBLocation, MDBName or MDBPassword can be specified 
        /// as edmInputs to this routine.
        /// </summary>
        /// <param name="DatabaseLocation">Name of directory, e.g "C:\temp"</param>
        /// <param name="DatabaseName">Name of edmi data base name, e.g. "myedmidb"</param>
        /// <param name="Password">Database Database password.</param>
        public int CreateDatabase(string DatabaseLocation = "", string DatabaseName = "", string Password = "")
        {
            int Result = 0;
            bool SkipErrorTest = false;
            if (MConnectionType == EDMConnectionType.TCP)
            {
                MLastErrorCode = 19025;
                MLastErrorText = "This edmiCOMapi object is not in local context mode";
                throw new EDMException("soltaDex::edmiCOMapi:CloseDatabase. " + MLastErrorText, MLastErrorCode);
            }

            if ((Password ?? "") != (""))
            {
                MDBPassword = Password;
            }
            if ((DatabaseLocation ?? "") != (""))
            {
                MDBLocation = DatabaseLocation;
            }
            if ((DatabaseName ?? "") != (""))
            {
                MDBName = DatabaseName;
            }
            TestServerConnection("Create");
            // The loop repeats the native create until one of three outcomes. Code 11059 leaves
            // and skips the error check. Code 11053 closes the open database with the stored
            // password and retries, unless the close returns nonzero, which also leaves and skips
            // the check. Any other code, zero included, leaves for the normal check below.
            while (true)
            {
                Result = edmiCreateDatabase(ServerConnection.Handle, MDBLocation, MDBName, MDBPassword);
                MLastErrorCode = edmiErrorQuery();
                if (MLastErrorCode == 11059)
                {
                    SkipErrorTest = true;
                    break;
                }
                if (MLastErrorCode != 11053)
                {
                    break;
                }
                if (edmiCloseDatabase(ServerConnection.Handle, MDBPassword) != 0)
                {
                    SkipErrorTest = true;
                    break;
                }
            }
            // When the check is skipped, the method goes straight to ConnectLocal with
            // MLastErrorCode still holding 11059 or 11053.
            if (!SkipErrorTest)
            {
                if (MLastErrorCode != 0)
                {
                    MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                    throw new EDMException("Server:CreateDatabase. Unable to create database: '" + MDBLocation + @"\" + MDBName + "': " + MLastErrorText, MLastErrorCode);
                }
                else
                {
                    MLastErrorText = "";
                }
            }
            // Creation ends by connecting to the new database as Superuser, with ordinary sign-on
            // and the database password as the user password. This redefines the context through
            // Validate and CreateConncetion and sets the mode to Local.
            ConnectLocal(MDBLocation, MDBName, MDBPassword, "Superuser", "", MDBPassword, edmiContext.edmiDefineServerContextOptions.ORDINARY_SIGN_ON);
            return Result;
        }

        /// <summary>
        /// Delete a Local EDMI database. 
        /// </summary>
        /// <param name="DatabaseLocation">Name of directory, e.g "C:\temp"</param>
        /// <param name="DatabaseName">Name of edmi data base name, e.g. "myedmidb"</param>
        /// <param name="Password">Database Database password.</param>
        public int DeleteDatabase(string DatabaseLocation = "", string DatabaseName = "", string Password = "")
        {
            int Result = 0;
            if (MConnectionType == EDMConnectionType.TCP)
            {
                MLastErrorCode = 19025;
                MLastErrorText = "This edmiCOMapi object is not in local context mode";
                throw new EDMException("soltaDex::edmiCOMapi:CloseDatabase. " + MLastErrorText, MLastErrorCode);
            }

            if ((DatabaseLocation ?? "") != "")
                MDBLocation = DatabaseLocation;

            if ((DatabaseName ?? "") != "")
                MDBName = DatabaseName;

            if ((Password ?? "") != "")
                MDBPassword = Password;

            // As in OpenDatabase, empty arguments keep the stored values and a missing context is
            // defined locally first. After the delete, the stored location, name and password
            // still name the deleted database.
            TestServerConnection("Delete");
            Result = edmiDeleteDatabase(ServerConnection.Handle, MDBLocation, MDBName, MDBPassword);
            string ErrorText = "Server:DeleteDatabase. Unable to delete database: '" + MDBLocation + "/" + MDBName;
            edmiErrorTest(ref ErrorText);
            return Result;
        }

        /// <summary>
        /// Check that a server context is allocated.
        /// </summary>
        private void TestServerConnection(string Operation)
        {
            // If not connected to server create a local server context.
            if (ServerConnection == null)
            {
                string ServerContextName;
                // Each definition here gets a fresh unique name, which is not stored in
                // MEDMServerContextName. Operation shapes the message: Create gives
                // Server:CreateDatabase. Unable to Create database, followed by the location, a
                // backslash and the name.
                ServerContextName = edmiContext.MakeUniqueEDMContextName();
                try
                {
                    MServerConnectionHandle = new ServerHandle(edmiDefineServerContextLocalContext(ServerContextName));
                }
                catch (Exception)
                {
                    throw new EDMException("Server:" + Operation + "Database. Unable to " + Operation + " database: '" + MDBLocation + @"\" + DBName, 0);
                }

                // A constructor exception, a null handle and a zero pointer all end in the same
                // EDMException with code 0. MLastErrorCode is not set on these paths, and
                // MConnected is not set here either, so LoadWorkspaces still refuses to run.
                if ((MServerConnectionHandle == null))
                {
                    throw new EDMException("Server:" + Operation + "Database. Unable to " + Operation + " database: '" + MDBLocation + @"\" + DBName, 0);
                }

                else if (MServerConnectionHandle.Handle == (IntPtr)0)
                {
                    throw new EDMException("Server:" + Operation + "Database. Unable to " + Operation + " database: '" + MDBLocation + @"\" + DBName, 0);
                }

            }
        }

        public void SetInternalData(string ConfigurationName, string Value, string UserName = "", string Password = "", edmiContext.edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
        {
            // The three SetInternalData overloads differ only in the value text and the DataType
            // argument: 4 here, 0 for int and 1 for double. The double is turned into text by
            // ToString, which follows the current culture.
            edmiRemoteSetInternalData(ServerConnection.Handle, ConfigurationName, UserName, Password, (int)Options, 4, Value);
            string ErrorText = "Server:RemoteSetInternalData. Failed to set internal data for: '" + ConfigurationName + "'";
            edmiErrorTest(ref ErrorText);

        }

        public void SetInternalData(string ConfigurationName, int Value, string UserName = "", string Password = "", edmiContext.edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
        {
            edmiRemoteSetInternalData(ServerConnection.Handle, ConfigurationName, UserName, Password, (int)Options, 0, Value.ToString());
            string ErrorText = "Server:RemoteSetInternalData. Failed to set internal data for: '" + ConfigurationName + "'";
            edmiErrorTest(ref ErrorText);

        }

        public void SetInternalData(string ConfigurationName, double Value, string UserName = "", string Password = "", edmiContext.edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
        {
            edmiRemoteSetInternalData(ServerConnection.Handle, ConfigurationName, UserName, Password, (int)Options, 1, Value.ToString());
            string ErrorText = "Server:RemoteSetInternalData. Failed to set internal data for: '" + ConfigurationName + "'";
            edmiErrorTest(ref ErrorText);

        }

        public void RemoteSetInternalData(string ConfigurationName, string UserName, string Password, int Options, edmiContext.soltaDexSelectType Data)
        {
            string NETData;
            // Only the member that matches Type is sent: a real type sends RealVal as text, an int
            // type sends IntVal, and any other type sends StringVal. Type itself goes through
            // unchanged as DataType.
            int Type = Data.Type;
            if (Convert.ToBoolean(edmiContext.isReal(Type)))
            {
                NETData = Convert.ToString(Data.RealVal);
            }
            else if (Convert.ToBoolean(edmiContext.isInt(Type)))
            {
                NETData = Convert.ToString(Data.IntVal);
            }
            else
            {
                NETData = Data.StringVal;
            }

            edmiRemoteSetInternalData(ServerConnection.Handle, ConfigurationName, UserName, Password, Options, Type, NETData);
            string ErrorText = "Server:RemoteSetInternalData. Failed to set internal data for: '" + ConfigurationName + "'";
            edmiErrorTest(ref ErrorText);

        }

        public object RemoteGetInternalData(string ConfigurationName, string UserName = "", string Password = "", edmiContext.edmiSetInternalDataOptions Options = edmiContext.edmiSetInternalDataOptions.NO_SET_INTERNAL_DATA_OPTIONS)
        {
            int Type = 0;

            // The native call reports the value type through the ref Type argument and returns the
            // value as an ANSI string pointer; the boxed result is a double, int or string by that
            // type. Any exception inside this try, from the native call, the error test or a
            // conversion, is rewrapped with code 0 and the cause as inner exception.
            try
            {
                string Data = Marshal.PtrToStringAnsi(edmiRemoteGetInternalData(ServerConnection.Handle, ConfigurationName, UserName, Password, (int)Options, ref Type));
                string ErrorText = "Server:RemoteGetInternalData. Failed to get internal data for: '" + ConfigurationName + "'";
                edmiErrorTest(ref ErrorText);

                if (Convert.ToBoolean(edmiContext.isReal(Type)))
                {
                    double RealNETData;
                    RealNETData = Convert.ToDouble(Data);
                    return RealNETData;
                }
                else if (Convert.ToBoolean(edmiContext.isInt(Type)))
                {
                    int IntNETData;
                    // Convert.ToInt32 accepts only whole-number text, so 12.6 causes a
                    // FormatException that the catch rewraps. The internal overload rounds such
                    // text instead.
                    IntNETData = Convert.ToInt32(Data);
                    return IntNETData;
                }
                else
                {
                    string StringNETData;
                    StringNETData = Data;
                    return StringNETData;
                }

            }
            catch (Exception PassedEDMException)
            {
                throw new EDMException("soltaDex::Server:RemoteGetInternalData:  Unable to interpret result from RemoteGetInternalData: " + PassedEDMException.Message, 0, PassedEDMException);
            }
        }

        internal edmiContext.soltaDexSelectType RemoteGetInternalData(string QualifiedString, string UserName, string Password, int Options)
        {
            int Type = 0;
            // Here the native call and the error test sit outside the try, so their exceptions
            // pass through unwrapped. Only the conversion is wrapped.
            string Data = Marshal.PtrToStringAnsi(edmiRemoteGetInternalData(ServerConnection.Handle, QualifiedString, UserName, Password, Options, ref Type));
            string ErrorText = "Server:RemoteGetInternalData. Failed to get internal data for: '" + QualifiedString + "'";
            edmiErrorTest(ref ErrorText);
            edmiContext.soltaDexSelectType NetData = new edmiContext.soltaDexSelectType();
            NetData.Type = Type;

            try
            {
                if (Convert.ToBoolean(edmiContext.isReal(Type)))
                {
                    NetData.RealVal = Convert.ToDouble(Data);
                }
                else if (Convert.ToBoolean(edmiContext.isInt(Type)))
                {
                    // Conversion.Val reads the leading number and ignores trailing text, then
                    // Math.Round rounds halves to even. So 12.6 gives 13, 2.5 gives 2, and text
                    // with no leading number gives 0.
                    NetData.IntVal = (int)Math.Round(Conversion.Val(Data));
                }
                else
                {
                    NetData.StringVal = Data;
                }
            }
            catch (Exception PassedEDMException)
            {
                throw new EDMException("soltaDex::Server:RemoteGetInternalData:  Unable to interpret result from RemoteGetInternalData: " + PassedEDMException.Message, 0, PassedEDMException);
            }

            return NetData;
        }

        public void RenameModel(string WorkspaceName, string OldModelName, string NewModelName)
        {
            // After the native rename, the models of that workspace are refreshed.
            // WorkspacesDictionary loads the workspaces if needed and throws KeyNotFoundException
            // when WorkspaceName is not among them.
            edmiClass.edmiRenameModelBN(ServerConnection.Handle, WorkspaceName, OldModelName, NewModelName);
            string ErrorText = "Server:RenameModel. Failed to rename model '" + OldModelName + "' to '" + NewModelName + "' in workspace '" + WorkspaceName + ".";
            edmiErrorTest(ref ErrorText);
            WorkspacesDictionary[WorkspaceName].RefreshModelsData();
        }

        public void DeleteModel(string WorkspaceName, string ModelName)
        {
            // Uses the same refresh step as RenameModel, so WorkspaceName has to be a loaded
            // workspace.
            edmiClass.edmiDeleteModel(ServerConnection.Handle, WorkspaceName, ModelName);
            string ErrorText = "Server:DeleteModel. Failed to delete model '" + ModelName + "' in workspace '" + WorkspaceName + ".";
            edmiErrorTest(ref ErrorText);
            WorkspacesDictionary[WorkspaceName].RefreshModelsData();
        }

        /// <summary>
        /// With CharSet.Auto the string arguments are marshalled as Unicode on Windows, while the
        /// returned IntPtr strings are read back with PtrToStringAnsi.
        /// </summary>
        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern int edmiOpenDatabase(System.IntPtr ServerContext, string Location, string DatabaseName, string DBPassword);

        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr edmiVersion(System.IntPtr ServerContext);

        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr edmiServerVersion(System.IntPtr ServerContext);

        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern int edmiRemoteSetInternalData(System.IntPtr ServerContext, string QualifiedString, string UserName, string Password, int Options, int DataType, string StringVal);

        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr edmiRemoteGetInternalData(System.IntPtr ServerContext, string QualifiedString, string UserName, string Password, int Options, ref int DataType);

        [DllImport("edmiExec.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr edmiGetInstanceType(System.IntPtr ServerContext, Int32 InstanceId, ref int InstanceTypeId);

        /// <summary>
        /// InstanceId and the type id are narrowed to int for the native call, so both must fit in
        /// 32 bits. The type id returned by the call is widened back into the ref argument, and the
        /// type name is read from the pointer before the error test.
        /// </summary>
        public string GetInstanceType(Int64 InstanceId, [Optional, DefaultParameterValue(0L)] ref Int64 InstanceTypeId)
        {
            string GetInstanceType;

            int TypeId = (int)InstanceTypeId;
            IntPtr p = edmiGetInstanceType(ServerConnection.Handle, (int)InstanceId, ref TypeId);
            InstanceTypeId = TypeId;
            GetInstanceType = Marshal.PtrToStringAnsi(p);
            string ErrorText = "Server:GetInstanceType. Failed to get instance type for instance id: '" + InstanceId.ToString() + "'";
            edmiErrorTest(ref ErrorText);
            return GetInstanceType;
        }

        public string HeaderModelRepositoryName
        {
            get
            {
                return MHeaderModelRepositoryName;
            }
            set
            {
                MHeaderModelRepositoryName = value;
            }
        }

        public string HeaderModelName
        {
            get
            {
                return MHeaderModelName;
            }
            set
            {
                MHeaderModelName = value;
            }
        }

        public void ReadSTEPFile(string Filename, [Optional, DefaultParameterValue("DataRepository")] string Workspace, [Optional, DefaultParameterValue(null)] string Model, [Optional, DefaultParameterValue("")] string Schema, [Optional, DefaultParameterValue(edmiContext.edmiReadStepFileOptions.DEFAULT_READ_STEP_FILE_OPTIONS)] edmiContext.edmiReadStepFileOptions Options, [Optional, DefaultParameterValue(null)] string MessagesFilename, [Optional, DefaultParameterValue(0)] ref int NErrors, [Optional, DefaultParameterValue(0)] ref int NWarnings)
        {
            // A null messages file falls back to MessagesFilename. If either yields a non-null
            // name, even an empty one, LOG_TO_FILE is added to Options.
            if (MessagesFilename == null)
            {
                MessagesFilename = MDiagnosticsFileName;
            }
            if (MessagesFilename != null)
            {
                Options = Options | edmiContext.edmiReadStepFileOptions.LOG_TO_FILE;
            }
            int ErrorLine = 0;
            // Example: C:\data\wall.part.stp gives wall.part.stp after the last backslash, then
            // wall before the first dot, then TrimIllegalModelNameChars. With no backslash,
            // InStrRev returns 0 and Mid starts at 1, keeping the whole name. Forward slashes are
            // not treated as separators.
            if (Model == null)
            {
                // Get the last part of the file name after last backslash
                Model = Strings.Mid(Filename, Strings.InStrRev(Filename, @"\", -1, CompareMethod.Binary) + 1);
                // Get the file name part of this, before first . dot
                Model = Model.Split('.')[0];
                Model = edmiContext.TrimIllegalModelNameChars(Model);
            }
            // ErrorLine is filled by the native call but not returned to the caller. NWarnings and
            // NErrors receive the counts through their ref arguments.
            edmiClass.edmiReadStepFile(ServerConnection.Handle, Workspace, Model, MHeaderModelRepositoryName, MHeaderModelName, Filename, MessagesFilename, Schema, "", (int)Options, ref NWarnings, ref NErrors, ref ErrorLine);
            string ErrorText = "Server:ReadSTEPFile. Unable to read file: '" + Filename + "'";
            edmiErrorTest(ref ErrorText);
            // A read that passes the error test refreshes the target workspace's models, so
            // Workspace has to name a loaded workspace.
            WorkspacesDictionary[Workspace].RefreshModelsData();
        }

        public void ReadXMLFile(string Filename, [Optional, DefaultParameterValue("DataRepository")] string Workspace, [Optional, DefaultParameterValue(null)] string Model, [Optional, DefaultParameterValue("")] string Schema, [Optional, DefaultParameterValue(edmiContext.edmiReadXMLFileOptions.DEFAULT_READ_XML_FILE_OPTIONS)] edmiContext.edmiReadXMLFileOptions Options, [Optional, DefaultParameterValue(null)] string MessagesFilename, [Optional, DefaultParameterValue(0)] ref int NErrors, [Optional, DefaultParameterValue(0)] ref int NWarnings)
        {
            if (MessagesFilename == null)
            {
                MessagesFilename = MDiagnosticsFileName;
            }
            if (MessagesFilename != null)
            {
                // Follows ReadSTEPFile step for step, but adds the raw value 33554432, cast to the
                // XML options type, when a messages file is known.
                Options = Options | (edmiContext.edmiReadXMLFileOptions)33554432;
            }
            int ErrorLine = 0;
            if (Model == null)
            {
                // Get the last part of the file name after last backslash
                Model = Strings.Mid(Filename, Strings.InStrRev(Filename, @"\", -1,  CompareMethod.Binary) + 1);
                // Get the file name part of this, before first . dot
                Model = Model.Split('.')[0];
                Model = edmiContext.TrimIllegalModelNameChars(Model);
            }
            edmiClass.edmiReadXMLFile(ServerConnection.Handle, Workspace, Model, MHeaderModelRepositoryName, MHeaderModelName, Filename, MessagesFilename, Schema, (int)Options, ref NWarnings, ref NErrors, ref ErrorLine);
            string ErrorText = "Server:ReadXMLFile. Unable to read file: '" + Filename + "'";
            edmiErrorTest(ref ErrorText);
            WorkspacesDictionary[Workspace].RefreshModelsData();
        }

        public void WriteSTEPFile(string Workspace, string Model, string OutputFilename, string XMLConfiguration = "", edmiContext.edmiWriteStepFileOptions Options = edmiContext.edmiWriteStepFileOptions.DEFAULT_WRITE_STEP_FILE_OPTIONS)
        {

            int WritenInstances = 0;
            int WrittenObjects = 0;
            int WrittenSimpleObjects = 0;
            // The three written-object counters are filled by the native call but not returned.
            // MessagesFilename serves as the diagnostics file, and the header repository and model
            // name come from the HeaderModel properties.
            edmiClass.edmiWriteStepFile(ServerConnection.Handle, Workspace, Model, MHeaderModelRepositoryName, MHeaderModelName, OutputFilename, MDiagnosticsFileName, "", (int)Options, 8, ref WrittenSimpleObjects, ref WritenInstances, ref WrittenObjects);
            string ErrorText = "Server:WriteSTEPFile. Unable to write file: '" + OutputFilename + "'";
            edmiErrorTest(ref ErrorText);
        }

        public void WriteXMLFile(string Workspace, string Model, string OutputFilename, string XMLConfiguration = "", edmiContext.edmiWriteXMLOptions Options = edmiContext.edmiWriteXMLOptions.DEFAULT_WRITE_XML_FILE_OPTIONS)
        {
            int WrittenSimpleObjects = 0;
            int WritenInstances = 0;
            int WrittenObjects = 0;
            // Unlike WriteSTEPFile, this method passes XMLConfiguration and the two encoding
            // fields to the native call, together with the header model names.
            edmiClass.edmiWriteXMLFile(ServerConnection.Handle, Workspace, Model, 0, MHeaderModelRepositoryName, MHeaderModelName, XMLConfiguration, OutputFilename, MDiagnosticsFileName, MEncodingEDM, MEncodingXML, (int)Options, ref WrittenSimpleObjects, ref WritenInstances, ref WrittenObjects);
            string ErrorText = "Server:WriteXMLFile. Unable to write file: '" + OutputFilename + "'";
            edmiErrorTest(ref ErrorText);
        }

        public string MessagesFilename
        {
            get
            {
                return MDiagnosticsFileName;
            }
            set
            {
                MDiagnosticsFileName = value;
            }
        }

        public void CreateXMLConfiguration(string SchemaName, string XMLConfigurationName, string NameSpaceName, string NameSpaceAlias, string XMLSchemaURL)
        {
            // Nothing about XML configurations is cached locally, so no reload follows the create
            // or the delete.
            edmiCreateXMLConfiguration(ServerConnection.Handle, SchemaName, XMLConfigurationName, NameSpaceName, NameSpaceAlias, XMLSchemaURL);
            string ErrorText = "Server:CreateXMLConfiguration. Unable to create XML configuration: '" + XMLConfigurationName + "' on schema '" + SchemaName + "'";
            edmiErrorTest(ref ErrorText);
        }

        public string GetXMLConfiguration(string SchemaName, string XMLConfigurationName, ref Int64 XMLConfigurationId)
        {
            IntPtr XMLConfigurationPtr;
            int ConfigurationId = (int)XMLConfigurationId;
            // The id goes in and out through a 32-bit copy, then widens back into the Int64 ref.
            // The returned text is read only after the error test.
            XMLConfigurationPtr = edmiGetXMLConfiguration(ServerConnection.Handle, SchemaName, XMLConfigurationName, ref ConfigurationId);
            XMLConfigurationId = ConfigurationId;
            string ErrorText = "Server:GetXMLConfiguration. Unable to get XML configuration: '" + XMLConfigurationName + "' on schema '" + SchemaName + "'";
            edmiErrorTest(ref ErrorText);
            return Marshal.PtrToStringAnsi(XMLConfigurationPtr);
        }

        public void DeleteXMLConfiguration(string SchemaName, string XMLConfigurationName)
        {
            edmiDeleteXMLConfiguration(ServerConnection.Handle, SchemaName, XMLConfigurationName);
            string ErrorText = "Server:DeleteXMLConfiguration. Unable to delete XML configuration: '" + XMLConfigurationName + "' on schema '" + SchemaName + "'";
            edmiErrorTest(ref ErrorText);
        }

        /// <summary>
        /// Define on the server the EXPRESS schema from the passed express file name.
        /// The variable NumberOfErrors indicates possible EXPRESS errors in the EXPRESS schema file.
        /// </summary>
        /// <param name="Filename">Name and directory of the EXPRESS schema file.</param>
        /// <param name="NumberOfWarnings">Returned number of warnings.</param>
        /// <param name="NumberOfErrors">Returned number of severe errors, e.g. EXPRESS schema parsing error.</param>
        /// <param name="DiagnosticMessagesFileName"> If specified all diagnostics messages are logged to file and can be investigated by the client application.</param>
        /// <param name="Options">Options for defining the EDMi schema.</param>
        public void DefineExpressSchema(string Filename, [Optional, DefaultParameterValue(603979780)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
        {
            // The four Define methods differ only in the second argument to edmiDefineSchema: 1
            // here, 3 for query, 4 for rule and 2 for map schemata. The native result is stored in
            // MLastErrorCode before edmiErrorTest. Once the test returns, the schemata are
            // reloaded so new query schemata appear.
            MLastErrorCode = edmiClass.edmiDefineSchema(ServerConnection.Handle, 1, Filename, DiagnosticMessagesFileName, Options, ref NumberOfWarnings, ref NumberOfErrors);
            string ErrorText = "Server:DefineSchema failed";
            edmiErrorTest(ref ErrorText);
            LoadScemata();
        }

        public void DefineQuerySchema(string Filename, [Optional, DefaultParameterValue(603979780)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
        {
            MLastErrorCode = edmiClass.edmiDefineSchema(ServerConnection.Handle, 3, Filename, DiagnosticMessagesFileName, Options, ref NumberOfWarnings, ref NumberOfErrors);
            string ErrorText = "Server:DefineQuerySchema failed";
            edmiErrorTest(ref ErrorText);
            LoadScemata();
        }

        public void DefineRuleSchema(string Filename, [Optional, DefaultParameterValue(603979780)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
        {
            MLastErrorCode = edmiClass.edmiDefineSchema(ServerConnection.Handle, 4, Filename, DiagnosticMessagesFileName, Options, ref NumberOfWarnings, ref NumberOfErrors);
            string ErrorText = "Server:DefineRuleSchema failed";
            edmiErrorTest(ref ErrorText);
            LoadScemata();
        }

        public void DefineMapSchema(string Filename, [Optional, DefaultParameterValue(603979780)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
        {
            MLastErrorCode = edmiClass.edmiDefineSchema(ServerConnection.Handle, 2, Filename, DiagnosticMessagesFileName, Options, ref NumberOfWarnings, ref NumberOfErrors);
            string ErrorText = "Server:DefineMapSchema failed";
            edmiErrorTest(ref ErrorText);
            LoadScemata();
        }

        /// <summary>
        /// All four schema properties load on first read. Schemata holds only express schemata
        /// referenced by some query schema row, in the order they are first met.
        /// </summary>
        public ExpressSchema[] Schemata
        {
            get
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }
                return MSchemata;
            }
        }

        public System.Collections.Generic.Dictionary<string, ExpressSchema> SchemataDictionary
        {
            get
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }
                return MSchemataDictionary;
            }
        }

        public ServiceSchema[] ServiceSchemata
        {
            get
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }

                return MServiceSchemata;
            }
        }

        /// <summary>
        /// Keys are the express schema name, a dot and the query schema name as stored, for example
        /// BUILDING.CHECKS.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, ServiceSchema> ServiceSchemataDictionary
        {
            get
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }
                return MServiceSchemataDictionary;
            }
        }

        /// <summary>
        /// Any failure, whether from loading or from a missing key, surfaces as the same not-found
        /// EDMException with the original exception inside. Names are matched by the dictionary's
        /// default case-sensitive comparer.
        /// </summary>
        public ExpressSchema GetSchema(string SchemaName)
        {
            try
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }
                return MSchemataDictionary[SchemaName];
            }
            catch (Exception PassedEDMException)
            {
                throw new EDMException("soltaDex::Server:GetSchema failed. Schema '" + SchemaName + "' was not found", 0, PassedEDMException);
            }
        }

        public ServiceSchema GetServicesSchema(string SchemaName, string QuerySchemaName)
        {
            // Reload records whether the schemata were already loaded on entry. If so, a miss
            // triggers one fresh load before the second lookup. If not, the load just done is
            // current and is not repeated.
            bool Reload = MSchemataLoaded;
            try
            {
                if (MSchemataLoaded == false)
                {
                    LoadScemata();
                }
                // Both names are upper-cased for the key, so building and checks look up
                // BUILDING.CHECKS. The stored keys keep the repository's own case, so a match
                // needs upper-case stored names.
                return MServiceSchemataDictionary[Strings.UCase( SchemaName) + "." + Strings.UCase( QuerySchemaName)];
            }
            catch (Exception)
            {
                if (Reload)
                {
                    LoadScemata();
                }
                try
                {
                    return MServiceSchemataDictionary[Strings.UCase(SchemaName) + "." + Strings.UCase(QuerySchemaName)];
                }
                catch (Exception)
                {
                    // When both lookups miss, a new ServiceSchema is built and returned without
                    // entering either dictionary. It links to the express schema under the
                    // upper-cased name; if that name is missing as well, the indexer throws
                    // KeyNotFoundException out of this catch.
                    ServiceSchema QuerySchema = new ServiceSchema(this, SchemaName);
                    QuerySchema.MName = QuerySchemaName;
                    QuerySchema.MExpressSchema = MSchemataDictionary[Strings.UCase(SchemaName)];
                    QuerySchema.MExpressSchemaName = SchemaName;
                    return QuerySchema;
                }
            }
        }

        /// <summary>
        /// Internal access to the context handle. Setting it does not change MConnected or reload
        /// anything.
        /// </summary>
        internal ServerHandle ServerConnection
        {
            get
            {
                return MServerConnectionHandle;
            }
            set
            {
                MServerConnectionHandle = value;
            }
        }

        /// <summary>
        /// Internal name lookup used by CreateWorkspace and DeleteWorkspace. Like the public
        /// dictionary, it loads the workspaces on demand.
        /// </summary>
        internal Microsoft.VisualBasic.Collection WorkspacesCollection
        {
            get
            {
                if (!MWorkspacesLoaded)
                {
                    Workspace[] LoadedWorkspaces = Workspaces;
                }
                return MWorkspacesCollection;
            }
        }

        /// <summary>
        /// Pairs a native result pointer with the current context handle, so each result object
        /// carries the context it came from.
        /// </summary>
        internal ResultHandle NewNativeResultHandle(IntPtr Handle)
        {
            ResultHandle ResultObject = new ResultHandle(MServerConnectionHandle, Handle);
            return ResultObject;
        }

        internal bool Validated
        {
            get
            {
                return MValidated;
            }
        }

        /// <summary>
        /// Internal read access that the copy constructor uses to take over the source's password;
        /// FriendDBPassword does the same for the database password.
        /// </summary>
        internal string FriendPassword
        {
            get
            {
                return MPassword;
            }
        }
        internal string FriendDBPassword
        {
            get
            {
                return MDBPassword;
            }
        }


        internal void Validate(edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.UNSPECIFIED)
        {
            // Checks only stored fields and never contacts the server. The single sign-on test
            // reads the Options argument, not the stored MConnectOptions.
            MValidated = false;
            if (Options != edmiContext.edmiDefineServerContextOptions.UNSPECIFIED)
            {
                MConnectOptions = Options;
            }
            if ((Options & edmiContext.edmiDefineServerContextOptions.USE_SINGLE_SIGN_ON) == 0)
            {
                if ((MUser ?? "") == (""))
                {
                    MLastErrorCode = 19022;
                    MLastErrorText = "User is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
                if ((MPassword ?? "") == (""))
                {
                    MLastErrorCode = 19023;
                    MLastErrorText = "Password is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
            }
            else
            {
                // Single sign-on blanks both credentials, so CreateConncetion sends empty strings.
                MUser = "";
                MPassword = "";
            }

            if (ConnectionType == EDMConnectionType.TCP)
            {
                if ((Hostname ?? "") == (""))
                {
                    MLastErrorCode = 19016;
                    MLastErrorText = "Hostname is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
                // The port must be at least 1000: 999 throws with code 19017 and 1000 passes. No
                // upper bound is checked.
                if (Portnumber < 1000)
                {
                    MLastErrorCode = 19017;
                    MLastErrorText = "Port numbers lesser than 1000 can not be used by EDM Server";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
            }
            else if (ConnectionType == EDMConnectionType.Local)
            {
                // Local mode needs location, name and database password. User and password were
                // already checked above unless single sign-on is set.
                if ((DBLocation ?? "") == "")
                {
                    MLastErrorCode = 19018;
                    MLastErrorText = "Database location (DBLocation) is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
                if ((DBName ?? "") == "")
                {
                    MLastErrorCode = 19019;
                    MLastErrorText = "Database name (DBName) is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
                if ((MDBPassword ?? "") == "")
                {
                    MLastErrorCode = 19020;
                    MLastErrorText = "Database password (DBPassword) is not specified";
                    throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
                }
            }
            else
            {
                // Local_Context, NotSpecified and HTTP all land here. The default constructor
                // reaches Local_Context without calling Validate.
                MLastErrorCode = 19021;
                MLastErrorText = "Illeagal connection type";
                throw new EDMException("soltaDex::Server:Validate. " + MLastErrorText, MLastErrorCode);
            }
            MValidated = true;
        }


        private void CreateConncetion(edmiContext.edmiDefineServerContextOptions Options = edmiContext.edmiDefineServerContextOptions.UNSPECIFIED)
        {
            bool NoRetry = false;
            int PtrCount, EventId;
            Workspace CurWorkspace;
            Workspace[] LoadedWorkspaces;
            if (Options != edmiContext.edmiDefineServerContextOptions.UNSPECIFIED)
            {
                MConnectOptions = Options;
            }
            // The context name is made once and reused on later reconnects; only the retry branch
            // below replaces it.
            if ((MEDMServerContextName ?? "") == (""))
            {
                MEDMServerContextName = edmiContext.MakeUniqueEDMContextName();
            }
            ResultHandle Result;
            // Each pass defines a context for the current type. Exceptions from a define call
            // throw at once, and Local_Context returns from inside its branch. For TCP and Local,
            // the handle and error code are examined after the branches.
            while (true)
            {
                if (ConnectionType == EDMConnectionType.TCP)
                {
                    try
                    {
                        // The port is sent to the native call as text, so 4000 becomes the string
                        // 4000.
                        MServerConnectionHandle = new ServerHandle(edmiDefineTCPServerContextEx(MEDMServerContextName, (int)MConnectOptions, MUser, MGroup, MPassword, MHostname, Convert.ToString(MPortNumber)));
                    }
                    catch (Exception PassedEDMException)
                    {
                        MLastErrorCode = 19029;
                        MLastErrorText = "edmiDefineTCPServerContext failed. " + PassedEDMException.Message;
                        // ConnectionFailed fires only when the object was connected before this
                        // attempt, so a first failed connect raises no event.
                        if (MConnected)
                        {
                            MConnected = false;
                            if (ConnectionFailedEvent != null)
                                ConnectionFailedEvent(this);
                        }
                        throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion. . Define TCP Server Context failed. " + MLastErrorText, MLastErrorCode, PassedEDMException);
                    }
                }
                else if (ConnectionType == EDMConnectionType.Local)
                {
                    try
                    {
                        MServerConnectionHandle = new ServerHandle(edmiDefineLocalServerContextEx(MEDMServerContextName, (int)MConnectOptions, MUser, MGroup, MPassword, MDBLocation, MDBName, MDBPassword));
                    }
                    catch (Exception)
                    {
                        // The native error is queried first, and the empty inner catch stops a
                        // failing query from replacing the exception thrown below. When no native
                        // code is found, 19029 is used.
                        try
                        {
                            MLastErrorCode = edmiErrorQuery();
                            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                        }
                        catch
                        {
                        }
                        if (MLastErrorCode == 0)
                        {
                            MLastErrorCode = 19029;
                            MLastErrorText = "edmiDefineLocalServerContext failed";
                        }

                        if (MConnected)
                        {
                            MConnected = false;
                            if (ConnectionFailedEvent != null)
                                ConnectionFailedEvent(this);
                        }
                        throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion. Define local Server Context failed with error code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
                    }
                }

                else if (ConnectionType == EDMConnectionType.Local_Context)
                {
                    try
                    {
                        MServerConnectionHandle = new ServerHandle(edmiDefineServerContextLocalContext(MEDMServerContextName));
                    }
                    catch (Exception PassedEDMException)
                    {
                        try
                        {
                            MLastErrorCode = edmiErrorQuery();
                            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                        }
                        catch
                        {
                        }
                        if (MLastErrorCode == 0)
                        {
                            MLastErrorCode = 19029;
                            MLastErrorText = "edmiDefineServerContextLocalContext failed\r\n" + PassedEDMException.Message;
                        }

                        if (MConnected)
                        {
                            MConnected = false;
                            if (ConnectionFailedEvent != null)
                                ConnectionFailedEvent(this);
                        }
                        throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion. Define local Server Context failed with error code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
                    }
                    // The bare local context counts as connected at once: the events fire and the
                    // method returns. The data manager query, the version strings and the
                    // workspace load are all skipped, so MExpressDataManager keeps its previous
                    // value.
                    MConnected = true;
                    if (!MNoEvents)
                    {
                        if (ConnectionEstablishedEvent != null)
                            ConnectionEstablishedEvent(this);

                    }
                    edmiContext.RaiseServerConnectEvent(this);
                    return;
                }
                else
                {
                    MLastErrorCode = 19021;
                    MLastErrorText = "Illeagal connection type";
                    if (MConnected)
                    {
                        MConnected = false;
                        if (ConnectionFailedEvent != null)
                            ConnectionFailedEvent(this);
                    }
                    throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion. " + MLastErrorText, MLastErrorCode);
                }

                // Where the error code comes from depends on the handle. No handle, or a zero
                // pointer, uses the global edmiErrorQuery, and a zero pointer also clears
                // ServerConnection. A live handle asks edmiContextErrorCode for that context's
                // code.
                if ((ServerConnection == null))
                {
                    MLastErrorCode = edmiErrorQuery();
                    MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                }
                else if (ServerConnection.Handle == (IntPtr)0)
                {
                    ServerConnection = null;
                    MLastErrorCode = edmiErrorQuery();
                    MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                }
                else
                {
                    MLastErrorCode = edmiContextErrorCode(ServerConnection.Handle);
                    MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
                }

                // A zero code ends the loop as success. Any code other than the two retried ones
                // ends it as failure.
                if (MLastErrorCode == 0)
                {
                    break;
                }
                else if ((MLastErrorCode == 11486 | MLastErrorCode == 11487) & !NoRetry)
                {
                    // Codes 11486 and 11487 start another pass with a fresh context name.
                    MEDMServerContextName = edmiContext.MakeUniqueEDMContextName();
                }
                else
                {
                    break;
                }
            }
            // A nonzero code after the loop clears the workspace array and throws.
            // ConnectionFailed is raised only if the object was connected before.
            if (MLastErrorCode != 0)
            {
                MWorkspaces = null;
                if (MConnected)
                {
                    MConnected = false;
                    if (ConnectionFailedEvent != null)
                        ConnectionFailedEvent(this);
                }
                throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion. Create server context failed with error code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
            }

            // Set before the first select because LoadWorkspaces below throws code 19009 while
            // MConnected is false.
            MConnected = true;
            PtrCount = 1;
            EventId = 0;
            // Reads the express_data_manager instance in SystemRepository/ExpressDataManager. The
            // order of the select list fixes the cells read next: 1 Version, 2 Users, 3 Groups, 4
            // Repositories, 5 Schemas.
            Result = new ResultHandle(ServerConnection, edmiSelectInstances(ServerConnection.Handle, "SystemRepository", "ExpressDataManager", "express_data_manager", "", "Version, Users, Groups, Repositories, Schemas", "", ref PtrCount, ref EventId));
            MLastErrorCode = edmiErrorQuery();
            MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText(MLastErrorCode));
            if (MLastErrorCode != 0)
            {
                MWorkspaces = null;
                if (MConnected)
                {
                    MConnected = false;
                    if (ConnectionLostEvent != null)
                        ConnectionLostEvent(this);
                }
                // Code 11061 under single sign-on gets its own message. Failures from this point
                // raise ConnectionLost rather than ConnectionFailed, because MConnected has just
                // been set.
                if (MLastErrorCode == 11061 & UseSSO)
                {
                    throw new EDMException("soltaDex::Server:Create Single Sign-On Conncetion failed with error code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
                }
                else
                {
                    throw new EDMException("soltaDex::Server:ValidateAndCreateConncetion failed. First Select Instances failed with error code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
                }
            }
            MDBVersion = Marshal.PtrToStringAnsi(edmiCellString(Result.Handle, 1, 1));
            MUsersAggrId = (Int64)(edmiCellInt(Result.Handle, 1, 2));
            // This cell is read with row 1, like the neighbouring cells.
            MGroupsAggrId = (Int64)(edmiCellInt(Result.Handle, 1, 3));
            MRepositoriesAggrId = (Int64)(edmiCellInt(Result.Handle, 1, 4));
            MSchemasAggrId = (Int64)(edmiCellInt(Result.Handle, 1, 5));
            MEDMIVersion = Marshal.PtrToStringAnsi(edmiVersion(ServerConnection.Handle));
            MServerVersionText = Marshal.PtrToStringAnsi(edmiServerVersion(ServerConnection.Handle));
            if (MLastErrorCode != 0)
            {
                MWorkspaces = null;
                if (MConnected)
                {
                    MConnected = false;
                    if (ConnectionLostEvent != null)
                        ConnectionLostEvent(this);
                }
                throw new EDMException("soltaDex::Server:Connect failed on call to edmiServerVersion with code " + MLastErrorCode.ToString() + ". " + MLastErrorText, MLastErrorCode);
            }
            // The workspace cache is reset so the list reflects this connection. SystemRepository
            // has to be in it, because the Collection indexer throws otherwise, and that workspace
            // becomes the home of MExpressDataManager.
            MWorkspacesLoaded = false;
            LoadedWorkspaces = Workspaces;
            CurWorkspace = (Workspace)MWorkspacesCollection["SystemRepository"];
            MExpressDataManager = new Model(CurWorkspace, "ExpressDataManager");
            // The events fire last, once Workspaces and ExpressDataManager are filled, so handlers
            // can read them.
            MConnected = true;
            if (!MNoEvents)
            {
                if (ConnectionEstablishedEvent != null)
                    ConnectionEstablishedEvent(this);
            }
            edmiContext.RaiseServerConnectEvent(this);
        }

        internal void LoadWorkspaces()
        {
            if ((MConnected == false))
            {
                MLastErrorCode = 19009;
                MLastErrorText = "Not connected";
                throw new EDMException("soltaDex::Server:LoadWorkspaces. " + MLastErrorText, MLastErrorCode);
            }
            int PtrCount = 1;
            int EventId = 0;
            // Selects every EDM_REPOSITORY instance with Name, Created and Models, which become
            // cells 1, 2 and 3 of each row.
            IntPtr Result = edmiClass.edmiSelectInstances(ServerConnection.Handle, "SystemRepository", "ExpressDataManager", "EDM_REPOSITORY", "", "Name, Created, Models", "", ref PtrCount, ref EventId);
            MLastErrorCode = edmiClass.edmiErrorQuery();
            // A select failure is handled as a lost connection: the array is cleared, MConnected
            // drops, and ConnectionLost fires if the flag was set. MWorkspacesLoaded stays false,
            // so the next read tries again.
            if (MLastErrorCode != 0)
            {
                MLastErrorText = Marshal.PtrToStringAnsi(edmiClass.edmiErrorText(MLastErrorCode));
                MWorkspaces = null;
                if (MConnected)
                {
                    MConnected = false;
                    if (ConnectionLostEvent != null)
                        ConnectionLostEvent(this);
                }
                throw new EDMException("soltaDex::Server:LoadWorkspaces. SystemRepository.ExpressDataManager. EDM_REPOSITORY unavailable. " + MLastErrorText, MLastErrorCode);
            }
            else
            {
                MLastErrorText = "";
            }
            try
            {
                int n;
                int i;
                DateTime Created;
                int Count;
                Workspace NextWorkspaceObject;
                Int64 InstanceId;
                string WorkspaceName;
                string UID;
                // Rows are numbered from 1 to n, and the array gets n slots, so n of 0 gives an
                // empty array rather than null.
                n = edmiClass.edmiRowCount(Result);
                MWorkspaces = new Workspace[n - 1 + 1];
                Count = 0;
                MWorkspacesCollection.Clear();
                MWorkspacesDictionary.Clear();

                for (i = 1; i <= n; i++)
                {
                    WorkspaceName = Marshal.PtrToStringAnsi(edmiClass.edmiCellString(Result, i, 1));
                    InstanceId = (Int64)(edmiClass.edmiRowInstanceId(Result, i));
                    Created = edmiContext.UnpackEDMDate(edmiClass.edmiCellInt(Result, i, 2));
                    // The UID joins the instance id, an underscore and the creation time's default
                    // string, which depends on the current culture. Two rows with the same id but
                    // different creation times get different UIDs, so a cached object is reused
                    // only when both match.
                    UID = InstanceId.ToString() + "_" + Created.ToString();
                    NextWorkspaceObject = (Workspace)MEDMInstancesByUIDTable[UID];
                    // Name, UID and id are set only on a new object, so a reused object keeps its
                    // earlier values. The Models aggregate id and MExistsOnServer are refreshed on
                    // every load.
                    if (NextWorkspaceObject == null)
                    {
                        NextWorkspaceObject = new Workspace(this);
                        NextWorkspaceObject.MWorkspaceName = WorkspaceName;
                        NextWorkspaceObject.WorkspaceUID = UID;
                        NextWorkspaceObject.SetWorkspaceId = (Int64)(edmiClass.edmiRowInstanceId(Result, i));
                    }
                    NextWorkspaceObject.MModelsAggrId = (Int64)edmiClass.edmiCellInt(Result, i, 3);
                    NextWorkspaceObject.MExistsOnServer = true;
                    MWorkspaces[Count] = NextWorkspaceObject;
                    // A repeated name still fills an array slot, but only its first object enters
                    // the collection and the dictionary.
                    if (MWorkspacesCollection.Contains(WorkspaceName) == false)
                    {
                        MWorkspacesCollection.Add(NextWorkspaceObject, WorkspaceName);
                        MWorkspacesDictionary.Add(WorkspaceName, NextWorkspaceObject);
                    }
                    Count += 1;
                }
                // CopyArray resizes the array to Count slots and keeps the filled entries.
                MWorkspaces = (Workspace[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(MWorkspaces, new Workspace[Count - 1 + 1]);
                MWorkspacesLoaded = true;
            }
            catch (Exception PassedEDMException)
            {
                throw new EDMException("soltaDex::Server:LoadWorkspaces. Exception when processing workspaces. " + MLastErrorText, MLastErrorCode, PassedEDMException.InnerException);
            }
        }

        internal void LoadScemata()
        {
            DataRow SchemaDataRow;
            string ServiceSchemaKeyName;
            int CountModel;
            int CountQuerySchema;
            ExpressSchema NewExpressSchema;
            ServiceSchema NewServiceSchema;
            Int64 SchemaInstanceId;
            Int64 ExpressSchemaInstanceId;
            string ExpressSchemaUID;
            string SchemaUID;
            Query RepQuery = new Query(MExpressDataManager);
            // Builds both schema lists from one query over EDM_QUERY_SCHEMA through
            // MExpressDataManager. Each row is a query schema; its Query_Schema_For reference and
            // the joined SchemaName and SchemaLineNumberOffset columns describe the express schema
            // it belongs to.
            MServiceSchemataTable = RepQuery.SelectInstances("EDM_QUERY_SCHEMA", "Name, Created, Original_Name, Query_Schema_For, Query_Schema_For.Name->SchemaName, Query_Schema, Source_Stored, Line_Number_Offset, Query_Schema_For.Line_Number_Offset->SchemaLineNumberOffset");
            MServiceSchemataTable.PrimaryKey = new DataColumn[] { MServiceSchemataTable.Columns["_InstanceId_"] };
            CountQuerySchema = 0;
            CountModel = 0;
            // Both dictionaries and the express array are emptied before any row is read. A throw
            // inside the loop leaves them partly filled and MSchemataLoaded unchanged.
            MSchemataDictionary.Clear();
            MServiceSchemataDictionary.Clear();
            MSchemata = null;
            // Has one slot per row.
            MServiceSchemata = new ServiceSchema[MServiceSchemataTable.Rows.Count];
            foreach (DataRow SchemaDataRow_loopVariable in MServiceSchemataTable.Rows)
            {
                SchemaDataRow = SchemaDataRow_loopVariable;
                SchemaInstanceId = Convert.ToInt64(SchemaDataRow["_InstanceId_"]);
                // The query schema UID has the same form as in LoadWorkspaces: instance id,
                // underscore, creation time text.
                SchemaUID = SchemaInstanceId.ToString() + "_" + Convert.ToDateTime(SchemaDataRow["Created"]).ToString();
                NewServiceSchema = (ServiceSchema)MEDMInstancesByUIDTable[SchemaUID];
                if (NewServiceSchema == null)
                {
                    NewServiceSchema = new ServiceSchema(this, SchemaUID);
                    NewServiceSchema.SchemaUID = SchemaUID;
                }
                NewServiceSchema.MSchemaId = SchemaInstanceId;
                NewServiceSchema.MName = Convert.ToString(SchemaDataRow["Name"]);
                NewServiceSchema.MOriginalName = Convert.ToString(SchemaDataRow["Original_Name"]);
                NewServiceSchema.MSourceStored = Convert.ToBoolean(SchemaDataRow["Source_Stored"]);
                // A null offset leaves MLineNumberOffset untouched.
                if (Information.IsDBNull(SchemaDataRow["Line_Number_Offset"]) == false)
                {
                    NewServiceSchema.MLineNumberOffset = Convert.ToInt32(SchemaDataRow["Line_Number_Offset"]);
                }
                NewServiceSchema.SetSchemaType = edmiContext.SchemaType.QuerySchemaType;
                NewServiceSchema.MExpressSchemaName = Convert.ToString(SchemaDataRow["SchemaName"]);
                ExpressSchemaInstanceId = Convert.ToInt64(SchemaDataRow["Query_Schema_For"]);
                // The express schema UID uses the name in place of a creation time, so id 7 and
                // name BUILDING give 7_BUILDING.
                ExpressSchemaUID = ExpressSchemaInstanceId.ToString() + "_" + NewServiceSchema.MExpressSchemaName;
                NewExpressSchema = (ExpressSchema)MEDMInstancesByUIDTable[ExpressSchemaUID];
                // The branch runs when the express schema has no cached object or is not yet in
                // this load's dictionary. It adds the schema to the dictionary and appends it to
                // MSchemata.
                if ((NewExpressSchema == null | MSchemataDictionary.ContainsKey(NewServiceSchema.ExpressSchemaName) == false))
                {
                    if (NewExpressSchema == null)
                    {
                        NewExpressSchema = new ExpressSchema(this, ExpressSchemaUID);
                        NewExpressSchema.SchemaUID = ExpressSchemaUID;
                        NewExpressSchema.MName = NewServiceSchema.ExpressSchemaName;
                        // A new express object needs SchemaLineNumberOffset to hold a value,
                        // because Convert.ToInt32 throws on DBNull.
                        NewExpressSchema.MLineNumberOffset = Convert.ToInt32(SchemaDataRow["SchemaLineNumberOffset"]);
                    }
                    MSchemataDictionary.Add(NewExpressSchema.Name, NewExpressSchema);
                    // MSchemata is cleared at the start. The array only grows, one slot at a time.
                    if (MSchemata == null)
                    {
                        MSchemata = new ExpressSchema[CountModel + 1];
                    }
                    if (MSchemata.Length <= CountModel)
                    {
                        MSchemata = (ExpressSchema[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(MSchemata, new ExpressSchema[CountModel + 1]);
                    }
                    MSchemata[CountModel] = NewExpressSchema;
                    CountModel += 1;
                }
                NewServiceSchema.SetExpressSchema = NewExpressSchema;
                // The key is SchemaName, a dot and Name as stored, for example BUILDING.CHECKS. A
                // duplicate key makes Dictionary.Add throw.
                ServiceSchemaKeyName = Convert.ToString(SchemaDataRow["SchemaName"] + "." + SchemaDataRow["Name"]);
                MServiceSchemata[CountQuerySchema] = NewServiceSchema;
                MServiceSchemataDictionary.Add(ServiceSchemaKeyName, NewServiceSchema);
                CountQuerySchema += 1;
            }
            // The query's own error code is checked only after every row is processed. A failure
            // clears the workspace array, drops MConnected and raises ConnectionLost. The
            // exception carries this object's MLastErrorCode, while its text shows the query's
            // code.
            if (RepQuery.GetLastError != 0)
            {
                MWorkspaces = null;
                if (MConnected)
                {
                    MConnected = false;
                    if (ConnectionLostEvent != null)
                        ConnectionLostEvent(this);
                }
                throw new EDMException("soltaDex::Server:Connect failed. Unable to query services schema metadata " + RepQuery.GetLastError.ToString() + ". " + RepQuery.GetLastErrorText, MLastErrorCode);
            }
            MSchemataLoaded = true;
        }

        /// <summary>
        /// Returns one of the two strings depending on Condition, like a conditional expression.
        /// </summary>
        private string StrIfTrue(bool Condition, string ExpressionIfTrue, string ExpressionIfFalse)
        {
            if (Condition == true)
            {
                return ExpressionIfTrue;
            }
            else
            {
                return ExpressionIfFalse;
            }
        }
    }
}
