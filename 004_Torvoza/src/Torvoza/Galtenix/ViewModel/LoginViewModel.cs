using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Windows;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Credentials;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.Library;
using RegistryKey = Desktop.Common.Registry.Registry.Key;
using Registry = Desktop.Common.Registry.Registry;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

namespace Torvoza.Galtenix.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// Logs a user in to a galteNix database in two steps, as the VO login does: connect, load the
    /// user and the projects he may see; with more than one project the list is shown and a second
    /// press takes the chosen one. The projects, app data and user come from the program's
    /// IProjectBuilder. A failed step leaves its message in ErrorText.
    /// Built for a window it reads the last login (user, server, database and their lists) from the
    /// registry, and a password saved in the credential store for that user and server, and saves
    /// them again after a login; built with the program's arguments (a tool without a window) it
    /// reads and saves nothing, and the caller sets the four fields.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        private readonly string applicationName;
        private readonly IProjectBuilder projectBuilder;
        private readonly IMessageBoxService messageBoxService;
        private readonly ICredentialsHelper credentialsHelper;
        private readonly List<string> servers;
        private readonly List<string> databases;

        private string username = string.Empty;
        private string password = string.Empty;
        private string selectedServer = string.Empty;
        private string selectedDatabase = string.Empty;
        private string errorText = string.Empty;
        private bool passwordFromStore;
        private bool loginDetailsVisible = true;
        private cSQLConnection connection;

        public LoginViewModel(string applicationName, IProjectBuilder projectBuilder, IMessageBoxService messageBoxService)
            : this(applicationName, projectBuilder, messageBoxService, new CredentialsHelper())
        {
            this.username = Registry.ReadString(RegistryKey.Username);
            this.selectedServer = Registry.ReadString(RegistryKey.ServerName);
            this.selectedDatabase = Registry.ReadString(RegistryKey.Database);
            this.servers.AddRange((Registry.ReadStringArray(RegistryKey.ServerList) ?? new string[0]).OrderBy(x => x));
            this.databases.AddRange((Registry.ReadStringArray(RegistryKey.DatabaseList) ?? new string[0]).OrderBy(x => x));
            this.LoadStoredPassword();
        }

        /// <summary>
        /// For a program without a window (args: its command line, which holds the login only
        /// through the caller): the plug-in project builder, nothing read from or saved to the
        /// registry or the credential store.
        /// </summary>
        public LoginViewModel(string applicationName, string[] args)
            : this(applicationName, new PluginProjectBuilder(), new MessageBoxService(), null)
        {
        }

        private LoginViewModel(string applicationName, IProjectBuilder projectBuilder, IMessageBoxService messageBoxService, ICredentialsHelper credentialsHelper)
        {
            this.applicationName = applicationName;
            this.projectBuilder = projectBuilder;
            this.messageBoxService = messageBoxService;
            this.credentialsHelper = credentialsHelper;
            this.servers = new List<string>();
            this.databases = new List<string>();
            this.Login = new DelegateCommand(this.PerformLogin, this.CanLogin);
            this.CancelLogin = new DelegateCommand(this.CloseLogin);
        }

        /// <summary>Raised when a project is chosen and the login is done.</summary>
        public event EventHandler LoginCompleteEvent;

        public DelegateCommand Login { get; }

        public DelegateCommand CancelLogin { get; }

        public string AppVersion => "v." + GaltenixInfo.GetInformationalVersion();

        public string Username
        {
            get { return this.username; }
            set
            {
                this.username = value;
                this.LoadStoredPassword();
                this.Login.RaiseCanExecuteChanged();
            }
        }

        public string Password
        {
            get { return this.password; }
            set
            {
                this.password = value;
                this.passwordFromStore = false;
                this.Login.RaiseCanExecuteChanged();
            }
        }

        public string SelectedServer
        {
            get { return this.selectedServer; }
            set
            {
                this.selectedServer = value;
                this.LoadStoredPassword();
                this.Login.RaiseCanExecuteChanged();
            }
        }

        public string SelectedDatabase
        {
            get { return this.selectedDatabase; }
            set
            {
                this.selectedDatabase = value;
                this.Login.RaiseCanExecuteChanged();
            }
        }

        public string[] Servers => this.servers.ToArray();

        public string[] Databases => this.databases.ToArray();

        public string ErrorText => this.errorText;

        public Visibility ErrorTextVisibility => string.IsNullOrEmpty(this.errorText) ? Visibility.Collapsed : Visibility.Visible;

        public Visibility LoginDetailsVisibility => this.loginDetailsVisible ? Visibility.Visible : Visibility.Collapsed;

        public Visibility ProjectsVisibility => this.loginDetailsVisible ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>The projects the user may see, after the first step; null before or after a failure.</summary>
        public List<ProjectBase> Projects { get; private set; }

        public ProjectBase SelectedProject { get; set; }

        public BaseAppData AppData { get; private set; }

        public Domain.User User { get; private set; }

        /// <summary>
        /// A saved password was found for the remembered user on the remembered server, so the login
        /// can run without the window.
        /// </summary>
        public bool AutoLogin => this.passwordFromStore && this.CanLogin(null);

        public void OnAutoLogin()
        {
            this.PerformLogin(null);
            // With several projects the first (as the list preselects it) is taken.
            if (!this.loginDetailsVisible)
            {
                this.PerformLogin(null);
            }
        }

        public bool CanLogin(object param)
        {
            return !string.IsNullOrEmpty(this.username) && !string.IsNullOrEmpty(this.password)
                && !string.IsNullOrEmpty(this.selectedServer) && !string.IsNullOrEmpty(this.selectedDatabase);
        }

        /// <summary>The chosen project once the login is done, else null.</summary>
        public ProjectBase GetSelectedProject() => this.SelectedProject;

        /// <summary>Connects with the fields as they are and returns the projects, or null when that fails.</summary>
        public List<ProjectBase> GetProjects()
        {
            return this.Connect() ? this.Projects : null;
        }

        public void PerformLogin(object param)
        {
            // The first press connects; with several projects a second press takes the chosen one.
            if (this.loginDetailsVisible)
            {
                if (!this.Connect())
                {
                    return;
                }
                this.SaveLogin();
                if (this.Projects.Count > 1)
                {
                    this.loginDetailsVisible = false;
                    this.OnPropertyChanged(nameof(this.Projects));
                    this.OnPropertyChanged(nameof(this.SelectedProject));
                    this.OnPropertyChanged(nameof(this.LoginDetailsVisibility));
                    this.OnPropertyChanged(nameof(this.ProjectsVisibility));
                    return;
                }
            }

            // Every project entry is logged with the program and its version (the client passes no name).
            CSQLQuery.ExecuteNoneQuery(this.connection, "INSERT INTO user_log (project_id, client) VALUES(?,?)", this.SelectedProject.Id, (this.applicationName + " " + GaltenixInfo.GetVersion()).Trim());
            this.LoginCompleteEvent?.Invoke(this, EventArgs.Empty);
            this.Close();
        }

        public void CloseLogin(object param)
        {
            // No project tells the caller that the login was cancelled.
            this.SelectedProject = null;
            this.Close();
        }

        private bool Connect()
        {
            this.SetError(string.Empty);
            this.Projects = null;
            this.SelectedProject = null;

            // The user name and server are lowercased; password and database only trimmed, as they
            // may be case sensitive.
            string user = this.username.Trim().ToLower();
            string server = this.selectedServer.Trim().ToLower();
            string database = this.selectedDatabase.Trim();
            SecureString securePassword = ToSecureString(this.password.Trim());

            var newConnection = new cSQLConnection();
            if (!newConnection.ConnectAllParams("prisatra", user, securePassword, server, database))
            {
                string detail = newConnection.Error?.Message ?? string.Empty;
                if (detail.Contains("password authentication failed"))
                {
                    this.SetError(Language.GetLang("LANG_BAD_PASSWORD"));
                }
                else if (detail.Contains("No such host is known") || detail.Contains("The requested name is valid, but no data of the requested type was found"))
                {
                    this.SetError(Language.GetLang("LANG_CONNECTION_ERROR_TRANSLATE_HOST_NAME"));
                }
                else if (detail.Contains("Failed to establish a connection to"))
                {
                    this.SetError(Language.GetLang("LANG_CONNECTION_ERROR_CONNECT_TO_SERVER"));
                }
                else
                {
                    this.SetError(Language.GetLang("LANG_UNABLE_TO_CONNECT") + (string.IsNullOrEmpty(detail) ? string.Empty : " (" + detail + ")"));
                }
                return false;
            }

            Domain.User currentUser = this.projectBuilder.GetCurrentUser(user, securePassword, newConnection);
            if (currentUser == null)
            {
                newConnection.Close();
                this.SetError(Language.GetLang("LANG_NOT_ALLOWED_IN_THIS_DB"), true);
                return false;
            }

            newConnection.UserFullName = currentUser.FirstName + " " + currentUser.LastName;
            newConnection.UserEmail = currentUser.Email;
            BaseAppData appData = this.projectBuilder.GetAppData(newConnection, server, database, currentUser);
            List<ProjectBase> projects = this.projectBuilder.GetSelectedProjects(appData, currentUser, newConnection);
            if (projects == null || projects.Count == 0)
            {
                newConnection.Close();
                this.SetError(Language.GetLang("LANG_INVALID_GALTENIX_DATABASE"), true);
                return false;
            }

            this.connection = newConnection;
            this.User = currentUser;
            this.AppData = appData;
            this.Projects = projects;
            this.SelectedProject = projects[0];
            return true;
        }

        /// <summary>The login values go back to where the window reads them (not for a tool without a window).</summary>
        private void SaveLogin()
        {
            if (this.credentialsHelper == null)
            {
                return;
            }
            string user = this.username.Trim().ToLower();
            string server = this.selectedServer.Trim().ToLower();
            string database = this.selectedDatabase.Trim();
            Registry.WriteString(RegistryKey.Username, user);
            Registry.WriteString(RegistryKey.ServerName, server);
            Registry.WriteString(RegistryKey.Database, database);
            if (!this.servers.Contains(server))
            {
                this.servers.Add(server);
            }
            if (!this.databases.Contains(database))
            {
                this.databases.Add(database);
            }
            Registry.WriteStringArray(RegistryKey.ServerList, this.servers.ToArray());
            Registry.WriteStringArray(RegistryKey.DatabaseList, this.databases.ToArray());
            this.credentialsHelper.SaveCredentials(user, ToSecureString(this.password.Trim()), server);
        }

        private void LoadStoredPassword()
        {
            if (this.credentialsHelper == null || string.IsNullOrEmpty(this.username) || string.IsNullOrEmpty(this.selectedServer))
            {
                return;
            }
            string stored = Infrastructure.Helpers.PasswordHelper.ConvertToUnsecureString(
                this.credentialsHelper.RetrieveCredentials(this.selectedServer.Trim().ToLower(), this.username.Trim().ToLower()).Password);
            if (!string.IsNullOrEmpty(stored))
            {
                this.password = stored;
                this.passwordFromStore = true;
            }
        }

        private void SetError(string text, bool showBox = false)
        {
            // With a window, a database the user may not use is also told in a message box, as the VO login does.
            if (showBox && this.credentialsHelper != null)
            {
                this.messageBoxService.Error(text);
            }
            this.errorText = text;
            this.OnPropertyChanged(nameof(this.ErrorText));
            this.OnPropertyChanged(nameof(this.ErrorTextVisibility));
        }

        private static SecureString ToSecureString(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            secure.MakeReadOnly();
            return secure;
        }
    }
}
