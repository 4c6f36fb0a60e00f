/*
 * Hosts an embedded 3D model viewer in a borderless form that is not top level, and exposes
 * operations for loading a model, switching viewpoints, coloring, hiding and showing products by
 * GUID or class, and framing products from above. A load started by SetTargetModel completes in
 * BrowserChanged, which wires up selection events and sets isInitialized. Almost every public
 * method returns early until that flag is true, and the flag is cleared again on reload, close and
 * disposal. The building list is cached lazily in Buildings and cleared whenever the model
 * changes. Viewpoint methods share the perspective and plan poses that SetViewPoint records, and
 * the clip-plane helpers keep at most one named clip plane in the model root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix;
using Evrevel.Enterprise;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Math;
using System.Windows.Forms;
using Torvoza.Galtenix.Language;
using System.Drawing;

namespace Torvoza.Galtenix
{
    public class EvrevelViewerForm : Form
    {
        /// <summary>
        /// These two values are passed together to EnterpriseControl.SetDeveloperKey in the
        /// constructor.
        /// </summary>
        private const string DeveloperName = "Torvoza AS";
        private const string DeveloperKey = "YOUR_DEVELOPER_KEY";
        /// <summary>
        /// The one active clip plane is registered under this name so that RemoveCurrentClipPlane
        /// can find and detach it later.
        /// </summary>
        private const string ClipPlaneName = "Current::ClipPlane";

        #region SetTargetModel functions and related functions

        // Open target model
        public void SetTargetModel(string viewerModelPath)
        {
            // An empty path is ignored, and the model already loaded stays in place.
            if (viewerModelPath.Equals(""))
            {
                return;
            }

            // The result of the load is handled in BrowserChanged, which is the only place where
            // isInitialized becomes true.
            EnterpriseControl.GetBrowser().LoadURL(viewerModelPath);
        }

        // Change navigation mode
        public NavigationType NavigationStyle
        {
            set
            {
                // Before a model is initialized the requested style is dropped, not stored, so it
                // has to be set again after ViewerReady.
                if (!isInitialized)
                {
                    return;
                }

                // Maps the enum to the engine's transition type strings; LookAtObjectClipTop
                // compares against the same ANIMATE string when it sizes its color-reset delay.
                switch (value)
                {
                    case NavigationType.Animate:
                        NavigationObject.CurrentTransitionType = "ANIMATE";
                        break;
                    case NavigationType.Teleport:
                        NavigationObject.CurrentTransitionType = "TELEPORT";
                        break;
                }
            }
        }

        public enum NavigationType
        {
            Animate,
            Teleport
        }

        /// <summary>
        /// Read fresh from the current model on every access, so it always reflects the model that
        /// is loaded now.
        /// </summary>
        private Evrevel.Enterprise.Navigation NavigationObject
        {
            get
            {
                return EnterpriseControl.GetBrowser().GetModel().GetNavigationObject();
            }
        }

        #endregion

        #region Context menu functions

        private bool isInitialized;
        private ToolStripMenuItem navigationMenu;
        private ToolStripMenuItem collisonMenu;
        private ToolStripMenuItem headlightMenu;
        private ToolStripMenuItem transitionMenu;
        private ToolStripMenuItem imageMenu;
        private ToolStripMenuItem showWireFrameMenu;
        private ToolStripMenuItem performanceMenu;
        /// <summary>
        /// Holds the name given to the last SetViewPoint call; it decides which pose slot receives
        /// the avatar's current pose on the next call.
        /// </summary>
        private string prevViewpointName;
        /// <summary>
        /// These poses are saved when the user leaves the Perspective or Plan view, and are reused
        /// so that returning to that view restores where the user left it.
        /// </summary>
        private Rotation4 previousPerspectiveOrientation;
        private Vec3 previousPerspectivePosition;
        private Rotation4 previousPlanOrientation;
        private Vec3 previousPlanPosition;

        /// <summary>
        /// Builds the fixed menu skeleton once. The navigation and transition submenus stay empty
        /// here and are filled each time the menu opens. The Names of the submenu items (HIGH,
        /// MEDIUM, LOW, SAVE_TO_FILE) are the keys the click handlers switch on.
        /// </summary>
        private void BuildContextMenu()
        {
            navigationMenu = contextMenu.Items.Add(Language.Language.GetLang("LANG_NAVIGATION_MODE")) as ToolStripMenuItem;
            transitionMenu = contextMenu.Items.Add(Language.Language.GetLang("LANG_TRANSITION_MODE")) as ToolStripMenuItem;
            performanceMenu = contextMenu.Items.Add(Language.Language.GetLang("LANG_PERFORMANCE")) as ToolStripMenuItem;
            performanceMenu.DropDownItems.AddRange(new ToolStripItem[]{
               new ToolStripMenuItem(Language.Language.GetLang("LANG_BEST_QUALITY"), null, performanceMenu_Click, "HIGH"),
               new ToolStripMenuItem(Language.Language.GetLang("LANG_MEDIUM_QUALITY"), null, performanceMenu_Click, "MEDIUM"),
               new ToolStripMenuItem(Language.Language.GetLang("LANG_BEST_PERFORMANCE"), null, performanceMenu_Click, "LOW"),
            });

            showWireFrameMenu = contextMenu.Items.Add("Space Wire Frame", null, showWireFrameMenu_Click) as ToolStripMenuItem;
            headlightMenu = contextMenu.Items.Add(Language.Language.GetLang("LANG_HEADLIGHT"), null, headlightMenu_Click) as ToolStripMenuItem;
            collisonMenu = contextMenu.Items.Add(Language.Language.GetLang("LANG_COLLISION_DETECTION"), null, colissionMenu_Click) as ToolStripMenuItem;
            contextMenu.Opening += new System.ComponentModel.CancelEventHandler(contextMenu_Opening);
            imageMenu = (ToolStripMenuItem)contextMenu.Items.Add(Language.Language.GetLang("LANG_PICTURE"));
            imageMenu.DropDownItems.AddRange(new ToolStripItem[]{
               new ToolStripMenuItem(Language.Language.GetLang("LANG_SAVE_IMAGE_TO_FILE"), null, imageMenu_Click, "SAVE_TO_FILE"),
            });
        }

        /// <summary>
        /// Runs on every opening of the menu. Until a model is initialized the whole menu is
        /// disabled. Otherwise both submenus are cleared and rebuilt from the types the navigation
        /// object currently reports. Each item's Name holds the raw type string, so the click
        /// handlers can assign it back unchanged.
        /// </summary>
        private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!isInitialized)
            {
                contextMenu.Enabled = false;
                return;
            }

            contextMenu.Enabled = true;

            navigationMenu.DropDownItems.Clear();
            foreach (string type in NavigationObject.AvailableTypes)
            {
                // Example: the type "Spin" gives the localized text for LANG_SPIN followed by "
                // [spin]".
                var displayName = Language.Language.GetLang("LANG_" + type.ToUpper()) + "   [" + type.ToLower() + "]";
                var m = new ToolStripMenuItem(displayName, null, navigationMenu_ChangeNavigationMode, type);
                if (EnterpriseControl.GetBrowser().GetModel().GetNavigationObject().CurrentType == type)
                    m.Checked = true;

                navigationMenu.DropDownItems.Add(m);
                // The toggle items are set from the engine's current collision, headlight and
                // wireframe state.
                collisonMenu.Checked = NavigationObject.CollisionDetection;
                headlightMenu.Checked = NavigationObject.Headlight;
                showWireFrameMenu.Checked = Wired;
            }

            transitionMenu.DropDownItems.Clear();
            foreach (string type in NavigationObject.AvailableTransitionTypes)
            {
                var displayName = Language.Language.GetLang("LANG_" + type.ToUpper()) + "  [" + type.ToLower() + "]";
                var m = new ToolStripMenuItem(displayName, null, transitionMenu_ChangeTransitionMode, type);
                if (NavigationObject.CurrentTransitionType == type)
                    m.Checked = true;

                transitionMenu.DropDownItems.Add(m);
            }
        }

        /// <summary>
        /// The item's Name is the raw navigation type stored in contextMenu_Opening.
        /// </summary>
        private void navigationMenu_ChangeNavigationMode(object sender, EventArgs e)
        {
            ToolStripDropDownItem me = sender as ToolStripDropDownItem;
            if (me != null)
            {
                NavigationObject.CurrentType = me.Name;
            }
        }

        private void transitionMenu_ChangeTransitionMode(object sender, EventArgs e)
        {
            ToolStripDropDownItem me = sender as ToolStripDropDownItem;
            if (me != null)
            {
                NavigationObject.CurrentTransitionType = me.Name;
            }
        }

        /// <summary>
        /// Toggles whatever the engine currently reports, so the item's checked state is not
        /// consulted.
        /// </summary>
        private void headlightMenu_Click(object sender, EventArgs e)
        {
            NavigationObject.Headlight = !NavigationObject.Headlight;
        }

        /// <summary>
        /// The value is always stored, but it reaches the model only while a model is initialized.
        /// HideAllObjects, ShowAllObjects and the per-object show and hide methods also read it to
        /// decide whether to touch wireframe geometry.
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
                if (isInitialized)
                {
                    if (lWired)
                        EnterpriseControl.GetBrowser().GetModel().Wired().Show();
                    else
                        EnterpriseControl.GetBrowser().GetModel().Wired().Hide();
                }
            }
        }
        /// <summary>
        /// Counterpart of Wired for solid geometry. It is assigned only in the constructor (true)
        /// and is read by the per-object show and hide methods.
        /// </summary>
        private bool Solid { get; set; }

        private void showWireFrameMenu_Click(object sender, EventArgs e)
        {
            Wired = !Wired;
        }

        private void colissionMenu_Click(object sender, EventArgs e)
        {
            NavigationObject.CollisionDetection = !NavigationObject.CollisionDetection;
        }

        /// <summary>
        /// Maps the clicked item's Name to a streaming threshold on the first child of the model
        /// root. Nothing happens when that child is not a StreamingProject. MEDIUM's 0.02 is also
        /// the value set after a successful load.
        /// </summary>
        private void performanceMenu_Click(object sender, EventArgs e)
        {
            ToolStripDropDownItem me = sender as ToolStripDropDownItem;

            StreamingProject streamingProject = EnterpriseControl.GetBrowser().GetModel().GetRootObject().Children[0] as StreamingProject;
            if (streamingProject != null && me != null)
            {
                switch (me.Name)
                {
                    case "HIGH":
                        streamingProject.Threshold = 0.0f;
                        break;
                    case "MEDIUM":
                        streamingProject.Threshold = 0.02f;
                        break;
                    case "LOW":
                        streamingProject.Threshold = 0.1f;
                        break;
                }
            }
        }

        private void imageMenu_Click(object sender, EventArgs e)
        {
            ToolStripDropDownItem me = sender as ToolStripDropDownItem;
            if (me != null)
            {
                switch (me.Name)
                {
                    case "SAVE_TO_FILE":

                        // This dialog's ShowDialog returns a nullable bool, and false means the
                        // user cancelled.
                        Microsoft.Win32.SaveFileDialog thisSaveFileDialog = new Microsoft.Win32.SaveFileDialog();

                        thisSaveFileDialog.Title = Language.Language.GetLang("LANG_SAVING_OF_IMAGE");
                        thisSaveFileDialog.AddExtension = true;
                        thisSaveFileDialog.CheckFileExists = false;
                        thisSaveFileDialog.CheckPathExists = false;
                        thisSaveFileDialog.DefaultExt = "jpg";
                        thisSaveFileDialog.Filter = "JPEG images|*.jpg";
                        thisSaveFileDialog.FilterIndex = 1;

                        bool? psResult = thisSaveFileDialog.ShowDialog();
                        if (psResult.Value == false)
                            return;
                        else
                        {
                            // The chosen path is lowercased before it is passed to TakeScreenshot.
                            string filename = thisSaveFileDialog.FileName.ToLower();
                            EnterpriseControl.TakeScreenshot(filename);
                        }
                        break;
                }
            }
        }

        #endregion

        #region Initialization and disposal of Enterprise

        /// <summary>
        /// InitializeComponent must run first because it creates EnterpriseControl and contextMenu,
        /// which every later step uses. Setting Wired to false here only records the flag, since no
        /// model is initialized yet.
        /// </summary>
        public EvrevelViewerForm()
        {
            // A form that is not top level can be added to another container's controls, which
            // lets this viewer sit inside another window.
            TopLevel = false;
            InitializeComponent();
            // On disposal the loaded model is released before the control itself. isInitialized is
            // cleared so that any public method called afterwards returns early.
            Disposed += (sender, args) =>
            {
                if (EnterpriseControl != null)
                {
                    var model = EnterpriseControl.GetBrowser().GetModel();
                    if (model != null)
                        model.Dispose();

                    isInitialized = false;
                    EnterpriseControl.Dispose();
                }
            };
            BuildContextMenu();
            EnterpriseControl.SetDeveloperKey(DeveloperName, DeveloperKey);
            EnterpriseControl.GlobalRenderSettings().AntiAliasing = true;
            // Every load result, success or error, arrives through this handler.
            EnterpriseControl.GetBrowser().BrowserChanged += new BrowserEventHandler(BrowserChanged);
            Wired = false;
            Solid = true;
        }

        /// <summary>
        /// Set while ResetColor deselects in code, so that AfterSelect does not report that
        /// deselection as a user selection.
        /// </summary>
        private bool suspendNotify = false;
        private bool lWired;
        /// <summary>
        /// Lazy cache behind Buildings; null means the list has not yet been fetched for the
        /// current model.
        /// </summary>
        private Evrevel.Enterprise.Ifc.IfcBuilding[] buildings = null;

        /// <summary>
        /// Raised with the GUID and type name of a selected IFC product.
        /// </summary>
        public event ViewerSelectionChanged AfterSelectedGuid;
        public delegate void ViewerSelectionChanged(string guid, string type);

        /// <summary>
        /// Raised after every successful load, even when the model is not a streaming project and
        /// isInitialized stays false.
        /// </summary>
        public event ViewerReadyHandler ViewerReady;
        public delegate void ViewerReadyHandler();

        /// <summary>
        /// Set at the end of Dispose so that browser events arriving late are ignored.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Any browser change first invalidates the building cache and the initialized flag, so a
        /// failed or non-streaming load leaves the viewer uninitialized. Only a successful load
        /// whose first root child is an active StreamingProject hooks the selection events, sets
        /// the default threshold and SPIN navigation, and marks the viewer initialized.
        /// </summary>
        private void BrowserChanged(object sender, BrowserEventArgs e)
        {
            buildings = null;
            isInitialized = false;

            if (isDisposed)
                return;

            switch (e.EventType)
            {
                case BrowserEventType.Success:
                    var model = EnterpriseControl.GetBrowser().GetModel();
                    var streamingProject = model.GetRootObject().Children[0] as StreamingProject;

                    if (streamingProject != null && streamingProject.IsActive)
                    {
                        EnterpriseControl.SetMemoryCanUse(0);
                        streamingProject.Threshold = 0.02f;
                        // The handlers are attached to the selection object of the model loaded by
                        // this event.
                        model.NavigationMode().SelectObject().BeforeSelect += new ModelCancelEventHandler(BeforeSelect);
                        model.NavigationMode().SelectObject().AfterSelect += new ModelEventHandler(AfterSelect);
                        NavigationObject.CurrentType = "SPIN";

                        isInitialized = true;
                    }
                    if (ViewerReady != null)
                        ViewerReady();
                    break;
                case BrowserEventType.Error:
                    MessageBox.Show("Error loading model", "An error occurred when loading model");
                    break;
            }
        }

        /// <summary>
        /// Gives keyboard focus to the 3D control before a pick is processed.
        /// </summary>
        private void BeforeSelect(object sender, ModelCancelEventArgs e)
        {
            EnterpriseControl.Focus();
        }

        /// <summary>
        /// Only IFC products are forwarded. Selections of other objects, and anything selected
        /// while suspendNotify is set, are dropped.
        /// </summary>
        private void AfterSelect(object sender, ModelEventArgs e)
        {
            if (suspendNotify)
                return;

            if (e.ParametricObject != null && e.ParametricObject is Evrevel.Enterprise.Ifc.IfcProduct)
            {
                Evrevel.Enterprise.Ifc.IfcProduct product = (Evrevel.Enterprise.Ifc.IfcProduct)e.ParametricObject;
                if (AfterSelectedGuid != null)
                    AfterSelectedGuid(product.Guid, product.GetTypeName());
            }
        }

        /// <summary>
        /// Returns null when no model is initialized, which is why callers check isInitialized
        /// first. Otherwise the buildings are fetched once per model and reused until
        /// BrowserChanged or CloseOmxModel clears the cache.
        /// </summary>
        private Evrevel.Enterprise.Ifc.IfcBuilding[] Buildings
        {
            get
            {
                if (!isInitialized)
                    return null;

                if (buildings == null)
                {
                    var model = EnterpriseControl.GetBrowser().GetModel();
                    buildings = model.GetObjectsByType<IfcBuilding>();
                }

                return buildings;
            }
        }

        /// <summary>Delegate for resetting color in the viewer</summary>
        /// <param name="deselect">Should the color reset also include deselecting selected objects ?</param>
        private delegate void ResetColorDelegate(bool deselect);

        /// <summary>Reset the color of the current selection</summary>
        /// <param name="deselect">Should deselecting of the object be included in reseting the color</param>
        private void ResetColor(bool deselect)
        {
            // If reading the selection throws, the method returns without resetting any colors.
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();

            Evrevel.Enterprise.SelectableObject selected;
            try
            {
                selected = model.GetSelectedObject();
            }
            catch (Exception)
            {
                return;
            }

            if (selected != null)
            {
                if (deselect)
                {
                    // suspendNotify brackets the deselect so that the resulting AfterSelect event
                    // is not forwarded.
                    suspendNotify = true;
                    selected.Deselect();
                    suspendNotify = false;
                }
            }

            // Colors are reset per building, or per space when the model has no buildings, so a
            // model with spaces only still returns to its default colors.
            foreach (var ifcBuilding in Buildings)
                ifcBuilding.ResetColor();

            if (Buildings.Length == 0)
            {
                var spaces = model.GetObjectsByType<IfcSpace>();
                foreach (var ifcSpace in spaces)
                    ifcSpace.ResetColor();
            }
        }

        #endregion

        #region public methods

        public bool IsInitialized()
        {
            return isInitialized;
        }

        public void CloseOmxModel()
        {
            if (!isInitialized)
                return;

            // The cache is cleared first so that a model loaded later does not reuse these
            // buildings.
            buildings = null; // Reset cached buildings

            // The model reference is kept before it is detached from the browser, so it can still
            // be disposed afterwards.
            Model model = EnterpriseControl.GetBrowser().GetModel();
            EnterpriseControl.GetBrowser().ReplaceModel(null);
            if (model != null)
                model.Dispose();

            isInitialized = false;
        }

        /// <summary>
        /// Before switching, the avatar's current pose is saved under the previous view name. Home
        /// is never saved and is always recomputed. The new name is recorded even when it is
        /// unknown; in that case no viewpoint is bound and false is returned. Example: calling
        /// Perspective and then Plan stores the perspective pose during the second call, then binds
        /// the plan view.
        /// </summary>
        public bool SetViewPoint(string name)
        {
            if (!isInitialized)
                return false;

            var model = EnterpriseControl.GetBrowser().GetModel();
            Avatar avatar = model.GetNavigationObject().AvatarObject;
            
            switch (prevViewpointName)
            {
                case "Perspective":
                    previousPerspectiveOrientation = avatar.Orientation;
                    previousPerspectivePosition = avatar.Position;
                    break;
                case "Plan":
                    previousPlanOrientation = avatar.Orientation;
                    previousPlanPosition = avatar.Position;
                    break;
            }

            prevViewpointName = name;

            // Any clip plane left by LookAtObjectClipTop is removed so the new view shows the
            // whole model.
            RemoveCurrentClipPlane();

            Viewpoint viewpoint = null;
            switch (name)
            {
                case "Home":
                    viewpoint = getPerspectiveViewpoint(false);
                    break;
                case "Perspective":
                    viewpoint = getPerspectiveViewpoint(true);
                    break;
                case "Plan":
                    viewpoint = getPlanViewpoint();
                    break;
                default:
                    break;
            }

            if (viewpoint != null)
            {
                viewpoint.Bind();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Colors the sites and buildings rather than each product. Nothing is cleared first, so
        /// existing colors and the current selection stay.
        /// </summary>
        public void ColorAllObjects(Color newColor)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();

            List<string> guids = new List<string>();
            var sites = model.GetObjectsByType<IfcSite>();
            foreach (var site in sites)
                guids.Add(site.Guid);

            foreach (var building in Buildings)
                guids.Add(building.Guid);
            
            ColorObjects(guids, newColor,false);
        }

        /// <summary>
        /// Unknown GUIDs and objects that are not IFC products are skipped silently. With
        /// clearColors set, ResetColor(true) first deselects the current selection and restores all
        /// building or space colors.
        /// </summary>
        public void ColorObjects(IEnumerable<String> guids, Color newColor, Boolean clearColors)
        {
            if (!isInitialized)
                return;

            if (clearColors)
                ResetColor(true);

            Model model = EnterpriseControl.GetBrowser().GetModel();
            foreach (var guid in guids)
            {
                ParametricObject obj = model.GetNamedObject(guid);
                if (obj is IfcProduct)
                {
                    IfcProduct product = (IfcProduct)obj;
                    product.SetColor(newColor);
                }
            }
        }

        /// <summary>
        /// Unlike most public methods, this one does not check isInitialized and passes
        /// TakeScreenshot's result straight back.
        /// </summary>
        public bool CreateImageOfCurrentView(string filename)
        {
            return EnterpriseControl.TakeScreenshot(filename);
        }

        /// <summary>
        /// Resets only the listed products and leaves the selection and all other colors as they
        /// are.
        /// </summary>
        public void ResetColor(IEnumerable<String> guids)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (var guid in guids)
            {
                var obj = model.GetNamedObject(guid);
                if (obj is IfcProduct)
                {
                    IfcProduct product = (IfcProduct)obj;
                    product.ResetColor();
                }
            }
        }

        /// <summary>
        /// Performs the same reset as ResetColor(false), but without reading or touching the
        /// current selection.
        /// </summary>
        public void ResetAllBuildingColors()
        {
            if (!isInitialized)
                return;

            Model model = EnterpriseControl.GetBrowser().GetModel();

            foreach (var ifcBuilding in Buildings)
                ifcBuilding.ResetColor();

            if (Buildings.Length == 0)
            {
                IfcSpace[] spaces = model.GetObjectsByType<IfcSpace>();
                foreach (var ifcSpace in spaces)
                    ifcSpace.ResetColor();
            }
        }

        /// <summary>
        /// Clears existing colors and the selection, then colors the given objects red.
        /// </summary>
        public void MarkObjects(IEnumerable<string> guids)
        {
            ColorObjects(guids, Color.Red, true);
        }

        public void MarkObject(string guid)
        {
            ColorObjects(new[] { guid }, Color.Red, true);
        }

        /// <summary>
        /// Also removes the clip plane, so a later show call starts from an unclipped model.
        /// Wireframe geometry is hidden only when Wired is on.
        /// </summary>
        public void HideAllObjects()
        {
            if (!isInitialized)
                return;

            RemoveCurrentClipPlane();
            EnterpriseControl.GetBrowser().GetModel().Solid().Hide();
            if (Wired)
                EnterpriseControl.GetBrowser().GetModel().Wired().Hide();
        }

        /// <summary>
        /// Mirrors HideAllObjects: removes the clip plane, shows all solid geometry, and shows
        /// wireframe geometry only when Wired is on.
        /// </summary>
        public void ShowAllObjects()
        {
            if (!isInitialized)
                return;

            RemoveCurrentClipPlane();
            EnterpriseControl.GetBrowser().GetModel().Solid().Show();
            if (Wired)
                EnterpriseControl.GetBrowser().GetModel().Wired().Show();
        }

        /// <summary>
        /// Hides everything first, then shows each product instance of the named classes. Solid and
        /// Wired choose which representations are shown, and instances that are not products are
        /// ignored.
        /// </summary>
        public void ShowOnlyInstancesOfClasses(string[] classNames)
        {
            if (!isInitialized)
                return;

            HideAllObjects();

            var model = EnterpriseControl.GetBrowser().GetModel();

            foreach (var className in classNames)
            {
                var instances = model.GetObjectsByType(className);
                foreach (var instance in instances)
                {
                    if (instance is IfcProduct)
                    {
                        var product = (IfcProduct)instance;
                        if (Solid)
                            if (product.Solid().Hidden)
                                product.Solid().Show();

                        if (Wired)
                            if (product.Wired().Hidden)
                                product.Wired().Show();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the product instances of the named classes without affecting any other object or
        /// the clip plane.
        /// </summary>
        public void HideInstancesOfClasses(string[] classNames)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();

            foreach (var className in classNames)
            {
                var instances = model.GetObjectsByType(className);
                foreach (var instance in instances)
                {
                    if (instance is IfcProduct)
                    {
                        var product = (IfcProduct)instance;
                        if (Solid)
                            if (!product.Solid().Hidden)
                                product.Solid().Hide();

                        if (Wired)
                            if (!product.Wired().Hidden)
                                product.Wired().Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Unknown GUIDs and objects that are not products are skipped. Each representation is
        /// hidden only when its flag is on and it is still visible.
        /// </summary>
        public void HideObjects(IEnumerable<string> guids)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (var guid in guids)
            {
                var obj = model.GetNamedObject(guid);
                if (obj as IfcProduct != null)
                {
                    var product = obj as IfcProduct;

                    if (Solid)
                        if (!product.Solid().Hidden)
                            product.Solid().Hide();

                    if (Wired)
                        if (!product.Wired().Hidden)
                            product.Wired().Hide();
                }
            }
        }

        /// <summary>
        /// Unknown GUIDs and objects that are not products are skipped. Each representation is
        /// shown only when its flag is on and it is currently hidden.
        /// </summary>
        public void ShowObjects(IEnumerable<string> guids)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();
            foreach (var guid in guids)
            {
                var obj = model.GetNamedObject(guid);
                if (obj as IfcProduct != null)
                {
                    var product = obj as IfcProduct;

                    if (Solid)
                        if (product.Solid().Hidden)
                            product.Solid().Show();

                    if (Wired)
                        if (product.Wired().Hidden)
                            product.Wired().Show();
                }
            }
        }

        /// <summary>
        /// There is no isInitialized check here; both called methods check it themselves.
        /// </summary>
        public void ShowOnlyObjects(string[] guids)
        {
            HideAllObjects();
            ShowObjects(guids);
        }

        /// <summary>
        /// Framing is left to the product's own LookAt, and GUIDs that do not name a product are
        /// ignored.
        /// </summary>
        public void LookAtObject(string guid)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();

            var obj = model.GetNamedObject(guid);
            if (obj as IfcProduct != null)
            {
                IfcProduct product = obj as IfcProduct;
                product.LookAt();
            }
        }

        /// <summary>
        /// Builds one box around all the named products and binds a new viewpoint straight above
        /// it. Each product's box is turned into min and max corners (center plus or minus half its
        /// size), and the union is converted back to a center and size.
        /// </summary>
        public void LookAtObjectsFromTop(IEnumerable<string> guids)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();
            if (model == null)
                return;

            int index = 0;
            List<IfcProduct> products = new List<IfcProduct>();

            foreach (var guid in guids)
            {
                index++;
                var objs = model.GetNamedObject(guid);
                if (objs is IfcProduct)
                {
                    products.Add((IfcProduct)objs);
                }
            }

            // Nothing is bound when none of the GUIDs resolves to a product.
            if (products.Count == 0)
                return;

            float minx = float.MaxValue;
            float miny = float.MaxValue;
            float minz = float.MaxValue;
            float maxx = float.MinValue;
            float maxy = float.MinValue;
            float maxz = float.MinValue;

            foreach (var product in products)
            {
                var ext = product.Extents;
                minx = System.Math.Min(minx, ext.Center.X - ext.Size.X / 2);
                maxx = System.Math.Max(maxx, ext.Center.X + ext.Size.X / 2);

                miny = System.Math.Min(miny, ext.Center.Y - ext.Size.Y / 2);
                maxy = System.Math.Max(maxy, ext.Center.Y + ext.Size.Y / 2);

                minz = System.Math.Min(minz, ext.Center.Z - ext.Size.Z / 2);
                maxz = System.Math.Max(maxz, ext.Center.Z + ext.Size.Z / 2);
            }

            // Example: boxes spanning x -1..1 and 3..5 give minx -1 and maxx 5, so sx is 6 and the
            // center x is 2.
            var sx = maxx - minx;
            var sy = maxy - miny;
            var sz = maxz - minz;

            var size = new Vec3(sx, sy, sz);
            var center = new Vec3(minx + sx / 2, miny + sy / 2, minz + sz / 2);

            var aabb = new AABB(center, size);

            // create new viewpoint

            var vp = model.CreateParametricObject<Viewpoint>();
            // The focal length frames the larger of the X and Y sizes in a 45 degree field of
            // view. The camera sits that far above the center, plus the box height. Example: with
            // sx 6, sy 2, center z 0 and sz 2, 3 / tan(22.5°) ≈ 7.24, so the camera ends up at z ≈
            // 9.24.
            vp.CenterOfRotation = aabb.Center;
            vp.FieldOfView = (float)System.Math.PI / 4.0f;
            float length = CalculateFocalLength(Axis.X, Axis.Y, aabb, vp.FieldOfView);
            Vec3 viewpointPosition = new Vec3(aabb.Center);
            viewpointPosition.Z += aabb.Size.Z + length;
            vp.Position = viewpointPosition;

            vp.Bind();
        }

        /// <summary>
        /// When the product's parent is also a product, the parent is shown alone. The view is then
        /// clipped at a fixed height above the product's bottom, and the camera is placed above the
        /// clipped box. Optionally the product is colored until a one-shot timer resets the colors.
        /// </summary>
        public void LookAtObjectClipTop(string guid, Color colorMarkGuid)
        {
            if (!isInitialized)
                return;

            var model = EnterpriseControl.GetBrowser().GetModel();
            var obj = model.GetNamedObject(guid);
            if (!(obj is IfcProduct))
                return;

            var parentObj = obj.Parent;
            if (parentObj is IfcProduct)
            {
                HideAllObjects();
                var parentProduct = (IfcProduct)parentObj;
                if (Solid)
                    if (parentProduct.Solid().Hidden)
                        parentProduct.Solid().Show();

                if (Wired)
                    if (parentProduct.Wired().Hidden)
                        parentProduct.Wired().Show();
            }

            var product = (IfcProduct)obj;
            var prodExtents = product.Extents;

            const float ClipZClipAt = 2.1f;
            AABB ext;

            // Clip extents to a specific length, starting at terrain
            if (prodExtents.Size.Z > ClipZClipAt)
            {
                // A box taller than ClipZClipAt is cut to that height while keeping its bottom
                // face. Example: a box centered at z 5 with height 10 becomes height 2.1 centered
                // at 5 - (10 - 2.1) * 0.5 = 1.05, so it spans 0 to 2.1.
                Vec3 size = new Vec3(prodExtents.Size.X, prodExtents.Size.Y, ClipZClipAt);
                Vec3 pos = new Vec3(prodExtents.Center.X, prodExtents.Center.Y, prodExtents.Center.Z - (prodExtents.Size.Z - ClipZClipAt) * 0.5f);
                ext = new AABB(pos, size);
            }
            else
            {
                ext = prodExtents;
            }

            // SET UP SOME CLIPPING
            CreateTopClipPlaneFromExtent(ext);


            // The camera placement is the same as in LookAtObjectsFromTop, but applied to the
            // clipped box.
            var viewpoint = model.CreateParametricObject<Viewpoint>();

            viewpoint.CenterOfRotation = ext.Center;
            viewpoint.FieldOfView = (float)System.Math.PI / 4;

            float length = CalculateFocalLength(Axis.X, Axis.Y, ext, viewpoint.FieldOfView);
            Vec3 viewpointPosition = new Vec3(ext.Center);
            viewpointPosition.Z += ext.Size.Z + length;
            viewpoint.Position = viewpointPosition;

            viewpoint.Bind();

            // Color.Empty means no marking and no timer.
            if (colorMarkGuid != Color.Empty)
            {
                ColorObjects(new[] { product.Guid }, colorMarkGuid, false);

                // Set up timer for resetting the color of the guid
                double timerMilliseconds = 600;
                // The delay is 600 ms, plus the transition time when animating, so the mark lasts
                // until the camera arrives. Example: a transition time of 1.5 s gives 2100 ms.
                if (model.GetNavigationObject().CurrentTransitionType == "ANIMATE")
                    timerMilliseconds += model.GetNavigationObject().TransitionTime * 1000;

                // System.Timers.Timer raises Elapsed on a thread-pool thread, and AutoReset false
                // makes it fire only once.
                System.Timers.Timer timer = new System.Timers.Timer(timerMilliseconds);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(OnLookAtObjectClipTopTimerEnded);
                timer.AutoReset = false;
                timer.Enabled = true;
            }

        }

        /// <summary>
        /// BeginInvoke moves the reset onto the form's UI thread, since this callback runs off it.
        /// ResetColor(false) restores all building or space colors, not only the marked product,
        /// and keeps the selection.
        /// </summary>
        private void OnLookAtObjectClipTopTimerEnded(object source, System.Timers.ElapsedEventArgs e)
        {
            ResetColorDelegate del = new ResetColorDelegate(ResetColor);
            this.BeginInvoke(del, new object[] { false });
        }



        #endregion

        #region private methodes

        /// <summary>
        /// Prefers the pose saved when the plan view was last left. Otherwise it falls back to the
        /// model's predefined viewpoint titled Top, which is null when the model has none.
        /// </summary>
        private Viewpoint getPlanViewpoint()
        {
            if (!isInitialized)
                return null;

            Model model = EnterpriseControl.GetBrowser().GetModel();

            // Use cached position and orientation
            Viewpoint viewpoint = _getViewpointFromCached(previousPlanPosition, previousPlanOrientation);
            if (viewpoint != null)
                return viewpoint;

            // Use Evrevel predefined viewpoint (closest to plan)
            return _getViewpointFromEvrevel("Top");
        }

        /// <summary>
        /// When the cache is allowed and a pose is saved, that pose is returned. Otherwise, unless
        /// there is exactly one building, the predefined Perspective viewpoint is used. With
        /// exactly one building, a view from a fixed diagonal direction is computed.
        /// </summary>
        private Viewpoint getPerspectiveViewpoint(bool useCachedIfExists)
        {
            if (!isInitialized)
                return null;

            Viewpoint viewpoint;

            if (useCachedIfExists)
            {
                // Use cached position and orientation
                viewpoint = _getViewpointFromCached(previousPerspectivePosition, previousPerspectiveOrientation);
                if (viewpoint != null)
                    return viewpoint;
            }

            if (Buildings.Length != 1)
            {
                // Use Evrevel predefined viewpoint
                return _getViewpointFromEvrevel("Perspective");
            }

            IfcBuilding building = Buildings[0];

            // Calculate perspective from view
            Model model = EnterpriseControl.GetBrowser().GetModel();
            viewpoint = model.CreateParametricObject<Viewpoint>();

            viewpoint.CenterOfRotation = building.Extents.Center;

            float fov = (float)System.Math.PI / 4f;
            viewpoint.FieldOfView = fov;
            // direction
            Vec3 normal = new Vec3(1.0f, 1.0f, 0.5f);
            normal.Normalize();

            // distance
            Vec3 pos = new Vec3(normal);
            // The distance is half the box diagonal divided by the tangent of half the field of
            // view, plus the larger horizontal size, then scaled by 0.4. Example: size (30, 20,
            // 10) gives a diagonal of about 37.42; 18.71 / tan(22.5°) ≈ 45.17, plus 30 ≈ 75.17,
            // times 0.4 ≈ 30.07 along (2, 2, 1) / 3, which is an offset of about (20.05, 20.05,
            // 10.02) from the center.
            float dist = building.Extents.Size.Length() / 2.0f;
            float fLengthOfRadius = dist / (float)System.Math.Tan(viewpoint.FieldOfView / 2);
            fLengthOfRadius += System.Math.Max(building.Extents.Size[0], building.Extents.Size[1]);

            pos *= fLengthOfRadius;

            // distance reduction
            float eyeHeight = 0.4f;
            pos *= eyeHeight;

            viewpoint.Position = building.Extents.Center + pos;

            // The orientation is composed from a rotation about Y by the given angle, a quarter
            // turn about Z, and then an eighth turn about Z, multiplied in exactly this order.
            Quaternion upToY = new Quaternion(new Rotation4(0.0f, 1.0f, 0.0f, 1.1780972450961724573550992009725f));
            Quaternion yRotate = new Quaternion(new Rotation4(0.0f, 0.0f, 1.0f, (float)(Math.PI * 0.5f)));
            Quaternion orient = upToY * yRotate;
            Quaternion lookAroundAxis = new Quaternion(new Rotation4(0.0f, 0.0f, 1.0f, (float)(Math.PI * 0.25f)));
            Quaternion turn = lookAroundAxis * orient;
            viewpoint.Orientation = new Rotation4(turn);

            return viewpoint;
        }

        /// <summary>
        /// Returns null when either part of the pose is null, for example before SetViewPoint has
        /// saved one. The center of rotation is taken from the first building when there is any.
        /// </summary>
        private Viewpoint _getViewpointFromCached(Vec3 position, Rotation4 orientation)
        {
            if (position != null && orientation != null)
            {
                Model model = EnterpriseControl.GetBrowser().GetModel();
                Viewpoint viewpoint = model.CreateParametricObject<Viewpoint>();
                IfcBuilding[] buildings = Buildings;
                if (buildings.Length > 0)
                {
                    viewpoint.CenterOfRotation = buildings[0].Extents.Center;
                }
                viewpoint.FieldOfView = (float)Math.PI / 4;
                viewpoint.Position = position;
                viewpoint.Orientation = orientation;

                return viewpoint;
            }
            return null;
        }

        /// <summary>
        /// Looks up a viewpoint stored in the model by its Text. The first match wins, and null is
        /// returned when nothing matches.
        /// </summary>
        private Viewpoint _getViewpointFromEvrevel(string name)
        {
            Model model = EnterpriseControl.GetBrowser().GetModel();
            Viewpoint[] viewpoints = model.GetObjectsByType<Viewpoint>();
            foreach (Viewpoint vp in viewpoints)
            {
                if (vp.Text == name)
                {
                    return vp;
                }
            }
            return null;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gives the distance at which the larger of two box dimensions exactly fills the field of
        /// view: half that size divided by the tangent of half the angle. The Axis values serve as
        /// indices into Size. Example: sizes 10 and 6 with π/4 give 5 / 0.4142 ≈ 12.07.
        /// </summary>
        private static float CalculateFocalLength(Axis axis1, Axis axis2, AABB extents, float fieldOfView)
        {
            float baseLength = System.Math.Max(extents.Size[(int)axis1], extents.Size[(int)axis2]);
            float halfBaseLength = baseLength * 0.5F;
            float fov = fieldOfView * 0.5F;
            float tanVal = (float)System.Math.Tan(fov);

            float length = halfBaseLength / tanVal;
            return length;
        }

        /// <summary>
        /// The new plane is attached to the model root and registered under ClipPlaneName so that
        /// RemoveCurrentClipPlane can find it. Callers always remove the previous plane first.
        /// </summary>
        private ClipPlane CreateClipPlane()
        {
            var model = EnterpriseControl.GetBrowser().GetModel();
            ClipPlane clipPlane = model.CreateParametricObject<ClipPlane>();

            model.GetRootObject().AddChild(clipPlane);

            // Assign a name for referring to later
            model.UpdateNamedObject(ClipPlaneName, clipPlane);
            return clipPlane;
        }

        /// <summary>
        /// Detaches the plane registered under ClipPlaneName from the root, if there is one. It
        /// runs before each new plane is made, and on viewpoint and show or hide changes.
        /// </summary>
        private void RemoveCurrentClipPlane()
        {
            var model = EnterpriseControl.GetBrowser().GetModel();

            var obj = model.GetNamedObject(ClipPlaneName);
            if (obj != null)
                model.GetRootObject().RemoveChild(obj);
        }

        /// <summary>
        /// Returns the eight box corners, starting from the minimum corner. Indices 1 to 3 step
        /// from it along X, Y and Z. Indices 3, 6 and 7 are min plus (0,0,Z), (0,Y,Z) and (X,Y,Z),
        /// all on the top face, and the clip-plane helpers rely on exactly those three.
        /// </summary>
        private static Vec3[] CalculateExtentsPoints(AABB extents)
        {
            Vec3 baseVertex1 = extents.Center - extents.Size * 0.5F;
            Vec3 baseVertex2 = baseVertex1 + new Vec3(extents.Size.X, 0, 0);
            Vec3 baseVertex3 = baseVertex1 + new Vec3(0, extents.Size.Y, 0);
            Vec3 baseVertex4 = baseVertex1 + new Vec3(0, 0, extents.Size.Z);
            Vec3 topVertex1 = baseVertex4 + (baseVertex2 - baseVertex1);
            Vec3 topVertex2 = baseVertex2 + (baseVertex3 - baseVertex1);
            Vec3 topVertex3 = baseVertex4 + (baseVertex3 - baseVertex1);
            Vec3 topVertex4 = topVertex1 + (baseVertex3 - baseVertex1);

            Vec3[] points = new Vec3[8];
            points[0] = baseVertex1;
            points[1] = baseVertex2;
            points[2] = baseVertex3;
            points[3] = baseVertex4;
            points[4] = topVertex1;
            points[5] = topVertex2;
            points[6] = topVertex3;
            points[7] = topVertex4;

            return points;
        }

        /// <summary>
        /// The normal is the cross product of the two edges from p1, and d is its dot product with
        /// p1. The normal is then negated while d keeps its sign. Example: for the top face of a
        /// box reaching z 2.1, the points 7, 6 and 3 give edges (-X,0,0) and (-X,-Y,0), normal
        /// (0,0,1) and d 2.1, so the result is (0,0,-1,2.1).
        /// </summary>
        private static Vec4 CalculatePlane(Vec3 p1, Vec3 p2, Vec3 p3)
        {
            Vec3 normal = (p2 - p1).Cross(p3 - p1).Normalize();
            float d = normal * p1;
            normal *= -1;
            return new Vec4(normal.X, normal.Y, normal.Z, d);
        }

        /// <summary>
        /// Replaces any current clip plane with one lying in the top face of the given box.
        /// </summary>
        private void CreateTopClipPlaneFromExtent(AABB extents)
        {
            if (extents == null)
                return;

            RemoveCurrentClipPlane();

            ClipPlane clipPlane = CreateClipPlane();

            Vec3[] points = CalculateExtentsPoints(extents);
            clipPlane.Plane = CalculatePlane(points[7], points[6], points[3]);
        }

        /// <summary>
        /// Same as CreateTopClipPlaneFromExtent, but uses the product's full, unclipped extents.
        /// </summary>
        private void CreateTopClipPlane(IfcProduct ifcProduct)
        {
            if (ifcProduct == null)
                return;

            RemoveCurrentClipPlane();

            ClipPlane clipPlane = CreateClipPlane();

            AABB ext = ifcProduct.Extents;

            Vec3[] points = CalculateExtentsPoints(ext);
            clipPlane.Plane = CalculatePlane(points[7], points[6], points[3]);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private ContextMenuStrip contextMenu;
        /// <summary>
        /// Created in InitializeComponent; every engine call in this class goes through it.
        /// </summary>
        private Evrevel.Enterprise.EnterpriseControl EnterpriseControl;

        /// <summary>
        /// The base dispose also raises the Disposed handler registered in the constructor.
        /// isDisposed is set afterwards so that BrowserChanged ignores any later events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            isDisposed = true;
        }

        /// <summary>
        /// Creates the viewer control docked to fill the form, with the shared context menu
        /// attached, and makes the form borderless with no control box or taskbar entry.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            contextMenu = new ContextMenuStrip(components);
            EnterpriseControl = new Evrevel.Enterprise.EnterpriseControl();
            SuspendLayout();
            // 
            // enterpriseControl
            // 
            EnterpriseControl.ContextMenuStrip = contextMenu;
            EnterpriseControl.Dock = DockStyle.Fill;
            EnterpriseControl.Location = new Point(0, 0);
            EnterpriseControl.Name = "enterpriseControl";
            EnterpriseControl.Size = new Size(492, 211);
            EnterpriseControl.TabIndex = 0;
            EnterpriseControl.Text = "enterpriseControl1";
            // 
            // contextMenu
            // 
            contextMenu.Name = "contextMenu";
            contextMenu.Size = new Size(61, 4);
            // 
            // EvrevelViewerForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(492, 211);
            ControlBox = false;
            Controls.Add(EnterpriseControl);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EvrevelViewerForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.WindowsDefaultBounds;
            Text = "EvrevelViewerForm";
            ResumeLayout(false);
        }

        #endregion
    }
}
