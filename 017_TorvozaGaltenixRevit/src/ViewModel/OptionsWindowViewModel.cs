/*
 * Backs the options window. The constructor loads current values from three places: the registry
 * (export image size and bounding-box room export), the current project's preferences when a
 * project instance exists, and the document's project information when a document is given.
 * OKCommand passes the same document to Save. Save writes project information back only for values
 * that changed, then writes the registry values and, for admins only, the project preferences, and
 * closes the window.
 */
#region Namespaces

using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Reflection;
using System.Windows.Interop;
using System.Drawing;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;
using Torvoza.Wpf;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class OptionsWindowViewModel : ViewModelBase
    {
        public OptionsWindowViewModel(Document doc)

        {
            // The path the executing assembly was loaded from, shown to the user as the add-in
            // location.
            AddInLocation = Assembly.GetExecutingAssembly().Location;
            Version = GaltenixInfo.GetVersion();
            // Order matters: index 0 stands for square meters (stored as an empty preference), and
            // index 1 for square feet (stored as "SF"). Both the constructor and Save compare by
            // these indices.
            AreaUnits = new List<string> { "Square meters", "Square feets" };
            // 800 is passed as the default for a missing image-size value.
            ImageSize = Registry.ReadInt(Torvoza.Galtenix.Classes.Registry.Key.ExportImageSize, 800);
            UseBoundingBoxRoomExport = Registry.ReadBoolean(Torvoza.Galtenix.Classes.Registry.Key.RoomBoudingBoxExport);

            if (CSProject.CurrentInstance != null)
            {
                // Only an AdmRights value of exactly 1 grants admin, and Save writes project
                // preferences only for admins.
                IsAdmin = CSProject.CurrentInstance.CurrentUser.AdmRights == 1;

                // Upper-casing makes "sf" and "SF" both select square feet; any other stored value
                // selects square meters.
                SelectedAreaUnit = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit").ToUpper() == "SF" ? AreaUnits[1] : AreaUnits[0];

                // Only the exact string "1" enables forced change tracking.
                ForceTrackChanges = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-force-track-changes") == "1";
                // Parsed with en-US rules, so "0.05" reads as 0.05 and "1,000" as 1000 whatever
                // the system locale. An empty or unparsable value gives 0.
                RoomBoundryTolerance = !decimal.TryParse(CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-boundary-tolerance"), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CreateSpecificCulture("en-us"), out decimal val) ? 0 : val;
            }

            if (doc != null)
            {
                RevitExternalProjectInformationAttributeManager projInfoMan = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(doc));

                ModelName = projInfoMan.GetModelName();

                // Stays false when no document is open, together with an empty model name.
                DocumentActive = true;
                PromptLogin = projInfoMan.PromptLoginOnDocumentOpen;

            }

            // The lambda captures the document, so Save writes to the same document the values
            // were read from; the command parameter is ignored.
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

        /// <summary>
        /// Gets or sets a value indicating whether [prompt login].
        /// </summary>
        /// <value>
        /// <c>true</c> if [prompt login]; otherwise, <c>false</c>.
        /// </value>
        public bool PromptLogin { get; set; }

        public decimal RoomBoundryTolerance { get; set; }

        public System.Boolean UseBoundingBoxRoomExport { get; set; }

        public System.Windows.Media.ImageSource Image
        {

            get
            {
                // A new ResourceManager is created on every read of Image. The bitmap is converted
                // to a WPF ImageSource for binding.
                System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("Torvoza.Galtenix.Resources.Images", System.Reflection.Assembly.GetAssembly(typeof(Torvoza.Galtenix.Resources.Images)));
                System.Drawing.Bitmap bmp = (System.Drawing.Bitmap)res_man.GetObject("galtenix_pos");

                return bmp.ToImageSource();
            }
        }


        /// <summary>
        /// Saves the specified doc.
        /// </summary>
        /// <param name="doc">The document.</param>
        public void Save(Document doc)
        {
            // Without a document only the project information is skipped; registry and database
            // preferences are still saved and the window closes.
            if (doc != null)
            {

            RevitExternalProjectInformationAttributeManager projInfoMan = new RevitExternalProjectInformationAttributeManager(new RevitIdelingCommandData(doc));

            var t = RevitUtils.InitializeTransaction(doc);
            t.Start("Set galteNix preferences");
            if (t.HasStarted())
            {
                // Each value is written only when it differs from the stored one, so unchanged
                // fields cause no edits inside the transaction.
                if (ModelName != projInfoMan.GetModelName())
                    projInfoMan.SetModelName(ModelName);

                if (PromptLogin != projInfoMan.PromptLoginOnDocumentOpen)
                    projInfoMan.PromptLoginOnDocumentOpen = PromptLogin;
            }

            RevitUtils.CommitWithChecks(t, doc);
            }

            // Registry values are saved for every user, whatever their admin rights and whether or
            // not a document is open.
            Registry.WriteInt(Torvoza.Galtenix.Classes.Registry.Key.ExportImageSize, ImageSize);
            Registry.WriteBoolean(Torvoza.Galtenix.Classes.Registry.Key.RoomBoudingBoxExport, UseBoundingBoxRoomExport);

            if (CSProject.CurrentInstance != null && IsAdmin)
            {
                string unit = CSProject.CurrentInstance.CsAppData.GetPreferenceValue("area-unit").ToUpper();
                // Writes only when the selection differs from the stored unit. Example: stored
                // "SF" with square meters chosen writes an empty string; stored empty with square
                // feet chosen writes "SF".
                if ((unit == "SF" && SelectedAreaUnit == AreaUnits[0]) || (unit != "SF" && SelectedAreaUnit == AreaUnits[1]))
                    CSProject.CurrentInstance.CsAppData.SetPreferenceValue("area-unit", SelectedAreaUnit == AreaUnits[1] ? "SF" : string.Empty);

                // On a change, writes "1" or "0" and then lets the plugin re-check the setting at
                // once.
                if ((CSProject.CurrentInstance.CsAppData.GetPreferenceValue("revit-force-track-changes") == "1") != ForceTrackChanges)
                {
                    CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revit-force-track-changes", ForceTrackChanges ? "1" : "0");

                    GaltenixRevitPlugin.Plugin.CheckForceTrackChanges();
                }

                // Always written for admins, using the invariant culture, so 0.5 becomes "0.5".
                // The en-US parse in the constructor reads that back unchanged.
                CSProject.CurrentInstance.CsAppData.SetPreferenceValue("revit-boundary-tolerance", RoomBoundryTolerance.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }


            // Closing happens after every save step, with or without a document or admin rights.
            Close();

        }
    }
}
