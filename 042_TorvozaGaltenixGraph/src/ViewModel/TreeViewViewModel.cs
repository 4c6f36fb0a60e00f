/*
 * View model for the project tree: a single project root, room levels nested by ParentID, and
 * rooms under the level whose ID they carry. The constructor builds the tree once from the shared
 * collections, and CollectionChanged handlers then add or remove items as levels and rooms come
 * and go. Every item is also kept in the flat _treeViewItems list, which all Find* lookups scan.
 * Selection runs two ways: a UI selection is passed to MainViewModel through
 * HandleTreeViewItemSelected, while the Select*Item methods called from the diagram side select
 * without notifying back. Items also carry per-diagram usage flags that MainViewModel queries
 * before placing nodes.
 */
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
    public class TreeViewViewModel : ViewModelBase
    {
        #region Data members

        private readonly MainViewModel _diagramVM;
        private readonly Project _project;
        private ObservableCollection<RoomLevel> _levels;
        /// <summary>
        /// Maps a level ID to its level. Rooms and levels whose parent ID is missing from it are
        /// skipped when added at runtime.
        /// </summary>
        private Dictionary<int, RoomLevel> _levelDictionary;
        private ObservableCollection<Room> _rooms;
        private IList<string> _roomLevelStructureNames;

        /// <summary>
        /// Holds every item added through AddTreeViewItem; Find* methods return the first match and
        /// are linear scans.
        /// </summary>
        private List<TreeViewItemViewModel> _treeViewItems;
        private ProjectItemViewModel _rootItem;
        private TreeViewItemViewModel _selectedItem;

        #endregion // Data members

        #region Constructor

        public TreeViewViewModel(
            MainViewModel diagramVM,
            Project project, 
            ObservableCollection<RoomLevel> levels,
            Dictionary<int, RoomLevel> levelDictionary,
            ObservableCollection<Room> rooms,
            IList<string> roomLevelStructureNames)
        {
            _diagramVM = diagramVM;
            _project = project;
            _levels = levels;
            _levelDictionary = levelDictionary;
            _rooms = rooms;
            _roomLevelStructureNames = roomLevelStructureNames;

            _treeViewItems = new List<TreeViewItemViewModel>();
            _rootItem = new ProjectItemViewModel(this, _project);
            // The initial content is built directly from the collections before the handlers are
            // attached; only later changes go through the handlers.
            LoadProjectItemChildren(_rootItem);

            TreeViewItemMouseDoubleClickCommand = new DelegateCommand(TreeViewItemMouseDoubleClick);
            TreeViewSelectedItemChangedCommand = new DelegateCommand(TreeViewSelectedItemChanged);

            _levels.CollectionChanged += _levels_CollectionChanged;
            _rooms.CollectionChanged += _rooms_CollectionChanged;
        }

        #endregion // Constructor

        #region Properties

        public MainViewModel DiagramVM
        {
            get { return _diagramVM; }
        }

        public IList<string> RoomLevelStructureNames
        {
            get { return _roomLevelStructureNames; }
        }

        #endregion // Properties

        #region Event handlers

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset leave the tree as it is.
        /// </summary>
        void _levels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var p in args.NewItems)
                {
                    var level = p as RoomLevel;
                    AddRoomLevelItem(level);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var p in args.OldItems)
                {
                    var level = p as RoomLevel;
                    RemoveRoomLevelItem(level);
                }
            }
        }

        /// <summary>
        /// Items are cast directly, so a non-Room entry throws InvalidCastException.
        /// </summary>
        void _rooms_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var p in args.NewItems)
                    AddRoomItem((Room)p);
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var p in args.OldItems)
                    RemoveRoomItem((Room)p);
            }
        }

        #endregion

        #region Event related commands

        public DelegateCommand TreeViewItemMouseDoubleClickCommand
        {
            get;
            set;
        }

        public DelegateCommand TreeViewSelectedItemChangedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// Only project and level items can become the context, and an item that already is the
        /// context is skipped; rooms are ignored.
        /// </summary>
        private void TreeViewItemMouseDoubleClick(object param)
        {
            if (_selectedItem is ProjectItemViewModel || _selectedItem is RoomLevelItemViewModel)
            {
                if (!_selectedItem.IsContextItem)
                {
                    _diagramVM.SetContextObject(_selectedItem.DataObject);
                }
            }
        }

        private void TreeViewSelectedItemChanged(object param)
        {
            // Expects the RoutedPropertyChangedEventArgs from the tree's SelectedItemChanged; a
            // null NewValue, when the selection is cleared, is ignored.
            var eventArgs = (System.Windows.RoutedPropertyChangedEventArgs<object>)param;
            if (eventArgs.NewValue != null)
            {
                SelectTreeViewItem((TreeViewItemViewModel)eventArgs.NewValue, true);
            }
        }

        #endregion // Event related commands

        #region Public interface

        /// <summary>
        /// Both properties are raised so that bindings re-read the selection and rebuild the menu.
        /// </summary>
        public void ClearSelection()
        {
            _rootItem.DeselectItemsInSubTree();
            _selectedItem = null;
            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("ContextMenuItems");
        }

        public TreeViewItemViewModel SelectedItem
        {
            get { return _selectedItem; }
        }

        /// <summary>
        /// Only Project and RoomLevel objects are handled; other objects return without changing
        /// anything. A level must already be in the tree, otherwise the lookup gives null and the
        /// assignment after the reset throws NullReferenceException. The root's reset runs before
        /// the new item is flagged.
        /// </summary>
        public void SetContextItem(object contextObject)
        {
            TreeViewItemViewModel item;
            if (contextObject is Project)
            {
                item = _rootItem;
            }
            else if (contextObject is RoomLevel)
            {
                var level = (RoomLevel)contextObject;
                item = FindRoomLevelItem(level);
            }
            else return;

            _rootItem.ResetPropertiesOnContextChange();
            item.IsContextItem = true;
            item.IsExpanded = true;
        }

        #endregion // Public interface

        #region Presentation

        /// <summary>
        /// item.Parent must be non-null. For example, a room whose level item cannot be found makes
        /// the Children.Add call throw.
        /// </summary>
        private void AddTreeViewItem(TreeViewItemViewModel item)
        {
            var parent = item.Parent;
            _treeViewItems.Add(item);
            item.Parent.Children.Add(item);
        }

        private void RemoveTreeViewItem(TreeViewItemViewModel item)
        {
            // Items skipped on add (unknown parent) are not found, so there is nothing to remove.
            if (item == null)
            {
                return;
            }

            // Only the item itself leaves the flat list; its descendants stay in _treeViewItems.
            var parent = item.Parent;
            _treeViewItems.Remove(item);
            item.Parent.Children.Remove(item);
            if (_selectedItem == item)
            {
                _selectedItem = null;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("ContextMenuItems");
            }
        }

        /// <summary>
        /// Null and reselecting the current item are ignored. Ancestors are expanded so the item is
        /// visible. notifyDiagramVM is false when the selection came from the diagram, which avoids
        /// sending it straight back.
        /// </summary>
        private void SelectTreeViewItem(TreeViewItemViewModel item, bool notifyDiagramVM)
        {
            if (item == null)
            {
                return;
            }

            if (_selectedItem != null && _selectedItem == item)
            {
                return;
            }

            _selectedItem = item;
            _selectedItem.IsSelected = true;
            _selectedItem.ExpandAllAncestors();

            if (notifyDiagramVM)
            {
                _diagramVM.HandleTreeViewItemSelected(_selectedItem);
            }

            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("ContextMenuItems");
        }
        /// <summary>
        /// Wraps the root in a new single-element list on each read.
        /// </summary>
        public ICollection<ProjectItemViewModel> ProjectItems
        {
            get
            {
                return new List<ProjectItemViewModel> { _rootItem };
            }
        }

        public ProjectItemViewModel RootItem
        {
            get { return _rootItem; }
        }

        private void LoadProjectItemChildren(ProjectItemViewModel item)
        {
            // A ParentID of 0 marks a top-level level; each one is loaded together with its whole
            // subtree.
            var rootLevels = _levels.Where(l => l.ParentID == 0).Cast<RoomLevel>().ToList();

            if (rootLevels.Count == 0)
            {
                return;
            }

            foreach (var level in rootLevels)
            {
                var viewModel = new RoomLevelItemViewModel(this, item, level);
                AddTreeViewItem(viewModel);
                LoadRoomLevelItemChildren(viewModel);
            }
        }

        #endregion // Presentation

        #region Rooms

        /// <summary>
        /// The room's Level is a level ID. The new item sets its own IsSelected but does not change
        /// _selectedItem.
        /// </summary>
        public void AddRoomItem(Room room)
        {
            if (!_levelDictionary.ContainsKey(room.Level))
            {
                return;
            }

            var level = _levelDictionary[room.Level];
            var parentLevelItemViewModel = FindRoomLevelItem(level);

            AddTreeViewItem(new RoomItemViewModel(this, parentLevelItemViewModel, room) { IsSelected = true });
        }

        /// <summary>
        /// Rooms not in the tree cannot be used. A room already placed is always allowed, so its
        /// own node can be reused; otherwise the item decides.
        /// </summary>
        public bool CanUseRoomInCurrentDiagram(Room room)
        {
            var item = FindRoomItem(room);
            if (item == null)
            {
                return false;
            }

            if (item.IsUsedInCurrentDiagram)
            {
                return true;
            }

            return item.IsCanBeUsedInCurrentDiagram;
        }

        /// <summary>
        /// The room must be in the tree. The current selection, possibly null, is sent to
        /// MainViewModel again after the flag is cleared.
        /// </summary>
        public void NotifyRoomNodeDeleted(Room room)
        {
            var item = FindRoomItem(room);
            item.IsUsedInCurrentDiagram = false;
            _diagramVM.HandleTreeViewItemSelected(_selectedItem);
        }

        public void RemoveRoomItem(Room room)
        {
            var item = FindRoomItem(room);
            RemoveTreeViewItem(item);
        }

        public void SelectRoomItem(Room room)
        {
            var item = FindRoomItem(room);
            SelectTreeViewItem(item, false);
        }

        public void SetUsedInCurrentDiagram(Room room, bool used)
        {
            var item = FindRoomItem(room);
            item.IsUsedInCurrentDiagram = used;
        }

        private RoomItemViewModel FindRoomItem(Room room)
        {
            return _treeViewItems.OfType<RoomItemViewModel>().FirstOrDefault(item => item.Room == room);
        }
        #endregion // Rooms

        #region Room levels

        /// <summary>
        /// The parent is the root for top-level levels; otherwise it is the level item found
        /// through the dictionary, and an unknown parent ID skips the add.
        /// </summary>
        public void AddRoomLevelItem(RoomLevel level)
        {
            TreeViewItemViewModel parentItem = null;

            if (level.ParentID == 0)
            {
                parentItem = _rootItem;
            }
            else
            {
                if (!_levelDictionary.ContainsKey(level.ParentID))
                {
                    return;
                }

                var parentLevel = _levelDictionary[level.ParentID];
                parentItem = FindRoomLevelItem(parentLevel);
            }
            AddTreeViewItem(new RoomLevelItemViewModel(this, parentItem, level) { IsSelected = true });
        }

        /// <summary>
        /// The level must be in the tree; an unknown level gives null and the property read throws.
        /// </summary>
        public bool CanUseRoomLevelInCurrentDiagram(RoomLevel level)
        {
            var item = FindRoomLevelItem(level);
            if (item.IsUsedInCurrentDiagram)
            {
                return true;
            }

            return item.IsCanBeUsedInCurrentDiagram;
        }

        public bool ContainsChildren(RoomLevel level)
        {
            return FindRoomLevelItem(level).ContainsChildren();
        }

        public void NotifyRoomLevelNodeDeleted(RoomLevel level)
        {
            var item = FindRoomLevelItem(level);
            item.IsUsedInCurrentDiagram = false;
            _diagramVM.HandleTreeViewItemSelected(_selectedItem);
        }

        public void RemoveRoomLevelItem(RoomLevel level)
        {
            var item = FindRoomLevelItem(level);
            RemoveTreeViewItem(item);
        }

        public void SelectRoomLevelItem(RoomLevel level)
        {
            var item = FindRoomLevelItem(level);
            SelectTreeViewItem(item, false);
        }

        public void SetUsedInCurrentDiagram(RoomLevel level, bool used)
        {
            var item = FindRoomLevelItem(level);
            item.IsUsedInCurrentDiagram = used;
        }

        private RoomLevelItemViewModel FindRoomLevelItem(RoomLevel level)
        {
            return _treeViewItems.OfType<RoomLevelItemViewModel>().FirstOrDefault(item => item.RoomLevel == level);
        }

        /// <summary>
        /// Depth-first: each child level is added and fully loaded before the next, then this
        /// level's rooms follow. Example: levels A (ID 1, parent 0) and B (ID 2, parent 1) plus a
        /// room at level 1 give Project &gt; A &gt; [B, room]. The child's RoomLevel.Parent link is
        /// also set here.
        /// </summary>
        private void LoadRoomLevelItemChildren(RoomLevelItemViewModel item)
        {
            var childLevels = _levels.Where(l => l.ParentID == item.RoomLevel.ID).ToList();
            if (childLevels.Count > 0)
            {
                foreach (var level in childLevels)
                {
                    var childLevelItem = new RoomLevelItemViewModel(this, item, level);
                    childLevelItem.RoomLevel.Parent = item.RoomLevel;
                    AddTreeViewItem(childLevelItem);
                    LoadRoomLevelItemChildren(childLevelItem);
                }
            }

            var childRooms = _rooms.Where(r => r.Level == item.RoomLevel.ID).ToList();
            if (childRooms.Count > 0)
            {
                foreach (var room in childRooms)
                {
                    var roomItem = new RoomItemViewModel(this, item, room);
                    AddTreeViewItem(roomItem);
                }
            }
        }

        #endregion // Room levels

        #region Context menu items

        /// <summary>
        /// Returns null when nothing is selected. Otherwise it puts a bold "go to" entry at
        /// position 0 of the selected item's menu; that entry runs the same handler as a
        /// double-click.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (_selectedItem == null)
                {
                    return null;
                }

                var menuItems = _selectedItem.ContextMenuItems;

                var item = new ContextMenuItemViewModel(Language.GetLang("LANG_GOTO"), 
                    new DelegateCommand(TreeViewItemMouseDoubleClick));
                item.IsBold = true;
                menuItems.Insert(0, item);

                return menuItems;
            }
        }

        #endregion // Context menu items
    }
}
