/*
 * Loads the add-in options from three stores into bindable properties and writes them back when
 * OKCommand runs. The registry holds the export image size and the room bounding-box flag. The
 * current project's preferences hold the area unit, forced change tracking and the three room
 * tolerances. The document's project information holds the model name, login prompt and auto-login
 * details. Save writes in reverse: the document inside one Revit transaction, then the registry,
 * then the database preferences (admins only), then it closes the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Autodesk.Revit.DB;
using Desktop.Common.Registry;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Images;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Views;
using Languages;
using Infrastructure;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class OptionsWindowViewModel : ViewModelBase
    {
        public OptionsWindowViewModel(Document doc)
        {
            AddInLocation = GetType().Assembly.Location;
            Version = GaltenixInfo.GetVersion();
            // The order matters: index 0 is square meters and index 1 is square feet. Loading and
            // Save compare against these positions, not the text, so the translated strings can
            // change freely.
            AreaUnits = new List<string>() { Language.GetLang("LANG_SQUARE_METERS"), Language.GetLang("LANG_SQUARE_FEETS") };
            ImageSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800);
            UseBoundingBoxRoomExport = Registry.ReadBoolean(Registry.Key.RoomBoudingBoxExport);
            // Without a current project, IsAdmin stays false, SelectedAreaUnit stays null and the
            // tolerances stay 0. Save then skips every database preference, because it checks the
            // project and IsAdmin too.
            if (ProjectBase.CurrentInstance != null)
            {
                IsAdmin = ProjectBase.CurrentInstance.CurrentUser.IsAddonAdmin;
                // Only a stored "SF", in any letter case, selects square feet; an empty or any
                // other value selects square meters.
                SelectedAreaUnit = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("area-unit").ToUpperInvariant() == "SF" ? AreaUnits[1] : AreaUnits[0];
                // Only the exact text "1" turns the flag on; "0", empty or anything else reads as
                // off.
                ForceTrackChanges = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("revit-force-track-changes") == "1";

                double tol;
                // The value is parsed with en-US rules, so "0.05" reads as 0.05 even where the
                // culture uses a decimal comma. Save writes with the invariant culture, which uses
                // the same point. A missing or unparsable value gives 0.0.
                RoomCeilingTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-ceiling-tolerance"), NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-us"), out tol) ? tol : 0.0;
                RoomFloorTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-floor-tolerance"), NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-us"), out tol) ? tol : 0.0;
                RoomBoundryTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-boundary-tolerance"), NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-us"), out tol) ? tol : 0.0;
            }

            // Without a document, DocumentActive stays false and the model name, login prompt,
            // server, database and auto-login keep their defaults.
            if (doc != null)
            {
                var projectInformationManager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(doc));
                ModelName = projectInformationManager.GetModelName();
                DocumentActive = true;
                PromptLogin = projectInformationManager.PromptLoginOnDocumentOpen;
                Server = projectInformationManager.Server;
                Database = projectInformationManager.Database;
                AutoLogin = projectInformationManager.AutoLogin;
            }
            // The command captures the constructor's document, so Save writes to the document the
            // values were read from, or skips that part when it was null.
            OKCommand = new DelegateCommand(a => Save(doc));
        }

        public string ModelName { get; set; }

        public IList<string> AreaUnits { get; set; }
        public int ImageSize { get; set; }

        public string Version { get; private set; }
        public string AddInLocation { get; private set; }
        public bool IsAdmin { get; private set; }

        public bool DocumentActive { get; private set; }

        public DelegateCommand OKCommand { get; private set; }

        public string SelectedAreaUnit { get; set; }

        public bool ForceTrackChanges { get; set; }

        public bool PromptLogin { get; set; }

        public string Username { get; set; }

        public string Server { get; set; }

        public string Database { get; set; }

        public bool AutoLogin { get; set; }

        public double RoomCeilingTolerance { get; set; }

        public double RoomFloorTolerance { get; set; }

        public double RoomBoundryTolerance { get; set; }

        public bool UseBoundingBoxRoomExport { get; set; }

        public string WindowTitle
        {
            get { return Language.GetLang("LANG_GALTENIX_PLUGIN_OPTIONS"); }
        }

        public System.Windows.Media.ImageSource Image
        {
            // The logo lives in the Core assembly's image resources, which ResourceMethods reads.
            get { return Torvoza.Galtenix.Resources.ResourceMethods.GetGaltenixLogo(); }
        }

        public void Save(Document doc)
        {
            // With no document only the project information is skipped; the registry and
            // database values are still saved and the window closes.
            if (doc != null)
            {
            var projectInformationManager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(doc));
            // Project information may only change inside an open Revit transaction, so every write
            // below sits between Start and CommitWithChecks.
            var transaction = RevitUtils.InitializeTransaction(doc);
            transaction.Start("Set galteNix preferences");

            if (transaction.HasStarted())
            {
                // Each property below is written only when it differs from what the manager
                // currently reads, so unchanged values cause no document edits.
                projectInformationManager.SaveOptions();
                if (ModelName != projectInformationManager.GetModelName())
                {
                    projectInformationManager.SetModelName(ModelName);
                }
                if (PromptLogin != projectInformationManager.PromptLoginOnDocumentOpen)
                {
                        projectInformationManager.PromptLoginOnDocumentOpen = PromptLogin; 
                }
                // Turning auto-login on stores the connection of the current project; turning it
                // off clears server, database and project id with the flag. When the flag is
                // unchanged, the stored connection is left as it is.
                if (AutoLogin != projectInformationManager.AutoLogin)
                {
                    if (AutoLogin)
                        SaveAutoLoginInformation(projectInformationManager);
                    else
                        RemoveAutoLoginInformation(projectInformationManager);
                }
            }

            transaction.CommitWithChecks(doc);
            }

            Registry.WriteInt(Registry.Key.ExportImageSize, ImageSize);
            Registry.WriteBoolean(Registry.Key.RoomBoudingBoxExport, UseBoundingBoxRoomExport);

            // Only an addon admin with an open project writes database preferences; for other
            // users, edits to these fields are dropped.
            if (ProjectBase.CurrentInstance != null && IsAdmin)
            {
                string oldPref = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("area-unit").ToUpper();
                // Writes only when the unit changed. Example: the stored value is "sf" and the
                // user picked AreaUnits[0]; "SF" matches the first clause, so an empty string is
                // stored, which loading reads back as square meters.
                if ((oldPref == "SF" && SelectedAreaUnit == AreaUnits[0]) ||
                    (oldPref != "SF" && SelectedAreaUnit == AreaUnits[1]))
                {
                    ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("area-unit", SelectedAreaUnit == AreaUnits[1] ? "SF" : string.Empty);
                }

                string oldForceTrackPref = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("revit-force-track-changes");
                // The stored text is compared the same way loading reads it, so an empty stored
                // value counts as off.
                if ((oldForceTrackPref == "1" && !ForceTrackChanges) ||
                    (oldForceTrackPref != "1" && ForceTrackChanges))
                {
                    ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-force-track-changes", ForceTrackChanges ? "1" : "0");

                    // update plugin now
                    GaltenixRevitPlugin.Plugin.CheckForceTrackChanges();
                }

                // Tolerances are written on every admin save, changed or not, as invariant-culture
                // text such as "0.05".
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-ceiling-tolerance", RoomCeilingTolerance.ToString(CultureInfo.InvariantCulture));
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-floor-tolerance", RoomFloorTolerance.ToString(CultureInfo.InvariantCulture));
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-boundary-tolerance", RoomBoundryTolerance.ToString(CultureInfo.InvariantCulture));

            }

            // Runs on every path, including no document and non-admin users.
            Close();
        }

        private void RemoveAutoLoginInformation(RevitExternalProjectInformationAttributeManager manager)
        {
            manager.Server = null;
            manager.Database = null;
            manager.ProjectId = null;
            manager.AutoLogin = false;
        }

        private void SaveAutoLoginInformation(RevitExternalProjectInformationAttributeManager manager)
        {
            // Without an open project there is no connection to store, so nothing is changed.
            ProjectBase project = ProjectBase.CurrentInstance;
            if (project == null)
                return;
            // These come from the project open at save time, not from the Server and Database
            // properties bound to the window.
            manager.Server = project.Connection.Host;
            manager.Database = project.Connection.Database;
            manager.ProjectId = project.Id;
            manager.AutoLogin = true;
        }
    }
}
