/*
 * Holds connection settings for a local EDM model database. These include fixed credentials and
 * workspace names, and a database path built under the user's application data folder. The
 * selected model name is loaded from and saved to a project registry preference.
 */
using System;
using System.IO;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ProjectLibrary
{
    public class EDMLocalModelConnectionParameters : Torvoza.Galtenix.Library.EDMConnectionParameters
    {
        public EDMLocalModelConnectionParameters(ProjectBase project) : base(project)
        {
            this.BaseFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                         "galtenix",
                                          "edm_galtenix");
            // For example, a project number of " 42 " yields
            // ApplicationData/galtenix/edm_galtenix/ServerName/DatabaseName/42, because Trim
            // removes the padding.
            this.DbPath = System.IO.Path.Combine(this.BaseFilePath, project.ServerName, project.DatabaseName, project.Number.Trim());

            UserName = "superuser";
            Password = "<password>";
            GroupName = string.Empty;
            TargetWorkSpace = "galtenix";
            SelectWorkSpace = "galtenix";
            // Defaults to an empty string when no preference exists. The key must stay identical
            // to the one SavePreferences writes.
            SelectModel = project.ReadRegistryProjectPreference("EDM_Local_Model", "");
        }

        public string DbPath { get; protected set; }

        public string BaseFilePath { get; protected set;}

        public override void SavePreferences(ProjectBase project)
        {
            project.WriteRegistryProjectPreference("EDM_Local_Model", SelectModel);
        }
    }
}
