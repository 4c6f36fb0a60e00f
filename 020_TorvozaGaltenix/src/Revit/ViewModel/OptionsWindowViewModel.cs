/*
 * Backs the add-in options window by reading current settings from three places: the local
 * registry (export image size, bounding-box room export), the open project's preferences (area
 * unit, forced change tracking, three room tolerances), and the Revit document's project
 * information (model name, login prompt, auto-login server and database). The view binds to the
 * public properties. OKCommand passes the same document back to Save, which writes each group back
 * to where it came from and closes the window. Project preferences are loaded only when a project
 * is open and written back only when the user is an add-on admin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using Autodesk.Revit.DB;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Images;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Preferences;
using Torvoza.Galtenix.Addins.OccurrenceSync;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.ProjectInformation;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Integration.Concepts.Configurations;
using Infrastructure.DI;
using System.Windows.Controls;
using Integration.Concepts;
using Integration.Concepts.AggregateOccurrence;
using Torvoza.Galtenix.Addins.Syncing;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.Addins;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class OptionsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The document may be null. In that case the project-information properties keep their
        /// defaults and DocumentActive stays false.
        /// </summary>
        public OptionsWindowViewModel(Document doc)
        {
            AddInLocation = GetType().Assembly.Location;
            Version = GaltenixInfo.GetVersion();

            // The order matters: index 0 is square meters and index 1 is square feet. Both the
            // constructor and Save map SelectedAreaUnit to and from the stored value by these two
            // indices.
            AreaUnits = new List<string> { Language.Language.GetLang("LANG_SQUARE_METERS"), Language.Language.GetLang("LANG_SQUARE_FEETS") };
            // 800 is passed as the fallback value for when the registry holds no image size.
            ImageSize = Registry.ReadInt(Registry.Key.ExportImageSize, 800);
            UseBoundingBoxRoomExport = Registry.ReadBoolean(Registry.Key.RoomBoudingBoxExport);           

            if (ProjectBase.CurrentInstance != null)
            {

                IsAdmin = ProjectBase.CurrentInstance.CurrentUser.IsAddonAdmin;
                var areaUnit = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("area-unit");
                // Any stored value other than "SF" in any letter case, such as "sm" or an empty
                // string, selects square meters.
                SelectedAreaUnit = areaUnit.ToUpper() == "SF" ? AreaUnits[1] : AreaUnits[0];
                // Only the exact string "1" counts as enabled; "0", "true" or any other text reads
                // as false.
                ForceTrackChanges = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("revit-force-track-changes") == "1";

                double tryParse;
                // The tolerances are parsed with the en-US culture, so "0.25" reads as 0.25
                // whatever the Windows locale, and text that does not parse gives 0. Unlike the
                // lookups above, these go through the project's own GetPreferenceValue rather than
                // AppData.
                RoomCeilingTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-ceiling-tolerance"), NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out tryParse) ? tryParse : 0;
                RoomFloorTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-floor-tolerance"), NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out tryParse) ? tryParse : 0;
                RoomBoundryTolerance = double.TryParse(ProjectBase.CurrentInstance.GetPreferenceValue("revit-boundary-tolerance"), NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-us"), out tryParse) ? tryParse : 0;                
            }

            if (doc != null)
            {
                // The manager reads the add-in settings kept in the document's project
                // information. Save builds a new one instead of keeping this instance.
                var manager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(doc));
                ModelName = manager.GetModelName();
                DocumentActive = true;
                PromptLogin = manager.PromptLoginOnDocumentOpen;
                Server = manager.Server;
                Database = manager.Database;
                AutoLogin = manager.AutoLogin;                
            }

            // The document captured here is the one Save receives, so the settings go back to the
            // same document the window was opened for.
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

        #region Language
        public string WindowTitle => Language.Language.GetLang("LANG_GALTENIX_PLUGIN_OPTIONS");
        #endregion

        /// <summary>
        /// Each read creates a new ResourceManager and converts the bitmap again, returning a fresh
        /// ImageSource every time.
        /// </summary>
        public System.Windows.Media.ImageSource Image
        {
            get
            {
                var galtenixImages = new ResourceManager("Torvoza.Galtenix.Resources.Images", Assembly.GetAssembly(typeof(Torvoza.Galtenix.Resources.Images)));
                var bitmap = (System.Drawing.Bitmap)galtenixImages.GetObject("galtenix_pos");
                return bitmap.ToImageSource();
            }
        }

        /// <summary>
        /// Runs in order: project information inside a Revit transaction, then the local registry
        /// values, then the admin-only project preferences, and finally Close.
        /// </summary>
        public void Save(Document doc)
        {
            // A null document skips only the project information; the registry and database
            // preferences are still written and the window closes.
            if (doc != null)
            {
            var manager = new RevitExternalProjectInformationAttributeManager(new RevitIdlingCommandData(doc));
            // Project information may only be changed inside a transaction. The manager writes
            // below run only when Start succeeded, while CommitWithChecks is called in either
            // case.
            var transaction = doc.InitializeTransaction();
            transaction.Start("Set galteNix preferences");

            if (transaction.HasStarted())
            {
                manager.SaveOptions();

                // Each document setting is written only when it differs from what the document
                // already holds, so unchanged values cause no write.
                if (ModelName != manager.GetModelName())
                {
                    manager.SetModelName(ModelName);
                }

                if (PromptLogin != manager.PromptLoginOnDocumentOpen)
                {
                    manager.PromptLoginOnDocumentOpen = PromptLogin;
                }

                // Switching auto-login on copies the current connection and project id into the
                // document. Switching it off clears server, database and project id and stores
                // false.
                if (AutoLogin != manager.AutoLogin)
                {
                    if (AutoLogin)
                    {
                        SaveAutoLoginInformation(manager);
                    }
                    else
                    {
                        RemoveAutoLoginInformation(manager);
                    }
                }
            }
            transaction.CommitWithChecks(doc);          
            }

            // Registry values are written for every user, admin or not, and whether or not a
            // document is open.
            Registry.WriteInt(Registry.Key.ExportImageSize, ImageSize);
            Registry.WriteBoolean(Registry.Key.RoomBoudingBoxExport, UseBoundingBoxRoomExport);

            // Non-admins change only document and registry settings, and the project-wide
            // preferences are left as they are.
            if (ProjectBase.CurrentInstance != null && IsAdmin)
            {
                var areaUnit = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("area-unit").ToUpper();
                // Writes only on a real change: stored "SF" with square meters selected, or
                // anything else with square feet selected. Square feet is stored as "SF" and
                // square meters as an empty string.
                if ((areaUnit == "SF" && SelectedAreaUnit == AreaUnits[0]) || (areaUnit != "SF" && SelectedAreaUnit == AreaUnits[1]))
                {
                    ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("area-unit", SelectedAreaUnit == AreaUnits[1] ? "SF" : string.Empty);
                }


                // The selection is compared against the stored value so that
                // CheckForceTrackChanges runs only when the setting actually flips.
                var forceTrackChanges = ProjectBase.CurrentInstance.AppData.GetPreferenceValue("revit-force-track-changes") == "1";
                if (forceTrackChanges != ForceTrackChanges)
                {
                    ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-force-track-changes", ForceTrackChanges ? "1" : "0");
                    GaltenixRevitPlugin.Plugin.CheckForceTrackChanges();
                }

                // The three tolerances are rewritten on every admin save. They use the invariant
                // culture, whose decimal point matches the en-US parsing in the constructor, so a
                // stored "0.25" reads back as 0.25.
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-ceiling-tolerance", RoomCeilingTolerance.ToString(CultureInfo.InvariantCulture));
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-floor-tolerance", RoomFloorTolerance.ToString(CultureInfo.InvariantCulture));
                ProjectBase.CurrentInstance.AppData.SetDatabasePreferenceValue("revit-boundary-tolerance", RoomBoundryTolerance.ToString(CultureInfo.InvariantCulture));
            }

            Close();
        }

        /// <summary>
        /// Leaves the document with no stored server, database or project id and with auto-login
        /// off.
        /// </summary>
        private void RemoveAutoLoginInformation(RevitExternalProjectInformationAttributeManager manager)
        {
            manager.Server = null;
            manager.Database = null;
            manager.ProjectId = null;
            manager.AutoLogin = false;
        }

        private void SaveAutoLoginInformation(RevitExternalProjectInformationAttributeManager manager)
        {
            // Takes its values from the current project connection; it does nothing if no project
            // is open.
            var projectInstance = ProjectBase.CurrentInstance;
            if (projectInstance == null)
            {
                return;
            }
            manager.Server = projectInstance.Connection.Host;
            manager.Database = projectInstance.Connection.Database;
            manager.ProjectId = projectInstance.Id;
            manager.AutoLogin = true;
        }
    }
}
