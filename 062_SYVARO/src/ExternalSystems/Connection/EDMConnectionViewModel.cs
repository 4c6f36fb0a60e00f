using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.View;
using PermissionLevel = Domain.PermissionLevel;

namespace Torvoza.Galtenix.ViewModel
{
    using Language = Torvoza.Galtenix.Language.Language;
    using IfcConfiguration = Vo.Library.IfcConfiguration;

    /// <summary>
    /// The model connection dialog (014 ProjectWindow.IfcLogin, 062 ConnectToModelCommand): picks the kind of
    /// connection, logs in, then the workspace, the model and the IFC configuration, and hands the connection to
    /// the project as EDMConnectionManager.Reconnect does with the stored values.
    /// </summary>
    public class EDMConnectionViewModel : ViewModelBase<EDMConnectionView>
    {
        private readonly Project project;
        private EDMConnectionManager manager;
        private EDMConnectionType connectionType;
        private string selectedWorkspace;

        public EDMConnectionViewModel(EDMConnectionView view, Project project) : base(view)
        {
            this.project = project;
            // The model store is offered only to users with model store rights, as Reconnect checks them.
            ConnectionTypes = project.CurrentUser.ModelStoreRights != PermissionLevel.None
                ? new List<EDMConnectionType> { EDMConnectionType.EDMModelServer, EDMConnectionType.EDMModelStore, EDMConnectionType.EDMLocal }
                : new List<EDMConnectionType> { EDMConnectionType.EDMModelServer, EDMConnectionType.EDMLocal };
            Configurations = IfcConfiguration.GetConfigurationNames(project.Connection).Select(x => x.Name).ToList();
            SelectedConfiguration = project.ReadRegistryProjectPreference("IfcLastUsedConfiguration");
            var previous = (EDMConnectionType)Math.Max(0, project.ReadRegistryProjectIntPreference("IfcLastConnectionType"));
            ConnectionType = ConnectionTypes.Contains(previous) ? previous : ConnectionTypes[0];

            ConnectCommand = new DelegateCommand(Connect);
            OkCommand = new DelegateCommand(Ok);
            CancelCommand = new DelegateCommand(Close);
        }

        public IList<EDMConnectionType> ConnectionTypes { get; }

        /// <summary>
        /// Choosing a kind loads its stored parameters (the project's preferences) and drops an earlier log-in.
        /// </summary>
        public EDMConnectionType ConnectionType
        {
            get { return connectionType; }
            set
            {
                connectionType = value;
                Parameters = value == EDMConnectionType.EDMLocal ? new EDMLocalModelConnectionParameters(project)
                    : value == EDMConnectionType.EDMModelStore ? (EDMConnectionParameters)new EDMModelStoreConnectionParameters(project)
                    : new EDMModelServerConnectionParameters(project);
                manager = null;
                Workspaces = new List<string>();
                Models = new List<string>();
                Notify(() => ConnectionType);
                Notify(() => Parameters);
                Notify(() => CanEditLogin);
                Notify(() => IsConnected);
            }
        }

        public EDMConnectionParameters Parameters { get; private set; }

        /// <summary>
        /// Only the model server's log-in is typed in; the model store's comes from the application settings and
        /// the local database's is fixed.
        /// </summary>
        public bool CanEditLogin => ConnectionType == EDMConnectionType.EDMModelServer;

        public bool IsConnected => manager != null;

        public IList<string> Workspaces { get; private set; }

        public string SelectedWorkspace
        {
            get { return selectedWorkspace; }
            set
            {
                selectedWorkspace = value;
                Parameters.SelectWorkSpace = value;
                Models = manager != null && !string.IsNullOrEmpty(value) ? manager.GetWorkSpaceModels(value) : new List<string>();
                Notify(() => SelectedWorkspace);
                Notify(() => Models);
            }
        }

        public IList<string> Models { get; private set; }

        public string SelectedModel
        {
            get { return Parameters.SelectModel; }
            set
            {
                Parameters.SelectModel = value;
                Notify(() => SelectedModel);
            }
        }

        public IList<string> Configurations { get; }

        public string SelectedConfiguration { get; set; }

        public DelegateCommand ConnectCommand { get; }
        public DelegateCommand OkCommand { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Logs in with the parameters shown and lists the workspaces; the local database has its one workspace.
        /// </summary>
        private void Connect()
        {
            try
            {
                var candidate = EDMConnectionManager.CreateWithNewConnection(project);
                var local = Parameters as EDMLocalModelConnectionParameters;
                bool connected = local != null ? candidate.InitializeLocalDatabase(local) : Parameters.IsValid && candidate.InitializeTCPConnection(Parameters);
                if (!connected)
                {
                    Error(Language.GetLang("LANG_UNABLE_TO_CONNECT"));
                    return;
                }

                manager = candidate;
                Workspaces = local != null ? new List<string> { local.TargetWorkSpace } : manager.GetAllWorkSpaces();
                Notify(() => Workspaces);
                Notify(() => IsConnected);
                var model = Parameters.SelectModel;
                SelectedWorkspace = Workspaces.Contains(Parameters.SelectWorkSpace) ? Parameters.SelectWorkSpace : Workspaces.FirstOrDefault();
                SelectedModel = Models.Contains(model) ? model : Models.FirstOrDefault();
            }
            catch (EdmManagerException e)
            {
                manager = null;
                Error(e.Message);
            }
        }

        /// <summary>
        /// Opens the chosen model, remembers the choice and hands the connection with its configuration to the project.
        /// </summary>
        private void Ok()
        {
            // Nothing to open before a log-in.
            if (manager == null)
            {
                return;
            }

            try
            {
                if (!manager.SetModel(SelectedWorkspace, SelectedModel))
                {
                    Error(Language.GetLang("LANG_UNABLE_TO_CONNECT"));
                    return;
                }

                var configuration = string.IsNullOrEmpty(SelectedConfiguration) ? null : IfcConfiguration.GetConfiguration(project.Connection, SelectedConfiguration);
                if (configuration == null)
                {
                    Error(Language.GetLang("LANG_NO_VALID_CONFIGURATION_EXISTS"));
                    return;
                }

                Parameters.SavePreferences(project);

                manager.SetProjectConnection(configuration);
                manager.UpdateViewerModel(false);
                Close();
            }
            catch (EdmManagerException e)
            {
                Error(e.Message);
            }
        }
    }
}
