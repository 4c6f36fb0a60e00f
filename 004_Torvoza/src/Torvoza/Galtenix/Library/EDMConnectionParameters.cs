/*
 * Holds the settings for connecting to an EDM server. The abstract base fixes the IFC2X3 schema
 * and derives a workspace name from the project. Two subclasses fill host, port, credentials and
 * model from different project preference keys: the server variant reads and writes its values
 * under "EDM_Server_" keys, while the model-store variant picks a user name by the current user's
 * model-store rights and decrypts the stored password. IsValid and CanReconnect tell callers
 * whether enough fields are set, and EdmSegmentHelper.GetConnection consumes an instance.
 */
using Domain;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Library
{
    public abstract class EDMConnectionParameters
    {
        protected EDMConnectionParameters(ProjectBase project)
        {
            SchemaName = "IFC2X3";

            var targetWorkspace = "{0}__{1}__{2}".FormatWith(project.ServerName, project.DatabaseName, project.Number);
            // Dots in any of the three parts become underscores; for example, a server name
            // "srv.x" appears as "srv_x" in the workspace name.
            targetWorkspace = targetWorkspace.Replace(".", "_");
            TargetWorkSpace = targetWorkspace;
            // SelectWorkSpace starts equal to the target. The server subclass overwrites it from
            // preferences and the model-store subclass leaves it as is. GetConnection opens
            // workspaces by TargetWorkSpace only.
            SelectWorkSpace = TargetWorkSpace;
        }

        public string SchemaName { get; private set; }
        public string UserName { get; set; }
        public string GroupName { get; set; }
        public string Password { get; set; }
        public string HostName { get; set; }
        public string Port { get; set; }
        public string TargetWorkSpace { get; protected set; }
        public string SelectWorkSpace { get; set; }
        public string SelectModel { get; set; }

        /// <summary>
        /// Requires user name, password, host, target workspace and port to be non-null and
        /// non-empty. GroupName and SelectModel are not checked, and Port is not checked to be
        /// numeric, so GetConnection's Convert.ToInt32 can still throw on it.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return
                    !string.IsNullOrEmpty
                    (
                        UserName
                    ) &&
                    !string.IsNullOrEmpty
                    (
                        Password
                    ) &&
                    !string.IsNullOrEmpty
                    (
                        HostName
                    ) &&
                    !string.IsNullOrEmpty
                    (
                        TargetWorkSpace
                    ) &&
                    !string.IsNullOrEmpty
                    (
                        Port
                    );
            }
        }

        public abstract void SavePreferences(ProjectBase project);
    }

    public class EDMModelServerConnectionParameters : EDMConnectionParameters
    {
        /// <summary>
        /// Each property is read from the same key that SavePreferences writes it back to, so a
        /// load followed by a save round-trips all seven values.
        /// </summary>
        public EDMModelServerConnectionParameters(ProjectBase project) : base(project)
        {
            UserName = project.GetPreferenceValue("EDM_Server_UserName");
            GroupName = project.GetPreferenceValue("EDM_Server_UserGroup");
            Password = project.GetPreferenceValue("EDM_Server_Password");
            HostName = project.GetPreferenceValue("EDM_Server_Host");
            Port = project.GetPreferenceValue("EDM_Server_Port");
            SelectModel = project.GetPreferenceValue("EDM_Server_Model");
            SelectWorkSpace = project.GetPreferenceValue("EDM_Server_WorkSpace");
        }

        public override void SavePreferences(ProjectBase project)
        {
            project.WriteRegistryProjectPreference("EDM_Server_UserName", UserName);
            project.WriteRegistryProjectPreference("EDM_Server_UserGroup", GroupName);
            project.WriteRegistryProjectPreference("EDM_Server_Password", Password);
            project.WriteRegistryProjectPreference("EDM_Server_Host", HostName);
            project.WriteRegistryProjectPreference("EDM_Server_Port", Port);
            project.WriteRegistryProjectPreference("EDM_Server_Model", SelectModel);
            project.WriteRegistryProjectPreference("EDM_Server_WorkSpace", SelectWorkSpace);
        }
    }

    public class EDMModelStoreConnectionParameters : EDMConnectionParameters
    {
        public EDMModelStoreConnectionParameters(ProjectBase project) : base(project)
        {
            // Read rights (3) select the read user and write rights (1) the write user; any other value leaves
            // UserName null, so nothing else is loaded and IsValid is false.
            if (project.CurrentUser.ModelStoreRights == PermissionLevel.Read)
            {
                UserName = project.GetPreferenceValue("edm_ms_read_username");
            }
            else if (project.CurrentUser.ModelStoreRights == PermissionLevel.Write)
            {
                UserName = project.GetPreferenceValue("edm_ms_write_username");
            }

            if (!string.IsNullOrEmpty(UserName))
            {
                GroupName = project.GetPreferenceValue("edm_ms_groupname");
                // The stored value is passed through SimpleEncryption.DecryptStringAES with KEY
                // before use, and it is only read when a user name was found.
                Password = SimpleEncryption.DecryptStringAES(project.GetPreferenceValue("edm_ms_pw"), KEY);
                HostName = project.GetPreferenceValue("edm_ms_host");
                Port = project.GetPreferenceValue("edm_ms_port");
                SelectModel = project.GetPreferenceValue("edm_ms_default_model");
            }
        }

        public const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        /// <summary>
        /// Adds to IsValid the need for a default model name, which is read from
        /// "edm_ms_default_model".
        /// </summary>
        public bool CanReconnect
        {
            get { return IsValid && !string.IsNullOrEmpty(SelectModel); }
        }

        /// <summary>
        /// Writes nothing, so changes made to a model-store instance are not persisted by this
        /// call.
        /// </summary>
        public override void SavePreferences(ProjectBase project)
        {
        }
    }
}
