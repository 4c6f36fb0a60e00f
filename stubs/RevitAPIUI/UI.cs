// Stand-in for Autodesk's RevitAPIUI (Revit is a host program that can't be had here): the
// application and document of the user interface, external commands and applications, the
// ribbon (kept as plain objects), selection and task dialogs. No window is ever shown: a task
// dialog is answered as if the user dismissed it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI {
    public enum Result {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public interface IExternalCommand {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommandAvailability {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; private set; }
        public View View { get { return Application.ActiveUIDocument?.ActiveView; } }
    }

    /// <summary>The running host with its active document.</summary>
    public class UIApplication {
        private readonly UIControlledApplication host;

        public UIApplication(Application application) : this(application, null) { }

        public UIApplication(Application application, UIControlledApplication host) {
            Application = application;
            this.host = host;
        }

        public Application Application { get; private set; }
        public UIDocument ActiveUIDocument { get; set; }

        public DockablePane GetDockablePane(DockablePaneId id) {
            // Only panes registered through RegisterDockablePane are found here, so even a
            // built-in id such as PropertiesPalette throws, as does any lookup on a UIApplication
            // built without a host; Revit also returns its own built-in panes.
            if (host == null || !host.Panes.TryGetValue(id, out var pane))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The dockable pane is not registered.");
            return pane;
        }
    }

    public class UIDocument {
        public UIDocument(Document document) : this(document, null) { }

        public UIDocument(Document document, UIApplication application) {
            Document = document;
            Application = application;
            Selection = new Autodesk.Revit.UI.Selection.Selection(document);
        }

        public UIApplication Application { get; private set; }

        /// <summary>Placing asks the user to click in the view; here the user cancels, as with Esc.</summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol symbol) {
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The placement was cancelled.");
        }

        public Document Document { get; private set; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; private set; }
        public View ActiveView { get { return Document.ActiveView; } set { Document.ActiveView = value; } }
        /// <summary>
        /// These three do nothing here, whereas Revit zooms the active view to the given elements.
        /// </summary>
        public void ShowElements(ElementId id) { }
        public void ShowElements(ICollection<ElementId> ids) { }
        public void ShowElements(Element element) { }
    }

    /// <summary>The host as an external application sees it at start-up: the ribbon and events.</summary>
    public class UIControlledApplication {
        private readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();

        public UIControlledApplication(ControlledApplication controlledApplication) {
            ControlledApplication = controlledApplication;
        }

        public ControlledApplication ControlledApplication { get; private set; }
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.Empty);
        /// <summary>
        /// Always zero here, whereas Revit gives the handle of its main window.
        /// </summary>
        public IntPtr MainWindowHandle { get { return IntPtr.Zero; } }

        public void CreateRibbonTab(string tabName) {
            if (tabs.ContainsKey(tabName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A tab named " + tabName + " already exists.");
            tabs[tabName] = new List<RibbonPanel>();
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) {
            if (!tabs.TryGetValue(tabName, out var panels))
                throw new Autodesk.Revit.Exceptions.ArgumentException("No tab named " + tabName + ".");
            var p = new RibbonPanel(panelName);
            panels.Add(p);
            return p;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) { return tabs[tabName].ToList(); }

        internal readonly Dictionary<DockablePaneId, DockablePane> Panes = new Dictionary<DockablePaneId, DockablePane>();

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider) {
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            Panes.Add(id, new DockablePane(id, title, data));
        }

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<ViewActivatedEventArgs> ViewActivated;
        public event EventHandler<DisplayingOptionsDialogEventArgs> DisplayingOptionsDialog;

        // The host's side: the stand-in's user (a test or example playing Revit) raises these.
        public void RaiseIdling(UIApplication application) { Idling?.Invoke(application, new IdlingEventArgs()); }
        public void RaiseViewActivated(UIApplication application, View previous, View current) { ViewActivated?.Invoke(application, new ViewActivatedEventArgs(previous, current)); }

        public DisplayingOptionsDialogEventArgs RaiseDisplayingOptionsDialog(UIApplication application) {
            var args = new DisplayingOptionsDialogEventArgs();
            DisplayingOptionsDialog?.Invoke(application, args);
            return args;
        }
    }

    public class RibbonPanel {
        private readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string name) { Name = name; Visible = true; Enabled = true; }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }

        public RibbonItem AddItem(RibbonItemData data) {
            RibbonItem item = data.Create();
            items.Add(item);
            return item;
        }

        /// <summary>
        /// Records nothing, so GetItems never lists a separator; in Revit this adds a separator to
        /// the panel.
        /// </summary>
        public void AddSeparator() { }
        public IList<RibbonItem> GetItems() { return items.ToList(); }
    }

    public abstract class RibbonItemData {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; private set; }
        public string ToolTip { get; set; }
        internal abstract RibbonItem Create();
    }

    public abstract class ButtonData : RibbonItemData {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string AvailabilityClassName { get; set; }

        internal override RibbonItem Create() {
            return new PushButton(this) {
                ToolTip = ToolTip, Image = Image, LargeImage = LargeImage, ItemText = Text, AvailabilityClassName = AvailabilityClassName,
            };
        }
    }

    public class PulldownButtonData : ButtonData {
        public PulldownButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Create() { return new PulldownButton(Name) { ToolTip = ToolTip, Image = Image, LargeImage = LargeImage, ItemText = Text }; }
    }

    public class SplitButtonData : PulldownButtonData {
        public SplitButtonData(string name, string text) : base(name, text) { }
        internal override RibbonItem Create() { return new SplitButton(Name) { ToolTip = ToolTip, Image = Image, LargeImage = LargeImage, ItemText = Text }; }
    }

    public abstract class RibbonItem {
        protected RibbonItem(string name) { Name = name; Enabled = true; Visible = true; }
        public string Name { get; private set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class RibbonButton : RibbonItem {
        protected RibbonButton(string name) : base(name) { }
        public ImageSource Image { get; set; }
        public ImageSource LargeImage { get; set; }
    }

    /// <summary>A ribbon button that names the external command (class and assembly) it runs.</summary>
    public class PushButton : RibbonButton {
        internal PushButton(PushButtonData data) : base(data.Name) {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; private set; }
        public string ClassName { get; private set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton {
        private readonly List<PushButton> buttons = new List<PushButton>();
        internal PulldownButton(string name) : base(name) { }

        public PushButton AddPushButton(PushButtonData data) {
            var b = (PushButton)data.Create();
            buttons.Add(b);
            return b;
        }

        /// <summary>
        /// Does nothing here, whereas Revit adds a separator to the pulldown's list.
        /// </summary>
        public void AddSeparator() { }
        public IList<RibbonItem> GetItems() { return buttons.Cast<RibbonItem>().ToList(); }
    }

    public class SplitButton : PulldownButton {
        internal SplitButton(string name) : base(name) { }
    }

    public enum TaskDialogResult {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Close = 8,
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004,
    }

    [Flags]
    public enum TaskDialogCommonButtons {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Close = 32,
    }

    public enum TaskDialogCommandLinkId {
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004,
    }

    public enum TaskDialogIcon {
        TaskDialogIconNone,
        TaskDialogIconWarning,
        TaskDialogIconError,
    }

    /// <summary>A task dialog. Nothing is shown here: each dialog is written to the console and
    /// answered as if dismissed (Cancel).</summary>
    public class TaskDialog {
        public TaskDialog(string title) { Title = title; }

        public string Title { get; private set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public string VerificationText { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public bool AllowCancellation { get; set; }
        public bool TitleAutoPrefix { get; set; }

        /// <summary>
        /// Both overloads ignore their arguments here, so a command link is never offered, and Show
        /// still answers Cancel rather than a CommandLink result.
        /// </summary>
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) { }
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent) { }
        /// <summary>
        /// Always false here, since no dialog is shown for the user to tick its check box.
        /// </summary>
        public bool WasVerificationChecked() { return false; }

        public TaskDialogResult Show() {
            Console.WriteLine("[TaskDialog] {0}: {1} {2}", Title, MainInstruction, MainContent);
            return TaskDialogResult.Cancel;
        }

        public static TaskDialogResult Show(string title, string mainInstruction) {
            return new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        }

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) {
            return new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
        }
    }
}

namespace Autodesk.Revit.UI.Selection {
    public class Selection {
        private readonly Document document;
        private List<ElementId> ids = new List<ElementId>();
        internal Selection(Document document) { this.document = document; }

        public ICollection<ElementId> GetElementIds() { return ids.ToList(); }
        public void SetElementIds(ICollection<ElementId> elementIds) { ids = elementIds.ToList(); }
    }
}
