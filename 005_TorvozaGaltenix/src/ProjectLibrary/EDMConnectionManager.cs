namespace Torvoza.Galtenix.ProjectLibrary
{
    using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using soltaDex.edmiCOM;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.IfcConfiguration;
    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Library;
    using Vo.Library;
    using IfcConfiguration = Vo.Library.IfcConfiguration;
    using System.Collections.Generic;
    using System.Windows;
    using System.Xml.Serialization;
    using System.IO;
    using System.Security.AccessControl;
    using Infrastructure.Preferences;
    using System.Text.RegularExpressions;
    using MessageBox = System.Windows.MessageBox;
    using System.Data;
    using PermissionLevel = Domain.PermissionLevel;
    using Infrastructure.Extensions;
    using EDMIQueryExecInfo = global::Library.EDMIQueryExecInfo;
    using GenerateLocalViewerModelInfo = global::Library.GenerateLocalViewerModelInfo;



    /// <summary>
    /// This class is the IFC module specific connection manager. Contains helper methods
    /// to handle all edmi interaction. It keeps the edmi suite integration in something
    /// that can be readily passed about the various cs projects
    /// </summary>
    public class EDMConnectionManager
    {
        /// <summary>
        /// The express schema version required by this version of the IFC editor.
        /// If the schema version in the local database is lower than this, the database
        /// can be updated. If the schema version is higher than this, user must download
        /// an updated editor
        /// </summary>
        public const int REQUIRED_EXPRESS_SCHEMA_VERSION = 13;

        /// <summary>
        /// The default name of a model when the user does not specify a name
        /// </summary>
        public const string DEFAULT_MODEL_NAME = "Model";

        /// <summary>
        /// The default name of a workspace when the user does not specify a name
        /// </summary>
        public const string DEFAULT_WORKSPACE_NAME = "Workspace";

        /// <summary>
        /// The default schema to use when no model schema is specified
        /// </summary>
        private const string DEFAULTSCHEMA = "IFC2X3";

        /// <summary>
        /// The local model password
        /// </summary>
        public const string LOCAL_DB_PASSWORD = "db1";

        /// <summary>
        /// THe local model username
        /// </summary>
        public const string LOCAL_DB_USERNAME = "superuser";


        /// <summary>
        /// The name given to the model stored in the local database.
        /// </summary>
        private const string LOCAL_MODEL_FILENAME = "galtenix";



        public class EDMModelSegmentInfo
        {
            public string Name
            {
                get;
                set;
            }
            public long SegmentId
            {
                get;
                set;
            }
            public long ContainerId
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Holds the path of a query schema file and the time it was last loaded.
        /// </summary>
        public class LocalQuerySchemaInfo
        {
            public string FilePath
            {
                get;
                set;
            }
            public DateTime LastLoaded
            {
                get;
                set;
            }
        }

        /// <summary>
        /// This object helps us track which query schema defiinitions has been updated in the installation
        /// directory.
        /// If the definitions is not updated we do not need to load them again.
        /// </summary>
        private class LocalQuerySchemaHelper
        {
            public string FileName
            {
                get;
                private set;
            }

            private bool updated = false;
            private List<LocalQuerySchemaInfo> loadedInfo = new List<LocalQuerySchemaInfo>();

            public LocalQuerySchemaHelper(string directoryPath)
            {
                FileName = Path.Combine(directoryPath, "lastLoadedLocalQuerySchemaInfo.xml");
                LoadLoadedInfo();
            }

            public bool MustReload(string filePath)
            {
                DateTime lastUpdated = File.GetLastWriteTime(filePath);
                // Files are matched by exact path string. A file that was never recorded, or that
                // was written after its last load, must be reloaded.
                LocalQuerySchemaInfo info = (from f in loadedInfo where f.FilePath == filePath select f).FirstOrDefault();
                if (info != null && info.LastLoaded >= lastUpdated) {
                    return false;
                }
                return true;
            }

            public void SetLoadedNow(string filePath)
            {
                LocalQuerySchemaInfo info = (from f in loadedInfo where f.FilePath == filePath select f).FirstOrDefault();
                if (info == null) {
                    info = new LocalQuerySchemaInfo();
                    info.FilePath = filePath;

                    loadedInfo.Add(info);
                }
                // Local time is stored and compared against File.GetLastWriteTime, which is also
                // local.
                info.LastLoaded = DateTime.Now;
                updated = true;
            }

            public void SaveLoadedInfo()
            {
                // The file is written only after at least one SetLoadedNow call.
                if (updated) {
                    XmlSerializer xmlSer = new XmlSerializer(typeof(List<LocalQuerySchemaInfo>));
                    using (TextWriter textWriter = new StreamWriter(FileName)) {
                        xmlSer.Serialize(textWriter, loadedInfo);
                    }
                }
            }

            private void LoadLoadedInfo()
            {
                if (File.Exists(FileName)) {
                    XmlSerializer xmlSer = new XmlSerializer(typeof(List<LocalQuerySchemaInfo>));
                    using (TextReader textReader = new StreamReader(FileName)) {
                        loadedInfo = (List<LocalQuerySchemaInfo>)xmlSer.Deserialize(textReader);
                    }
                }
            }
        }

        /// <summary>
        /// Every connection must be supplied with this license information
        /// Note this is not a secret and does not give access to the EDMI database. It is
        /// used to define geographical usage and product identification
        /// </summary>
        private const string LICENSE = "<EDM-LICENSE-KEY>";

        /// <summary>
        /// The solution owner
        /// </summary>
        private readonly Project project;

        /// <summary>
        /// The edmi connection object However note this object is prone to being
        /// regenerated so do not store direct references to it, only the project and the
        /// manager
        /// </summary>
        private EDMIConnection connection;

        /// <summary>
        /// The working directory. Needed by different load functions as it needs to find
        /// .exp and .qex files. Note, this is the init value used, each utilizing function
        /// needs to restore working directory in case they override it
        /// </summary>
        private readonly string workingdir = AppDomain.CurrentDomain.BaseDirectory;


        /// <summary>
        /// expressDataManager and expressDataManagerAdmin are used for data retrieval and administration of
        /// the EDM database.
        ///
        /// Connections to other databases/models within a database (Or on a remote server) can be done through the functions InitialiseForLocalDB and InitialiseForTCP.
        /// </summary>
        private RemoteQuery expressDataManager = new RemoteQuery();
        private RemoteAdmin expressDataManagerAdmin = new RemoteAdmin();

        /// <summary>
        /// The separate RemoteQuery controls for the remote server processing of the connection.
        /// </summary>
        private RemoteQuery expressDataManager3D = new RemoteQuery();

        /// <summary>
        /// Our Control object used in the BackGroundWorker threads for  the local- or
        /// remote 3D model generation of the ifc model.
        /// 
        /// NOTE: The control must be created on the same thread as the actions:
        /// "m_BackgroundWorker.Invoke(this);" in the doWork event in the clsViewerWrapper object.
        /// </summary>
        private Control controlForBackgroundWorker;


        #region Constructors and Initializers

        /// <summary>
        /// Initializes a new instance of the <see cref="EDMConnectionManager"/> class without connecting.
        /// IMPORTANT: The connection is automatically opened on a occasion in this class,
        /// because this class can make a 2 way connection.
        /// </summary>
        private EDMConnectionManager(Project project)
        {
            this.project = project;
        }


        /// <summary>
        /// Creates a connection manager using a new connection to the EDM 
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <returns>
        /// The <see cref="EDMConnectionManager"/>.
        /// </returns>
        public static EDMConnectionManager CreateWithNewConnection(Project project)
        {
            EDMConnectionManager manager = new EDMConnectionManager(project);
            manager.InitEDMIConnection();
            return manager;
        }

      
        /// <summary>
        /// Creates a connection manager with a given project, requiring that the project has already successfully connected to EDMI
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <returns>
        /// The <see cref="EDMConnectionManager"/>.
        /// </returns>
        public static EDMConnectionManager CreateWithExistingProjectConnection(Project project)
        {
            EDMConnectionManager manager = new EDMConnectionManager(project);
            if (project.EDM != null)
            {
                manager.connection = project.EDM;
                manager.expressDataManager.UseRemoteQuerySettings(manager.Connection.Query);
                manager.InitEdmManagers();
            }
            else
            {
                manager.InitEDMIConnection();
            }

            return manager;
        }

        /// <summary>
        /// Extracts the connection info from an existing connection and returns a connection manager with
        /// fully refined, similar functionality based on the same underlying connection
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static EDMConnectionManager CreateWithExistingConnection(Project project, EDMIConnection connection)
        {
            if (connection == null)
            {
                throw new EdmManagerException("Can not create new manager for existing connection when this is null or not connected");
            }
            EDMConnectionManager manager = new EDMConnectionManager(project) {connection = connection};
            manager.expressDataManager.UseRemoteQuerySettings(manager.Connection.Query);
            manager.InitEdmManagers();
            return manager;
        }


        /// <summary>
        /// Initializes an Edm TCP connection using the parameters indicated.
        /// </summary>
        /// <param name="parameters">
        /// The parameters needed for the connection
        /// </param>
        /// <returns></returns>
        public bool InitializeTCPConnection(EDMConnectionParameters parameters)
        {
            // "galteNix" is the client name passed to the server. The password is stored on the
            // connection so that the viewer session can log in again later.
            expressDataManager.InitialiseForTCP(
                parameters.UserName,
                parameters.GroupName,
                parameters.Password,
                parameters.Port,
                parameters.HostName,
                "galteNix");
            connection.RemotePassword = parameters.Password;

            expressDataManager.ServerObject.Password = parameters.Password;
            this.CheckForErrors(expressDataManager);

            if (parameters is EDMModelServerConnectionParameters)
            {
                connection.ConnectionType = EDMConnectionType.EDMModelServer;
            }
            else
            {
                connection.ConnectionType = EDMConnectionType.EDMModelStore;
            }

            if (!this.SetInitialParameters())
            {
                return false;
            }

            // Now setup queryschema over the server
            var schemas = this.expressDataManager.SelectInstances(
                "EDM_QUERY_SCHEMA",
                string.Empty,
                "(NAME='GALTENIX') AND (QUERY_SCHEMA_FOR.NAME='IFC2X3')",
                0,
                0,
                string.Empty,
                string.Empty,
                string.Empty,
                0);

            this.CheckForErrors(expressDataManager);

            // A server without the GALTENIX query schema for IFC2X3 is rejected even after a
            // successful login.
            if (schemas.NumberOfRows == 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_EXPRESS_SCHEMA_NOT_LOADED"));
            }

            return true;
        }


        /// <summary>
        /// Reinitialize expressdatamanager and expressdatamanageradmin to avoid new connection failure
        /// </summary>
        public void ResetAll()
        {
            // The old local database is closed before the manager objects are replaced. The
            // connection object is then rebuilt with the type None.
            this.CloseConnection();
            expressDataManager = new RemoteQuery();
            expressDataManagerAdmin = new RemoteAdmin();

            this.InitEDMIConnection();
        }


        /// <summary>
        /// Initializes an Edm connection to a local database using the parameters indicated.
        /// </summary>
        /// <param name="localParmeters">
        /// The parameters needed for the connection
        /// </param>
        /// <returns></returns>
        public bool InitializeLocalDatabase(EDMLocalModelConnectionParameters localParmeters)
        {
            return InitializeLocalDatabase(localParmeters, true);
        }

        #endregion Constructors and Initializers

        #region Connection Establisher

      
        public void SetProjectConnection(IfcConfiguration config)
        {
            // Attribute configurations are built before the configuration is stored on the
            // connection. A null configuration skips building and is still stored.
            if (Equals(config, null) == false)
            {
                var transformer = new IfcConfigToAttributeConfigurationTransformer(
                    this.project.CurrentUser,
                    Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Instance);
                transformer.TryBuildAttributeConfigurations(config);
            }

            connection.Configuration = config;
            SetProjectConnection(this.connection);
        }

        public void SetProjectConnection(EDMIConnection edmiConnection)
        {
            project.EDM = edmiConnection;

            // The change event fires after EDM is assigned and before the preferences are written.
            project.ConnectedToIfcChanged.Fire();

            project.WriteRegistryProjectIntPreference(
                "IfcLastConnectionType",
                (int)edmiConnection.ConnectionType);

            if (edmiConnection.Configuration != null)
            {
                project.WriteRegistryProjectPreference(
                        "IfcLastUsedConfiguration",
                        edmiConnection.Configuration.Name);
            }
        }


        public bool SetModel(string workspace, string model)
        {
            if(string.IsNullOrWhiteSpace(workspace) || string.IsNullOrWhiteSpace(model)) {
                return false;
            }

            string previousWorkspace = this.connection.Query.Repository;
            string previousModel = this.connection.Query.Model;

            // Test opening of model
            this.connection.Query.Repository = workspace;
            if (this.connection.Query.GetLastError != 0)
            {
                var message = this.connection.Query.GetLastErrorText;

                // Restore previous model/workspace
                this.connection.Query.Repository = previousWorkspace;
                this.connection.Query.Model = previousModel;

                throw new EdmException(
                        this.connection.Query,
                        string.Format(Language.GetLang("LANG_FAILED_TO_SET_WORKSPACE"), workspace, message));
            }

            this.connection.Query.Model = model;
            if (this.connection.Query.GetLastError != 0)
            {
                var message = this.connection.Query.GetLastErrorText;

                // Restore previous model/workspace
                this.connection.Query.Repository = previousWorkspace;
                this.connection.Query.Model = previousModel;


                throw new EdmException(
                        this.connection.Query,
                        string.Format(Language.GetLang("LANG_FAILED_TO_SET_MODEL"), model, message));
            }


            // Ensure we have the required express schema version
            QueryResult versionTable;
            try
            {
                // version_info is read from the query schema loaded under LOCAL_MODEL_FILENAME.
                // Column 0 holds the target schema version and column 1 the current one.
                versionTable = this.ExecuteQuery(LOCAL_MODEL_FILENAME, "version_info", null);
            }
            catch (EdmException exc)
            {
                // The connection is dropped before rethrowing, so a failed version check never
                // leaves a half-validated model selected. The rethrow resets the stack trace.
                this.Disconnect();
                throw exc;
            }

            int targetSchemaVersion = (int)versionTable.Cell(0, 0).Value.intVal;
            int currentSchemaVersion = (int)versionTable.Cell(0, 1).Value.intVal;
            // The check passes only when the current schema version is at or below 13 and the
            // target version is at or above it (IsInRange is inclusive). For example,
            // current 12 with target 14 passes, while current 14 with target 15 fails.
            if (!REQUIRED_EXPRESS_SCHEMA_VERSION.IsInRange(currentSchemaVersion, targetSchemaVersion))
            {
                // When the database version is at least 13 but the range check still failed, the
                // target version is below 13, so the user is dropped to view rights rather than
                // fully cut off.
                if(REQUIRED_EXPRESS_SCHEMA_VERSION <= currentSchemaVersion) {
                    project.User.IfcRights = PermissionLevel.Read; // This cause the user to be asked for an update
                }

                // Disconnect runs before the throw so a model with an unsupported schema never
                // stays attached to the project.
                this.Disconnect();
                throw new EdmManagerException(
                    string.Format(Language.GetLang("LANG_SCHEMA_VERSION_NOT_SUPPORTED"), currentSchemaVersion, targetSchemaVersion, REQUIRED_EXPRESS_SCHEMA_VERSION));
            }


            // Now set correct rights
            switch (connection.ConnectionType)
            {
                case EDMConnectionType.EDMLocal:
                    project.User.IfcRights = PermissionLevel.Read;
                    break;

                case EDMConnectionType.EDMModelServer:
                    // for model server we need to test write to determine rights:
                    this.ExecuteQuery(LOCAL_MODEL_FILENAME, "version_info", null);
                    // EVM_NOT_IN_WRITE_MODE leads to check-out rights, and any other outcome,
                    // success included, leads to view rights.
                    if (this.connection.Query.GetLastError == (int)RemoteError.EVM_NOT_IN_WRITE_MODE)
                    {
                        project.User.IfcRights = PermissionLevel.Limited;
                    }
                    else
                    {
                        project.User.IfcRights = PermissionLevel.Read;
                    }
                    break;

                case EDMConnectionType.EDMModelStore:
                    // the model store does not know of model or repository level rights, but for that purpose we have default rights on the
                    // user
                    project.User.IfcRights = project.User.ModelStoreRights;
                    break;

                case EDMConnectionType.None:
                    project.User.IfcRights = PermissionLevel.None;
                    break;
            }

            // Determine access to 3D viewer:
            connection.ReadOnly = project.User.IfcRights > PermissionLevel.Read;

            return true;
        }

        #endregion Connection Establisher

        #region Workspace And Model management

        /// <summary>
        /// Gets a list of all workspaces in the current edmi database
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllWorkSpaces()
        {
            // System workspaces are hidden from the list. DataRepository holds the internal Dummy
            // model.
            string[] reservedWorkSpaceNames = { "SystemRepository", "DictionaryRepository", "EDMvisualExpress", "ModelServer", "DataRepository" };
            List<string> models = new List<string>();
            var result = expressDataManager.SelectInstances("EDM_REPOSITORY", "NAME", "", 0, 0, "", "", "", 0);
            this.CheckForErrors(expressDataManager);
            for (int i = 0; i < result.NumberOfRows; i++)
            {
                string workspaceName = result.CellByName(i, "NAME").Value.stringVal;
                if (!reservedWorkSpaceNames.Contains(workspaceName)) {
                    models.Add(workspaceName);
                }
            }

            return models;
        }


        /// <summary>
        /// Gets all the models within a workspace.
        /// </summary>
        /// <param name="worksspaceName"></param>
        public List<string> GetWorkSpaceModels(string worksspaceName)
        {
            if (string.IsNullOrEmpty(worksspaceName))
            {
                // A null result makes ModelExists and DeleteWorkspace throw on an empty name,
                // although DeleteWorkspace guards against empty itself.
                return null;
            }

            List<string> models = new List<string>();
            var result = expressDataManager.SelectInstances(
                "EDM_MODEL",
                "NAME",
                "xpxLike(Repository.Name,'" + worksspaceName.Replace("'", "''") + "',XPXCASE_SENSITIVE)",
                0, 0, "", "", "", 0);
            this.CheckForErrors(expressDataManager);
            for (int i = 0; i < result.NumberOfRows; i++)
            {
                models.Add(result.CellByName(i, "Name").Value.stringVal);
            }

            return models;
        }

        /// <summary>
        /// Creates a new workspace in the database.
        /// </summary>
        /// <param name="worksspaceName"></param>
        public bool CreateWorkspace(string worksspaceName)
        {
            if(string.IsNullOrWhiteSpace(worksspaceName)) {
                throw new EdmManagerException(Language.GetLang("LANG_WORKSPACE_NAME_MUST_HAVE_A_VALUE")); 
            }

            // The duplicate check ignores case, so "Site" and "site" cannot both exist.
            // CreateWorkspaceIfNotExists checks with exact case first and then falls through to
            // this throw.
            string workspace = this.GetAllWorkSpaces().FirstOrDefault(s => s.ToLower().Equals(worksspaceName.ToLower()));
            if (string.IsNullOrEmpty(workspace) == false)
            {
                throw new EdmManagerException(string.Format(Language.GetLang("LANG_WORKSPACE_WITH_SAME_NAME_ALREADY_EXISTS"), workspace));
            }

            expressDataManagerAdmin.CreateRepository(worksspaceName);
            this.CheckForErrors(expressDataManagerAdmin);
            return true;
        }
        
        /// <summary>
        /// Creates a workspace if it does not already exist
        /// </summary>
        /// <param name="worksspaceName"></param>
        /// <returns></returns>
        public bool CreateWorkspaceIfNotExists(string worksspaceName)
        {
            // An existing name in a different case makes CreateWorkspace throw instead of
            // returning true.
            return GetAllWorkSpaces().Contains(worksspaceName) || this.CreateWorkspace(worksspaceName);
        }

        /// <summary>
        /// Deletes a workspace, removing all models. Use with care
        /// </summary>
        /// <param name="worksspaceName">
        /// The worksspace name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool DeleteWorkspace(string worksspaceName)
        {
            if (string.IsNullOrEmpty(worksspaceName))
            {
                return false;
            }

            // First clear any models
            this.GetWorkSpaceModels(worksspaceName).ForEach(m => this.DeleteModel(worksspaceName, m));

            expressDataManagerAdmin.DeleteRepository(worksspaceName);
            this.CheckForErrors(expressDataManagerAdmin);
            return true;
        }

        /// <summary>
        /// Test if a model with this name already exists in the workspace.
        /// </summary>
        /// <param name="worksspaceName"></param>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public bool ModelExists(string worksspaceName, string modelName)
        {
            return this.GetWorkSpaceModels(worksspaceName).Contains(modelName);
        }

        /// <summary>
        /// Deletes all models in the workspace whose names match the given name, ignoring case
        /// </summary>
        /// <param name="workspaceName">
        /// The workspace name.
        /// </param>
        /// <param name="modelName">
        /// The model name.
        /// </param>
        /// <returns></returns>
        public bool DeleteModelsWithSimilarNames(string workspaceName, string modelName)
        {
            var models = GetWorkSpaceModels(workspaceName);
            bool result = true;

            // Throws if modelName is null. A workspace name that is null or empty makes the model
            // list null.
            foreach(var m in models.Where(s => s.ToLower().Equals(modelName.ToLower())))
            {
                result &= DeleteModel(workspaceName, m);
            }

            return result;
        }

        /// <summary>
        /// Creates a new model in the database.
        /// Requires both workspace name and model name.
        /// Do not create a model in a workspace that does not exist.
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="modelName"></param>
        public bool CreateModel(string workspaceName, string modelName)
        {
            string previousWorkspace = expressDataManager.Repository;
            string previousModel = expressDataManager.Model;

            // Uses the same case-insensitive duplicate rule as workspaces.
            string model = this.GetWorkSpaceModels(workspaceName).FirstOrDefault(s => s.ToLower().Equals(modelName.ToLower()));
            if (string.IsNullOrEmpty(model) == false)
            {
                throw new EdmManagerException(string.Format(Language.GetLang("LANG_MODEL_WITH_SAME_NAME_ALREADY_EXISTS"), model));
            }

            // CreateModel changes the current repository and model, so both are restored after
            // checking errors. The check reads the error state left by CreateModel.
            expressDataManager.CreateModel(workspaceName, modelName, DEFAULTSCHEMA);
            try
            {
                this.CheckForErrors(expressDataManager);
            }
            finally
            {
                expressDataManager.Repository = previousWorkspace;
                expressDataManager.Model = previousModel;
            }
            return true;
        }

        /// <summary>
        /// Creates a new model if it does not already exist
        /// </summary>
        /// <param name="worksspaceName">
        /// The worksspace name.
        /// </param>
        /// <param name="modelName">
        /// The model name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CreateModelIfNotExists(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                return false;
            }
            if (!this.ModelExists(worksspaceName, modelName))
            {
                this.CreateModel(worksspaceName, modelName);
            }

            return true;
        }

        /// <summary>
        /// Deletes a model and all its segments from the current EDM Database
        /// </summary>
        /// <param name="worksspaceName"></param>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public bool DeleteModel(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                throw new ArgumentNullException(Language.GetLang("LANG_MUST_SPECIFY_BOTH_WORKSPACE_AND_MODEL_NAME"));
            }

            // ----------------- Delete 3d viewer model of model ------------
            string viewerModelPath = Path.Combine(new EDMLocalModelConnectionParameters(this.project).DbPath, "local", worksspaceName, modelName);
            if (Directory.Exists(viewerModelPath))
            {
                try
                {
                    Directory.Delete(viewerModelPath, true);
                }
                catch (IOException iExc)
                {
                    throw new EdmManagerException(Language.GetLang("LANG_UNABLE_TO_DELETE_VIEWER_MODEL"), iExc);
                }
            }

            // Remember the target model/workspace as it is changed by this command
            string targetWorkspace = this.expressDataManager.TargetRepository;
            string targetModel = this.expressDataManager.TargetModel;

            this.expressDataManagerAdmin.DeleteModel(worksspaceName, modelName);

            this.expressDataManager.TargetRepository = targetWorkspace;
            this.expressDataManager.TargetModel = targetModel;

            this.CheckForErrors(expressDataManagerAdmin);
            return true;
        }

        /// <summary>
        /// Clears a model of any data. Use with care.
        /// </summary>
        /// <param name="worksspaceName"></param>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public bool ClearModel(string worksspaceName, string modelName)
        {
            if (string.IsNullOrEmpty(worksspaceName) || string.IsNullOrEmpty(modelName))
            {
                return false;
            }
            expressDataManagerAdmin.DeleteModelContents(worksspaceName, modelName);
            this.CheckForErrors(expressDataManagerAdmin);
            return true;
        }

        #endregion Workspace And Model management

        #region Query Functions

     
        /// <summary>
        /// Runs telepost queries against the current workspace model as dictated by the parameter values
        /// </summary>
        /// <param name="querySchema">
        /// The querySchema.
        /// </param>
        /// <param name="queryFunction">
        /// The queryFunction.
        /// </param>
        /// <param name="arguments">
        /// The arguments.
        /// </param>
        /// <param name="targetModel">
        /// Specify a different target model than is given in the connection settings.
        /// </param>
        /// <param name="writeMode">
        /// Specifies if the targeted model should be opened for write
        /// </param>
        /// <returns>
        /// The <see cref="QueryResult"/> table as returned from the telepost query
        /// </returns>
        public QueryResult ExecuteQuery(
            string querySchema,
            string queryFunction,
            List<object> arguments,
            RemoteQuery targetModel = null,
            bool writeMode = false)
        {
            // A missing target falls back to the shared connection query. A temporary
            // EDMIConnection is built on each call, so the stored connection is never changed.
            targetModel = targetModel ?? this.connection.Query;

            EDMIConnection tempConnection = new EDMIConnection(this.connection.QueryExecInfo)
                                                {
                                                    Query = targetModel,
                                                    ExceptionHandler = project.ShellWindow as IEdmExceptionHandler
                                                };

            return tempConnection.ExecuteQuerySimple2(
				querySchema,
				queryFunction,
                arguments != null ? arguments.ToArray() : null,
				writeMode);
         }

        #endregion Query Functions

        #region Other EDM Functions
       
        public void Disconnect()
        {
            this.CloseConnection();

            // Disconnect means no access to the edmi database
            project.User.IfcRights = PermissionLevel.None;
            project.EDM = null;

            connection.ConnectionType = EDMConnectionType.None;

            project.ConnectedToIfcChanged.Fire();
        }



        public void AddSegment(string filePath, string workspaceName, string modelName)
        {
            // The file mapping has to be in place before MergeSegments runs, so the server reads
            // the archive from filePath. Passing true marks it as an upload. DownloadSegment
            // passes false.
            this.connection.Query.SetFileMapping(filePath, "GetArchiveFile", true);

            var args = new List<object> { workspaceName, modelName, filePath };
            try
            {
                this.ExecuteQuery("IFCSegmentFunctions", "MergeSegments", args);
            }
            catch(EdmException exc)
            {
                // Errors are told apart by exact message text. Any other message is rethrown
                // unchanged.
                if (exc.EdmErrorMessage == "Too many instances in model.")
                {
                    throw new EdmManagerException(Language.GetLang("LANG_SEGMENT_SIZE_EXCEEDS_MAX_MODEL_SIZE"), exc);
                }

                // If we can not find the model the connection is positively not properly initialized
                else if(exc.EdmErrorMessage == "Model does not exist.")
                {
                    throw new EdmManagerException(Language.GetLang("LANG_UNABLE_TO_FIND_MODEL_TO_ADD_SEGMENT_TO"), exc);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Delete an entire model segment from the model it is in
        /// </summary>
        /// <param name="segmentId">
        /// The segment id.
        /// </param>
        /// <param name="containerId">
        /// The container id.
        /// </param>
        public void DeleteSegment(long segmentId, long containerId)
        {
            var args = new List<object>() { segmentId, containerId };
            this.ExecuteQuery("IFCSegmentFunctions", "DeleteSegment", args);
        }

        /// <summary>
        /// Downloads a segment in the active model as an .ifc file
        /// </summary>
        /// <param name="segmentId">
        /// The segment id.
        /// </param>
        /// <param name="containerId">
        /// The container id.
        /// </param>
        /// <param name="filename">
        /// The filename.
        /// </param>
        public void DownloadSegment(int segmentId, int containerId, string filename)
        {
            var args = new List<object> { segmentId, containerId, string.Empty, string.Empty };
            this.connection.Query.SetFileMapping(filename, "GetArchiveFile", false);
            this.ExecuteQuery("IFCSegmentFunctions", "ExportSegment", args);
        }

        /// <summary>
        /// Retrieves the names, id's and root container id's of all segments in the current model
        /// </summary>
        /// <returns>List of <see cref="EDMModelSegmentInfo"/>
        /// </returns>
        public IList<EDMModelSegmentInfo> GetAllModelSegments()
        {
            List<EDMModelSegmentInfo> segmentList = new List<EDMModelSegmentInfo>();

            List<object> args = new List<object>();
            var segments = ExecuteQuery("IFCSegmentFunctions", "GetSegments", args);

            // If the result stands out as being 1x1, the getsegments function has been run on a model without
            // descriptions, therefore nothing has been returned.
            if (segments == null || ((segments.NumberOfRows == 1) && (segments.NumberOfColumns == 1)))
            {
                return segmentList;
            }

            for (int i = 0; i < segments.NumberOfRows; i++)
            {
                segmentList.Add(
                    new EDMModelSegmentInfo
                    {
                        Name = segments.Cell(i, 0).Value.stringVal,
                        SegmentId = segments.Cell(i, 1).Value.intVal,
                        ContainerId = segments.Cell(i, 2).Value.intVal
                    });
            }

            return segmentList;
        }

      
        public bool DownloadModelAsFile(string filePath, bool saveAsXML, bool confirmReplaceAndSuccess)
        {
            // The multi-segment warning and the success message appear only when
            // confirmReplaceAndSuccess is true. Cancelling the warning returns true, the same
            // value as success.
            if (confirmReplaceAndSuccess && this.GetAllModelSegments().Count > 1)
            {
                if(MessageBox.Show(Language.GetLang("LANG_MULTIPLE_SEGMENTS_SAVE_WARNING"), Language.GetLang("LANG_WARNING"), MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel) {
                    return true;
                }
            }

            // A non-short-circuit & is used, but both sides are side-effect free, so the result
            // matches &&.
            if (File.Exists(filePath) & confirmReplaceAndSuccess)
            {
                if (MessageBox.Show(
                        Language.GetLang("LANG_OVERWRITE_FILE").Replace("%1", Path.GetFileName(filePath)),
                        Language.GetLang("LANG_FILE_EXISTS"),
                        MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    // Declining the overwrite returns false, unlike cancelling the segment
                    // warning.
                    return false;
                }
            }


            FileFormat fileFormat = saveAsXML ? FileFormat.EX2XML : FileFormat.EX7IFC;
            string workspace = this.connection.Query.Repository;
            string model = this.connection.Query.Model;

            if (saveAsXML)
            {
                // XML export sets ISO-8859-1 on the shared query and leaves it set after the save.
                this.connection.Query.TargetEncoding = "ISO-8859-1";
                this.connection.Query.SourceEncoding = "ISO-8859-1";
            }

            // The save uses the "i-ifc2x3" configuration and a block value of 8388608 (8 MiB).
            this.connection.Query.SaveModelToFile(workspace, model, 0, fileFormat, filePath, string.Empty, "i-ifc2x3", 8388608);
            if (this.connection.Query.GetLastError != 0)
            {
                throw new EdmManagerException($"{Language.GetLang("LANG_DOWNLOADING_MODEL_FAILED").FormatWith(model, workspace, filePath, this.connection.Query.GetLastErrorText)}");
            }

            if (confirmReplaceAndSuccess)
            {
                MessageBox.Show(string.Format(Language.GetLang("LANG_IFC_MODEL_SAVED_TO"), filePath), Language.GetLang("LANG_IFC_MODEL_SAVED"));
            }

            return true;
        }


        /// <summary>
        /// Returns true if the Edm Connection Manager currently runs a seemingly valid edm connection
        /// and therefore can reinitialize it self
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool CanReconnect()
        {
            // A stored connection type is enough. Otherwise the model store parameters decide.
            if (this.PreviousConnectionType != EDMConnectionType.None)
            {
                return true;
            }

            // Building these parameters reads the stored model store settings for this project.
            EDMModelStoreConnectionParameters parameters = new EDMModelStoreConnectionParameters(this.project);
            return parameters.CanReconnect;
        }

        /// <summary>
        /// Attempts a reconnect using data from the previous attempt, if available.
        /// </summary>
        /// <returns>
        /// True if the reconnect was succesful, false if the data provided is not sufficient to reconnect.
        /// </returns>
        public bool Reconnect()
        {
            if (this.CanReconnect() == false)
            {
                return false;
            }

            Torvoza.Galtenix.Library.EDMConnectionParameters conParams = null;
            var connectionType = this.PreviousConnectionType;
            string configname = this.project.ReadRegistryProjectPreference("IfcLastUsedConfiguration");

            if (connectionType == EDMConnectionType.EDMLocal)
            {
                EDMLocalModelConnectionParameters localParameters = new EDMLocalModelConnectionParameters(project);
                if (InitializeLocalDatabase(localParameters))
                {
                    conParams = localParameters;
                }
            }
            else
            {
                if (connectionType == EDMConnectionType.EDMModelServer)
                {
                    conParams = new EDMModelServerConnectionParameters(this.project);
                }
                else
                {
                    // A model store reconnect also needs a valid parameter set and a selected
                    // model. Its configuration name comes from app data instead of the registry.
                    if (project.User.ModelStoreRights != PermissionLevel.None)
                    {
                        conParams = new EDMModelStoreConnectionParameters(this.project);
                        configname = this.project.AppData.GetPreferenceValue("edm_ms_default_configuration");

                        if (conParams.IsValid == false || string.IsNullOrEmpty(conParams.SelectModel))
                        {
                            conParams = null;
                        }
                    }
                }

                if(conParams != null && InitializeTCPConnection(conParams) == false) {
                    // failed to connect anyway
                    conParams = null;
                }
            }

            // Now that we have connected see if we can simply reconnect
            if (conParams != null)
            {
                try
                {
                    if (this.SetModel(conParams.SelectWorkSpace, conParams.SelectModel))
                    {
                        // First test that the configuration apply to this connection

                        IfcConfiguration attempt = IfcConfiguration.GetConfiguration(
                            this.project.Connection,
                            configname);

                        // A null configuration gives false even though the model is already set,
                        // so the project is left without an assigned connection.
                        if (attempt == null)
                        {
                            return false;
                        }

                        SetProjectConnection(attempt);
                        UpdateViewerModel(false);
                        return true;
                    }
                }
                catch (EdmException exc)
                {
                    throw new EdmManagerException(exc.Message, exc);
                }
            }

            return false;
        }

        /// <summary>
        /// Removes all non allowed characters and replaces them by underscore.
        /// Names not starting with a letter are prefixed with "a".
        /// </summary>
        /// <param name="originalName">
        /// </param>
        /// <returns>
        /// </returns>
        public string GetValidNameForEDM(string originalName)
        {
            string regexpattern = @"A-Za-z0-9_\-";

            // Every character outside A-Z, a-z, 0-9, _ and - becomes '_'. For example, "3 Floor"
            // becomes "3_Floor", then gets the prefix to make "a3_Floor". An empty name becomes
            // "a".
            originalName = Regex.Replace(originalName, "[^" + regexpattern + "]", "_");

            if (!Regex.IsMatch(originalName, "^[A-Za-z]"))
            {
                originalName = "a" + originalName;
            }

            return originalName;
        }
        #endregion Other EDM Functions

        #region 3D Viewer Download

        /// <summary>
        /// Update the 3d viewer model.
        /// For a local model this will generate a new 3d viewer model.
        /// For a telepost model this will return and update reference to a 3d viewer model.
        /// </summary>
        /// <param name="forceRegeneration">
        /// The force Regeneration.
        /// </param>
        public void UpdateViewerModel(bool forceRegeneration)
        {
            if (this.connection == null)
            {
                throw new EdmManagerException(Language.GetLang("LANG_CONNECTION_TO_EDM_DB_IS_NULL"));
            }

            //Create the new control we need to create our BackGroundWorker threads.
            controlForBackgroundWorker = new Control();
            //Local - download 3D model from DB to om file
            if (this.connection.ConnectionType == EDMConnectionType.EDMLocal)
            {
                UpdateLocalViewerModel(forceRegeneration);
            }
            //Remote - use model regeneration
            else if (this.connection.ConnectionType == EDMConnectionType.EDMModelServer || this.connection.ConnectionType == EDMConnectionType.EDMModelStore)
            {
                UpdateRemoteViewerModel(forceRegeneration);
            }
        }

        #endregion 3D Viewer Download

        #region Privates
        /// <summary>
        /// Closes a connection. Important only for clean up of local database connections
        /// </summary>
        private void CloseConnection()
        {
            if (connection.ConnectionType == EDMConnectionType.EDMLocal)
            {
                // Only local databases are closed, and this uses the fixed local password. Remote
                // sessions are left open.
                this.expressDataManager.CloseDatabase(LOCAL_DB_PASSWORD);
                this.CheckForErrors(expressDataManager);
            }
        }


        /// <summary>
        /// Updates the local 3d model as described in UpdateViewerModel.
        /// </summary>
        /// <param name="forceRegeneration">
        /// The force Regeneration.
        /// </param>
        private void UpdateLocalViewerModel(bool forceRegeneration)
        {
            var filename = this.GetLocal3DModelFilename();
            // The connection decides whether generation can start, for example when one is already
            // running. Its bookkeeping is read back in LocalViewerModelGeneratingFinished.
            if (connection.CanStartLocalFileGeneration(filename, forceRegeneration) == false)
            {
                return;
            }

            var download = forceRegeneration || File.Exists(filename) == false;

            // The viewer model is invalidated even when the existing file gets reused. The finish
            // handler validates it again.
            connection.InvalidateViewerModel();

            //Dont download again if file is already downloaded..
            if (download == false)
            {
                LocalViewerModelGeneratingFinished(true);
            }
            else
            {
                connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Generating3DRemoteModel);
                var viewersDir = GetLocal3DModelFilePath();

                if (Directory.Exists(viewersDir))
                {
                    try
                    {
                        // The whole per-model viewer folder is removed before conversion so that
                        // no stale output is mixed in.
                        Directory.Delete(viewersDir, true);
                    }
                    catch (IOException exc)
                    {
                        throw new EdmManagerException(Language.GetLang("LANG_UNABLE_TO_REMOVE_OLD_LOCAL_VIEWER_MODEL").FormatWith(exc.Message), exc);
                    }
                }

                var viewerWrapper = new EvrevelViewerInterface.clsViewerWrapper { GenerateWireFrame = EvrevelViewerInterface.clsViewerWrapper.WireFrame.SpacesOnly };
                viewerWrapper.ConversionFinished += LocalViewerModelGeneratingFinished;

                viewerWrapper.ConvertModelFromDatabaseAsync(viewersDir, LOCAL_MODEL_FILENAME, Convert.ToInt32(this.connection.Query.ModelInstanceId), this.connection.Query.Repository);
            }
        }


        /// <summary>
        /// The get local 3 d model file path.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetLocal3DModelFilePath()
        {
            EDMLocalModelConnectionParameters localParameters = new EDMLocalModelConnectionParameters(this.project);
            return Path.Combine(localParameters.DbPath, "local", this.connection.Query.Repository, this.connection.Query.Model);
        }

        /// <summary>
        /// The get local 3 d model filename.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string GetLocal3DModelFilename()
        {
            return Path.Combine(this.GetLocal3DModelFilePath(), "galtenix.omx");
        }

        /// <summary>
        /// The local viewer model generating finished.
        /// </summary>
        /// <param name="success">
        /// The success.
        /// </param>
        private void LocalViewerModelGeneratingFinished(bool success)
        {
            GenerateLocalViewerModelInfo info = connection.GetAndClearLocalFileGenerationInfo();
            if (info.NeedsRegeneration)
            {
                // A model has been scheduled for regeneration during generation
                UpdateLocalViewerModel(info.NeedsForceRegeneration);
                return;
            }

            if (success)
            {
                connection.ValidViewerModel(info.ViewerPath);
            }
            else
            {
                connection.InvalidateViewerModel();
            }
        }

        /// <summary>
        /// Update the remote view model
        /// </summary>
        /// <param name="regenerate">
        /// The regenerate.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool UpdateRemoteViewerModel(bool regenerate)
        {
            //Create a RemoteQuery object to use in "this" thread
            RemoteQuery telepostQuery = this.connection.Query;
            // A separate TCP session named "ViewerGeneration" is opened with the stored password,
            // so viewer work does not share the main query. Local connections never reach this
            // method.
            this.expressDataManager3D = new RemoteQuery();

            this.expressDataManager3D.InitialiseForTCP(
                                                    telepostQuery.UserName,
                                                    telepostQuery.GroupName,
                                                    this.connection.RemotePassword,
                                                    telepostQuery.PortNumber,
                                                    telepostQuery.ServerObject.Hostname,
                                                    "ViewerGeneration");
            this.CheckForErrors(this.expressDataManager3D);

            this.expressDataManager3D.Repository = this.connection.Query.Repository;
            this.CheckForErrors(this.expressDataManager3D);
            this.expressDataManager3D.Model = this.connection.Query.Model;
            this.CheckForErrors(this.expressDataManager3D);

            EvrevelViewerInterface.clsViewerWrapper viewerWrapper = new EvrevelViewerInterface.clsViewerWrapper();
            viewerWrapper.CurModel = expressDataManager3D;

            if (regenerate)
            {
                GenerateViewerModelRemote(viewerWrapper);
            }
            else
            {
                connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.CheckModelOnServer);

                // Any result other than these three leaves the viewer status at
                // CheckModelOnServer, with no generation and no download.
                switch (viewerWrapper.CheckconvertionExistsOnServer())
                {
                    //Model need to regnerate
                    case (int)EvrevelViewerInterface.clsViewerWrapper.SCRIPT_RESULT.NEED_REGERATION:
                        GenerateViewerModelRemote(viewerWrapper);
                        break;

                    //dowload an up to date version of the model.
                    case (int)EvrevelViewerInterface.clsViewerWrapper.SCRIPT_RESULT.MODEL_EXIST:
                        DownlaodViewerModelRemote(viewerWrapper);
                        break;

                    //Model is ready to vissualize.
                    case (int)EvrevelViewerInterface.clsViewerWrapper.SCRIPT_RESULT.MODEL_READY:
                        DownloadViewerModelRemoteFinished(viewerWrapper);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// The generate viewer model remote.
        /// </summary>
        /// <param name="remoteWorker">
        /// The remote worker.
        /// </param>
        private void GenerateViewerModelRemote(EvrevelViewerInterface.clsViewerWrapper remoteWorker)
        {
            this.connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Generating3DRemoteModel);

            remoteWorker.GenerateWireFrame = EvrevelViewerInterface.clsViewerWrapper.WireFrame.SpacesOnly;
            remoteWorker.Generate3DModelFinished += GenerateViewerModelRemoteFinished;
            remoteWorker.Generate3DModelAsync(true);

        }

        /// <summary>
        /// The generate viewer model remote finished.
        /// </summary>
        /// <param name="para">
        /// The para.
        /// </param>
        private void GenerateViewerModelRemoteFinished(object para)
        {
            EvrevelViewerInterface.clsViewerWrapper result = (EvrevelViewerInterface.clsViewerWrapper)para;
            DownlaodViewerModelRemote(result);
        }

        /// <summary>
        /// The downlaod viewer model remote.
        /// </summary>
        /// <param name="remoteWorker">
        /// The remote worker.
        /// </param>
        private void DownlaodViewerModelRemote(EvrevelViewerInterface.clsViewerWrapper remoteWorker)
        {
            this.connection.NotifyViewerModelStatus(ViewerModelFileGenerationStatus.Downloading3DRemoteModel);
            remoteWorker.Download3DModelFinished += this.DownloadViewerModelRemoteFinished;
            remoteWorker.Download3DModelAsync(remoteWorker.ConversionModelName);
        }

        /// <summary>
        /// The download viewer model remote finished.
        /// </summary>
        /// <param name="para">
        /// The para.
        /// </param>
        private void DownloadViewerModelRemoteFinished(object para)
        {
            // Only this remote path clears the control. The local finish handler never clears it.
            if (this.controlForBackgroundWorker != null)
            {
                this.controlForBackgroundWorker = null;
            }

            var viewerWrapper = (EvrevelViewerInterface.clsViewerWrapper)para;
            connection.ValidViewerModel(viewerWrapper.ConversionModelName);
         }

        /// <summary>
    /// The initialize local database base.
    /// A local database is stored in a separate directory.
    /// The files can be recognized by their "*.EDM" extention.
    /// </summary>
    /// <param name="localParmeters">
    /// The localParmeters.
    /// </param>
    /// <returns>
    /// </returns>
    private bool InitializeLocalDatabase(EDMLocalModelConnectionParameters localParmeters, bool loadQuerySchema)
        {
            string dblocation = localParmeters.DbPath;
            string dbname = localParmeters.TargetWorkSpace;
            string dbpassord = localParmeters.Password;
            string userName = localParmeters.UserName;
            string groupName = localParmeters.GroupName;
            string password = localParmeters.Password;

            // Set license information
            this.expressDataManager.SetInternalDataString("EDM_LICENSE", string.Empty, string.Empty, LICENSE);

            // The database file is recognised by the name <dbname>.EDM. It is created, together
            // with its folder, only when that file is missing.
            if (System.IO.File.Exists($"{dblocation}\\{dbname}.EDM") == false)
            {
                if (!Directory.Exists(dblocation))
                {
                    Directory.CreateDirectory(dblocation);
                }

                if (this.CreateDatabase(dblocation, dbname) == false)
                {
                    return false;
                }
            }

            // On failure the connection type has not been set to local yet, so CloseConnection
            // does nothing at this point.
            if (this.InitializeLocalConnection(dblocation, dbname, dbpassord, userName, groupName, password) == false)
            {
                this.CloseConnection();
                return false;
            }

            this.expressDataManagerAdmin.UseRemoteQuerySettings(this.expressDataManager);
            // The type is set before SetInitialParameters, because SetModel reads it to assign
            // rights.
            connection.ConnectionType = EDMConnectionType.EDMLocal;

            if (loadQuerySchema)
            {
                this.LoadQuerySchemaFiles(dblocation);
            }

            if (this.SetInitialParameters() == false)
            {
                return false;
            }

            // When executing locally we need to create a configuration as edmiserver solution do not have one
            this.expressDataManagerAdmin.CreateXMLConfiguration(
                DEFAULTSCHEMA,
                "<ex:configuration xsi:schemaLocation=\"urn:iso.org:standard:10303:part(28):version(2):xmlschema:common  http://www.iai-tech.org/ifcXML/IFC2x3/FINAL/configuration.xsd\" ex:id=\"i-ifc2x3\"> <ex:option ex:inheritance=\"true\" ex:exp-type=\"unspecified\" ex:exp-attribute=\"double-tag\" ex:flatten=\"false\" ex:sparse=\"true\" ex:tagless=\"false\" ex:naming-convention=\"preserve-case\"/> <ex:type ex:select=\"NUMBER\" ex:map=\"xs:double\"/> </ex:configuration>",
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty);

            this.CheckForErrors(expressDataManagerAdmin);

            this.CreateWorkspaceIfNotExists(localParmeters.TargetWorkSpace);

            return true;
        }


        /// <summary>
        /// The initialize local connection.
        /// </summary>
        /// <param name="dblocation">
        /// The dblocation.
        /// </param>
        /// <param name="dbname">
        /// The dbname.
        /// </param>
        /// <param name="dbpassord">
        /// The dbpassord.
        /// </param>
        /// <param name="userName">
        /// The user Name.
        /// </param>
        /// <param name="groupName">
        /// The group Name.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool InitializeLocalConnection(
            string dblocation,
            string dbname,
            string dbpassord,
            string userName,
            string groupName,
            string password)
        {
            this.expressDataManager.InitialiseForLocalDB(dblocation, dbname, dbpassord, string.Empty, userName, groupName, password);

            // Only database corruption gets recovery. Any other init error is thrown by
            // CheckForErrors in the else branch.
            if (expressDataManager.GetLastError == (int)RemoteError.LIBERR_DB_CORRUPTION)
            {
                // DB file is corupt, remove existing file.
                Directory.Delete(dblocation, true); //Need to delete folder ad recreate it, as directory permissions wont let us delete individual db files.
                Directory.CreateDirectory(dblocation);
                if (this.CreateDatabase(dblocation, dbname))
                {
                    // The result of this second init is never checked, so the method returns true
                    // even if it fails.
                    this.expressDataManager.InitialiseForLocalDB(dblocation, dbname, dbpassord, string.Empty, userName, groupName, password);
                }
                else
                {
                    throw new EdmManagerException(Language.GetLang("LANG_FAILED_TO_CREATE_DB"));
                }
            }
            else
            {
                this.CheckForErrors(expressDataManager);
            }

            return true;
        }

        /// <summary>
        /// The configure edm connection.
        /// </summary>
        private bool SetInitialParameters()
        {
            this.InitEdmManagers();

            this.connection.Query.UseRemoteQuerySettings(this.expressDataManager);
            this.connection.Query.Schema = DEFAULTSCHEMA;

            // We need a default model as well, otherwise we can not query the system for workspaces and models
            if (this.CreateModelIfNotExists("DataRepository", "Dummy") == false)
            {
                return false;
            }

            this.SetModel("DataRepository", "Dummy");

            return true;
        }

        /// <summary>
        /// Must be done both when using a telepost and a local connection
        /// </summary>
        private void InitEdmManagers()
        {
            // First create the dummy target workspace/model to overcome the "missing targetmodel" error, perhaps they should be the same after all?
            this.expressDataManager.Repository = "SystemRepository";
            this.expressDataManager.Model = "ExpressDataManager";

            // The admin object copies the query object's settings, so both must be initialised
            // first. InitializeLocalDatabase copies them again after the local connection is
            // opened.
            this.expressDataManagerAdmin.UseRemoteQuerySettings(this.expressDataManager);

            this.expressDataManagerAdmin.Schema = DEFAULTSCHEMA;
            this.CheckForErrors(expressDataManagerAdmin);
        }

        /// <summary>
        /// The create database.
        /// </summary>
        /// <param name="dblocation">
        /// The dblocation.
        /// </param>
        /// <param name="dbname">
        /// The dbname.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool CreateDatabase(string dblocation, string dbname)
        {
            this.expressDataManagerAdmin.SetInternalDataString("EDM_LICENSE", string.Empty, string.Empty, LICENSE);
            this.expressDataManagerAdmin.CreateDatabase(dblocation, dbname, LOCAL_DB_PASSWORD);
            this.CheckForErrors(expressDataManagerAdmin);
            try
            {
                // Both schemas must load into a new database. On any failure or exception the
                // half-built database is closed and deleted, so it never stays behind without
                // schemas.
                if (!LoadSchema(workingdir + @"\IFC2X3_Final.exp"))
                {
                    DeleteDatabase(dblocation, dbname);
                    return false;
                }

                if (!LoadSchema(workingdir + @"\ModelServerSchema.expx"))
                {
                    DeleteDatabase(dblocation, dbname);
                    return false;
                }
            }
            catch (Exception)
            {
                DeleteDatabase(dblocation, dbname);
                throw;
            }

            return true;
        }

        /// <summary>
        /// The delete database.
        /// </summary>
        /// <param name="dblocation">
        /// The dblocation.
        /// </param>
        /// <param name="dbname">
        /// The dbname.
        /// </param>
        private void DeleteDatabase(string dblocation, string dbname)
        {
            this.expressDataManagerAdmin.CloseDatabase(LOCAL_DB_PASSWORD);
            this.CheckForErrors(expressDataManagerAdmin);
            this.expressDataManagerAdmin.DeleteDatabase(dblocation, dbname, LOCAL_DB_PASSWORD);
            this.CheckForErrors(expressDataManagerAdmin);
        }

        /// <summary>
        /// The load schema.
        /// </summary>
        /// <param name="schema">
        /// The schema.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool LoadSchema(string schema)
        {
            // LoadSchema never returns false because errors throw. The false branches in
            // CreateDatabase therefore never run, and cleanup happens only through the catch.
            this.expressDataManagerAdmin.DefineExpressSchema(schema, string.Empty, false, true);
            if (this.expressDataManagerAdmin.GetLastError != (int)RemoteError.NO_ERROR)
            {
                throw new EdmManagerException(Language.GetLang("LANG_FAILED_TO_LOAD_SCHEMA").FormatWith(schema, this.expressDataManagerAdmin.GetLastErrorText));
            }

            return true;
        }


        /// <summary>
        /// Loads the query schema files located in the working directory.
        /// </summary>
        /// <param name="dblocation">
        /// The database location.
        /// </param>
        private void LoadQuerySchemaFiles(string dblocation)
        {
            // These files are read from the install directory. A missing file throws in
            // LoadQuerySchema and stops the remaining files from loading. dblocation is not used
            // here.
            var files = new string[8] { @"galtenix_properties.qex", @"galteNix.qex", @"Check_01_RFPBUILDING.qex", @"IFCEditFunctions.qex", @"equipment_check.qexx", @"torvoza_edm.qex", @"IFCSegmentFunctions.qexx", @"Setup.qexx" };

            foreach (var file in files)
            {
                var path = Path.Combine(workingdir, file);
                LoadQuerySchema(path);
            }
        }

        /// <summary>
        /// The load query schema.
        /// </summary>
        /// <param name="querySchema">
        /// The query schema.
        /// </param>
        private void LoadQuerySchema(string querySchema)
        {
            if (!File.Exists(querySchema))
            {
                throw new EdmManagerException(Language.GetLang("LANG_SCHEMA_FILE_DOES_NOT_EXIST").FormatWith(querySchema));
            }

            string log = Infrastructure.FileSystemHelper.GetTempFileName("log");
            // A positive return code, a compiler error or even a compiler warning all stop
            // loading, so a query schema that raises any warning blocks the local connection.
            if (this.expressDataManagerAdmin.DefineQuerySchema(querySchema, log, false, false) > 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_FAILED_TO_LOAD_QUERY_SCHEMA").FormatWith(querySchema, this.expressDataManagerAdmin.GetLastErrorText));
            }

            if (this.expressDataManagerAdmin.CompilerErrors > 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_ERRORS_COMPILING_QUERY_SCHEMA").FormatWith(querySchema, File.ReadAllText(log)));
            }

            if (this.expressDataManagerAdmin.CompilerWarnings > 0)
            {
                throw new EdmManagerException(Language.GetLang("LANG_WARNINGS_COMPILING_QUERY_SCHEMA").FormatWith(querySchema, File.ReadAllText(log)));
            }
        }

        /// <summary>
        /// Initializes the EDMI connection for the current configuration. 
        /// </summary>
        private void InitEDMIConnection()
        {
            // Every new connection starts with ConnectionType None and a fresh RemoteQuery, until
            // one of the Initialize methods sets it up.
            var execInfo = new EDMIQueryExecInfo()
                               {
                                   Username = this.project.User.UserName,
                                   Groupname = this.project.Constructor,
                                   FirstName = this.project.User.FirstName,
                                   LastName = this.project.User.LastName,
                                   Email = this.project.User.Email,
                                   Role = "34-21 17: Planner",
                                   Organization = "galteNix AS"
                               };

            connection = new EDMIConnection(execInfo)
            {
                Query = new RemoteQuery(),
                ConnectionType = EDMConnectionType.None,
                ExceptionHandler = project.ShellWindow as IEdmExceptionHandler
            };
        }

        /// <summary>
        /// The check for errors.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="expectedErrorExplanation">
        /// Optional error message to be inserted into relevant error exception
        /// </param>
        private void CheckForErrors(edmiCOMapi source, string expectedErrorExplanation = null)
        {
            if (source.GetLastError != (int)RemoteError.NO_ERROR)
            {
                throw string.IsNullOrWhiteSpace(expectedErrorExplanation) ?
                    new EdmException(source):
                    new EdmException(source, expectedErrorExplanation);
            }
        }
        #endregion

        #region Common properties to both types of connections (local/telepost)

        /// <summary>
        /// Gets the type of connection. That is local/telepost
        /// </summary>
        public EDMConnectionType ConnectionType
        {
            get
            {
                return this.connection.ConnectionType;
            }
        }

        /// <summary>
        /// Returns the last connection type connected to.
        /// If no connection has ever been made returns None
        /// </summary>
        public EDMConnectionType PreviousConnectionType
        {
            get
            {
                var result = EDMConnectionType.None;

                int stored = this.project.ReadRegistryProjectIntPreference("IfcLastConnectionType");
                // Zero or a negative stored value maps to None, so None has to keep the value 0.
                if (stored > 0)
                {
                    result = (EDMConnectionType)stored;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the controller for 3d viewer and model download.
        /// </summary>
        public EDMIConnection Connection
        {
            get
            {
                return this.connection;
            }
        }
        #endregion Common properties to both types of connections (local/telepost)
    }
}
