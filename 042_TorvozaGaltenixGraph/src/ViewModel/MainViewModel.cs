/*
 * Drives the main diagram editor, tying a diagramming control to a project's room levels, rooms,
 * requirement definitions and requirements, which are loaded into collections and ID dictionaries
 * that the child view models also receive. The constructor picks the project as context and
 * selects a diagram, but nothing reaches the control until the diagram-loaded command hands it
 * over. From then on, selecting a diagram captures the outgoing one as XML and loads the next.
 * Control events arrive as commands whose handlers keep rooms, levels and requirements in step
 * with the drawing, and _documentIsValid mutes deletion prompts and panel updates while code
 * itself reloads or removes items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Microsoft.Win32;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Behaviors;
using MindFusion.Diagramming.Wpf.Layout;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.View;
using Vo.Library;
using Languages;
using Diagram = Torvoza.Galtenix.Graph.Model.Diagram;
using Requirement = Torvoza.Galtenix.Graph.Model.Requirement;

namespace Torvoza.Galtenix.Graph.ViewModel {
    using Language = Languages.Language;
    /// <summary>
    /// View model for the MainWindow.
    /// </summary>
    public class MainViewModel : ViewModelBase {

        #region Constants
        /// <summary>
        /// Mode keys compared by SetMode and the four Mode...Selected getters. The view must pass
        /// exactly these strings as the SetModeCommand parameter, because SetMode casts the
        /// parameter to a string and compares it with ==.
        /// </summary>
        private const String MODE_MOVE = "Move";
        private const String MODE_ROOM = "Room";
        private const String MODE_ROOM_LEVEL = "RoomLevel";
        private const String MODE_TEXT = "Text";

        /// <summary>
        /// Registry path under the current user. WindowClose writes the two panel widths here as
        /// DWORD values, and the constructor reads them back when the key exists.
        /// </summary>
        private const String REG_KEY = @"Software\galteNix\Windows\FUNCTIONPLANNERCONTROL";

        /// <summary>
        /// Mask of all eight resize handles. NodeModifying ANDs the dragged handle with it to
        /// decide whether the drag is a resize at all; a move or any other handle gives
        /// AdjustmentHandles.None and skips the locking rules.
        /// </summary>
        private const AdjustmentHandles RESIZE_HANDLES = AdjustmentHandles.ResizeTopLeft | AdjustmentHandles.ResizeTopRight | AdjustmentHandles.ResizeBottomRight | AdjustmentHandles.ResizeBottomLeft | AdjustmentHandles.ResizeTopCenter | AdjustmentHandles.ResizeMiddleRight | AdjustmentHandles.ResizeBottomCenter | AdjustmentHandles.ResizeMiddleLeft;
        /// <summary>
        /// The four corner handles change width and height together, so NodeModifying refuses them
        /// when an area lock is on, and always refuses them on a room level node that has children.
        /// </summary>
        private const AdjustmentHandles CORNER_HANDLES = AdjustmentHandles.ResizeTopLeft | AdjustmentHandles.ResizeTopRight | AdjustmentHandles.ResizeBottomRight | AdjustmentHandles.ResizeBottomLeft;
        /// <summary>
        /// Left-side handles, corners included. NodeModifying tests corners first and returns, so
        /// by the time this mask is checked only ResizeMiddleLeft can still match, which means a
        /// width-only resize.
        /// </summary>
        private const AdjustmentHandles LEFT_HANDLES = AdjustmentHandles.ResizeTopLeft | AdjustmentHandles.ResizeBottomLeft | AdjustmentHandles.ResizeMiddleLeft;
        /// <summary>
        /// Right-side counterpart of LEFT_HANDLES. After the corner check only ResizeMiddleRight
        /// can match here, and NodeModifying maps a match to LockY, so the height stays fixed while
        /// the width changes.
        /// </summary>
        private const AdjustmentHandles RIGHT_HANDLES = AdjustmentHandles.ResizeTopRight | AdjustmentHandles.ResizeBottomRight | AdjustmentHandles.ResizeMiddleRight;

        #endregion Constants





        /// <summary>
        /// Registers the three custom item classes with the diagram library under string
        /// identifiers, so that SaveToXml and LoadFromXml can write and recreate them. Stored
        /// documents refer to items by these identifiers, so changing one stops existing diagrams
        /// from mapping those items back to their classes.
        /// </summary>
        static MainViewModel() {
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RoomLevelNode), "galtenix:RoomLevelNode", 1);
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RoomNode), "galtenix:RoomNode", 1);
            MindFusion.Diagramming.Wpf.Diagram.RegisterItemClass(typeof(RequirementLink), "galtenix:RequirementLink", 1);
        }


        #region Properties


        /// <summary>
        /// Is Diagrams read only for current user?
        /// </summary>
        public Boolean IsReadOnly {
            get {
                // Casts the user's room rights to int; any value above 1 counts as read-only. It
                // is read afresh on every call, but the basic-node and requirement panels get
                // IsReadOnly once in the constructor and keep that value.
                return (int)_project.User.RoomRights > 1;
            } 
        }

        /// <summary>
        /// Is Diagrams editable for current user?
        /// </summary>
        public Boolean IsNotReadOnly {
            get {
                // Negation used by the save paths and by bindings that enable editing controls.
                return !IsReadOnly;
            }
        }

        /// <summary>
        /// Width of the properties panel.
        /// </summary>
        public GridLength PropertiesPanelWidth {
            get {
                return _propertiesPanelWidth;
            }
            set {
                // Only stored and announced here; WindowClose writes the value to the registry
                // when the window closes.
                _propertiesPanelWidth = value;
                OnPropertyChanged("PropertiesPanelWidth");
            }
        }
        /// <summary>
        /// Width of the treeview panel.
        /// </summary>
        public GridLength TreeViewPanelWidth {
            get {
                return _treeViewPanelWidth;
            }
            set {
                // Stored here and written to the registry in WindowClose together with the
                // properties panel width.
                _treeViewPanelWidth = value;
                OnPropertyChanged("TreeViewPanelWidth");
            }
        }


        /// <summary>
        /// View model for the treeview.
        /// </summary>
        public TreeViewViewModel TreeViewVM {
            get {
                return _treeViewVM;
            }
        }

        /// <summary>
        /// A collection with all <see cref="ShapeNode"/>(s) added here will be displayed in the left column.
        /// </summary>
        public Collection<ShapeNode> Shapes {
            // Palette items. The constructor adds one text node followed by one 50 by 50 white
            // node per library shape; Drop creates a new node from the dragged entry instead of
            // inserting the palette item itself.
            get;
            set;
        }

        /// <summary>
        /// Diagrams for the current <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        public ObservableCollection<Diagram> CurrentDiagrams {
            get {
                // Metadata for the diagrams of the current context. LoadDiagrams clears and
                // refills it on each context switch, and the edit dialog receives the same
                // instance.
                return _currentDiagrams;
            }
        }

        /// <summary>
        /// Currently selected diagram.
        /// </summary>
        public Diagram SelectedDiagram {
            get {
                return _selectedDiagram;
            }
            set {
                // The order matters: the outgoing diagram is captured into its Diagram model (XML
                // and image) before LoadDiagram replaces the control's content. Capture happens
                // only when the control is dirty and the user may edit, so read-only edits are
                // dropped on switch.
                Mouse.OverrideCursor = Cursors.Wait;
                if (_selectedDiagram != null && _diagram.Dirty && IsNotReadOnly) {
                    SaveDocument();
                }
                // The field is set even before the control exists. The library objects are then
                // untouched, and DiagramLoaded loads this diagram once the control arrives.
                _selectedDiagram = value;
                OnPropertyChanged("SelectedDiagram");
                // The setter reloads even when the same diagram is assigned again. SaveAll relies
                // on this to put each changed diagram into the control before saving it.
                if (_selectedDiagram != null && _diagram != null) {
                    LoadDiagram(_selectedDiagram);
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// View model for the currently selected properties.
        /// </summary>
        public PropertiesViewModel CurrentProperties { get; private set; }


        /// <summary>
        /// View model for requirement definitions.
        /// </summary>
        public RequirementDefinitionViewModel EditDefintionVM { get; set; }

        /// <summary>
        /// A collection of all the requirement types.
        /// </summary>
        public IEnumerable<String> DefinitionTypes {
            get {
                // Distinct Type values across the loaded definitions, in first-seen order,
                // recomputed on every read. For example, definitions with types A, B, A give A, B.
                return _definitions.Select(s => {
                    return s.Type;
                }).Distinct();
            }
        }

        /// <summary>
        /// Currently selected type in the dropdown menu.
        /// </summary>
        public String SelectedDefinitionType {
            get {
                // Falls back instead of returning a stale value. With types A and B and a stored C
                // (for instance after C's last definition was removed), the getter returns A; with
                // no definitions it returns null, which LinkCreating treats as a reason to refuse
                // the link.
                var types = DefinitionTypes;
                if (types.Contains(_selectedDefinitionType)) return _selectedDefinitionType;
                if (types.Count() > 0) return types.First();
                return null;
            }
            set {
                // The raw value is stored even if it is not a known type; the getter does the
                // validation on every read.
                _selectedDefinitionType = value;
                OnPropertyChanged("SelectedDefinitionType");
            }
        }


        /// <summary>
        /// Generate menubar menu.
        /// </summary>
        public ICollection<System.Windows.Controls.MenuItem> DiagramMenuItems {
            get;
            private set;
        }


        /// <summary>
        /// Whether Move mode is selected.
        /// </summary>
        public Boolean ModeMoveSelected {
            get {
                // Derived from _mode only. Each setter ignores its value; modes change only
                // through SetModeCommand, which raises change notifications for all four flags so
                // exactly one (or none, for an unknown key) reads true.
                return _mode.Equals(MODE_MOVE);
            }
            set {
            } // do nothing
        }
        /// <summary>
        /// Whether Room mode is selected.
        /// </summary>
        public Boolean ModeRoomSelected {
            get {
                // Same pattern as ModeMoveSelected, checked against the Room key.
                return _mode.Equals(MODE_ROOM);
            }
            set {
            } // do nothing
        }
        /// <summary>
        /// Whether RoomLevel mode is selected.
        /// </summary>
        public Boolean ModeRoomLevelSelected {
            get {
                // Same pattern as ModeMoveSelected, checked against the RoomLevel key.
                return _mode.Equals(MODE_ROOM_LEVEL);
            }
            set {
            } // do nothing
        }
        /// <summary>
        /// Whether Text mode is selected.
        /// </summary>
        public Boolean ModeTextSelected {
            get {
                // Same pattern as ModeMoveSelected, checked against the Text key.
                return _mode.Equals(MODE_TEXT);
            }
            set {
            } // do nothing
        }


        /// <summary>
        /// Setting <see cref="Brush"/> that changes the stroke color of all selected items in the <see cref="Diagram"/>.
        /// </summary>
        public System.Windows.Media.Brush StrokeBrush {
            get {
                // The getter does not read the selection's stroke; it returns a new AliceBlue
                // brush on every call, so a bound picker always shows that colour.
                return new SolidColorBrush(Colors.AliceBlue);
            }
            set {
                // Applies the brush to every selected item, nodes and links alike. An empty
                // selection changes nothing. The control must already be loaded, because _diagram
                // is used without a null check.
                foreach (DiagramItem item in _diagram.Selection.Items) {
                    item.Stroke = value;
                }
            }
        }

        /// <summary>
        /// Setting <see cref="Brush"/> that changes the background color of all selected items in the <see cref="Diagram"/>.
        /// </summary>
        public System.Windows.Media.Brush BackgroundBrush {
            get {
                // Like StrokeBrush: the getter returns a fixed new brush, and only writes reach
                // the selection.
                return new SolidColorBrush(Colors.AliceBlue);
            }
            set {
                foreach (DiagramItem item in _diagram.Selection.Items) {
                    item.Brush = value;
                }
            }
        }

        /// <summary>
        /// Setting changes the stroke width of all selected items in the diagram.
        /// </summary>
        public Double StrokeThickness {
            get {
                // Constant 1.0 regardless of the selection; writes set the stroke thickness of
                // every selected item.
                return 1.0;
            }
            set {
                foreach (DiagramItem item in _diagram.Selection.Items) {
                    item.StrokeThickness = value;
                }
            }
        }

        /// <summary>
        /// Zoom factor of diagram.
        /// </summary>
        public Double ZoomFactor {
            get {
                // Reports 0 until DiagramLoaded supplies the control. Writes before that are
                // ignored without a notification; DiagramLoaded raises ZoomFactor once the control
                // is set.
                if (_diagram != null) {
                    return _diagram.ZoomFactor;
                }
                return 0;
            }
            set {
                if (_diagram != null) {
                    _diagram.ZoomFactor = value;
                    OnPropertyChanged("ZoomFactor");
                }
            }
        }


        /// <summary>
        /// Label to show what level you are editing.
        /// </summary>
        public String ContextCaption {
            get {
                // Caption of the editor context. SetContextObject raises a change for this name
                // after it switches the current object.
                return _editorContext.Caption;
            }
        }
        
        /// <summary>
        /// Status text in the footer with information of current change or similar.
        /// </summary>
        public String StatusText { 
            get {
                return statusText;
            }
            set {
                statusText = value;
                OnPropertyChanged("StatusText");
            }
        }

        /// <summary>
        /// Routed links on diagram.
        /// </summary>
        public Boolean RouteLinks {
            get {
                // When a link is the active item this reports that link's own AutoRoute, otherwise
                // the diagram-wide default. SelectionChanged re-raises it so a checkbox follows
                // whatever is active.
                if (_diagram == null) { return false; }
                var activeLink = _diagram.ActiveItem as DiagramLink;
                if (activeLink != null) {
                    return activeLink.AutoRoute;
                }
                return _diagram.RouteLinks;
            }
            set {
                // A write changes both the default for links drawn later and, if a link is active,
                // that link's AutoRoute. The control must be loaded, because the setter has no
                // null check.
                _diagram.RouteLinks = value;
                OnPropertyChanged("RouteLinks");
                var activeLink = _diagram.ActiveItem as DiagramLink;
                if (activeLink != null) {
                    activeLink.AutoRoute = value;
                }
            }
        }


        /// <summary>
        /// Dynamic links on diagram.
        /// </summary>
        public Boolean DynamicLinks {
            get {
                // Same split as RouteLinks: the active link's Dynamic flag when a link is active,
                // otherwise the diagram default, and false before the control is loaded.
                if (_diagram == null) { return false; }
                var activeLink = _diagram.ActiveItem as DiagramLink;
                if (activeLink != null) {
                    return activeLink.Dynamic;
                }
                return _diagram.DynamicLinks;
            }
            set {
                // Sets the diagram default and, when a link is active, that link's Dynamic flag as
                // well.
                _diagram.DynamicLinks = value;
                OnPropertyChanged("DynamicLinks");
                var activeLink = _diagram.ActiveItem as DiagramLink;
                if (activeLink != null) {
                    activeLink.Dynamic = value;
                }
            }
        }


        /// <summary>
        /// Status of checkbox LinkTypeCascading.
        /// </summary>
        public Boolean LinkTypeCascading {
            get {
                // True when the active link, or with no active link the diagram default, has the
                // Cascading shape.
                return IsLinkType(LinkShape.Cascading);
            }
            set {
                // The bound value is ignored: writing true or false both apply Cascading.
                // SetLinkType then re-raises all three LinkType properties, so the three
                // checkboxes behave like radio buttons.
                SetLinkType(LinkShape.Cascading);

            }
        }



        /// <summary>
        /// Status of checkbox LinkTypePolyline.
        /// </summary>
        public Boolean LinkTypePolyline {
            get {
                // Polyline counterpart of LinkTypeCascading, with the same active-link-first rule.
                return IsLinkType(LinkShape.Polyline);
            }
            set {
                // Any write applies Polyline, whatever the value.
                SetLinkType(LinkShape.Polyline);
            }
        }

        /// <summary>
        /// Status of checkbox LinkTypeBezier.
        /// </summary>
        public Boolean LinkTypeBezier {
            get {
                // Bezier counterpart of LinkTypeCascading, with the same active-link-first rule.
                return IsLinkType(LinkShape.Bezier);
            }
            set {
                // Any write applies Bezier, whatever the value.
                SetLinkType(LinkShape.Bezier);
            }
        }


        /// <summary>
        /// Can user currently edit the diagram?
        /// 
        /// Used for conveniant enabling and disabling of commands that 
        /// can only be executed while a diagram can be edited.
        /// </summary>
        public Boolean UserCanEditDiagram(Object param) {
            // CanExecute predicate shared by the editing commands; the parameter is not used. A
            // command built without it stays available to read-only users.
            return !IsReadOnly;
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// Edit diagrams
        /// </summary>
        public DelegateCommand EditCommand {
            get;
            set;
        }

        /// <summary>
        /// Make copy of currently selected diagram to current <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        public DelegateCommand MakeCopyOfDiagramCommand {
            get;
            set;
        }
        /// <summary>
        /// Save <see cref="Diagram"/> command.
        /// </summary>
        public DelegateCommand SaveCommand { get; set; }
        /// <summary>
        /// Command for loading things in diagram.
        /// </summary>
        public DelegateCommand DiagramLoadedCommand { get; set; }
        /// <summary>
        /// Command for controlling undo stack.
        /// </summary>
        public DelegateCommand DirtyChangedCommand { get; set; }

        /// <summary>
        /// Link created command.
        /// </summary>
        public DelegateCommand LinkCreatedCommand { get; set; }
        /// <summary>
        /// Link creatig command.
        /// </summary>
        public DelegateCommand LinkCreatingCommand { get; set; }
        /// <summary>
        /// Link deleted command.
        /// </summary>
        public DelegateCommand LinkDeletedCommand { get; set; }
        /// <summary>
        /// Link double clicked command.
        /// </summary>
        public DelegateCommand LinkDoubleClickedCommand { get; set; }
        /// <summary>
        /// Link modifying command.
        /// </summary>
        public DelegateCommand LinkModifyingCommand { get; set; }
        /// <summary>
        /// Link pasted command.
        /// </summary>
        public DelegateCommand LinkPastedCommand { get; set; }
        /// <summary>
        /// Node created command.
        /// </summary>
        public DelegateCommand NodeCreatedCommand { get; set; }
        /// <summary>
        /// Node creating command.
        /// </summary>
        public DelegateCommand NodeCreatingCommand { get; set; }
        /// <summary>
        /// Node deleted command.
        /// </summary>
        public DelegateCommand NodeDeletedCommand { get; set; }
        /// <summary>
        /// Switch context command.
        /// </summary>
        public DelegateCommand SwitchContextCommand { get; set; }
        /// <summary>
        /// Node modifying command.
        /// </summary>
        public DelegateCommand NodeModifyingCommand { get; set; }
        /// <summary>
        /// Node pasted command.
        /// </summary>
        public DelegateCommand NodePastedCommand { get; set; }

        /// <summary>
        /// Preview drop command
        /// </summary>
        public DelegateCommand PreviewDropCommand { get; set; }

        /// <summary>
        /// Selection changed.
        /// </summary>
        public DelegateCommand SelectionChangedCommand { get; set; }

        /// <summary>
        /// Decrease zoom.
        /// </summary>
        public DelegateCommand DecreaseZoomCommand { get; set; }
        /// <summary>
        /// Increse zoom.
        /// </summary>
        public DelegateCommand IncreaseZoomCommand { get; set; }

        /// <summary>
        /// Set zoom.
        /// </summary>
        public DelegateCommand SetZoomCommand { get; set; }

        /// <summary>
        /// Selected diagram from the diagrams view.
        /// </summary>
        public DelegateCommand DiagramSelectedCommand { get; set; }

        /// <summary>
        /// Command to set mode to use.
        /// </summary>
        public DelegateCommand SetModeCommand { get; set; }

        /// <summary>
        /// Run diagram layout.
        /// </summary>
        public DelegateCommand LayoutCommand { get; set; }

        /// <summary>
        /// Check if it is okay to move selection.
        /// </summary>
        public DelegateCommand SelectionMovingCommand { get; set; }

        /// <summary>
        /// Command for changing z-level.
        /// </summary>
        public DelegateCommand ZLevelChangeCommand { get; set; }

        /// <summary>
        /// Command for print of diagram.
        /// </summary>
        public DelegateCommand PrintCommand { get; set; }

        /// <summary>
        /// Command for print preview.
        /// </summary>
        public DelegateCommand PrintPreviewCommand { get; set; }

        /// <summary>
        /// Triggered when an action is re-done.
        /// </summary>
        public DelegateCommand ActionRedoneCommand { get; set; }
        /// <summary>
        /// Triggered when an action is un-done.
        /// </summary>
        public DelegateCommand ActionUndoneCommand { get; set; }

        /// <summary>
        /// Command for doing a redo.
        /// </summary>
        public DelegateCommand RedoCommand { get; set; }
        /// <summary>
        /// Command for doing an undo.
        /// </summary>
        public DelegateCommand UndoCommand { get; set; }

        /// <summary>
        /// An item was added in the diagram.
        /// </summary>
        public DelegateCommand ItemAddedCommand { get; set; }
        /// <summary>
        /// Resize diagram to fit.
        /// </summary>
        public DelegateCommand ResizeToFitCommand { get; set; }

        /// <summary>
        /// Command to excecute when window is closed.
        /// </summary>
        public DelegateCommand WindowCloseCommand { get; set; }

        /// <summary>
        /// Copy to clipboard
        /// </summary>
        public DelegateCommand CopyCommand { get; set; }
        /// <summary>
        /// Cut to clipboard
        /// </summary>
        public DelegateCommand CutCommand { get; set; }
        /// <summary>
        /// Paste from clipboard
        /// </summary>
        public DelegateCommand PasteCommand { get; set; }
        
        /// <summary>
        /// Create new blank diagram.
        /// </summary>
        public DelegateCommand CreateDiagramCommand { get; set; }

        
        /// <summary>
        /// Save diagram as an image file.
        /// </summary>
        public DelegateCommand SaveAsImageCommand {
            get;
            set;
        }

        /// <summary>
        /// Save all changed diagrams in current context.
        /// </summary>
        public DelegateCommand SaveAllCommand {
            get;
            set;
        }


        #endregion Commands

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// 
        /// </summary>
        public MainViewModel() {
            // The cast throws InvalidCastException if the current instance is not a Project. Every
            // database query below uses this project's connection, so it must be set before
            // LoadEnvironment.
            _project = (Project)Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance;
            _editorContext = new EditorContext();
            // Created before LoadEnvironment, which loads area data for the level tree once the
            // levels are read.
            areaManager = new GrossNetAreaManager();
            // Fills _levels, _rooms, _requirements, _definitions and the dictionaries; the child
            // view models built below receive these collections, so this call must come first.
            LoadEnvironment();

            // Editing commands take UserCanEditDiagram as their predicate. Zoom, print, selection,
            // undo and load commands are built without it and stay usable when read-only.
            EditCommand = new DelegateCommand(EditCurrentDiagrams, UserCanEditDiagram);
            MakeCopyOfDiagramCommand = new DelegateCommand(MakeCopyOfDiagram, UserCanEditDiagram);

            SaveCommand = new DelegateCommand(Save, UserCanEditDiagram);
            SaveAllCommand = new DelegateCommand(SaveAll, UserCanEditDiagram);

            // Receives the diagram control from the view; until it runs, _diagram is null and most
            // handlers must not be reached.
            DiagramLoadedCommand = new DelegateCommand(DiagramLoaded);
            DirtyChangedCommand = new DelegateCommand(DirtyChanged);

            LinkCreatedCommand = new DelegateCommand(LinkCreated, UserCanEditDiagram);
            LinkCreatingCommand = new DelegateCommand(LinkCreating, UserCanEditDiagram);
            LinkDeletedCommand = new DelegateCommand(LinkDeleted, UserCanEditDiagram);
            // LinkModifying and NodeModifying have no predicate; each checks IsReadOnly itself and
            // cancels the drag, so read-only users can still select items.
            LinkModifyingCommand = new DelegateCommand(LinkModifying);
            LinkPastedCommand = new DelegateCommand(LinkPasted, UserCanEditDiagram);

            NodeCreatedCommand = new DelegateCommand(NodeCreated, UserCanEditDiagram);
            NodeCreatingCommand = new DelegateCommand(NodeCreating, UserCanEditDiagram);
            NodeDeletedCommand = new DelegateCommand(NodeDeleted, UserCanEditDiagram);
            SwitchContextCommand = new DelegateCommand(SwitchContext);
            NodeModifyingCommand = new DelegateCommand(NodeModifying);
            NodePastedCommand = new DelegateCommand(NodePasted, UserCanEditDiagram);
            PreviewDropCommand = new DelegateCommand(Drop, UserCanEditDiagram);
            SelectionChangedCommand = new DelegateCommand(SelectionChanged);

            DecreaseZoomCommand = new DelegateCommand(DecreaseZoom);
            IncreaseZoomCommand = new DelegateCommand(IncreaseZoom);
            SetZoomCommand = new DelegateCommand(SetZoom);

            DiagramSelectedCommand = new DelegateCommand(DiagramSelected);
            SetModeCommand = new DelegateCommand(SetMode, UserCanEditDiagram);

            LayoutCommand = new DelegateCommand(ExecuteLayout, UserCanEditDiagram);

            SelectionMovingCommand = new DelegateCommand(SelectionMoving);

            ZLevelChangeCommand = new DelegateCommand(ChangeZLevel, UserCanEditDiagram);

            PrintPreviewCommand = new DelegateCommand(PrintPreview);
            PrintCommand = new DelegateCommand(Print);

            ActionRedoneCommand = new DelegateCommand(ActionRedone);
            ActionUndoneCommand = new DelegateCommand(ActionUndone);
            // Undo and redo are enabled by the library's history, not by user rights.
            // DirtyChanged, UndoInDiagram and RedoInDiagram re-query both commands.
            RedoCommand = new DelegateCommand(RedoInDiagram, CanRedoInDiagram);
            UndoCommand = new DelegateCommand(UndoInDiagram, CanUndoInDiagram);

            ResizeToFitCommand = new DelegateCommand(ResizeToFit, UserCanEditDiagram);
            ItemAddedCommand = new DelegateCommand(ItemAdded);

            // CanWindowClose is the predicate: it shows the save prompt and saves, and it returns
            // false only when the user picks Cancel.
            WindowCloseCommand = new DelegateCommand(WindowClose, CanWindowClose);

            CutCommand = new DelegateCommand(CutToClipboard, UserCanEditDiagram);
            CopyCommand = new DelegateCommand(CopyToClipboard, UserCanEditDiagram);
            PasteCommand = new DelegateCommand(PasteFromClipboard, UserCanEditDiagram);

            CreateDiagramCommand = new DelegateCommand(CreateDiagram, UserCanEditDiagram);

            SaveAsImageCommand = new DelegateCommand(SaveAsImage);

            // The tree view model must exist before SetContextObject below, which calls its
            // SetContextItem.
            _treeViewVM = new TreeViewViewModel(this, _project, _levels, _levelDictionary, _rooms, _roomLevelStructureNames);
            // IsReadOnly is passed as a value here, so these panels keep the rights that were in
            // effect at construction.
            _basicNodePropertiesVM = new BasicNodePropertiesViewModel(_project, IsReadOnly);
            _requirementPropertiesVM = new RequirementPropertiesViewModel(_project, _definitions, IsReadOnly);
            // The room-level panel gets the area manager as well, so that it works on the same
            // per-level area data as the nodes.
            _roomLevelPropertiesVM = new RoomLevelPropertiesViewModel(_project, _levels, _rooms, _requirements, this, areaManager);
            _roomPropertiesVM = new RoomPropertiesViewModel(_project, _requirements, this);

            EditDefintionVM = new RequirementDefinitionViewModel(this, _project, _definitions);

            Shapes = new Collection<ShapeNode>();

            // Text entry first. Drop tests TextNode before ShapeNode, so dropping this entry
            // creates a new TextNode with the dropped entry's size.
            Shapes.Add(new TextNode() { Text = Language.GetLang("LANG_TEXTBOX") });

            foreach (Shape shape in Shape.Shapes) {
                ShapeNode sn = new ShapeNode();
                sn.Shape = shape;
                sn.Brush = System.Windows.Media.Brushes.White;
                // Every palette shape starts at 50 by 50 in the diagram's units; Drop sizes each
                // new node from these bounds.
                sn.Resize(50, 50);
                Shapes.Add(sn);
            }

            // Collects messages written by ValidateDiagram. It must exist before any diagram is
            // loaded.
            _diagramChangesOnLoad = new ObservableCollection<string>();

            _currentDiagrams = new ObservableCollection<Diagram>();

            // Makes the project the context: this loads the project's diagrams and selects the
            // first. _diagram is still null here, so the selection is only recorded and
            // DiagramLoaded performs the actual load.
            SetContextObject(_project);

            // Opened writable. If the key is missing, the 240 field defaults stay in place.
            // GetValue falls back to 240 for a missing value, and the int cast expects the DWORD
            // type that WindowClose writes.
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REG_KEY, true);

            if (regkey != null) {
                PropertiesPanelWidth = new GridLength((int)regkey.GetValue("PropertiesPanelWidth", 240));
                TreeViewPanelWidth = new GridLength((int)regkey.GetValue("TreeViewPanelWidth", 240));
            }
        }

        #endregion

        #region Methods

        private void WindowClose(Object param) {
            // The key is created on the first close, when it does not exist yet.
            RegistryKey regkey = Registry.CurrentUser.OpenSubKey(REG_KEY, true);

            if (regkey == null) {
                regkey = Registry.CurrentUser.CreateSubKey(REG_KEY);
            }
            // A DWORD holds a 32-bit integer, so the double width is converted and any fraction is
            // rounded; a width of 240.6 is stored as 241.
            regkey.SetValue("PropertiesPanelWidth", PropertiesPanelWidth.Value, RegistryValueKind.DWord);
            regkey.SetValue("TreeViewPanelWidth", TreeViewPanelWidth.Value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Method to check if it is okay to close window.
        /// </summary>
        private Boolean CanWindowClose(object param) {
            // Read-only users are never asked. The check covers both the control's Dirty flag
            // (edits to the shown diagram not yet captured) and HasChanged in the list (diagrams
            // captured to XML but not yet written to the database).
            if (IsNotReadOnly) {
                if (_diagram.Dirty || CurrentDiagrams.Any(d => d.HasChanged)) {
                    MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_SAVE_DIAGRAMS"), Language.GetLang("LANG_SAVE"), MessageBoxButton.YesNoCancel);

                    if (result == MessageBoxResult.Yes) {
                        // SaveAll loads and saves each changed diagram in turn, so the control
                        // ends up showing the last one saved.
                        SaveAll(null);
                    } else if (result == MessageBoxResult.Cancel) {
                        return false;
                    }
                }
            }
            // Runs after Yes and after No, and for read-only users too: it saves definitions that
            // report CanBeSaved and the object in the properties panel, which itself returns early
            // when read-only.
            SaveGaltenixObjects();
            return true;
        }

        /// <summary>
        /// Load all the things needed.
        /// </summary>
        private void LoadEnvironment() {
            // The order matters. Rooms resolve their level through _levelDictionary, so levels
            // load first. Requirements look up their definition in _definitions and their
            // endpoints in both dictionaries, so they load last; rows whose endpoints are missing
            // are skipped.
            RoomLevel.GetRoomFunctionStructureNames(_project);
            LoadProjectDiagramCount();
            LoadRoomLevelStructureNames();
            LoadRoomLevels();
            LoadRooms();
            LoadRequirementDefinitions();
            LoadRequirements();

            // _topItem is set by LoadRoomLevels. Area data is loaded for the tree starting at the
            // top item, and then the data under key 0 computes its figures.
            if (_topItem != null) {
                areaManager.Load(_topItem);
                areaManager.GetAreaData(0).ComputeAreaData();
            }
        }
        /// <summary>
        /// Notify that requirement type collections from definition has been changed.
        /// </summary>
        public void NotifyDefinitionsCollectionsChanged(Boolean added, String typeName) {
            // The raw field is read, not the validating getter. When a type is removed and it was
            // the selected one, SelectedDefinitionType is raised again so the getter's fall-back
            // to the first remaining type reaches the view; an added type leaves the selection
            // alone.
            String selectedType = _selectedDefinitionType;
            OnPropertyChanged("DefinitionTypes");
            if (!added && selectedType == typeName) {
                OnPropertyChanged("SelectedDefinitionType");
            }
        }

        /// <summary>
        /// Set context object.
        /// 
        /// If object is <see cref="Project"/> the project is used as context for the key objects.
        /// If it is <see cref="RoomLevel"/> that will be used as context object.
        /// </summary>
        public void SetContextObject(Object obj) {

            // Compared by reference. Re-selecting the current context shows no prompt and reloads
            // nothing.
            if (_editorContext.CurrentObject == obj) { return; } // No change, job done.

            Mouse.OverrideCursor = Cursors.Wait;

            // Only diagrams already flagged HasChanged trigger the prompt; DirtyChanged sets that
            // flag as edits happen. Read-only users switch without a prompt.
            if (_editorContext.CurrentObject != null && IsNotReadOnly) {
                if (CurrentDiagrams.Any(d => d.HasChanged)) {
                    // Yes saves every changed diagram first. No discards: the line after clearing
                    // Dirty stops the SelectedDiagram setter from capturing the shown diagram, and
                    // LoadDiagrams rebuilds the list from the database.
                    MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_SAVE_DIAGRAMS"), Language.GetLang("LANG_SAVE"), MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes) {
                        SaveAll(null);
                    } else if (result == MessageBoxResult.Cancel) {
                        Mouse.OverrideCursor = null;
                        return;
                    }
                }
            }
            if (_diagram != null) {
                // Cleared before LoadDiagrams assigns SelectedDiagram; otherwise the setter would
                // call SaveDocument on the outgoing diagram and mark it changed again.
                _diagram.Dirty = false;
            }
            _editorContext.CurrentObject = obj;
            
            OnPropertyChanged("ContextCaption");
            // The tree switches to the new context before the diagram loads. ValidateDiagram then
            // marks the levels and rooms found on the diagram as used through the tree view model.
            _treeViewVM.SetContextItem(_editorContext.CurrentObject);
            LoadDiagrams(_editorContext.CurrentObject);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Load diagram based on the EditorContext.ContextType.
        /// </summary>
        /// <param name="obj"></param>
        private void LoadDiagrams(Object obj) {
            // In a Function context the diagrams belong to the current level (level_id); in a
            // Project context they belong to the project number (project_id). Both lists are
            // ordered by name.
            SQLQuery query = null;
            string sqlQuery = "SELECT id, name, description, level_id, scale, project_id FROM diagram";
            if (_editorContext.ContextType == EditorContext.ContextTypes.Function) {
                RoomLevel level = (RoomLevel)_editorContext.CurrentObject;
                query = SQLQuery.ExecuteQuery(_project.Connection, sqlQuery + " WHERE level_id=? ORDER BY name", new Object[] { level.ID }, false);
            } else if (_editorContext.ContextType == EditorContext.ContextTypes.Project) {
                Project project = (Project)_editorContext.CurrentObject;
                query = SQLQuery.ExecuteQuery(_project.Connection, sqlQuery + " WHERE project_id=? ORDER BY name", new Object[] { project.Number }, false);
            }
            // The list is cleared before the success check, so a failed query leaves it empty and
            // keeps the previous SelectedDiagram.
            _currentDiagrams.Clear();
            if (!query.Success) {
                query.Close();
                return;
            }
            while (!query.EOF) {
                // Only metadata is read here. The XML document is fetched later by LoadDiagram
                // through LoadDocument when this diagram is shown.
                Diagram diagram = new Diagram(query.FieldGetIntByName("id"), _project);
                diagram.Load(query);
                _currentDiagrams.Add(diagram);
                query.Skip(1);
            }
            query.Close();

            // A context always has something to edit: an unsaved diagram is created in memory.
            // SaveDocument increases the context's diagram count when such a new diagram is first
            // captured.
            if (_currentDiagrams.Count == 0) {
                _currentDiagrams.Add(_editorContext.CreateDiagram(_project));
            }

            // Goes through the property so the setter loads the first diagram; the outgoing one is
            // not captured because Dirty was cleared in SetContextObject.
            SelectedDiagram = _currentDiagrams[0];
        }

        /// <summary>
        /// Method to handle selection of any object in the diagram.
        /// </summary>
        private void HandleObjectSelected(object selectedObject) {
            // The previous object's pending panel edits are written to the database before the
            // panel switches, then the panel is detached from it.
            if (CurrentProperties != null && CurrentProperties.CurrentObject != null) {
                SaveCurrentlySelectedObject();
                CurrentProperties.CurrentObject = null;
            }

            // The panel is chosen by item type. Room and level nodes also select their tree item;
            // links and plain shapes clear the tree selection. A plain shape gets a panel only
            // when the user may edit, and anything else hides the panel.
            if (selectedObject is RoomNode) {
                RoomNode roomNode = (RoomNode)selectedObject;
                CurrentProperties = _roomPropertiesVM;
                _treeViewVM.SelectRoomItem(roomNode.Room);
            } else if (selectedObject is RoomLevelNode) {
                RoomLevelNode roomLevelNode = (RoomLevelNode)selectedObject;
                CurrentProperties = _roomLevelPropertiesVM;
                _treeViewVM.SelectRoomLevelItem(roomLevelNode.RoomLevel);
            } else if (selectedObject is RequirementLink) {
                CurrentProperties = _requirementPropertiesVM;
                // A link may carry no requirement yet. When it has one, the definition editor
                // jumps to that requirement's definition.
                if (((RequirementLink)selectedObject).Requirement != null) {
                    EditDefintionVM.SelectedDefinition = ((RequirementLink)selectedObject).Requirement.Definition;
                }
                _treeViewVM.ClearSelection();
            } else if (selectedObject is ShapeNode && !IsReadOnly) {
                CurrentProperties = _basicNodePropertiesVM;
                _treeViewVM.ClearSelection();
            } else {
                CurrentProperties = null;
            }

            // The new panel's object is set only after the panel reference is swapped, so the
            // previous panel never receives the new selection.
            if (CurrentProperties != null) {
                CurrentProperties.CurrentObject = selectedObject;
            }

            OnPropertyChanged("CurrentProperties");
        }

        /// <summary>
        /// Method to handle selection of node in the treeview.
        /// </summary>
        public void HandleTreeViewItemSelected(TreeViewItemViewModel itemVM) {
            // Same save-and-detach step as HandleObjectSelected, because a tree click can move the
            // panel off an edited object.
            if (CurrentProperties != null && CurrentProperties.CurrentObject != null) {
                SaveCurrentlySelectedObject();
                CurrentProperties.CurrentObject = null;
            }

            // Mirrors the tree selection into the diagram by room ID, not by reference, and
            // selects the first matching node. If the room is not on this diagram nothing gets
            // selected, but the panel still opens on the tree item.
            if (itemVM is RoomItemViewModel) {
                _diagram.Selection.Clear();
                int id = ((RoomItemViewModel)itemVM).Room.ID;
                foreach (var item in _diagram.Nodes) {
                    if (item is RoomNode) {
                        var roomNode = (RoomNode)item;
                        if (roomNode.Room.ID == id) {
                            _diagram.Selection.AddItem(roomNode);
                            break;
                        }
                    }
                }
                // Unlike HandleObjectSelected, the panel's object becomes the tree item view model
                // rather than a diagram node.
                CurrentProperties = _roomPropertiesVM;
            } else if (itemVM is RoomLevelItemViewModel) {
                // Same lookup as for rooms, matched on the room level ID.
                _diagram.Selection.Clear();
                int id = ((RoomLevelItemViewModel)itemVM).RoomLevel.ID;
                foreach (var item in _diagram.Nodes) {
                    if (item is RoomLevelNode) {
                        var roomLevelNode = (RoomLevelNode)item;
                        if (roomLevelNode.RoomLevel.ID == id) {
                            _diagram.Selection.AddItem(roomLevelNode);
                            break;
                        }
                    }
                }
                CurrentProperties = _roomLevelPropertiesVM;
            } else {
                // Any other tree item clears the diagram selection and hides the panel.
                _diagram.Selection.Clear();
                CurrentProperties = null;
            }

            if (CurrentProperties != null) {
                CurrentProperties.CurrentObject = itemVM;
            }
            OnPropertyChanged("CurrentProperties");
        }

        /// <summary>
        /// Add a <see cref="RequirementLink"/> to diagram based on provided<see cref="Requirement"/>.
        /// </summary>
        /// <param name="requirement"></param>
        internal void AddRequirementToDiagram(Torvoza.Galtenix.Graph.Model.Requirement requirement) {
            // A link that already carries this requirement (same reference) makes the whole call a
            // no-op. Each diagram holds at most one link per requirement.
            var link = _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => { return r.Requirement == requirement; });

            if (link != null) { return; } // We should not add duplicate links to diagram

            // Existing nodes are reused by reference to the level or room; a node is created only
            // when none exists yet.
            IEnumerable<DiagramNode> nodes = _diagram.Nodes.Cast<DiagramNode>();

            NodeBase from;
            // A non-null FromLevel means the start is a level; otherwise the requirement is taken
            // to start at FromRoom.
            if (requirement.FromLevel != null) {
                from = nodes.Where(n => { return n is RoomLevelNode; }).Cast<RoomLevelNode>().FirstOrDefault(n => { return n.RoomLevel == requirement.FromLevel; });
                if (from == null) {
                    GrossNetAreaData areaData = areaManager.GetAreaData(requirement.FromLevel.ID);
                    // New level nodes get the level's area data and the shared collections, the
                    // same way Drop builds them.
                    from = new RoomLevelNode(SelectedDiagram, requirement.FromLevel, areaData, _levels, _rooms);
                    _diagram.Nodes.Add(from);
                }
            } else {
                from = nodes.Where(n => { return n is RoomNode; }).Cast<RoomNode>().FirstOrDefault(n => { return n.Room == requirement.FromRoom; });
                if (from == null) {
                    // A room whose level is not in _levelDictionary gets no node, and the whole
                    // call returns without adding the link.
                    if (!_levelDictionary.ContainsKey(requirement.FromRoom.Level)) {
                        return;
                    }
                    from = new RoomNode(SelectedDiagram, requirement.FromRoom);
                    _diagram.Nodes.Add(from);
                }
            }

            NodeBase to;
            // Same resolution for the end point, using ToLevel or else ToRoom.
            if (requirement.ToLevel != null) {
                to = nodes.Where(n => { return n is RoomLevelNode; }).Cast<RoomLevelNode>().FirstOrDefault(n => { return n.RoomLevel == requirement.ToLevel; });
                if (to == null) {
                    GrossNetAreaData areaData = areaManager.GetAreaData(requirement.ToLevel.ID);
                    to = new RoomLevelNode(SelectedDiagram, requirement.ToLevel, areaData, _levels, _rooms);
                    _diagram.Nodes.Add(to);
                }
            } else {
                to = nodes.Where(n => { return n is RoomNode; }).Cast<RoomNode>().FirstOrDefault(n => { return n.Room == requirement.ToRoom; });
                if (to == null) {
                    if (!_levelDictionary.ContainsKey(requirement.ToRoom.Level)) {
                        return;
                    }
                    to = new RoomNode(SelectedDiagram, requirement.ToRoom);
                    _diagram.Nodes.Add(to);
                }
            }
            // Created only once both ends exist. The requirement is attached before the link is
            // added to the diagram.
            RequirementLink requirementLink = new RequirementLink(_diagram, from, to);
            requirementLink.Requirement = requirement;

            _diagram.Links.Add(requirementLink);
        }


        /// <summary>
        /// Method to check if a <see cref="Requirement"/> can be created diagram.
        /// </summary>
        /// <param name="requirement"></param>
        /// <returns></returns>
        internal Boolean CanCreateRequirementInDiagram(Torvoza.Galtenix.Graph.Model.Requirement requirement) {
            // Refuses a requirement that already has a link here, matched by reference, the same
            // as AddRequirementToDiagram.
            if (_diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => { return r.Requirement == requirement; }) != null) {
                return false;
            }
            // Each end is then checked by the tree view model for use on the current diagram; the
            // first failing end returns false.
            if (requirement.FromLevel != null) {
                if (!_treeViewVM.CanUseRoomLevelInCurrentDiagram(requirement.FromLevel)) {
                    return false;
                }
            } else {
                if (!_treeViewVM.CanUseRoomInCurrentDiagram(requirement.FromRoom)) {
                    return false;
                }
            }

            if (requirement.ToLevel != null) {
                if (!_treeViewVM.CanUseRoomLevelInCurrentDiagram(requirement.ToLevel)) {
                    return false;
                }
            } else {
                if (!_treeViewVM.CanUseRoomInCurrentDiagram(requirement.ToRoom)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes only the drawing. _documentIsValid is false during the removal so LinkDeleted
        /// returns at once and the requirement is not offered for deletion from the database.
        /// </summary>
        internal void RemoveRequirementFromDiagram(Requirement requirement) {
            var linkToRemove = _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => { return r.Requirement == requirement; });
            if (linkToRemove != null) {
                _documentIsValid = false;
                _diagram.Links.Remove(linkToRemove);
                // Must be restored, otherwise every later link deletion would skip its prompt.
                _documentIsValid = true;
            }
        }

        /// <summary>
        /// Here the flag stays true, so removing a link on the diagram fires LinkDeleted, which
        /// asks whether to delete the requirement. The return avoids a second prompt below.
        /// </summary>
        internal void RemoveRequirementLink(Requirement requirement) {
            var linkToRemove = _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => { return r.Requirement == requirement; });
            if (linkToRemove != null) {
                _diagram.Links.Remove(linkToRemove);
                return;
            }
            // The requirement has no link on this diagram, so the same question is asked here
            // directly.
            MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_DELETE_REQUIREMENT"), Language.GetLang("LANG_DELETE_REQUIREMENT"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes) {
                // Delete then Save, in the same order LinkDeleted uses; the requirement also
                // leaves _requirements so duplicate checks stop seeing it.
                requirement.Delete();
                requirement.Save();
                _requirements.Remove(requirement);
            }
        }

        /// <summary>
        /// Presence test by requirement reference, matching the lookup used when adding or removing
        /// links.
        /// </summary>
        internal Boolean RequirementExistsInDiagram(Requirement requirement) {
            return _diagram.Links.Cast<RequirementLink>().FirstOrDefault(r => { return r.Requirement == requirement; }) != null;
        }

        /// <summary>
        /// Notify that requirement collection has been changed.
        /// </summary>
        public void NotifyRequirementDefinitionsChanged(Boolean requirementTypeChanged) {
            // Passed straight to the requirement panel; the flag tells it whether a requirement
            // type changed.
            _requirementPropertiesVM.NotifyRequirementDefinitionsChanged(requirementTypeChanged);
        }

        /// <summary>
        /// Create a <see cref="Room"/> and create a <see cref="RoomLevelNode"/> that will be passed to the <see cref="Room"/>.
        /// </summary>
        public Room CreateRoom(RoomLevel parentLevel, RoomNode roomNode) {
            // Only a room that Room.Create actually stored (no longer IsNew) is attached to the
            // node and registered in _rooms and _roomDictionary. Callers check IsNew to see
            // whether creation failed or was abandoned. Dictionary.Add throws on an ID that is
            // already present.
            var newRoom = Room.Create(parentLevel);
            if (!newRoom.IsNew) {
                if (roomNode != null) {
                    roomNode.Room = newRoom;
                }
                _rooms.Add(newRoom);
                _roomDictionary.Add(newRoom.ID, newRoom);
            }
            return newRoom;
        }


        /// <summary>
        /// Create a new <see cref="RoomLevel"/>.
        /// </summary>
        public void CreateRoomLevel(Object parent, RoomLevel newLevel) {
            // A null parent means the current context, which is either the project or a room
            // level.
            if (parent == null) {
                parent = _editorContext.CurrentObject;
            }
            if (newLevel == null) {
                if (parent is Project) {
                    // Parent ID 0 marks a top-level level, the same value LoadRoomLevels uses to
                    // hang levels under _topItem.
                    newLevel = new RoomLevel(0, "", _project, "", 0);
                } else {
                    newLevel = new RoomLevel(0, "", _project, "", ((RoomLevel)parent).ID);
                }
            }
            AbstractRoomLevel parentLevel;
            // The project maps to the tree root. Any other parent is cast to RoomLevel and throws
            // for other types.
            if (parent is Project) {
                parentLevel = _topItem;
            } else {
                parentLevel = (RoomLevel)parent;
            }

            // Uses the first structure name, so at least one name must have been loaded or the
            // index throws. The dialog edits newLevel in place.
            RoomLevelDialogViewModel vm = new RoomLevelDialogViewModel(newLevel, true, _roomLevelStructureNames[0]);
            DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, vm);
            
            // Still new after the dialog means nothing was stored (for example, the dialog was
            // cancelled), and the level stays out of the tree and collections.
            if (!newLevel.IsNew) {
                newLevel.Parent = parentLevel;
                parentLevel.AppendChild(newLevel);
                // Area data, the collection and the dictionary are all updated, so later lookups
                // by ID (ValidateDiagram, ItemAdded, LoadRequirements) find the level.
                areaManager.CreateAreaData(newLevel);
                _levels.Add(newLevel);
                _levelDictionary.Add(newLevel.ID, newLevel);
            }
        }

        /// <summary>
        /// Edit an existing <see cref="RoomLevel"/>.
        /// </summary>
        public void EditRoomLevel(RoomLevel level) {
            // Same dialog; false marks an existing level instead of a new one.
            RoomLevelDialogViewModel vm = new RoomLevelDialogViewModel(level, false, _roomLevelStructureNames[0]);
            DialogServiceBase.CommonDialogService.ShowDialog<NumberNameDialog>(this, vm);
        }

        /// <summary>
        /// Is the provided <see cref="RequirementDefinition"/> using the INVERSE option?
        /// </summary>
        public Boolean IsInverseRequirementDefinitionInUse(RequirementDefinition definition) {
            // Counts requirement relations that use this definition with the inverse flag set. A
            // failed or empty result reports false.
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT count(id) AS count FROM requirement_relation Where definition_id=? AND inverse is true", new Object[] { definition.ID }, false);
            if (!query.Success || query.EOF) {
                return false;
            }
            int count = query.FieldGetIntByName("count");
            query.Close();
            return count > 0;
        }

        /// <summary>
        /// Remove a <see cref="Room"/>.
        /// </summary>
        /// <param name="room"></param>
        public void RemoveRoom(Room room) {
            // The room leaves _rooms and _roomDictionary only if Delete really set IsDeleted;
            // nodes that show it stay on open diagrams.
            MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_DELETE_ROOM"), Language.GetLang("LANG_DELETE_ROOM"), MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes) {
                room.Delete();
                if (room.IsDeleted) {
                    _rooms.Remove(room);
                    _roomDictionary.Remove(room.ID);
                }
            }
        }

        /// <summary>
        /// Remove a <see cref="RoomLevel"/>.
        /// </summary>
        /// <param name="level"></param>
        public void RemoveRoomLevel(RoomLevel level) {
            // Deletion is refused when the count cannot be read, or when any diagram still belongs
            // to the level; an error message names the level.
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT count(id) as diagram_count FROM diagram WHERE level_id=?", new Object[] { level.ID }, false);
            if (!query.Success || query.EOF) {
                MessageBox.Show(string.Format(Language.GetLang("LANG_DELETE_ROOM_LEVEL_FAILED"), level.Label), Language.GetLang("LANG_DELETE_ROOM_LEVEL"), MessageBoxButton.OK, MessageBoxImage.Error);
                query.Close();
                return;
            }
            if (query.FieldGetIntByName("diagram_count") > 0) {
                MessageBox.Show(string.Format(Language.GetLang("LANG_DELETE_ROOM_LEVEL_WITH_DIAGRAM_FAILED"), level.Label), Language.GetLang("LANG_DELETE_ROOM_LEVEL"), MessageBoxButton.OK, MessageBoxImage.Error);
                query.Close();
                return;
            }

            query.Close();
            // The context is switched away first, so diagrams of the level being deleted get the
            // chance to be saved and are unloaded before the level goes.
            if (_editorContext.CurrentObject == level) {
                SetContextObject(_project);
            }
            // Area data, the database row and both collections are cleared, in that order. Child
            // levels and rooms are not touched here.
            areaManager.RemoveAreaData(level);
            level.Delete();
            level.Save();
            _levels.Remove(level);
            _levelDictionary.Remove(level.ID);
        }

        private void SaveAsImage(object param) {
            // The selection is cleared before rendering, the same way SaveDocument does it before
            // capturing.
            _diagram.Selection.Clear();
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = Language.GetLang("LANG_SAVING_OF_IMAGE");
            saveFileDialog.AddExtension = true;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = false;
            saveFileDialog.DefaultExt = "jpg";
            saveFileDialog.Filter = "JPEG images|*.jpg|All files|*.*";
            saveFileDialog.FilterIndex = 1;

            Boolean? result = saveFileDialog.ShowDialog();
            // ShowDialog returns false when the dialog is cancelled or closed, and nothing is
            // written.
            if (!result.Value) { return; }

            // The image comes from the same capture used when saving: the diagram is first shrunk
            // to its items with a 40-unit margin, without being marked dirty.
            MemoryStream stream = GetImageFromCurrentDiagram();
            FileStream fileStream = File.OpenWrite(saveFileDialog.FileName);
            // WriteTo writes the whole buffer whatever the stream's position, so the stream needs
            // no rewind after the encoder has written to it.
            stream.WriteTo(fileStream);
            fileStream.Flush();
            fileStream.Close();
        }


        /// <summary>
        /// Save current selected diagram.
        /// 
        /// Always saves GaltenixObjects.
        /// 
        /// Will save diagram and update diagram document if dirty or no previous document exists.
        /// </summary>
        public void Save(Object param) {
            // SaveDocument captures XML and image only if the control is dirty or the diagram has
            // no document yet. The metadata is saved every time, the document and image only when
            // captured in this call.
            Mouse.OverrideCursor = Cursors.Wait;
            Boolean documentSaved = SaveDocument();
            _selectedDiagram.Save();

            if (documentSaved) {
                _selectedDiagram.SaveDocumentAndImage();
            }

            // Afterwards definitions and the object in the properties panel are saved as well,
            // whether or not the diagram changed.
            SaveGaltenixObjects();
            Mouse.OverrideCursor = null;
        }


        /// <summary>
        /// Save all diagram in currenct <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        public void SaveAll(Object param) {
            Mouse.OverrideCursor = Cursors.Wait;
            // Assigning SelectedDiagram loads each changed diagram into the control, capturing the
            // previous one. LoadDiagram copies HasChanged into Dirty, so Save then captures and
            // writes it. The list itself is not modified by the loop.
            foreach (var diagram in CurrentDiagrams) {
                if (diagram.HasChanged) {
                    SelectedDiagram = diagram;
                    Save(null); // Save selected diagram.
                }
            }
            Mouse.OverrideCursor = null;
        }


        /// <summary>
        /// Save document if current diagram is dirty.
        /// 
        /// Return <c>true</c> if document was saved.
        /// </summary>
        private Boolean SaveDocument() {
            // Without a selected diagram there is nothing to capture and the result is false.
            if (_selectedDiagram == null) { return false; }
            Boolean saved = false;
            // A new diagram that was never edited still gets captured, because its document is
            // null: Dirty false but Document null yields a save.
            if (_diagram.Dirty || _selectedDiagram.Document == null) {
                // The count rises once, the first time a new diagram is captured.
                if (_selectedDiagram.IsNew) {
                    // Change diagram count because a new diagram is added for this context object.
                    _editorContext.ChangeDiagramCountForCurrentObject(1);
                }
                // The selection is cleared so the XML and the image both come from an unselected
                // diagram.
                _diagram.Selection.Clear();
                XmlDocument document = new XmlDocument();
                _diagram.SaveToXml(document);
                _selectedDiagram.Document = document;

                MemoryStream stream = GetImageFromCurrentDiagram();
                _selectedDiagram.Image = stream;

                // HasChanged marks a capture that still waits for a database write; SaveAll and
                // the close prompt look for it.
                _selectedDiagram.HasChanged = true;
                saved = true;
            }

            return saved;
        }

        /// <summary>
        /// Save DataObject of currently selected object in diagram.
        /// </summary>
        private void SaveCurrentlySelectedObject() {
            // Writes nothing for read-only users or when no panel object is set.
            if (IsReadOnly) { return; }

            if (CurrentProperties == null || CurrentProperties.CurrentObject == null) {
                return;
            }
            // Dispatch on the panel type. A room level saves both the level and its area data, and
            // the basic shape panel saves nothing because shapes exist only in the diagram XML.
            if (CurrentProperties is RequirementPropertiesViewModel) {
                _requirementPropertiesVM.CurrentRequirement.Save();
            } else if (CurrentProperties is RoomLevelPropertiesViewModel) {
                _roomLevelPropertiesVM.CurrentRoomLevel.Save();
                _roomLevelPropertiesVM.CurrentAreaData.Save();
            } else if (CurrentProperties is RoomPropertiesViewModel) {
                _roomPropertiesVM.CurrentRoom.Save();
            }
        }

        /// <summary>
        /// Save all Room object that have been potentially changed.
        /// </summary>
        private void SaveGaltenixObjects() {
            // Sets the status text and leaves it in place. The loop goes over definitions (the
            // variable name says requirement), saving those whose CanBeSaved returns true.
            StatusText = Language.GetLang("LANG_SAVING_REQUIREMENTS_ROOMS_AND_FUNCTIONS");
            foreach (var requirement in _definitions) {
                if (requirement.CanBeSaved()) {
                    requirement.Save();
                }
            }
            SaveCurrentlySelectedObject();
        }


        /// <summary>
        /// Get the <see cref="MemoryStream"/> from current diagram.
        /// </summary>
        private MemoryStream GetImageFromCurrentDiagram() {
            // false keeps the resize from setting Dirty, so taking the image does not itself make
            // the diagram look edited after a save.
            ResizeDiagramToFitContent(false);
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            // A single-frame JPEG of the rendered diagram. The returned stream's position is left
            // at its end.
            encoder.Frames.Add(BitmapFrame.Create(_diagram.CreateImage()));

            MemoryStream mStream = new MemoryStream();
            encoder.Save(mStream);

            return mStream;
        }

        /// <summary>
        /// Load a diagram in <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        private void LoadDiagram(Diagram diagram) {
            // _documentIsValid stays false while the control loads and validates, so selection
            // events do not touch the panel, and links removed by ValidateDiagram do not offer to
            // delete their requirements.
            Mouse.OverrideCursor = Cursors.Wait;

            _documentIsValid = false;

            // A stored diagram fetches its XML only when it is first shown. A new diagram, or a
            // copy that already holds a document, skips the fetch.
            if (!diagram.IsNew && diagram.Document == null) {
                diagram.LoadDocument();
            }

            if (diagram.Document != null) {
                try {
                    _diagram.LoadFromXml(diagram.Document);
                    // Dirty mirrors HasChanged. For example, a diagram captured on switch but not
                    // yet written returns here dirty, so the next Save captures it again and
                    // writes document and image.
                    _diagram.Dirty = diagram.HasChanged;
                    ValidateDiagram();
                } catch (System.Collections.Generic.KeyNotFoundException) {
                    // ignore
                }
            } else {
                // No document means a new diagram, which shows an empty, clean canvas.
                _diagram.ClearAll();
                _diagram.Dirty = false;
            }

            _documentIsValid = true;

            // Called by hand after the flag is back on: it updates the properties panel for the
            // current active item and re-raises the link options and context menu for the new
            // content.
            SelectionChanged(null); // A negative hack to set up enviroment for links and nodes.

            // The history is cleared after loading, so Undo starts from the loaded state.
            _diagram.UndoManager.History.Clear();

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Create a new diagram in <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        private void CreateDiagram(Object param) {
            // Unlike the fallback in LoadDiagrams, this diagram is saved at once, and the
            // context's diagram count rises right away.
            Diagram diagram = _editorContext.CreateDiagram(_project);
            diagram.Save();
            _currentDiagrams.Add(diagram);
            _editorContext.ChangeDiagramCountForCurrentObject(1);
            // Selecting it captures the diagram shown before and then loads the new one into the
            // control.
            SelectedDiagram = diagram;
        }

        /// <summary>
        /// Make copy of currently selected diagram and assign it to <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        private void MakeCopyOfDiagram(Object param) {
            // The copy is named from the current diagram's name and a localized suffix, for
            // example Plan becomes Plan (Copy) if LANG_DUPLICATE reads Copy.
            if (_selectedDiagram == null) { return; }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append(_selectedDiagram.Name);
            sb.Append(" (");
            sb.Append(Language.GetLang("LANG_DUPLICATE"));
            sb.Append(")");

            Diagram diagram = _editorContext.CreateDiagram(_project);
            diagram.Name = sb.ToString();
            _currentDiagrams.Add(diagram);
            _editorContext.ChangeDiagramCountForCurrentObject(1);

            // XML is taken from the control, unsaved edits included. This must happen before
            // SelectedDiagram changes, because the setter replaces the control's content.
            XmlDocument document = new XmlDocument();
            _diagram.SaveToXml(document);
            diagram.Document = document;

            SelectedDiagram = diagram;
        }

        /// <summary>
        /// Add a text to added text on load of diagram.
        /// 
        /// Used to show user what has happend to diagram.
        /// </summary>
        private void AddDiagramChangeOnLoad(String text) {
            // Messages pile up during ValidateDiagram and are shown, then cleared, by
            // ShowDiagramChangesOnLoad at its end.
            _diagramChangesOnLoad.Add(text);
        }

        /// <summary>
        /// Edit current the diagram(s) associated with <see cref="EditorContext.CurrentObject"/>.
        /// </summary>
        /// <param name="param"></param>
        private void EditCurrentDiagrams(Object param) {
            // The dialog works on the live diagram list. If the user removed every diagram, an
            // unsaved one is created, loaded as an empty canvas, and then added so the context is
            // never left empty.
            DiagramEditViewModel vm = new DiagramEditViewModel(_project, this, _editorContext, _project.Name, _currentDiagrams);
            DialogServiceBase.CommonDialogService.ShowDialog<DiagramEditWindow>(this, vm);
            if (_currentDiagrams.Count == 0) {
                SelectedDiagram = _editorContext.CreateDiagram(_project);
                CurrentDiagrams.Add(_selectedDiagram);
            }
        }

        /// <summary>
        /// Shows all the things that has changed on load of current diagram.
        /// </summary>
        private void ShowDiagramChangesOnLoad() {
            // No dialog appears for a clean load. The list is cleared after showing, so the next
            // load starts empty.
            if (_diagramChangesOnLoad.Count == 0) { return; }
            DiagramLoadChangesSummaryViewModel vm = new DiagramLoadChangesSummaryViewModel(_diagramChangesOnLoad);
            DialogServiceBase.CommonDialogService.ShowDialog<DiagramLoadChangesSummaryDialog>(this, vm);
            _diagramChangesOnLoad.Clear();
        }

        /// <summary>
        /// Validate that all objects in diagram exists in database.
        /// </summary>
        private void ValidateDiagram() {
            // Reconnects deserialized nodes to the loaded model objects by their stored IDs. Nodes
            // whose ID is no longer loaded are only collected during the loop and removed after
            // it, since the collection cannot change while it is enumerated.
            DiagramNodeCollection nodes = _diagram.Nodes;
            DiagramLinkCollection links = _diagram.Links;

            var nodesToRemove = new List<NodeBase>();

            foreach (var node in nodes) {
                if (node is RoomLevelNode) {
                    RoomLevelNode roomLevelNode = (RoomLevelNode)node;
                    // For example, a level node saved with ID 17 after level 17 was deleted gets a
                    // message and is removed.
                    if (!_levelDictionary.ContainsKey(roomLevelNode.RoomLevelID)) {
                        AddDiagramChangeOnLoad(Language.GetLang("LANG_COULD_NOT_FIND_FUNCTION") + " '" + roomLevelNode.Text + "'. " + Language.GetLang("LANG_REMOVING_FUNCTION_FROM_DIAGRAM") + ".");
                        nodesToRemove.Add(roomLevelNode);
                    } else {
                        // A level that is found gets the diagram, its area data, the live level
                        // object and the shared collections, and is marked as used in the tree.
                        RoomLevel level = _levelDictionary[roomLevelNode.RoomLevelID];
                        roomLevelNode.Diagram = SelectedDiagram;
                        roomLevelNode.AreaData = areaManager.GetAreaData(level.ID);
                        roomLevelNode.RoomLevel = level;
                        roomLevelNode.SetRoomLevelsAndRooms(_levels, _rooms);
                        _treeViewVM.SetUsedInCurrentDiagram(level, true);
                    }
                } else if (node is RoomNode) {
                    RoomNode roomNode = (RoomNode)node;
                    // Same check for rooms. Rooms flagged deleted are not loaded by LoadRooms, so
                    // their nodes are removed here.
                    if (!_roomDictionary.ContainsKey(roomNode.RoomID)) {
                        AddDiagramChangeOnLoad(Language.GetLang("LANG_COULD_NOT_FIND_ROOM") + " '" + roomNode.Text + "'. " + Language.GetLang("LANG_REMOVING_ROOM_FROM_DIAGRAM") + ".");
                        nodesToRemove.Add(roomNode);
                    } else {
                        Room room = _roomDictionary[roomNode.RoomID];
                        roomNode.Diagram = SelectedDiagram;
                        roomNode.Room = room;
                        _treeViewVM.SetUsedInCurrentDiagram(room, true);
                    }
                }
            }
            foreach (var node in nodesToRemove) {
                _diagram.Nodes.Remove(node);
            }



            // Every remaining link is treated as a RequirementLink and matched to a loaded
            // requirement by ID with a linear search of _requirements.
            var linksToRemove = new List<RequirementLink>();
            foreach (var item in links) {
                var link = item as RequirementLink;
                Requirement requirement = _requirements.Find(r => r.ID == link.RequirementID);
                if (requirement == null) {
                    // Builds a message such as: could not find requirement 'x' between 'A' and
                    // 'B'. removing requirement from diagram.
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(Language.GetLang("LANG_COULD_NOT_FIND_REQUIREMENT"));
                    sb.Append(" '");
                    sb.Append(link.Text);
                    sb.Append("' ");
                    sb.Append(Language.GetLang("LANG_BETWEEN"));
                    sb.Append(" '");
                    sb.Append(link.Origin.Text);
                    sb.Append("' ");
                    sb.Append(Language.GetLang("LANG_AND").ToLower());
                    sb.Append(" '");
                    sb.Append(link.Destination.Text);
                    sb.Append("'. ");
                    sb.Append(Language.GetLang("LANG_REMOVING_REQUIREMENT_FROM_DIAGRAM"));
                    sb.Append(".");

                    AddDiagramChangeOnLoad(sb.ToString());
                    linksToRemove.Add(link);
                } else {
                    // A matched link is rebound to the live requirement object, so later reference
                    // comparisons (duplicate checks, removal) work.
                    link.Requirement = requirement;
                }
            }
            foreach (var link in linksToRemove) {
                _diagram.Links.Remove(link);
            }

            // Shown while LoadDiagram still has _documentIsValid false.
            ShowDiagramChangesOnLoad();
        }

        /// <summary>
        /// Load the diagram count on the <see cref="CurrentInstance"/> of the project.
        /// </summary>
        private void LoadProjectDiagramCount() {
            // Leaves DiagramCount unchanged when the query fails or returns no row.
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT count(id) as diagram_count FROM diagram WHERE project_id=?", new object[] { _project.Number }, false);
            if (query.Success && !query.EOF) {
                _project.DiagramCount = query.FieldGetIntByName("diagram_count");
            }
            query.Close();
        }

        /// <summary>
        /// Load <see cref="RequirementDefinition"/>.
        /// </summary>
        private void LoadRequirementDefinitions() {
            // A new collection each call. It is filled before LoadRequirements, which looks up
            // each row's definition here.
            _definitions = new ObservableCollection<RequirementDefinition>();
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT * FROM requirement_definition", new object[0], false);
            if (query.Success) {
                while (!query.EOF) {
                    RequirementDefinition definition = new RequirementDefinition(query.FieldGetIntByName("id"), _project);
                    definition.Load(query);
                    _definitions.Add(definition);
                    query.Skip(1);
                }
            }
            // Notifies both definition properties so a bound dropdown refreshes, and
            // SelectedDefinitionType falls back to the first type.
            OnPropertyChanged("DefinitionTypes");
            OnPropertyChanged("SelectedDefinitionType");
        }

        /// <summary>
        /// Load <see cref="Requirement"/>.
        /// </summary>
        private void LoadRequirements() {
            _requirements = new List<Requirement>();
            // Picks relations with any endpoint in this project: a level endpoint directly, or a
            // room endpoint through the room's level. LEFT JOINs keep rows whose level columns are
            // empty. All four placeholders take the same project number.
            string query = "SELECT r.* FROM requirement_relation r LEFT JOIN room_function_structure f_from ON(r.from_level=f_from.id) LEFT JOIN room_function_structure f_to ON(r.to_level=f_to.id) LEFT JOIN room r_from ON(r.from_room = r_from.id) LEFT JOIN room r_to oN(r.to_room=r_to.id) LEFT JOIN room_function_structure rf_from ON(r_from.level=rf_from.id) LEFT JOIN room_function_structure rf_to ON(r_to.level=rf_to.id) WHERE f_from.project_id=? OR f_to.project_id=? OR rf_from.project_id=? OR rf_to.project_id=?";
            Object[] paramaters = { _project.Number, _project.Number, _project.Number, _project.Number };
            SQLQuery requirementQuery = SQLQuery.ExecuteQuery(_project.Connection, query, paramaters, false);

            if (requirementQuery.Success) {
                while (!requirementQuery.EOF) {
                    int id = requirementQuery.FieldGetIntByName("id");

                    int roomLevelIDFrom = requirementQuery.FieldGetIntByName("from_level");
                    int roomLevelIDTo = requirementQuery.FieldGetIntByName("to_level");

                    int roomIDFrom = requirementQuery.FieldGetIntByName("from_room");
                    int roomIDTo = requirementQuery.FieldGetIntByName("to_room");

                    // Each definition's ID is compared with the row's definition_id; the result is
                    // null if that definition was not loaded.
                    RequirementDefinition definition = _definitions.FirstOrDefault(d => d.ID == requirementQuery.FieldGetIntByName("definition_id"));

                    Requirement requirement;

                    // The endpoint kind follows from which IDs are above 0, tested in the order
                    // level-level, room-room, level-room, room-level. For example from_level 5,
                    // to_level 0, from_room 0, to_room 9 falls to level-to-room. A row with all
                    // four set counts as level-to-level.
                    if (roomLevelIDFrom > 0 && roomLevelIDTo > 0) {
                        if (!_levelDictionary.ContainsKey(roomLevelIDFrom) || !_levelDictionary.ContainsKey(roomLevelIDTo)) {
                            // Every skip must move the cursor with Skip(1) before continue,
                            // otherwise the loop would read the same row forever.
                            requirementQuery.Skip(1);
                            continue;
                        }

                        RoomLevel roomLevelFrom = _levelDictionary[roomLevelIDFrom];
                        RoomLevel roomLevelTo = _levelDictionary[roomLevelIDTo];

                        requirement = new Requirement(id, _project, definition, roomLevelFrom, roomLevelTo);
                    } else if (roomIDFrom > 0 && roomIDTo > 0) {
                        if (!_roomDictionary.ContainsKey(roomIDFrom) || !_roomDictionary.ContainsKey(roomIDTo)) {
                            requirementQuery.Skip(1);
                            continue;
                        }

                        Room roomFrom = _roomDictionary[roomIDFrom];
                        Room roomTo = _roomDictionary[roomIDTo];

                        requirement = new Requirement(id, _project, definition, roomFrom, roomTo);
                    } else if (roomLevelIDFrom > 0 && roomIDTo > 0) {
                        if (!_levelDictionary.ContainsKey(roomLevelIDFrom) || !_roomDictionary.ContainsKey(roomIDTo)) {
                            requirementQuery.Skip(1);
                            continue;
                        }

                        RoomLevel roomLevelFrom = _levelDictionary[roomLevelIDFrom];
                        Room roomTo = _roomDictionary[roomIDTo];

                        requirement = new Requirement(id, _project, definition, roomLevelFrom, roomTo);
                    } else if (roomIDFrom > 0 && roomLevelIDTo > 0) {
                        if (!_roomDictionary.ContainsKey(roomIDFrom) || !_levelDictionary.ContainsKey(roomLevelIDTo)) {
                            requirementQuery.Skip(1);
                            continue;
                        }

                        Room roomFrom = _roomDictionary[roomIDFrom];
                        RoomLevel roomLevelTo = _levelDictionary[roomLevelIDTo];

                        requirement = new Requirement(id, _project, definition, roomFrom, roomLevelTo);
                    } else {
                        requirementQuery.Skip(1);
                        continue;
                    }

                    // The rest of the row (definition-independent fields) is read by the
                    // requirement itself after construction.
                    requirement.Load(requirementQuery);

                    _requirements.Add(requirement);
                    requirementQuery.Skip(1);
                }
            }
            requirementQuery.Close();
        }

        /// <summary>
        /// Load <see cref="RoomLevel"/>.
        /// </summary>
        private void LoadRoomLevels() {
            // Both containers are created afresh and fill with the same RoomLevel objects; later
            // additions and removals must update both.
            _levels = new ObservableCollection<RoomLevel>();
            _levelDictionary = new Dictionary<int, RoomLevel>();

            RoomLevelItemFactory roomLevelFactory = new RoomLevelItemFactory(_project);
            // Tree root representing the project. Top-level rows (ParentID 0) hang under it, and
            // CreateRoomLevel uses it when the parent is the project.
            _topItem = new RoomLevelTopItem(0, _project.Name, _project);

            // The SQL text comes from the factory; its single parameter is the project number.
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, roomLevelFactory.Query, new object[] { _project.Number }, false);

            if (query.Success) {
                while (!query.EOF) {
                    RoomLevel roomLevel = (RoomLevel)roomLevelFactory.Create(query, _project);
                    roomLevel.Load(query);

                    _levels.Add(roomLevel);
                    _levelDictionary.Add(roomLevel.ID, roomLevel);

                    query.Skip(1);
                }
            }
            query.Close();

            // Parents are linked in a second pass because a child row may come before its parent.
            // A level whose ParentID is not loaded stays in _levels but is not in the tree.
            foreach (var level in _levels) {
                if (level.ParentID == 0) {
                    level.Parent = _topItem;
                    _topItem.AppendChild(level);
                } else if (_levelDictionary.ContainsKey(level.ParentID)) {
                    RoomLevel parent = _levelDictionary[level.ParentID];
                    level.Parent = parent;
                    parent.AppendChild(level);
                }
            }
        }


        /// <summary>
        /// Load roomlevel structure names.
        /// </summary>
        private void LoadRoomLevelStructureNames() {
            // Names are kept in the database's no order; index 0 is the one the level dialogs
            // receive.
            _roomLevelStructureNames = new List<String>();
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, "SELECT name FROM room_function_structure_name WHERE project_id=? ORDER BY no", new object[] { _project.Number }, false);
            if (query.Success) {
                while (!query.EOF) {
                    _roomLevelStructureNames.Add(query.FieldGetStringByName("name"));
                    query.Skip(1);
                }
            }
            query.Close();
        }

        /// <summary>
        /// Load <see cref="Room"/> from database
        /// </summary>
        private void LoadRooms() {
            _rooms = new ObservableCollection<Room>();
            _roomDictionary = new Dictionary<int, Room>();

            // The room query is joined with the level table so rooms can be filtered by project;
            // deleted rooms are left out.
            string sqlRoomQuery = Room.Query + " JOIN room_function_structure f ON (r.level=f.id) WHERE project_id=? AND r.deleted=false";
            SQLQuery query = SQLQuery.ExecuteQuery(_project.Connection, sqlRoomQuery, new object[] { _project.Number }, false);
            if (query.Success) {
                while (!query.EOF) {
                    Room room = new Room(query.FieldGetIntByName("id"), _project, query, true);
                    _rooms.Add(room);
                    _roomDictionary.Add(room.ID, room);

                    query.Skip(1);
                }
            }
            query.Close();

            // Level references are filled after all rooms are read. A room whose level is not
            // loaded keeps RoomLevel unset.
            foreach (Room room in _rooms) {
                if (_levelDictionary.ContainsKey(room.Level)) {
                    RoomLevel level = _levelDictionary[room.Level];
                    room.RoomLevel = level;
                }
            }
        }

        #endregion Methods

        #region Commands events

        /// <summary>
        /// Decrease zoom of diagram by 10 units.
        /// </summary>
        private void DecreaseZoom(object param) {
            // Steps of 10 in the control's zoom units, for example 100 becomes 90. No limit is
            // applied here.
            _diagram.ZoomFactor -= 10;
        }

        /// <summary>
        /// Increase zoom of diagram by 10 units.
        /// </summary>
        private void IncreaseZoom(object param) {
            _diagram.ZoomFactor += 10;
        }

        /// <summary>
        /// Set the zoom value of diagram.
        /// </summary>
        private void SetZoom(object param) {
            // The parameter must be a string, parsed with the current culture. Text that is not a
            // number throws FormatException.
            _diagram.ZoomFactor = double.Parse((string)param);
        }

        /// <summary>
        /// Selected diagram from diagram view.
        /// </summary>
        private void DiagramSelected(object param) {
            SelectedDiagram = (Diagram)param;

        }

        /// <summary>
        /// Set mode to check in when clicking in the diagram.
        /// </summary>
        private void SetMode(object param) {
            // Each edit mode installs a custom behaviour built with the diagram selected right
            // now. Any other string restores the library's Modify behaviour but keeps the unknown
            // key in _mode, so none of the mode flags reads true.
            _mode = (string)param;
            if (_mode == MODE_ROOM) {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new RoomBehaviour(_project, SelectedDiagram, _diagram);
            } else if (_mode == MODE_ROOM_LEVEL) {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new RoomLevelBehaviour(_project, SelectedDiagram, _diagram);
            } else if (_mode == MODE_TEXT) {
                _diagram.Behavior = Behavior.Custom;
                _diagram.CustomBehavior = new TextBehaviour(_project, SelectedDiagram, _diagram);
            } else {
                _diagram.CustomBehavior = null;
                _diagram.Behavior = Behavior.Modify;
            }
            OnPropertyChanged("ModeMoveSelected");
            OnPropertyChanged("ModeRoomSelected");
            OnPropertyChanged("ModeRoomLevelSelected");
            OnPropertyChanged("ModeTextSelected");
        }

        /// <summary>
        /// Execute given layout algorithm on diagram.
        /// </summary>
        private void ExecuteLayout(object param) {
            Layout layout;
            // The parameter names the layout. An unknown name returns before anything is arranged
            // or marked dirty.
            switch ((string)param) {
                case "Spring":
                    layout = new SpringLayout();
                    break;
                case "Grid":
                    layout = new GridLayout();
                    ((GridLayout)layout).GridSize = 200;
                    ((GridLayout)layout).Iterations = 100;
                    break;
                case "Orthogonal":
                    layout = new OrthogonalLayout();
                    ((OrthogonalLayout)layout).Directed = false;
                    layout.Anchoring = MindFusion.Diagramming.Wpf.Anchoring.Reassign;
                    break;
                case "Orthogonal_Router":
                    layout = new OrthogonalRouter();
                    ((OrthogonalRouter)layout).PutEndPointsAtNodeBorders = true;
                    layout.MultipleGraphsPlacement = MultipleGraphsPlacement.MinimalArea;
                    break;
                case "Topological":
                    layout = new TopologicalLayout();
                    break;
                default:
                    return;
            }
            // All layouts share a 120 by 120 margin. The resize afterwards marks the diagram
            // dirty, so the new arrangement is captured on the next save.
            layout.Margins = new Size(120, 120);
            layout.Arrange(_diagram);

            ResizeDiagramToFitContent();
        }

        /// <summary>
        /// Set the link type to check in when clicking in the diagram.
        /// </summary>
        private void SetLinkType(LinkShape shape) {
            // Does nothing before the control is loaded.
            if (_diagram == null) { return; }

            // Changes the shape of the selected links and the default for links drawn later.
            foreach (DiagramLink link in _diagram.Selection.Links) {
                link.Shape = shape;
            }

            _diagram.LinkShape = shape;
            OnPropertyChanged("LinkTypeCascading");
            OnPropertyChanged("LinkTypePolyline");
            OnPropertyChanged("LinkTypeBezier");
        }

        /// <summary>
        /// Is the type of link selected?
        /// </summary>
        private Boolean IsLinkType(LinkShape shape) {
            // An active link's shape takes precedence over the diagram default, the same rule as
            // RouteLinks.
            if (_diagram == null) {
                return false;
            }
            DiagramLink link = _diagram.ActiveItem as DiagramLink;
            if (link != null) {
                return shape == link.Shape;
            }
            return shape == _diagram.LinkShape;
        }

        /// <summary>
        /// Method to check that node is allowed to be moved.
        /// </summary>
        private void SelectionMoving(Object param) {
            // Only read-only users are stopped; otherwise the move goes ahead.
            ValidationEventArgs e = param as ValidationEventArgs;
            if (IsReadOnly) {
                e.CancelDrag();
            }
        }

        /// <summary>
        /// Print diagram.
        /// </summary>
        private void Print(Object param) {
            // Print options are set before the empty check. An empty diagram prints nothing.
            SetPrintOptions();
            if (_diagram.Items.Count == 0) {
                return;
            }

            _diagram.Print(); // Currently does only print to standard printer
        }

        /// <summary>
        /// Print preview.
        /// </summary>
        private void PrintPreview(Object param) {
            SetPrintOptions();
            // Preview opens only when the paginator reports at least one page.
            if (_diagram.DocumentPaginator.PageCount > 0) {
                _diagram.PrintPreview(Language.GetLang("LANG_PRINT_PREVIEW"));
            }
        }

        private void SetPrintOptions() {
            PrintOptions options = _diagram.PrintOptions;
            // The selected diagram's name becomes the document name; the header template combines
            // the library's placeholders with a localized page word.
            options.DocumentName = SelectedDiagram.Name;
            options.HeaderFormat = "%D - " + Language.GetLang("LANG_PAGE") + " %P";
        }

        /// <summary>
        /// Copies the currently selected items to <see cref="Clipboard"/>.
        /// </summary>
        private void CopyToClipboard(object param) {
            // Copies the control's current selection.
            _diagram.CopyToClipboard(false);
        }

        /// <summary>
        /// Cut the currently selected items to clipboard.
        /// </summary>
        private void CutToClipboard(object param) {
            // Removing the cut items raises the usual delete events; LinkDeleted can ask about
            // requirement deletion.
            _diagram.CutToClipboard(false);
        }

        /// <summary>
        /// Paste from clipboard.
        /// </summary>
        private void PasteFromClipboard(object param) {
            // Pasted items are offset by (5, 5). NodePasted then drops duplicate room and level
            // nodes, and LinkPasted removes every pasted link.
            _diagram.PasteFromClipboard(new Vector(5, 5));
        }

        /// <summary>
        /// Drop node in diagram.
        /// </summary>
        private void Drop(Object param) {
            // Reads the payload stored under the DragDropItemsControl format. The drop point is
            // turned from control coordinates into document coordinates so nodes land under the
            // cursor at any zoom or scroll.
            DragEventArgs dea = param as DragEventArgs;
            DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");
            object data = dea.Data.GetData(format.Name);
            Point p = dea.GetPosition(_diagram);
            Point docPoint = _diagram.ClientToDoc(p);

            // A room from the tree becomes a node at the drop point, the room is marked used, and
            // it is then selected and shown through the tree-selection path.
            if (data is RoomItemViewModel) {
                RoomItemViewModel itemVM = (RoomItemViewModel)data;
                RoomNode roomNode = new RoomNode(SelectedDiagram, itemVM.Room);
                roomNode.Move(docPoint.X, docPoint.Y);
                _diagram.Nodes.Add(roomNode);
                _treeViewVM.SetUsedInCurrentDiagram(itemVM.Room, true);
                HandleTreeViewItemSelected(itemVM);
            } else if (data is RoomLevelItemViewModel) {
                RoomLevelItemViewModel itemVM = (RoomLevelItemViewModel)data;
                // A level node needs its area data and the shared collections, the same as in
                // AddRequirementToDiagram.
                GrossNetAreaData areaData = areaManager.GetAreaData(itemVM.RoomLevel.ID);
                RoomLevelNode roomLevelNode = new RoomLevelNode(SelectedDiagram, itemVM.RoomLevel, areaData, _levels, _rooms);
                roomLevelNode.Move(docPoint.X, docPoint.Y);
                _diagram.Nodes.Add(roomLevelNode);
                _treeViewVM.SetUsedInCurrentDiagram(itemVM.RoomLevel, true);
                HandleTreeViewItemSelected(itemVM);
            } else if (data is TextNode) {
                TextNode textNode = data as TextNode;
                // A new text node sized like the palette entry, with its top-left corner at the
                // drop point, then made the only selection.
                TextNode tn = new TextNode();
                tn.Bounds = new Rect(docPoint, textNode.Bounds.Size);
                _diagram.Nodes.Add(tn);
                _diagram.Selection.Clear();
                _diagram.Selection.AddItem(tn);
            } else if (data is ShapeNode) {
                ShapeNode shapeNode = data as ShapeNode;
                // A copy of the palette entry, so the palette item itself never moves into the
                // diagram; all handles are enabled on the copy.
                ShapeNode sh = new ShapeNode(shapeNode);
                sh.Bounds = new Rect(docPoint, shapeNode.Bounds.Size);
                sh.EnabledHandles = AdjustmentHandles.All;
                _diagram.Nodes.Add(sh);
                _diagram.Selection.Clear();
                _diagram.Selection.AddItem(sh);
            }
        }

        /// <summary>
        /// Method to handle <see cref="DiagramLoaded"/>.
        /// </summary>
        private void DiagramLoaded(Object param) {
            // Every handler that touches _diagram depends on this having run. Undo tracking is
            // turned on, zoom is announced now that it can be read, and links are drawn without
            // arrow heads.
            _diagram = (MindFusion.Diagramming.Wpf.Diagram)param;

            _diagram.UndoManager.UndoEnabled = true;

            OnPropertyChanged("ZoomFactor");

            // Gives the editor a context if none is set yet.
            if (_editorContext.CurrentObject == null) {
                SetContextObject(_project);
            }

            _diagram.LinkHeadShape = ArrowHeads.None;

            // Starts in Move mode with the library's Modify behaviour.
            SetMode(MODE_MOVE);

            // Loads the diagram the constructor selected while _diagram was still null.
            if (_selectedDiagram != null) {
                LoadDiagram(_selectedDiagram);
            }
        }

        /// <summary>
        /// Method to handle <see cref="DirtyChanged"/>.
        /// </summary>
        private void DirtyChanged(Object param) {
            // A change of the dirty state comes with edits, so undo and redo availability is
            // re-queried here.
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();

            // Copies Dirty into HasChanged one way only: clearing Dirty never resets HasChanged;
            // only loading a diagram reads that flag back.
            if (_selectedDiagram != null && _diagram.Dirty && IsNotReadOnly) {
                _selectedDiagram.HasChanged = true;
            }
        }

        /// <summary>
        /// Undo and redo command hooks that do nothing.
        /// </summary>
        private void ActionRedone(object param) {
        }
        private void ActionUndone(object param) {
        }

        private Boolean CanRedoInDiagram(Object param) {
            // Redo is possible only when the control exists and its history holds a next redo
            // step.
            return (_diagram != null && _diagram.UndoManager.History.NextRedo != null);
        }

        private Boolean CanUndoInDiagram(Object param) {
            // Undo is possible only when the control exists and its history holds a next undo
            // step.
            return (_diagram != null && _diagram.UndoManager.History.NextUndo != null);
        }

        private void RedoInDiagram(Object param) {
            _diagram.UndoManager.Redo();
            // Both commands are re-queried, since one step changes what can be undone and redone.
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
        }

        private void UndoInDiagram(Object param) {
            _diagram.UndoManager.Undo();
            RedoCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Method to handle <see cref="ResizeToFitCommand"/>.
        /// </summary>
        private void ResizeToFit(Object param) {
            // Marks the diagram dirty, unlike the resize used during capture.
            ResizeDiagramToFitContent();
        }

        /// <summary>
        /// Resize diagram to fit content.
        /// </summary>
        private void ResizeDiagramToFitContent() {
            ResizeDiagramToFitContent(true);
        }

        /// <summary>
        /// Resize diagram to fit content
        /// </summary>
        /// <param name="SetDiagramAsDirty">Set the diagram as dirty. Should be set to false if this operation is invoked prior to saving.</param>
        private void ResizeDiagramToFitContent(Boolean SetDiagramAsDirty) {
            // Shrinks or grows the diagram to its items plus a 40-unit margin.
            _diagram.ResizeToFitItems(40);
            if (SetDiagramAsDirty) {
                _diagram.Dirty = true;
            }
        }

        /// <summary>
        /// Method to handle <see cref="LinkCreated"/>.
        /// </summary>
        private void LinkCreated(Object param) {
            // The new requirement uses the first definition whose Type matches the selected type.
            // With two definitions of the same type, the first one loaded wins.
            RequirementLink r = (RequirementLink)(param as LinkEventArgs).Link;
            RequirementDefinition definition = _definitions.FirstOrDefault(d => d.Type == SelectedDefinitionType);

            // Checks every loaded requirement, not only those on this diagram. A match removes the
            // link while _documentIsValid is false, so LinkDeleted does not ask about deleting the
            // other requirement.
            if (FindMatchingRequirement(definition, (NodeBase)r.Origin, (NodeBase)r.Destination)) {
                _documentIsValid = false;
                _diagram.Links.Remove(r); // remove link from diagram because it already exists.
                _documentIsValid = true;
                StatusText = string.Format(Language.GetLang("LANG_RELATION_REQUIREMENT_ALREADY_EXISTS"), definition.Name, r.Origin.Text, r.Destination.Text);
                return;
            }

            // The reverse direction counts as a duplicate too. If type X already runs from room B
            // to level A, drawing A to B with type X is refused here.
            if (FindMatchingRequirement(definition, (NodeBase)r.Destination, (NodeBase)r.Origin)) {
                _documentIsValid = false;
                _diagram.Links.Remove(r); // remove link from diagram because it already exists.
                _documentIsValid = true;
                StatusText = string.Format(Language.GetLang("LANG_RELATION_REQUIREMENT_ALREADY_EXISTS"), definition.Name, r.Destination.Text, r.Origin.Text);
                return;
            }

            // Picks the requirement constructor that matches both endpoint kinds. The new
            // requirement is not saved here.
            if (r.Origin is RoomLevelNode) {
                RoomLevel roomLevelFrom = ((RoomLevelNode)r.Origin).RoomLevel;
                if (r.Destination is RoomLevelNode) {
                    RoomLevel roomLevelTo = ((RoomLevelNode)r.Destination).RoomLevel;
                    r.Requirement = new Requirement(_project, definition, roomLevelFrom, roomLevelTo);
                } else if (r.Destination is RoomNode) {
                    Room roomTo = ((RoomNode)r.Destination).Room;
                    r.Requirement = new Requirement(_project, definition, roomLevelFrom, roomTo);
                }
            } else if (r.Origin is RoomNode) {
                Room roomFrom = ((RoomNode)r.Origin).Room;
                if (r.Destination is RoomLevelNode) {
                    RoomLevel roomLevelTo = ((RoomLevelNode)r.Destination).RoomLevel;
                    r.Requirement = new Requirement(_project, definition, roomFrom, roomLevelTo);
                } else if (r.Destination is RoomNode) {
                    Room roomTo = ((RoomNode)r.Destination).Room;
                    r.Requirement = new Requirement(_project, definition, roomFrom, roomTo);
                }
            }
            // Added to _requirements so later duplicate checks and ValidateDiagram see it.
            _requirements.Add(r.Requirement);
        }

        /// <summary>
        /// Method to handle <see cref="LinkCreating"/>.
        /// </summary>
        private void LinkCreating(Object param) {
            LinkValidationEventArgs arg = param as LinkValidationEventArgs;
            // Links that are not requirement links are not checked.
            if (arg.Link as RequirementLink == null) { return; }

            // Without any definition type there is nothing to assign, so the link is refused.
            if (SelectedDefinitionType == null) {
                arg.Cancel = true;
                return;
            }

            DiagramNode newOrigin = arg.Link.Origin;
            DiagramNode newDestination = arg.Destination;

            // An origin that is neither a room nor a level ends the whole drag. An invalid
            // destination only sets Cancel, which refuses that target.
            if (!(newOrigin is RoomLevelNode) && !(newOrigin is RoomNode)) {
                arg.CancelDrag();
                return;
            }
            if (!(newDestination is RoomLevelNode) && !(newDestination is RoomNode)) {
                arg.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Method to handle <see cref="LinkDeleted"/>.
        /// </summary>
        private void LinkDeleted(Object param) {
            // Skipped while the code itself is removing links (loading, validating, duplicate
            // removal), so only removals made by the user ask.
            if (!_documentIsValid) { return; }

            var eventArgs = param as LinkEventArgs;
            if (eventArgs == null) { return; }
            if (!(eventArgs.Link is RequirementLink)) { return; }

            RequirementLink link = (RequirementLink)eventArgs.Link;

            // No keeps the requirement in the database and in _requirements; only the drawn link
            // goes.
            MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_DELETE_REQUIREMENT"), Language.GetLang("LANG_DELETE_REQUIREMENT"), MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes) {
                link.Requirement.Delete();
                link.Requirement.Save();
                _requirements.Remove(link.Requirement);
            }
        }

        /// <summary>
        /// Method to handle <see cref="LinkModifyingCommand"/>.
        /// </summary>
        private void LinkModifying(Object param) {
            LinkValidationEventArgs arg = param as LinkValidationEventArgs;
            if (IsReadOnly) {
                arg.CancelDrag();
                return;
            }
            // The link is cast directly to RequirementLink, so this handler expects only
            // requirement links.
            var requirement = ((RequirementLink)arg.Link).Requirement;
            var definition = requirement.Definition;

            // Without this check, FindMatchingRequirement would find the link's own requirement
            // and refuse a drag that keeps both endpoints, such as moving only the link's path.
            if (HasRequirementNoChanges(requirement, (NodeBase)arg.Origin, (NodeBase)arg.Destination)) {
                return;
            }

            // Changed endpoints are refused if a requirement of the same definition type already
            // joins them, in either direction. The requirement itself is not updated here.
            if (FindMatchingRequirement(definition, (NodeBase)arg.Origin, (NodeBase)arg.Destination)) {
                arg.CancelDrag(); // cancel because the requirement already exists.
                return;
            }

            if (FindMatchingRequirement(definition, (NodeBase)arg.Destination, (NodeBase)arg.Origin)) {
                arg.CancelDrag(); // cancel because the requirement already exists.
                return;
            }
        }

        /// <summary>
        /// Method to handle <see cref="LinkPastedCommand"/>.
        /// </summary>
        private void LinkPasted(Object param) {
            var linkParam = param as LinkEventArgs;
            // Every pasted link is taken out again, so no link is added to the diagram by pasting.
            _diagram.Links.Remove(linkParam.Link);
        }

        /// <summary>
        /// Method to handle if links has been choose as an NoOp.
        /// </summary>
        private Boolean HasRequirementNoChanges(Requirement requirement, NodeBase newFromNode, NodeBase newToNode) {
            // Compares the new endpoints with the requirement's endpoints by ID and kind. A node
            // that is not a RoomLevelNode is cast to RoomNode.
            if (newFromNode is RoomLevelNode) {
                RoomLevel newliRoomLevelFrom = ((RoomLevelNode)newFromNode).RoomLevel;
                if (newToNode is RoomLevelNode) {
                    RoomLevel newRoomLevelTo = ((RoomLevelNode)newToNode).RoomLevel;
                    // Both ends must match. A level end compared with a requirement that starts at
                    // a room gives false, because FromLevel is null.
                    if (requirement.FromLevel != null && requirement.FromLevel.ID == newliRoomLevelFrom.ID) {
                        if (requirement.ToLevel != null && requirement.ToLevel.ID == newRoomLevelTo.ID) {
                            return true;
                        }
                    }
                } else {
                    Room newRoomTo = ((RoomNode)newToNode).Room;
                    if (requirement.FromLevel != null && requirement.FromLevel.ID == newliRoomLevelFrom.ID) {
                        if (requirement.ToRoom != null && requirement.ToRoom.ID == newRoomTo.ID) {
                            return true;
                        }
                    }
                }
            } else {
                Room newRoomFrom = ((RoomNode)newFromNode).Room;
                if (newToNode is RoomLevelNode) {
                    RoomLevel newRoomLevelTo = ((RoomLevelNode)newToNode).RoomLevel;
                    if (requirement.FromRoom != null && requirement.FromRoom.ID == newRoomFrom.ID) {
                        if (requirement.ToLevel != null && requirement.ToLevel.ID == newRoomLevelTo.ID) {
                            return true;
                        }
                    }
                } else {
                    Room newRoomTo = ((RoomNode)newToNode).Room;
                    if (requirement.FromRoom != null && requirement.FromRoom.ID == newRoomFrom.ID) {
                        if (requirement.ToRoom != null && requirement.ToRoom.ID == newRoomTo.ID) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Find requirement in diagram matching criteria.
        /// </summary>
        private Boolean FindMatchingRequirement(RequirementDefinition definition, NodeBase origin, NodeBase destination) {
            // A linear scan of _requirements that matches on endpoint IDs and on definition Type,
            // not on the definition object. Any two definitions sharing a type therefore count as
            // the same requirement kind.
            if (origin is RoomLevelNode) {
                RoomLevel newliRoomLevelFrom = ((RoomLevelNode)origin).RoomLevel;

                if (destination is RoomLevelNode) {
                    RoomLevel newRoomLevelTo = ((RoomLevelNode)destination).RoomLevel;
                    foreach (Requirement link in _requirements) {
                        if (link.FromLevel != null && link.ToLevel != null) {
                            // Only requirements with the same endpoint kinds are compared; a null
                            // FromLevel or ToLevel rules that requirement out.
                            if (link.FromLevel.ID == newliRoomLevelFrom.ID && link.ToLevel.ID == newRoomLevelTo.ID && link.Definition.Type == definition.Type) {
                                return true;
                            }
                        }
                    }
                } else if (destination is RoomNode) {
                    Room newRoomTo = ((RoomNode)destination).Room;
                    foreach (Requirement link in _requirements) {
                        if (link.FromLevel != null && link.ToRoom != null) {
                            if (link.FromLevel.ID == newliRoomLevelFrom.ID && link.ToRoom.ID == newRoomTo.ID && link.Definition.Type == definition.Type) {
                                return true;
                            }
                        }
                    }
                }
            } else {
                Room newRoomFrom = ((RoomNode)origin).Room;
                if (destination is RoomLevelNode) {
                    RoomLevel newRoomLevelTo = ((RoomLevelNode)destination).RoomLevel;
                    foreach (Requirement link in _requirements) {
                        if (link.FromRoom != null && link.ToLevel != null) {
                            if (link.FromRoom.ID == newRoomFrom.ID && link.ToLevel.ID == newRoomLevelTo.ID && link.Definition.Type == definition.Type) {
                                return true;
                            }
                        }
                    }
                } else if (destination is RoomNode) {
                    Room newRoomTo = ((RoomNode)destination).Room;
                    foreach (Requirement link in _requirements) {
                        if (link.FromRoom != null && link.ToRoom != null) {
                            if (link.FromRoom.ID == newRoomFrom.ID && link.ToRoom.ID == newRoomTo.ID && link.Definition.Type == definition.Type) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Method to handle <see cref="NodePastedCommand"/>.
        /// </summary>
        private void NodePasted(Object param) {
            // Keeps each room and each level to at most one node per diagram. After the paste the
            // count includes the pasted node, so a count above 1 means a copy was pasted and it is
            // removed.
            var e = param as NodeEventArgs;

            // if a second node with same level is added - delete that node
            IEnumerable<DiagramNode> nodes = _diagram.Nodes.Cast<DiagramNode>();
            // A level node that survives gets the shared level and room collections.
            if (e.Node is RoomLevelNode) {
                if (nodes.Where(n => { return n is RoomLevelNode; }).Cast<RoomLevelNode>().Count(n => { return n.RoomLevel == ((RoomLevelNode)e.Node).RoomLevel; }) > 1) {
                    _diagram.Nodes.Remove(e.Node);
                } else {
                    ((RoomLevelNode)e.Node).SetRoomLevelsAndRooms(_levels, _rooms);
                }
                // Runs even when the pasted node was removed, since the original node still shows
                // the level.
                _treeViewVM.SetUsedInCurrentDiagram(((RoomLevelNode)e.Node).RoomLevel, true);
            } else if (e.Node is RoomNode) {
                if (nodes.Where(n => { return n is RoomNode; }).Cast<RoomNode>().Count(n => { return n.Room == ((RoomNode)e.Node).Room; }) > 1) {
                    _diagram.Nodes.Remove(e.Node);
                }
                _treeViewVM.SetUsedInCurrentDiagram(((RoomNode)e.Node).Room, true);
            }
        }

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        public ObservableCollection<Object> ContextMenuItems {
            // Built afresh on every read. SelectionChanged and ToggleChildNodeNames raise its
            // change so the menu follows the active item.
            get {
                if (_diagram.ActiveItem is NodeBase) {
                    NodeBase activeNode = (NodeBase)_diagram.ActiveItem;

                    ObservableCollection<Object> contextMenus = new ObservableCollection<object>();
                    ContextMenuItemViewModel vm;

                    if (activeNode is RoomLevelNode) {
                        // Go to reuses SwitchContextCommand without event arguments, so
                        // SwitchContext falls back to the active item.
                        vm = new ContextMenuItemViewModel(Language.GetLang("LANG_GOTO"), SwitchContextCommand);
                        vm.IsBold = true;
                        contextMenus.Add(vm);

                        vm = new ContextMenuItemViewModel(Language.GetLang("LANG_SHOW_ROOMS_AND_FUNCTIONS"), new DelegateCommand(ToggleChildNodeNames));
                        vm.IsChecked = ((RoomLevelNode)activeNode).IsShowChildNodeNames;
                        contextMenus.Add(vm);
                    }
                    // The node adds its own entries, and Delete is always added last.
                    activeNode.CreateContextMenuItems(contextMenus);

                    // delete option
                    vm = new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE"), new DelegateCommand(DeleteNodeBase));
                    contextMenus.Add(vm);

                    return contextMenus;
                } else if (_diagram.ActiveItem is RequirementLink) {
                    ObservableCollection<Object> contextMenus = new ObservableCollection<object>();
                    ContextMenuItemViewModel vm;

                    // delete option
                    vm = new ContextMenuItemViewModel(Language.GetLang("LANG_DELETE"), new DelegateCommand(DeleteRequirementLink));
                    contextMenus.Add(vm);
                    return contextMenus;
                }
                // No menu for empty space or for other kinds of items.
                return null;
            }
        }

        /// <summary>
        /// Method for deleting <see cref="NodeBase"/> item from diagram.
        /// </summary>
        private void DeleteNodeBase(Object param) {
            // Removes the active node; NodeDeleted then reports it to the tree.
            NodeBase node = (NodeBase)_diagram.ActiveItem;
            _diagram.Nodes.Remove(node);

        }

        /// <summary>
        /// Method for deleting <see cref="RequirementLink"/> item from diagram.
        /// </summary>
        private void DeleteRequirementLink(Object param) {
            // This removal keeps _documentIsValid true, so LinkDeleted asks whether to delete the
            // requirement as well.
            RequirementLink link = (RequirementLink)_diagram.ActiveItem;
            _diagram.Links.Remove(link);
        }

        /// <summary>
        /// Method to toggle ChildNodeName.
        /// </summary>
        private void ToggleChildNodeNames(Object param) {
            RoomLevelNode roomLevelNode = _diagram.ActiveItem as RoomLevelNode;
            if (roomLevelNode != null) {
                // The menu is raised again so the check mark shows the new state.
                roomLevelNode.IsShowChildNodeNames = !roomLevelNode.IsShowChildNodeNames;
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Method to change z-level of node in diagram.
        /// </summary>
        private void ChangeZLevel(Object param) {
            // Acts only when exactly one node and no links are selected.
            if (_diagram.Selection.Links.Count > 0) { return; }
            if (_diagram.Selection.Nodes.Count != 1) {
                return;
            }
            if (_diagram.Selection.Nodes[0] == null) {
                return;
            }
            var node = _diagram.Selection.Nodes[0];
            String cmd = (String)param;
            // The parameter picks the move: ZLevelBottom, ZLevelDecrease, ZLevelIncrease or
            // ZLevelTop; any other string does nothing.
            if (cmd == "ZLevelBottom") {
                node.ZBottom();
            } else if (cmd == "ZLevelDecrease") {
                node.ZLevelDown();
            } else if (cmd == "ZLevelIncrease") {
                node.ZLevelUp();
            } else if (cmd == "ZLevelTop") {
                node.ZTop();
            }
        }

        /// <summary>
        /// Method to handle Creation of Node.
        /// </summary>
        private void NodeCreating(Object param) {
            var e = param as NodeValidationEventArgs;

            // Rooms can only be drawn in a level that has no child levels. For example, in level 3
            // with a child level whose ParentID is 3, the drag is cancelled; in the project
            // context it is always cancelled.
            if (e.Node is RoomNode) { // tries creating RoomNode at wrong level
                if (_editorContext.CurrentObject is Project) {
                    e.CancelDrag();
                }
                if (_editorContext.CurrentObject is RoomLevel) {
                    RoomLevel level = (RoomLevel)_editorContext.CurrentObject;
                    if (_levels.Where((RoomLevel l) => { return l.ParentID == level.ID; }).Count() > 0) {
                        e.CancelDrag();
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle <see cref="NodeCreated"/>.
        /// </summary>
        private void NodeCreated(Object param) {
            var e = param as NodeEventArgs;

            // A level node drawn with a new level opens the level dialog with the current context
            // as parent. If the level is still new afterwards, the node is removed again.
            if (e.Node is RoomLevelNode) {
                RoomLevelNode roomLevelNode = (RoomLevelNode)e.Node;
                if (roomLevelNode.RoomLevel.IsNew) {
                    CreateRoomLevel(_editorContext.CurrentObject, roomLevelNode.RoomLevel);
                    if (roomLevelNode.RoomLevel.IsNew) {
                        _diagram.Nodes.Remove(roomLevelNode);
                        return;
                    } else {
                        // A stored level gets its area data and the shared collections, the same
                        // way as on drop.
                        roomLevelNode.AreaData = areaManager.GetAreaData(roomLevelNode.RoomLevel.ID);
                        roomLevelNode.SetRoomLevelsAndRooms(_levels, _rooms);
                    }
                }
                _treeViewVM.SetUsedInCurrentDiagram(roomLevelNode.RoomLevel, true);
            } else if (e.Node is RoomNode) {
                RoomNode roomNode = (RoomNode)e.Node;
                // A drawn room node has no room yet. The cast to RoomLevel holds because
                // NodeCreating refuses rooms in the project context.
                if (roomNode.Room == null) {
                    Room room = null;
                    MessageBoxResult result = MessageBox.Show(Language.GetLang("LANG_CONFIRM_ADD_ROOM"), Language.GetLang("LANG_CREATE_ROOM"), MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes) {
                        room = this.CreateRoom((RoomLevel)_editorContext.CurrentObject, roomNode);
                        // The new room's programmed area is taken from the area of the drawn node.
                        room.ProgrammedSqmAsDouble = (double)roomNode.Area;
                    }
                    // Declining, or a failed creation, removes the node so no room node is left
                    // without a room.
                    if (room != null && !room.IsNew) {
                        roomNode.Room = room;
                        _treeViewVM.SetUsedInCurrentDiagram(room, true);
                    } else {
                        _diagram.Nodes.Remove(e.Node);
                    }
                }
            }
        }

        /// <summary>
        /// Method to handle <see cref="NodeDeleted"/>.
        /// </summary>
        private void NodeDeleted(Object param) {
            // Only stored objects that are not deleted notify the node and the tree. A node
            // without its model object, such as one removed in NodeCreated, is ignored.
            var e = param as NodeEventArgs;
            if (e.Node is RoomLevelNode) {
                RoomLevelNode roomLevelNode = (RoomLevelNode)e.Node;
                if (roomLevelNode.RoomLevel == null) {
                    return;
                }
                if (!roomLevelNode.RoomLevel.IsNew && !roomLevelNode.RoomLevel.IsDeleted) {
                    roomLevelNode.NotifyNodeDeleted();
                    _treeViewVM.NotifyRoomLevelNodeDeleted(roomLevelNode.RoomLevel);
                }
            } else if (e.Node is RoomNode) {
                RoomNode roomNode = (RoomNode)e.Node;
                if (roomNode.Room == null) {
                    return;
                }
                if (!roomNode.Room.IsNew && !roomNode.Room.IsDeleted) {
                    roomNode.NotifyNodeDeleted();
                    _treeViewVM.NotifyRoomNodeDeleted(roomNode.Room);
                }
            }
        }

        private void SelectionChanged(Object param) {
            // The panel follows the selection only when the document is valid; the change
            // notifications are raised in every case.
            if (_documentIsValid) {
                HandleObjectSelected(_diagram.ActiveItem);
            }
            OnPropertyChanged("DynamicLinks");
            OnPropertyChanged("RouteLinks");
            OnPropertyChanged("LinkTypeBezier");
            OnPropertyChanged("LinkTypeCascading");
            OnPropertyChanged("LinkTypePolyline");

            OnPropertyChanged("ContextMenuItems");
        }

        /// <summary>
        /// Method to handle <see cref="SwitchContext"/>.
        /// </summary>
        private void SwitchContext(Object param) {
            // Called from the context menu, the parameter is not NodeEventArgs and the active item
            // is used; called from a node event, the event's node is used. Nodes that are not
            // levels are ignored.
            NodeEventArgs eventArgs = param as NodeEventArgs;
            RoomLevelNode roomLevelNode;
            if (eventArgs == null) { // Click on context menu
                roomLevelNode = _diagram.ActiveItem as RoomLevelNode;
            } else {
                roomLevelNode = eventArgs.Node as RoomLevelNode;
            }
            if (roomLevelNode != null) {
                SetContextObject(roomLevelNode.RoomLevel);
            }
        }

        /// <summary>
        /// Method to handle <see cref="NodeModifying"/>.
        /// </summary>
        private void NodeModifying(Object param) {
            // Read-only users cannot move or resize anything; the drag is cancelled at once.
            NodeValidationEventArgs arg = param as NodeValidationEventArgs;
            if (IsReadOnly) {
                arg.CancelDrag();
                return;
            }
            if (arg.Node is RoomLevelNode) {
                RoomLevelNode node = (RoomLevelNode)arg.Node;
                // With a locked net area, corners are refused; a middle-left or middle-right drag
                // sets LockY, and top or bottom centre sets LockX. For example, a
                // ResizeMiddleRight drag matches RESIZE_HANDLES, not CORNER_HANDLES, then
                // RIGHT_HANDLES, giving LockY.
                Boolean lockNetArea = _roomLevelPropertiesVM.LockNetArea;
                if ((arg.AdjustmentHandle & RESIZE_HANDLES) != AdjustmentHandles.None) {
                    // A level with child nodes may never be resized from a corner, lock or no
                    // lock.
                    if (node.HasChildren() && (arg.AdjustmentHandle & CORNER_HANDLES) != AdjustmentHandles.None) {
                        arg.CancelDrag(); // Only diamondHandles are allowed when being the parent.
                        return;
                    }
                    if (lockNetArea) {
                        if ((arg.AdjustmentHandle & CORNER_HANDLES) != AdjustmentHandles.None) {
                            arg.CancelDrag();
                            return;
                        } else if ((arg.AdjustmentHandle & LEFT_HANDLES) != AdjustmentHandles.None || (arg.AdjustmentHandle & RIGHT_HANDLES) != AdjustmentHandles.None) {
                            node.LockMode = NodeBase.LockNode.LockY;
                        } else {
                            node.LockMode = NodeBase.LockNode.LockX;
                        }
                    }
                }
                // Without the lock any earlier lock mode is cleared. With the lock, a drag that is
                // not a resize keeps the previous mode.
                if (!lockNetArea) {
                    node.LockMode = NodeBase.LockNode.None;
                }
            } else if (arg.Node is RoomNode) {
                var node = (RoomNode)arg.Node;
                // Rooms follow the same rules with the programmed-area lock from the room panel,
                // but have no children rule.
                Boolean lockProgrammedSQM = _roomPropertiesVM.LockProgrammedSqm;

                if (lockProgrammedSQM && (arg.AdjustmentHandle & RESIZE_HANDLES) != AdjustmentHandles.None) {
                    if ((arg.AdjustmentHandle & CORNER_HANDLES) != AdjustmentHandles.None) {
                        arg.CancelDrag();
                        return;
                    } else if ((arg.AdjustmentHandle & LEFT_HANDLES) != AdjustmentHandles.None || (arg.AdjustmentHandle & RIGHT_HANDLES) != AdjustmentHandles.None) {
                        node.LockMode = NodeBase.LockNode.LockY;
                    } else {
                        node.LockMode = NodeBase.LockNode.LockX;
                    }
                }
                if (!lockProgrammedSQM) {
                    node.LockMode = NodeBase.LockNode.None;
                }
            }
        }

        /// <summary>
        /// Method to handle <see cref="ItemAdded"/>.
        /// </summary>
        private void ItemAdded(Object param) {
            // Nodes that arrive with only a stored ID get their model objects here. The dictionary
            // indexers throw KeyNotFoundException if that ID is not loaded.
            ItemEventArgs eventArgs = param as ItemEventArgs;
            if (eventArgs.Item is RoomNode) {
                RoomNode node = (RoomNode)eventArgs.Item;
                if (node.Room == null && node.RoomID > 0) {
                    node.Diagram = SelectedDiagram;
                    node.Room = _roomDictionary[node.RoomID];
                }
            } else if (eventArgs.Item is RoomLevelNode) {
                RoomLevelNode node = (RoomLevelNode)eventArgs.Item;
                // Level nodes also get their area data from the area manager.
                if (node.RoomLevel == null && node.RoomLevelID > 0) {
                    node.Diagram = SelectedDiagram;
                    node.AreaData = areaManager.GetAreaData(node.RoomLevelID);
                    node.RoomLevel = _levelDictionary[node.RoomLevelID];
                }
            }
        }
        #endregion Commands events


        #region Fields

        /// <summary>
        /// Set to false while the code itself loads or removes items, so LinkDeleted and the panel
        /// update in SelectionChanged stand aside. It must be set back to true afterwards, or user
        /// deletions would stop asking.
        /// </summary>
        private Boolean _documentIsValid = true;

        /// <summary>
        /// Starts in Move; DiagramLoaded also applies Move to the control.
        /// </summary>
        private String _mode = MODE_MOVE;



        /// <summary>
        /// Current project.
        /// </summary>
        private Project _project;

        /// <summary>
        /// Context in current project.
        /// </summary>
        private EditorContext _editorContext;


        /// <summary>
        /// The collection and the dictionary hold the same RoomLevel objects. Every add or remove
        /// must touch both: lookups by ID use the dictionary, while the tree and the panels get the
        /// collection.
        /// </summary>
        private ObservableCollection<RoomLevel> _levels;
        private Dictionary<int, RoomLevel> _levelDictionary;

        /// <summary>
        /// Same pairing for rooms: CreateRoom and RemoveRoom update both, and ValidateDiagram and
        /// ItemAdded resolve IDs through the dictionary.
        /// </summary>
        private ObservableCollection<Room> _rooms;
        private Dictionary<int, Room> _roomDictionary;

        /// <summary>
        /// Loaded requirements plus those created by LinkCreated; duplicate checks and
        /// ValidateDiagram scan it one item at a time.
        /// </summary>
        private List<Requirement> _requirements;
        private ObservableCollection<RequirementDefinition> _definitions;

        /// <summary>
        /// Level structure names in database order; the dialogs use the first entry.
        /// </summary>
        private List<String> _roomLevelStructureNames;
        /// <summary>
        /// Root of the level tree and the parent of every top-level level.
        /// </summary>
        private RoomLevelTopItem _topItem;

        /// <summary>
        /// The view's diagram control, null until DiagramLoaded.
        /// </summary>
        private MindFusion.Diagramming.Wpf.Diagram _diagram;




        private TreeViewViewModel _treeViewVM;
        private ObservableCollection<Diagram> _currentDiagrams;
        private BasicNodePropertiesViewModel _basicNodePropertiesVM;
        private RequirementPropertiesViewModel _requirementPropertiesVM;
        private RoomLevelPropertiesViewModel _roomLevelPropertiesVM;
        private RoomPropertiesViewModel _roomPropertiesVM;
        /// <summary>
        /// Metadata of the diagram shown in the control. Assigning the field skips the setter's
        /// capture and reload.
        /// </summary>
        private Diagram _selectedDiagram;
        /// <summary>
        /// Raw value, which may name a type that no longer exists; the getter checks it on every
        /// read.
        /// </summary>
        private String _selectedDefinitionType;

        /// <summary>
        /// Collection of the names of all diagram changes on every new diagram load.
        /// Should be cleared when the MainWindow is loaded and when a new diagram is loaded.
        /// </summary>
        private ObservableCollection<String> _diagramChangesOnLoad;

        private String statusText;


        /// <summary>
        /// Used as is when the registry key is missing.
        /// </summary>
        private GridLength _propertiesPanelWidth = new GridLength(240);
        private GridLength _treeViewPanelWidth = new GridLength(240);

        #endregion Fields
        /// <summary>
        /// Area data for each level ID, shared with level nodes and the room-level panel. It is
        /// created before LoadEnvironment loads it.
        /// </summary>
        private GrossNetAreaManager areaManager;
    }
}
