/*
 * Hosts a 3D engine control inside a borderless, non-top-level form and exposes a GUID-based API
 * for showing, hiding, coloring, selecting and framing IFC objects in a loaded model. A path given
 * to SetTargetModel starts a load, and the browser's BrowserChanged event then resets all cached
 * state. Only a finished load of an active streaming project sets isInitialized, which most public
 * methods check before touching the model. Engine selections are passed out through
 * AfterSelectedGuid, while a context menu rebuilt on each opening drives navigation, quality and
 * screenshot settings. Viewpoints come from named viewpoints in the file, from object extents, or
 * from avatar poses cached on view switches, and a single named clip plane is added and removed as
 * views change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using Evrevel.Enterprise;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Math;

namespace Integration.IfcViewer
{
    /// <summary>
    /// Embeddable viewer form that wraps an EnterpriseControl and keeps the per-model state needed
    /// between calls: the initialization flag, the cached buildings, saved avatar poses and the
    /// recorded original colors.
    /// </summary>
    public class EvrevelViewerForm : Form
    {
        /// <summary>
        /// Signature of the selection notification: the IFC GUID of the selected product and the
        /// type name its GetTypeName returns.
        /// </summary>
        public delegate void ViewerSelectionChanged(string guid, string type);

        /// <summary>
        /// Signature of the notification raised when a load finishes.
        /// </summary>
        public delegate void ViewerReadyHandler();

        /// <summary>
        /// Raised from AfterSelect for engine selections of IfcProduct objects, but not while
        /// suspendNotify is set during a programmatic deselect.
        /// </summary>
        public event ViewerSelectionChanged AfterSelectedGuid;

        /// <summary>
        /// Raised on every LoadFinished event, even when no active streaming project was found and
        /// the form stays uninitialized, so handlers can call IsInitialized to tell the two cases
        /// apart.
        /// </summary>
        public event ViewerReadyHandler ViewerReady;

        /// <summary>
        /// Transition styles a caller can request through NavigationStyle; its setter only maps
        /// Animate and Teleport to engine transition names.
        /// </summary>
        public enum NavigationType
        {
            Animate,
            Teleport,
            // The style 008's navigation handler sets when the viewer is ready (orbit with the
            // right mouse button): the engine's own navigation type, so no transition is set.
            RightMouseOrbit
        }

        /// <summary>
        /// Passed together with DeveloperKey to SetDeveloperKey in the constructor before any model
        /// is loaded.
        /// </summary>
        private const string DeveloperName = "Torvoza AS";

        private const string DeveloperKey = "YOUR_EVREVEL_DEVELOPER_KEY";

        /// <summary>
        /// Registry name under which the single clip plane is stored in the model, so
        /// RemoveCurrentClipPlane can find it later without holding a reference.
        /// </summary>
        private const string ClipPlaneName = "Current::ClipPlane";
        /// <summary>
        /// Set only after a LoadFinished event for an active streaming project, and cleared by
        /// every BrowserChanged event, CloseOmxModel and disposal; it guards nearly every call into
        /// the model.
        /// </summary>
        private bool isInitialized;

        /// <summary>
        /// Menu entries kept as fields so contextMenu_Opening can refill their submenus and update
        /// their check marks each time the menu opens.
        /// </summary>
        private ToolStripMenuItem navigationMenu;
        private ToolStripMenuItem collisonMenu;
        private ToolStripMenuItem headlightMenu;
        private ToolStripMenuItem transitionMenu;
        private ToolStripMenuItem imageMenu;
        private ToolStripMenuItem showWireFrameMenu;
        private ToolStripMenuItem performanceMenu;

        /// <summary>
        /// Name passed to the previous SetViewPoint call; it is null before the first call, so that
        /// call saves no pose.
        /// </summary>
        private string prevViewpointName;
        /// <summary>
        /// Avatar poses saved when leaving the Perspective or Plan view; they stay null until first
        /// saved, and _getViewpointFromCached treats null as "nothing cached".
        /// </summary>
        private Rotation4 previousPerspectiveOrientation;
        private Vec3 previousPerspectivePosition;
        private Rotation4 previousPlanOrientation;
        private Vec3 previousPlanPosition;
        /// <summary>
        /// True only while ResetColor deselects an object itself, so AfterSelect does not report
        /// that deselection to listeners.
        /// </summary>
        private bool suspendNotify;

        /// <summary>
        /// Backing flag for Wired, kept even while uninitialized so show and hide calls know
        /// whether to touch the wireframe layer.
        /// </summary>
        private bool lWired;
        /// <summary>
        /// Whether the wireframe layer is used; setting it shows or hides the whole wireframe model
        /// at once, but only once a model is initialized, otherwise the value is just stored.
        /// </summary>
        public bool Wired
        {
            get
            {
                return lWired;
            }

            set
            {
                lWired = value;

                if (this.isInitialized)
                {
                    if (lWired)
                    {
                        this.EnterpriseControl.GetBrowser().GetModel().Wired().Show();
                    }
                    else
                    {
                        this.EnterpriseControl.GetBrowser().GetModel().Wired().Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Whether show and hide calls act on the solid layer; the constructor sets it true.
        /// </summary>
        private bool Solid { get; set; }

        /// <summary>
        /// Color each product had before ColorObjects first recolored it, keyed by GUID; later
        /// recolorings of the same GUID keep the first recorded value.
        /// </summary>
        public Dictionary<string, Color> OldColors { get; set; } = new Dictionary<string, Color>();

        /// <summary>
        /// Lazily filled cache behind Buildings; cleared whenever the model changes or is closed.
        /// </summary>
        private IfcBuilding[] buildings;

        #region Form stuff

        /// <summary>
        /// TopLevel is turned off so the form can be placed inside another control as a child; it
        /// must be set before the form is shown.
        /// </summary>
        public EvrevelViewerForm()
        {
            TopLevel = false;
            // A missing native library shows up either directly as DllNotFoundException or wrapped
            // in TargetInvocationException when thrown through reflection, so both are caught and
            // turned into a user warning instead of an unhandled crash.
            try
            {
                InitializeComponent();
            }
            catch (TargetInvocationException e) when (e.InnerException is DllNotFoundException)
            {
                ShowCorruptInstallWarning();
            }
            catch (DllNotFoundException)
            {
                ShowCorruptInstallWarning();
            }

            // On disposal the model is disposed before the control that owns it, and isInitialized
            // is cleared between the two.
            Disposed += (sender, args) =>
            {
                if (EnterpriseControl != null)
                {
                    ((IDisposable)EnterpriseControl.GetBrowser().GetModel())?.Dispose();
                    isInitialized = false;
                    EnterpriseControl.Dispose();
                }
            };

            // The menu is built before any model exists; its items only become active once
            // contextMenu_Opening sees an initialized model.
            BuildContextMenu();
            this.EnterpriseControl.SetDeveloperKey(DeveloperName, DeveloperKey);
            this.EnterpriseControl.GlobalRenderSettings().AntiAliasing = true;
            // All load progress and errors arrive through this handler, which is where the form
            // becomes initialized.
            this.EnterpriseControl.GetBrowser().BrowserChanged += BrowserChanged;

            // Runs before any model is loaded, so the Wired setter only stores false here.
            this.Wired = false;
            this.Solid = true;
        }

        /// <summary>
        /// Starts an asynchronous load; an empty path is ignored, and the form becomes usable only
        /// after BrowserChanged reports LoadFinished.
        /// </summary>
        public void SetTargetModel(string viewerModelPath)
        {
            if (viewerModelPath.Equals(""))
            {
                return;
            }

            this.EnterpriseControl.GetBrowser().LoadURL(viewerModelPath);
        }

        /// <summary>
        /// Write-only setter that does nothing until a model is initialized; values other than
        /// Animate and Teleport leave the transition type unchanged.
        /// </summary>
        public NavigationType NavigationStyle
        {
            set
            {
                if (!this.isInitialized)
                {
                    return;
                }

                switch (value)
                {
                    case NavigationType.Animate:
                        this.NavigationObject.CurrentTransitionType = "ANIMATE";
                        break;
                    case NavigationType.Teleport:
                        this.NavigationObject.CurrentTransitionType = "TELEPORT";
                        break;
                }
            }
        }

        /// <summary>
        /// Looked up afresh on each use, so it always refers to the navigation object of whatever
        /// model the browser currently holds.
        /// </summary>
        private Navigation NavigationObject => EnterpriseControl.GetBrowser().GetModel().GetNavigationObject();

        /// <summary>
        /// Navigation and transition entries start empty and are filled on each opening. Items
        /// whose choice matters carry it in their Name (HIGH, MEDIUM, LOW, SAVE_TO_FILE), which the
        /// shared click handlers switch on.
        /// </summary>
        private void BuildContextMenu()
        {
            navigationMenu = contextMenu.Items.Add(Languages.Language.GetLang("LANG_NAVIGATION_MODE")) as ToolStripMenuItem;
            transitionMenu = contextMenu.Items.Add(Languages.Language.GetLang("LANG_TRANSITION_MODE")) as ToolStripMenuItem;
            performanceMenu = contextMenu.Items.Add(Languages.Language.GetLang("LANG_PERFORMANCE")) as ToolStripMenuItem;
            performanceMenu.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    new ToolStripMenuItem(Languages.Language.GetLang("LANG_BEST_QUALITY"), null, performanceMenu_Click, "HIGH"),
                    new ToolStripMenuItem(Languages.Language.GetLang("LANG_MEDIUM_QUALITY"), null, performanceMenu_Click, "MEDIUM"),
                    new ToolStripMenuItem(Languages.Language.GetLang("LANG_BEST_PERFORMANCE"), null, performanceMenu_Click, "LOW")
                });
            showWireFrameMenu = contextMenu.Items.Add("Space Wire Frame", null,
                this.showWireFrameMenu_Click) as ToolStripMenuItem;
            headlightMenu = contextMenu.Items.Add(Languages.Language.GetLang("LANG_HEADLIGHT"), null, this.headlightMenu_Click) as ToolStripMenuItem;
            collisonMenu = contextMenu.Items.Add(Languages.Language.GetLang("LANG_COLLISION_DETECTION"), null,
                this.colissionMenu_Click) as ToolStripMenuItem;
            contextMenu.Opening += contextMenu_Opening;
            imageMenu = (ToolStripMenuItem)contextMenu.Items.Add(Languages.Language.GetLang("LANG_PICTURE"));
            imageMenu.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    new ToolStripMenuItem(Languages.Language.GetLang("LANG_SAVE_IMAGE_TO_FILE"), null,
                        imageMenu_Click, "SAVE_TO_FILE"),
                });
        }

        /// <summary>
        /// Disables the whole menu while no model is initialized. Otherwise it rebuilds both
        /// submenus from the engine's available types and marks the current one, so the menu
        /// reflects changes made from code or the mouse since the last opening.
        /// </summary>
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (!this.isInitialized)
            {
                contextMenu.Enabled = false;
                return;
            }
            contextMenu.Enabled = true;

            // Cleared first, because the submenu is rebuilt from scratch on every opening and
            // would otherwise grow duplicate entries.
            navigationMenu.DropDownItems.Clear();
            foreach (var type in NavigationObject.AvailableTypes)
            {
                // The label is the localized text for "LANG_" plus the upper-cased type, followed
                // by the lower-cased type in brackets; for "SPIN" the key is LANG_SPIN and the
                // suffix is "[spin]". The raw type string is kept as the item Name for the click
                // handler.
                var item = new ToolStripMenuItem(
                    Languages.Language.GetLang("LANG_" + type.ToUpper()) + "   [" + type.ToLower() + "]", null,
                    this.navigationMenu_ChangeNavigationMode, type);
                if (this.EnterpriseControl.GetBrowser().GetModel().GetNavigationObject().CurrentType == type)
                {
                    item.Checked = true;
                }
                navigationMenu.DropDownItems.Add(item);

                // The toggle check marks are refreshed inside the loop, so they are only updated
                // when at least one navigation type is available.
                collisonMenu.Checked = NavigationObject.CollisionDetection;
                headlightMenu.Checked = NavigationObject.Headlight;
                
                showWireFrameMenu.Checked = Wired;
            }

            // Rebuilt the same way as the navigation submenu, with the raw transition type as each
            // item Name.
            transitionMenu.DropDownItems.Clear();
            foreach (var type in NavigationObject.AvailableTransitionTypes)
            {
                var item = new ToolStripMenuItem(
                    Languages.Language.GetLang("LANG_" + type.ToUpper()) + "  [" + type.ToLower() + "]", null,
                    this.transitionMenu_ChangeTransitionMode, type);
                if (NavigationObject.CurrentTransitionType == type)
                {
                    item.Checked = true;
                }
                transitionMenu.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Applies the navigation type stored in the clicked item's Name by contextMenu_Opening.
        /// </summary>
        private void navigationMenu_ChangeNavigationMode(object sender, EventArgs e)
        {
            var item = sender as ToolStripDropDownItem;
            if (item != null)
            {
                NavigationObject.CurrentType = item.Name;
            }
        }

        /// <summary>
        /// Applies the transition type stored in the clicked item's Name.
        /// </summary>
        private void transitionMenu_ChangeTransitionMode(object sender, EventArgs e)
        {
            var item = sender as ToolStripDropDownItem;
            if (item != null)
            {
                NavigationObject.CurrentTransitionType = item.Name;
            }
        }

        /// <summary>
        /// Each click flips the engine's current value rather than the menu's check mark, which is
        /// refreshed on the next opening.
        /// </summary>
        private void headlightMenu_Click(object sender, EventArgs e)
        {
            NavigationObject.Headlight = !NavigationObject.Headlight;
        }

        /// <summary>
        /// Goes through the Wired property so the whole wireframe layer is shown or hidden in the
        /// same step.
        /// </summary>
        private void showWireFrameMenu_Click(object sender, EventArgs e)
        {
            Wired = !Wired;
        }

        private void colissionMenu_Click(object sender, EventArgs e)
        {
            NavigationObject.CollisionDetection = !NavigationObject.CollisionDetection;
        }

        /// <summary>
        /// Only acts when the root object's first child is a StreamingProject. HIGH sets threshold
        /// 0.0, MEDIUM 0.02 (the value set at load) and LOW 0.1; an unknown Name changes nothing.
        /// </summary>
        private void performanceMenu_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripDropDownItem;
            var project =
                EnterpriseControl.GetBrowser()
                    .GetModel()
                    .GetRootObject()
                    .Children[0] as StreamingProject;
            if (project != null && menuItem != null)
            {
                switch (menuItem.Name)
                {
                    case "HIGH":
                        project.Threshold = 0.0f;
                        break;
                    case "MEDIUM":
                        project.Threshold = 0.02f;
                        break;
                    case "LOW":
                        project.Threshold = 0.1f;
                        break;
                }
            }
        }

        /// <summary>
        /// Asks for a JPEG path and saves a screenshot of the current view there; cancelling the
        /// dialog does nothing.
        /// </summary>
        private void imageMenu_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripDropDownItem;
            if (menuItem != null)
            {
                switch (menuItem.Name)
                {
                    case "SAVE_TO_FILE":
                        // This dialog comes from Microsoft.Win32, whose ShowDialog returns a
                        // nullable bool that is true only when the user confirms.
                        var saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                        saveFileDialog.Title = Languages.Language.GetLang("LANG_SAVING_OF_IMAGE");
                        saveFileDialog.AddExtension = true;
                        saveFileDialog.CheckFileExists = false;
                        saveFileDialog.CheckPathExists = false;
                        saveFileDialog.DefaultExt = "jpg";
                        saveFileDialog.Filter = "JPEG images|*.jpg";
                        saveFileDialog.FilterIndex = 1;
                        var result = saveFileDialog.ShowDialog();
                        if (!result.Value) return;

                        // The chosen path is lower-cased before it is passed to TakeScreenshot.
                        var filename = saveFileDialog.FileName.ToLower();
                        EnterpriseControl.TakeScreenshot(filename);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Called from the constructor when the engine's native library cannot be loaded.
        /// </summary>
        private void ShowCorruptInstallWarning()
        {
            MessageBox.Show(
                "Failed to start Evrevel 3D viewer - likely caused by a corrupt install. Please reinstall galteNix");
        }

        /// <summary>
        /// Every browser event first drops the building cache and the initialized state, so any
        /// non-load event leaves the form uninitialized until a later LoadFinished.
        /// </summary>
        private void BrowserChanged(object sender, BrowserEventArgs e)
        {
            this.buildings = null;
            this.isInitialized = false;

            // Events that arrive after Dispose has run are ignored.
            if (this.isDisposed)
            {
                return;
            }

            switch (e.EventType)
            {
                case BrowserEventType.LoadFinished:
                    Model model = EnterpriseControl.GetBrowser().GetModel();
                    // The model is treated as usable only if the root's first child is an active
                    // StreamingProject; only then are the selection handlers attached, the
                    // threshold set to 0.02, navigation switched to SPIN and the form marked
                    // initialized.
                    var project = model.GetRootObject().Children[0] as StreamingProject;
                    if (project != null && project.IsActive)
                    {
                        EnterpriseControl.SetMemoryCanUse(0);
                        project.Threshold = 0.02f;
                        model.NavigationMode().SelectObject().BeforeSelect += BeforeSelect;
                        model.NavigationMode().SelectObject().AfterSelect += AfterSelect;
                        this.NavigationObject.CurrentType = "SPIN";
                        this.isInitialized = true;
                    }
                    if (this.ViewerReady != null)
                    {
                        this.ViewerReady.Invoke();
                    }
                    break;
                case BrowserEventType.Error:
                    MessageBox.Show(@"Error loading model", @"An error occurred when loading model");
                    break;
            }
        }

        /// <summary>
        /// Gives keyboard focus to the 3D control before each selection.
        /// </summary>
        private void BeforeSelect(object sender, ModelCancelEventArgs e)
        {
            EnterpriseControl.Focus();
        }

        /// <summary>
        /// Reports selections of IfcProduct objects only; other selected objects and selections
        /// during a programmatic deselect are not reported.
        /// </summary>
        private void AfterSelect(object sender, ModelEventArgs e)
        {
            if (this.suspendNotify)
            {
                return;
            }
            if (e.ParametricObject != null && e.ParametricObject is IfcProduct)
            {
                var ifcProduct = (IfcProduct)e.ParametricObject;
                if (this.AfterSelectedGuid != null)
                {
                    this.AfterSelectedGuid(ifcProduct.Guid, ifcProduct.GetTypeName());
                }
            }
        }

        /// <summary>
        /// Returns null while uninitialized, otherwise all IfcBuilding objects of the model,
        /// queried once and cached until the next model change. Callers check isInitialized first
        /// because they read Length without a null check.
        /// </summary>
        private IfcBuilding[] Buildings
        {
            get
            {
                if (!this.isInitialized)
                {
                    return null;
                }
                if (this.buildings == null)
                {
                    var model = EnterpriseControl.GetBrowser().GetModel();
                    this.buildings = model.GetObjectsByType<IfcBuilding>();
                }
                return this.buildings;
            }
        }

        /// <summary>
        /// Resets object color to default color from Evrevel file
        /// </summary>
        public void ResetColor(bool deselect)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();

            SelectableObject selectedObject;
            try
            {
                selectedObject = model.GetSelectedObject();
            }
            catch (Exception)
            {
                return;
            }
            if (selectedObject != null && deselect)
            {
                // suspendNotify is raised around the deselect so AfterSelect does not fire
                // AfterSelectedGuid for it.
                this.suspendNotify = true;
                selectedObject.Deselect();
                this.suspendNotify = false;
            }
            foreach (IfcBuilding building in this.Buildings)
            {
                building.ResetColor();
            }
            // Models without IfcBuilding objects fall back to resetting each space, so such files
            // still lose their highlight colors.
            if (this.Buildings.Length == 0)
            {
                foreach (IfcSpace space in model.GetObjectsByType<IfcSpace>())
                {
                    space.ResetColor();
                }
            }
        }

        /// <summary>
        /// Lets callers that receive ViewerReady check whether the load produced a usable model.
        /// </summary>
        public bool IsInitialized()
        {
            return this.isInitialized;
        }

        /// <summary>
        /// Detaches the model from the browser with ReplaceModel(null) before disposing it, then
        /// clears the cache and the initialized flag, so a new SetTargetModel call is needed before
        /// the viewer is usable again.
        /// </summary>
        public void CloseOmxModel()
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.buildings = null;
            var model = EnterpriseControl.GetBrowser().GetModel();
            EnterpriseControl.GetBrowser().ReplaceModel(null);
            if (model != null)
            {
                ((IDisposable)model).Dispose();
            }
            this.isInitialized = false;
        }

        /// <summary>
        /// Sets current view
        /// </summary>
        /// <param name="name">Valid values are "Home", "Perspective" and "Plan"</param>
        public bool SetViewPoint(string name)
        {
            if (!this.isInitialized)
            {
                return false;
            }
            Avatar avatar = EnterpriseControl.GetBrowser().GetModel().GetNavigationObject().AvatarObject;
            // The avatar pose is saved for the view being left only when the previous name was
            // "Perspective" or "Plan", and prevViewpointName is then set to the requested name.
            switch (this.prevViewpointName)
            {
                case "Perspective":
                    this.previousPerspectiveOrientation = avatar.Orientation;
                    this.previousPerspectivePosition = avatar.Position;
                    break;
                case "Plan":
                    this.previousPlanOrientation = avatar.Orientation;
                    this.previousPlanPosition = avatar.Position;
                    break;
            }
            this.prevViewpointName = name;

            this.RemoveCurrentClipPlane();

            Viewpoint viewpoint = null;
            switch (name)
            {
                case "Home":
                    viewpoint = this.getPerspectiveViewpoint(false);
                    break;
                case "Perspective":
                    viewpoint = this.getPerspectiveViewpoint(true);
                    break;
                case "Plan":
                    viewpoint = this.getPlanViewpoint();
                    break;
            }
            if (viewpoint != null)
            {
                viewpoint.Bind();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes all objects and changes their colors.
        /// This one is intended for disciplines 
        /// </summary>
        public void ColorAllObjects(Color newColor)
        {
            if (!this.isInitialized)
            {
                return;
            }

            var guids = EnterpriseControl.GetBrowser().GetModel().GetObjectsByType<IfcSite>().Select(item => item.Guid).ToList();
            guids.AddRange(this.Buildings.Select(building => building.Guid));

            this.ColorObjects(guids, newColor, false);
        }

        /// <summary>
        /// Takes GUIDs of objects and changes their colors. 
        /// </summary>
        public void ColorObjects(IEnumerable<string> guids, Color newColor, bool clearColors)
        {
            if (!this.isInitialized)
            {
                return;
            }
            if(clearColors == true)
            {
                this.ResetColor(true);
            }
            var model = EnterpriseControl.GetBrowser().GetModel();

            foreach (var guid in guids)
            {
                if (model.GetNamedObject(guid) is IfcProduct ifcProduct)
                {
                    // add to lookup only if first time
                    if (!this.OldColors.ContainsKey(guid))
                    {
                        this.OldColors.Add(guid, ifcProduct.GetColor());
                    }
                    ifcProduct.SetColor(newColor);
                }
            }
        }

        /// <summary>
        /// Saves the current view to the given file and returns the engine's success flag; it has
        /// no initialization check.
        /// </summary>
        public bool CreateImageOfCurrentView(string filename)
        {
            return this.EnterpriseControl.TakeScreenshot(filename);
        }
        
        /// <summary>
        /// Resets object colors to default color from Evrevel file
        /// </summary>
        public void ResetColor(IEnumerable<string> guids)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();

            foreach (var guid in guids)
            {
                if (model.GetNamedObject(guid) is IfcProduct ifcProduct)
                {
                    ifcProduct.ResetColor();
                }
            }
        }

        /// <summary>
        /// Same reset as ResetColor(bool) without touching the selection: every building when any
        /// exist, otherwise every IfcSpace.
        /// </summary>
        public void ResetAllBuildingColors()
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (IfcBuilding building in this.Buildings)
            {
                building.ResetColor();
            }
            if (this.Buildings.Length == 0)
            {
                foreach (IfcSpace space in model.GetObjectsByType<IfcSpace>())
                {
                    space.ResetColor();
                }
            }
        }


        /// <summary>
        /// Sets red color on objects
        /// </summary>
        /// <param name="guids">GUIDs of objects to be marked</param>
        public void MarkObjects(IEnumerable<string> guids)
        {
            this.ColorObjects(guids, Color.Red, true);
        }

        /// <summary>
        /// Single-GUID form of MarkObjects; the previous selection is deselected and earlier
        /// highlights are cleared.
        /// </summary>
        public void MarkObject(string guid)
        {
            this.ColorObjects(new[] {guid}, Color.Red, true);
        }

        /// <summary>
        /// Hides any object which is loaded in omx file
        /// </summary>
        public void HideAllObjects()
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.RemoveCurrentClipPlane();
            EnterpriseControl.GetBrowser().GetModel().Solid().Hide();
            if (this.Wired)
            {
                EnterpriseControl.GetBrowser().GetModel().Wired().Hide();
            }
        }

        /// <summary>
        /// Shows any object which is loaded in omx file
        /// </summary>
        public void ShowAllObjects()
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.RemoveCurrentClipPlane();
            EnterpriseControl.GetBrowser().GetModel().Solid().Show();
            if (this.Wired)
            {
                EnterpriseControl.GetBrowser().GetModel().Wired().Show();
            }
        }

        /// <summary>
        /// Shows only objects of type in string array. 
        /// </summary>
        /// <param name="classNames">
        /// Valid values are ifc class names. E.g. "IfcSpace", "IfcSite", "IfcBuilding", "IfcDoor" etc
        /// </param>
        public void ShowOnlyInstancesOfClasses(string[] classNames)
        {
            if (!this.isInitialized)
            {
                return;
            }
            this.HideAllObjects();

            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (string className in classNames)
            {
                foreach (ParametricObject parametricObject in model.GetObjectsByType(className))
                {
                    if (parametricObject is IfcProduct ifcProduct)
                    {
                        if (this.Solid && ifcProduct.Solid().Hidden)
                        {
                            ifcProduct.Solid().Show();
                        }
                        if (this.Wired && ifcProduct.Wired().Hidden)
                        {
                            ifcProduct.Wired().Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides objects of type in string array. 
        /// </summary>
        /// <param name="classNames">
        /// Valid values are ifc class names. E.g. "IfcSpace", "IfcSite", "IfcBuilding", "IfcDoor" etc
        /// </param>
        public void HideInstancesOfClasses(string[] classNames)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (string className in classNames)
            {
                foreach (ParametricObject parametricObject in model.GetObjectsByType(className))
                {
                    if (parametricObject is IfcProduct ifcProduct)
                    {
                        if (this.Solid && !ifcProduct.Solid().Hidden)
                        {
                            ifcProduct.Solid().Hide();
                        }
                        if (this.Wired && !ifcProduct.Wired().Hidden)
                        {
                            ifcProduct.Wired().Hide();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows objects of type in string array. 
        /// </summary>
        /// <param name="classNames">
        /// Valid values are ifc class names. E.g. "IfcSpace", "IfcSite", "IfcBuilding", "IfcDoor" etc
        /// </param>
        public void ShowInstancesOfClasses(string[] classNames)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (string className in classNames)
            {
                foreach (ParametricObject parametricObject in model.GetObjectsByType(className))
                {
                    if (parametricObject is IfcProduct ifcProduct)
                    {
                        if (this.Solid && ifcProduct.Solid().Hidden)
                        {
                            ifcProduct.Solid().Show();
                        }
                        if (this.Wired && ifcProduct.Wired().Hidden)
                        {
                            ifcProduct.Wired().Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides objects 
        /// </summary>
        /// <param name="guids">GUIDs of objects to be hidden</param>
        public void HideObjects(IEnumerable<string> guids)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (string guid in guids)
            {
                if (model.GetNamedObject(guid) is IfcProduct ifcProduct)
                {
                    if (this.Solid && !ifcProduct.Solid().Hidden)
                    {
                        ifcProduct.Solid().Hide();
                    }
                    if (this.Wired && !ifcProduct.Wired().Hidden)
                    {
                        ifcProduct.Wired().Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Shows objects 
        /// </summary>
        /// <param name="guids">GUIDs of objects to be shown</param>
        public void ShowObjects(IEnumerable<string> guids)
        {
            if (!this.isInitialized)
            {
                return;
            }

            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (string guid in guids)
            {
                if (model.GetNamedObject(guid) is IfcProduct ifcProduct)
                {
                    if (this.Solid && ifcProduct.Solid().Hidden)
                    {
                        ifcProduct.Solid().Show();
                    }
                    if (this.Wired && ifcProduct.Wired().Hidden)
                    {
                        ifcProduct.Wired().Show();
                    }
                }
            }
        }

        /// <summary>
        /// Will hide all objects, then show only the specified guids.
        /// </summary>
        public void ShowOnlyObjects(string[] guids)
        {
            this.HideAllObjects();
            this.ShowObjects(guids);
        }

        /// <summary>
        /// Sets object by guid as current focus.
        /// </summary>
        public void LookAtObject(string guid)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            if (model == null)
            {
                return;
            }
            var ifcProduct = model.GetNamedObject(guid) as IfcProduct;
            if (ifcProduct != null)
            {
                ifcProduct.LookAt();
            }
        }

        /// <summary>
        /// Sets objects as current focus.
        /// </summary>
        /// <param name="guids">IfcProduct guids </param>
        public void LookAtObjects(IEnumerable<string> guids)
        {
            var model = EnterpriseControl.GetBrowser().GetModel();
            if (model == null)
            {
                return;
            }
            model.ZoomTo(guids.Select(model.GetNamedObject).ToArray());
        }

        /// <summary>
        /// Sets objects as current focus and looks at objects from top.
        /// </summary>
        /// <param name="guids">IfcProduct guids </param>
        public void LookAtObjectsFromTop(IEnumerable<string> guids)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            if (model == null)
            {
                return;
            }

            // get the ifcProducts corresponding to the guids
            var i = 0;
            var ifcProducts = new List<IfcProduct>();
            foreach (string guid in guids)
            {
                i++;
                ParametricObject parametricObject = model.GetNamedObject(guid);
                if (parametricObject is IfcProduct)
                {
                    ifcProducts.Add((IfcProduct)parametricObject);
                }
            }

            if (ifcProducts.Count == 0)
            {
                return;
            }
            
            // get the max/min border coordinates
            var minX = float.MaxValue;
            var minY = float.MaxValue;
            var minZ = float.MaxValue;
            var maxX = float.MinValue;
            var maxY = float.MinValue;
            var maxZ = float.MinValue;
            foreach (var ifcProduct in ifcProducts)
            {
                var ext = ifcProduct.Extents;
                minX = Math.Min(minX, ext.Center.X - ext.Size.X / 2);
                maxX = Math.Max(maxX, ext.Center.X + ext.Size.X / 2);
                minY = Math.Min(minY, ext.Center.Y - ext.Size.Y / 2);
                maxY = Math.Max(maxY, ext.Center.Y + ext.Size.Y / 2);
                minZ = Math.Min(minZ, ext.Center.Z - ext.Size.Z / 2);
                maxZ = Math.Max(maxZ, ext.Center.Z + ext.Size.Z / 2);
            }            
            var sizeX = maxX - minX;
            var sizeY = maxY - minY;
            var sizeZ = maxZ - minZ;

            // create a single AABB which encloses ALL the given objects
            var size = new Vec3(sizeX, sizeY, sizeZ);
            // The AABB is rebuilt from center and size, matching the form that Extents uses.
            var total_extents = new AABB(new Vec3(minX + sizeX / 2, minY + sizeY / 2, minZ + sizeZ / 2), size);

            // create a viewpoint
            var viewpoint = model.CreateParametricObject<Viewpoint>();
            viewpoint.CenterOfRotation = total_extents.Center;
            // FieldOfView pi/4 is also the angle CalculateFocalLength uses to set the distance.
            viewpoint.FieldOfView = (float)Math.PI / 4;
            var f = CalculateFocalLength(Axis.X, Axis.Y, total_extents, viewpoint.FieldOfView);
            var position = new Vec3(total_extents.Center);
            // The camera rises above the box center by its height plus the focal distance. For a 6
            // by 2 by 2 box this is 2 + 6 / tan(pi/8) * 0.5, about 2 + 7.24, so it sits near Z =
            // 9.24.
            position.Z = position.Z + total_extents.Size.Z + f;
            viewpoint.Position = position;

            viewpoint.Bind();
        }

        // Only for discipline-reports
        public void LookAtObjectClipTop(string guid, Color colorMarkGuid)
        {
            if (!this.isInitialized)
            {
                return;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();
            ParametricObject parametricObject = model.GetNamedObject(guid);
            if (!(parametricObject is IfcProduct))
            {
                return;
            }
            // The parent is shown only if it is an IfcProduct. If it is not, nothing is hidden and
            // the rest of the model stays visible.
            var ifcSpace = parametricObject.Parent as IfcProduct;
            if (ifcSpace != null)
            {
                this.HideAllObjects();
                if (this.Solid && ifcSpace.Solid().Hidden)
                {
                    ifcSpace.Solid().Show();
                }
                if (this.Wired && ifcSpace.Wired().Hidden)
                {
                    ifcSpace.Wired().Show();
                }
            }
            var ifcProduct = (IfcProduct)parametricObject;
            var ifcExtent = ifcProduct.Extents;

            float newMaxSize = 2.1f; // 2.1 meter will be added to the extents size...
            AABB aabb;
            // check if size of box must be updated (if box is too big - set top position and let the height be 2.1 m.
            if (ifcExtent.Size.Z > newMaxSize)
            {
                var newSize = new Vec3(ifcExtent.Size.X, ifcExtent.Size.Y, newMaxSize);
                aabb = new AABB(new Vec3(ifcExtent.Center.X, ifcExtent.Center.Y, ifcExtent.Center.Z - (ifcExtent.Size.Z - newMaxSize) * 0.5f), newSize);
            }
            else
            {
                aabb = ifcExtent;
            }

            // Replaces any earlier clip plane with one through the top face of the reduced box.
            this.CreateTopClipPlaneFromExtent(aabb);

            Viewpoint viewpoint = model.CreateParametricObject<Viewpoint>();
            viewpoint.CenterOfRotation = aabb.Center;
            viewpoint.FieldOfView = (float)Math.PI / 4;
            var f = CalculateFocalLength(Axis.X, Axis.Y, aabb, viewpoint.FieldOfView);
            var position = new Vec3(aabb.Center);
            position.Z = position.Z + aabb.Size.Z + f;
            viewpoint.Position = position;
            viewpoint.Bind();

            // Color.Empty means no marking. Any other color is applied on top of existing colors,
            // and a one-shot timer later resets all building or space colors.
            if (colorMarkGuid != Color.Empty)
            {
                // mark GUID to be highlighted
                this.ColorObjects(new string[] { ifcProduct.Guid }, colorMarkGuid, false);

                // waiting for the viewer to finish
                const double waitFor = 600.0d;   // 600 ms
                double duration = waitFor;
                if (model.GetNavigationObject().CurrentTransitionType == "ANIMATE")
                {
                    // In ANIMATE mode the transition time in seconds is added in milliseconds, so
                    // a transition time of 1.5 gives 600 + 1500 = 2100 ms before the reset.
                    duration += (model.GetNavigationObject().TransitionTime * 1000.0f);
                }
                var timer = new System.Timers.Timer(duration);
                timer.Elapsed += OnLookAtObjectClipTopTimerEnded;
                timer.AutoReset = false;       // to avoid multiple calls
                timer.Enabled = true;
            }
        }

        /// <summary>
        /// Matches ResetColor(bool) so the timer callback can marshal that overload onto the UI
        /// thread.
        /// </summary>
        delegate void ResetColorDelegate(bool deselect);

        // used for "LookAtObjectClipTop"
        private void OnLookAtObjectClipTopTimerEnded(Object source, System.Timers.ElapsedEventArgs e)
        {
            this.BeginInvoke(new ResetColorDelegate(this.ResetColor), false);   // true if the object should be deselected...
        }
        
        #region Viewpoints

        /// <summary>
        /// Returns a viewpoint looking down on the site from the same angke than "perspective".
        /// </summary>
        private Viewpoint getPlanViewpoint()
        {
            if (!this.isInitialized)
            {
                return null;
            }
            var model = EnterpriseControl.GetBrowser().GetModel();

            var viewpoint = this._getViewpointFromCached(this.previousPlanPosition, this.previousPlanOrientation);
            if (viewpoint != null)
                return viewpoint;

            return this._getViewpointFromEvrevel("Top");
        }

        /// <summary>
        /// Creates a viewpoint looking at the site from a overview.
        /// </summary>
        private Viewpoint getPerspectiveViewpoint(bool useCachedIfExists)
        {
            if (!this.isInitialized)
            {
                return null;
            }
            if (useCachedIfExists)
            {
                var cachedViewpoint = this._getViewpointFromCached(this.previousPerspectivePosition, this.previousPerspectiveOrientation);
                if (cachedViewpoint != null)
                    return cachedViewpoint;
            }

            if (this.Buildings.Length != 1)
            {
                return this._getViewpointFromEvrevel("Perspective");
            }

            // create a new viewpoint
            IfcBuilding building = this.Buildings[0];
            var viewpoint = EnterpriseControl.GetBrowser().GetModel().CreateParametricObject<Viewpoint>();

            viewpoint.CenterOfRotation = building.Extents.Center;
            float fov = (float)Math.PI / 4;
            viewpoint.FieldOfView = fov;
            // Direction (1, 1, 0.5) has length 1.5, so after normalizing it is about (0.667,
            // 0.667, 0.333).
            var localUp = new Vec3(1f, 1f, 0.5f);
            localUp.Normalize();
            var position = new Vec3(localUp);
            // The distance fits half the box diagonal into half the field of view, adds the larger
            // horizontal size, and is then scaled by 0.4. For a 20 by 10 by 10 building: 24.49 / 2
            // / tan(pi/8) is about 29.57, plus 20 gives 49.57, and times 0.4 gives about 19.83, an
            // offset near (13.2, 13.2, 6.6).
            var dist = (building.Extents.Size.Length() / 2) / (float)Math.Tan(fov / 2);
            dist = dist + Math.Max(building.Extents.Size[0], building.Extents.Size[1]);
            position *= dist;
            float eyeHeight = 0.4f;
            position *= eyeHeight;
            viewpoint.Position = building.Extents.Center + position;

            // The orientation combines a turn about the Y axis with quarter-turn and eighth-turn
            // rotations about Z, each built from an axis and an angle; the order of the quaternion
            // products decides the result.
            Quaternion upToY = new Quaternion(new Rotation4(0f, 1f, 0f, 1.1780972f));
            Quaternion yRotate = new Quaternion(new Rotation4(0f, 0f, 1f, (float)Math.PI / 2.0f));
            Quaternion orient = upToY * yRotate;

            Quaternion lookAroundAxis = new Quaternion(new Rotation4(0f, 0f, 1f, (float)Math.PI / 4.0f));
            Quaternion turn = lookAroundAxis * orient;

            viewpoint.Orientation = new Rotation4(turn);
            return viewpoint;
        }

        /// <summary>
        /// Returns null unless both a position and an orientation were saved. It otherwise builds a
        /// fresh viewpoint with that pose, centered on the first building when one exists. It reads
        /// Buildings, so it must only run while initialized.
        /// </summary>
        private Viewpoint _getViewpointFromCached(Vec3 position, Rotation4 orientation)
        {
            if (position != null && orientation != null)
            {
                // create a new viewpoint
                var viewpoint = EnterpriseControl.GetBrowser().GetModel().CreateParametricObject<Viewpoint>();
                var building = this.Buildings;
                if(building.Length > 0)
                    viewpoint.CenterOfRotation = building[0].Extents.Center;
                viewpoint.FieldOfView = (float)Math.PI / 4;
                viewpoint.Position = position;
                viewpoint.Orientation = orientation;
                return viewpoint;
            }
            return null;
        }

        /// <summary>
        /// Returns the first viewpoint stored in the model whose Text equals the name exactly, or
        /// null when none matches.
        /// </summary>
        private Viewpoint _getViewpointFromEvrevel(string name)
        {
            var model = EnterpriseControl.GetBrowser().GetModel();
            var viewpoints = model.GetObjectsByType<Viewpoint>();
            foreach (Viewpoint viewpoint in viewpoints)
            {
                if (viewpoint.Text == name)
                {
                    return viewpoint;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Distance at which the larger of the two chosen axis sizes fills the field of view: (size
        /// / 2) / tan(fov / 2). With fov pi/4 and size 6 this is 6 / 0.4142 * 0.5, about 7.24.
        /// </summary>
        private static float CalculateFocalLength(Axis axis1, Axis axis2, AABB extents, float fieldOfView)
        {
            return Math.Max(extents.Size[(int)axis1], extents.Size[(int)axis2]) / (float)Math.Tan(fieldOfView * 0.5f) * 0.5f;
        }

        /// <summary>
        /// Creates a clip plane, hangs it under the root object and registers it under
        /// ClipPlaneName. The registration is what lets the next RemoveCurrentClipPlane find and
        /// detach it.
        /// </summary>
        private ClipPlane CreateClipPlane()
        {
            ClipPlane clipPlane = EnterpriseControl.GetBrowser().GetModel().CreateParametricObject<ClipPlane>();
            EnterpriseControl.GetBrowser().GetModel().GetRootObject().AddChild(clipPlane);

            EnterpriseControl.GetBrowser().GetModel().UpdateNamedObject(ClipPlaneName, clipPlane);
            return clipPlane;
        }

        /// <summary>
        /// Detaches whatever object is registered under ClipPlaneName from the root; it does
        /// nothing when no such object is registered.
        /// </summary>
        private void RemoveCurrentClipPlane()
        {
            ParametricObject parametricObject = EnterpriseControl.GetBrowser().GetModel().GetNamedObject(ClipPlaneName);
            if (parametricObject != null)
            {
                EnterpriseControl.GetBrowser().GetModel().GetRootObject().RemoveChild(parametricObject);
            }
        }

        /// <summary>
        /// The eight corners are built from the minimum corner p1 by adding edge vectors. p2, p3
        /// and p4 step along X, Y and Z, p6 is the bottom corner at +X+Y, p5, p7 and p8 are top
        /// corners at +X, +Y and +X+Y, and p4 is the top corner above p1.
        /// </summary>
        private static Vec3[] CalculateExtentsPoints(AABB extents)
        {
            // Returns an array of 8 points with the given extents. 
            // Base is bottom and top is top
            // p1 starts at following coordinates and p2...p8 are calculated from p1
            // x = Center.x - size.x/2    
            // y = Center.y - size.y/2
            // z = Center.z - size.z/2

            var p1 = extents.Center - (extents.Size*0.5f);
            var p2 = p1 + new Vec3(extents.Size.X, 0, 0);
            var p3 = p1 + new Vec3(0, extents.Size.Y, 0);
            var p4 = p1 + new Vec3(0, 0, extents.Size.Z);
            var p5 = p4 + (p2 - p1);
            var p6 = p2 + (p3 - p1);
            var p7 = p4 + (p3 - p1);
            var p8 = p5 + (p3 - p1);
            return new[] { p1, p2, p3, p4, p5, p6, p7, p8 };
        }

        /// <summary>
        /// The plane normal is the normalized cross product of two edges from p1, and normal * p1
        /// supplies the fourth component. The normal is then negated, so the last value is computed
        /// before the flip.
        /// </summary>
        private static Vec4 CalculatePlane(Vec3 p1, Vec3 p2, Vec3 p3)
        {
            var normal = (p2 - p1).Cross(p3 - p1).Normalize();
            var origo = normal * p1;
            normal = normal * -1f;
            return new Vec4(normal.X, normal.Y, normal.Z, origo);
        }

        /// <summary>
        /// The corners at index 7, 6 and 3 (p8, p7, p4) all lie on the box's top face. For positive
        /// sizes their cross product points along +Z, so the stored normal is (0, 0, -1). Any
        /// earlier plane is removed first, so only one named plane exists.
        /// </summary>
        private void CreateTopClipPlaneFromExtent(AABB extents)
        {
            if (extents == null)
            {
                return;
            }
            this.RemoveCurrentClipPlane();
            var clipPlane = this.CreateClipPlane();
            
            // Top right
            Vec3[] ptArr = CalculateExtentsPoints(extents);
            clipPlane.Plane = CalculatePlane(ptArr[7], ptArr[6], ptArr[3]);
        }

        /// <summary>
        /// Same top-face plane as CreateTopClipPlaneFromExtent, built from a product's own extents;
        /// a null product is ignored.
        /// </summary>
        private void CreateTopClipPlane(IfcProduct ifcProduct)
        {
            if (ifcProduct == null)
            {
                return;
            }
            this.RemoveCurrentClipPlane();
            var clipPlane = this.CreateClipPlane();
            // Top right
            Vec3[] ptArr = CalculateExtentsPoints(ifcProduct.Extents);
            clipPlane.Plane = CalculatePlane(ptArr[7], ptArr[6], ptArr[3]);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Windows-specific: Exceptions during this step can cause nasty crashes...
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            // Set even when base disposal threw, so later BrowserChanged events are ignored.
            isDisposed = true;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.EnterpriseControl = new Evrevel.Enterprise.EnterpriseControl();
            this.SuspendLayout();
            // 
            // enterpriseControl
            // 
            this.EnterpriseControl.ContextMenuStrip = this.contextMenu;
            this.EnterpriseControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EnterpriseControl.Location = new System.Drawing.Point(0, 0);
            this.EnterpriseControl.Name = "enterpriseControl";
            this.EnterpriseControl.Size = new System.Drawing.Size(492, 211);
            this.EnterpriseControl.TabIndex = 0;
            this.EnterpriseControl.Text = "enterpriseControl1";
            // 
            // contextMenu
            // 
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // EvrevelViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 211);
            this.ControlBox = false;
            this.Controls.Add(this.EnterpriseControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EvrevelViewerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "EvrevelViewerForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Created in InitializeComponent; it stays unset if that call failed on a missing native
        /// library.
        /// </summary>
        private Evrevel.Enterprise.EnterpriseControl EnterpriseControl;
        private IContainer components;
        /// <summary>
        /// Read by BrowserChanged to ignore engine events after disposal.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Attached to the 3D control in InitializeComponent and filled by BuildContextMenu.
        /// </summary>
        private ContextMenuStrip contextMenu;

        #endregion
    }
}
