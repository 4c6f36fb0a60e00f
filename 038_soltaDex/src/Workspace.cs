using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace soltaDex
{
    /// <summary>
    /// A workspace (EDM repository) on a server: its name, instance id and the aggregate that lists
    /// its models. The models are read from the server on first use and kept by name.
    /// </summary>
    public class Workspace : edmiClass
    {
        internal Server MServer;
        internal string MWorkspaceName;
        internal long MWorkspaceId;
        internal long MModelsAggrId;
        internal bool MExistsOnServer;
        internal string WorkspaceUID;
        internal Collection MModelsCollection = new Collection();
        private bool MModelsLoaded;

        internal Workspace(Server Server)
        {
            MServer = Server;
        }

        internal Workspace(Server Server, string WorkspaceName) : this(Server)
        {
            MWorkspaceName = WorkspaceName;
        }

        public Server Server { get { return MServer; } }

        public string Name { get { return MWorkspaceName; } }

        public string Text { get { return MWorkspaceName; } }

        /// <summary>Renaming the object points it at another workspace; its model list is read again.</summary>
        public string WorkspaceName
        {
            get { return MWorkspaceName; }
            set
            {
                MWorkspaceName = value;
                MModelsLoaded = false;
                MModelsCollection.Clear();
            }
        }

        public long WorkspaceId { get { return MWorkspaceId; } }

        internal long SetWorkspaceId { set { MWorkspaceId = value; } }

        public long ModelsAggrId { get { return MModelsAggrId; } }

        public Collection ModelsCollection
        {
            get
            {
                if (!MModelsLoaded)
                    LoadModelData();
                return MModelsCollection;
            }
        }

        public Model[] Models { get { return ModelsCollection.Cast<Model>().ToArray(); } }

        /// <summary>The models by name (as Server.WorkspacesList gives the workspaces).</summary>
        public System.Collections.Generic.Dictionary<string, Model> ModelsList
        {
            get { return Models.ToDictionary(m => m.Name); }
        }

        /// <summary>
        /// Reads the workspace's row (id and models aggregate) from the server's repository list.
        /// An unknown name leaves LastErrorCode at 19006.
        /// </summary>
        public void Refresh()
        {
            int startIndex = 1;
            int hits = 0;
            var condition = "xpfStringToUppercase(Name) = '" + Strings.Replace(Strings.UCase(MWorkspaceName), "'", "''") + "'";
            var rst = new ResultHandle(MServer.ServerConnection, edmiSelectInstances(MServer.ServerConnection.Handle, "SystemRepository", "ExpressDataManager", "EDM_REPOSITORY", condition, "Name, Created, Models", "", ref startIndex, ref hits));
            MLastErrorCode = edmiErrorQuery();
            if (MLastErrorCode != 0)
            {
                MLastErrorText = "Workspace:Refresh. Failed to read workspace '" + MWorkspaceName + "'. " + Marshal.PtrToStringAnsi(edmiErrorText((int)MLastErrorCode));
                return;
            }
            if (edmiRowCount(rst.Handle) == 0)
            {
                MExistsOnServer = false;
                MLastErrorCode = 19006;
                MLastErrorText = "Workspace '" + MWorkspaceName + "' does not exist.";
                return;
            }
            MWorkspaceId = edmiRowInstanceId(rst.Handle, 1);
            MModelsAggrId = edmiCellInt(rst.Handle, 1, 3);
            MExistsOnServer = true;
            MModelsLoaded = false;
            MModelsCollection.Clear();
        }

        /// <summary>Opens the workspace of that name (or this one's) by reading it from the server.</summary>
        public void OpenWorkspace(string WorkspaceName = "", int OpenMode = 1)
        {
            if (!string.IsNullOrEmpty(WorkspaceName))
                this.WorkspaceName = WorkspaceName;
            Refresh();
            if (MLastErrorCode != 0)
                throw new EDMException("soltaDex::Workspace:OpenWorkspace. " + MLastErrorText, MLastErrorCode);
        }

        /// <summary>Fills the model list from the workspace's models aggregate, one Model per name.</summary>
        internal void LoadModelData()
        {
            MModelsCollection.Clear();
            int startIndex = 1;
            int count = 0;
            var rst = new ResultHandle(MServer.ServerConnection, edmiSelectAggrInstances(MServer.ServerConnection.Handle, checked((int)MModelsAggrId), "", "Name", "", ref startIndex, ref count));
            string errorText = "Workspace:LoadModelData. Failed to read the models of workspace '" + MWorkspaceName + "'.";
            edmiErrorTest(ref errorText);
            for (int row = 1; row <= edmiRowCount(rst.Handle); row++)
            {
                var modelName = Marshal.PtrToStringAnsi(edmiCellString(rst.Handle, row, 1));
                if (!MModelsCollection.Contains(modelName))
                    MModelsCollection.Add(new Model(this, modelName), modelName);
            }
            MModelsLoaded = true;
        }

        public void RefreshModelsData()
        {
            MModelsLoaded = false;
            LoadModelData();
        }

        /// <summary>Creates the model on the server and returns it from the re-read model list.</summary>
        public Model CreateModel(string ModelName, string Schema, edmiContext.edmiCreatModelOptions Options)
        {
            new Model(this).CreateModel(ModelName, Schema, (int)Options);
            RefreshModelsData();
            return (Model)MModelsCollection[ModelName];
        }

        public void RenameModel(string OldModelName, string NewModelName)
        {
            MServer.RenameModel(MWorkspaceName, OldModelName, NewModelName);
        }

        public void DeleteModel(string ModelName)
        {
            MServer.DeleteModel(MWorkspaceName, ModelName);
        }
    }

    /// <summary>A query (service) schema on a server, tied to the EXPRESS schema it queries.</summary>
    public class ServiceSchema : edmiSchema
    {
        internal ServiceSchema(Server Server, string SchemaUID) : base(Server, SchemaUID)
        {
        }
    }

    /// <summary>A service (query function) that a model space offers; kept by name.</summary>
    public class Service : edmiClass
    {
    }

    /// <summary>A server connection context (a native EDM handle).</summary>
    internal class ServerHandle
    {
        internal ServerHandle(IntPtr Handle)
        {
            this.Handle = Handle;
        }

        internal IntPtr Handle { get; private set; }
    }

    /// <summary>A query context; queries run in the context of the server connection they were made on.</summary>
    internal class QueryHandle
    {
        internal QueryHandle(ServerHandle Server)
        {
            this.Server = Server;
        }

        internal ServerHandle Server { get; private set; }

        internal IntPtr Handle { get { return Server.Handle; } }
    }
}

namespace soltaDex.edmiCOM
{
    /// <summary>File protection given to a checked-out file.</summary>
    public enum CommonProtectionModes
    {
        OwnerReadWriteOtherRead,
    }
}
