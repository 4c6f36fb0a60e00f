/*
 * Backs a properties tab for a single room, selected either as a RoomItemViewModel or a RoomNode.
 * OnCurrentObjectChanging swaps the watched room and moves the PropertyChanged subscription to it.
 * It then rebuilds the list of requirements that touch that room, and OnCurrentObjectChanged
 * re-raises every room-dependent binding. The name and description setters check new values
 * against the project's room preference lists and ask, through a message box, before adding new
 * entries. The requirement context menu is rebuilt on each read from the selected list item and
 * the main view model's checks, and its commands call back into that view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

using Torvoza.Galtenix.Classes;
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Graph.Model;

using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using System.Windows;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// ViewModel for the room properties tab. Shows information about the current room, the room's descriptions 
    /// and the room's requirements.
    /// </summary>
    internal class RoomPropertiesViewModel : PropertiesViewModel
    {
        /// <summary>
        /// All project requirements; LoadRequirementListItems filters this sequence for each room
        /// at the moment it is loaded.
        /// </summary>
        private readonly IEnumerable<Requirement> _requirements;

        private readonly MainViewModel _diagramVM;

        /// <summary>
        /// Null while nothing is selected. RoomName and RoomDescription read it without a null
        /// check, so they are only meaningful while a room is selected.
        /// </summary>
        private Room _currentRoom;
        private bool _lockProgrammedSqm;
        private RequirementListItemViewModel _selectedRequirementListItem;

        private DelegateCommand _addRequirementToDiagramCommand;
        private DelegateCommand _removeRequirementFromDatabaseCommand;
        private DelegateCommand _removeRequirementFromDiagramCommand;

        /// <summary>
        /// Kept as fields so the delegate added to a room's PropertyChanged in
        /// OnCurrentObjectChanging is the same one removed there.
        /// </summary>
        private PropertyChangedEventHandler RequirementsCollectionChangedEventHandler;
        private PropertyChangedEventHandler RoomChangedEventHandler;

        /// <summary>
        /// Constructor of the RoomPropertiesViewModel.
        /// </summary>
        /// <param name="p">The current project.</param>
        /// <param name="requirements">All the requirements in the project's database.</param>
        /// <param name="vm">The diagram's main view model.</param>
        public RoomPropertiesViewModel(Project p, IEnumerable<Requirement> requirements, MainViewModel vm)
            : base(p, vm.IsReadOnly)
        {
            _requirements = requirements;
            _diagramVM = vm;

            RequirementsCollectionChangedEventHandler = new PropertyChangedEventHandler(HandleRequirementsChanged);
            RoomChangedEventHandler = new PropertyChangedEventHandler(HandleRoomChanged);

            _addRequirementToDiagramCommand = new DelegateCommand(AddRequirementToDiagram);
            _removeRequirementFromDatabaseCommand = new DelegateCommand(RemoveRequirementFromDatabase);
            _removeRequirementFromDiagramCommand = new DelegateCommand(RemoveRequirementFromDiagram);

            // Starts empty so bindings see a list before any room is chosen;
            // LoadRequirementListItems later replaces the instance rather than filling it.
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
        }
        #region properties

        public Room CurrentRoom
        {
            get { return _currentRoom; }
        }

        /// <summary>
        /// The Editable and ReadOnly pairs are complements, read live from the main view model;
        /// OnCurrentObjectChanged re-raises all four so they refresh when the selection changes.
        /// </summary>
        public bool IsRoomDescriptionsEditable
        {
            get { return !_diagramVM.IsReadOnly; }
        }

        public bool IsRoomDescriptionsReadOnly
        {
            get { return _diagramVM.IsReadOnly; }
        }

        public bool IsRoomNamesEditable
        {
            get { return !_diagramVM.IsReadOnly; }
        }

        public bool IsRoomNamesReadOnly
        {
            get { return _diagramVM.IsReadOnly; }
        }

        public bool LockProgrammedSqm
        {
            get
            {
                return _lockProgrammedSqm;
            }

            set
            {
                _lockProgrammedSqm = value;
                OnPropertyChanged("LockProgrammedSqm");
            }
        }

        /// <summary>
        /// Property returning all predefined descriptions for the current room.
        /// </summary>
        public ObservableCollection<string> RoomDescriptions
        {
            get
            {
                // Returning null makes the RoomDescription setter treat every value as unknown, so
                // it prompts.
                if (_currentRoom == null)
                    return null;
                else
                    return _project.RoomPreferencesManager.GetRoomDescriptions(_currentRoom.Name);
            }
        }

        /// <summary>
        /// Property returning all possible room names in this project.
        /// </summary>
        public ObservableCollection<string> RoomNames
        {
            get { return _project.RoomPreferencesManager.RoomNamesCollection; }
        }

        /// <summary>
        /// Property returning and setting the current room's description.
        /// </summary>
        public string RoomDescription
        {
            get { return _currentRoom.Description; }
            set
            {
                if (_currentRoom.Description == value)
                    return;

                ObservableCollection<string> descriptions = RoomDescriptions;

                // Trace: for a value already in the room name's description list, it is assigned
                // silently. Otherwise Yes assigns it and stores it as a predefined description for
                // that room name, No assigns it to this room only, and Cancel leaves it unchanged
                // and skips both notifications.
                if (descriptions != null && descriptions.Contains(value))
                    _currentRoom.Description = value;
                else
                {
                    MessageBoxResult res = MessageBox.Show(Languages.Language.GetLang("LANG_ADD_ROOMDESCRIPTION"),
                                                           Languages.Language.GetLang("LANG_ROOM_DESCRIPTION"),
                                                           MessageBoxButton.YesNoCancel);
                    if (res == MessageBoxResult.Yes)
                    {
                        _currentRoom.Description = value;
                        _project.RoomPreferencesManager.AddRoomDescription(_currentRoom.Name, _currentRoom.Description);
                    }
                    else if (res == MessageBoxResult.No)
                    {
                        _currentRoom.Description = value;
                    }
                    else if (res == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                }

                OnPropertyChanged("RoomDescription");
                // Raised as well because a Yes answer may have added an entry to the list.
                OnPropertyChanged("RoomDescriptions");
            }
        }

        /// <summary>
        /// Property returning and setting the current room's name.
        /// </summary>
        public string RoomName
        {
            get { return _currentRoom.Name; }
            set
            {
                // The early return also avoids prompting when a binding writes back the same
                // value.
                if (_currentRoom.Name == value)
                    return;

                if (this.RoomNames.Contains(value))
                    _currentRoom.Name = value;
                else
                {
                    // A Yes/No prompt only: answering No leaves the name unchanged, yet the
                    // notifications below still fire, so bound controls re-read the old name.
                    if (MessageBox.Show(Languages.Language.GetLang("LANG_ADD_ROOMNAME"), 
                                        Languages.Language.GetLang("LANG_ROOMNAME"),
                                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        this._currentRoom.Name = value;
                        _project.RoomPreferencesManager.AddRoomName(_currentRoom.Name);
                    }
                }

                OnPropertyChanged("RoomName");
                OnPropertyChanged("RoomNames");
                // Descriptions are looked up by room name, so a rename can switch to a different
                // description list.
                OnPropertyChanged("RoomDescriptions");

            }
        }
        #endregion

        #region overrides

        /// <summary>
        /// Every getter here derives from _currentRoom or the requirement list, so all of them are
        /// re-announced after a switch.
        /// </summary>
        protected override void OnCurrentObjectChanged()
        {
            OnPropertyChanged("CurrentRoom");
            OnPropertyChanged("RoomName");
            OnPropertyChanged("RoomNames");
            OnPropertyChanged("RoomDescription");
            OnPropertyChanged("RoomDescriptions");

            OnPropertyChanged("IsRoomNamesEditable");
            OnPropertyChanged("IsRoomNamesReadOnly");
            OnPropertyChanged("IsRoomDescriptionsEditable");
            OnPropertyChanged("IsRoomDescriptionsReadOnly");

            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        protected override void OnCurrentObjectChanging(object oldObject, object newObject)
        {
            base.OnCurrentObjectChanging(oldObject, newObject);

            // Unsubscribing before the room is replaced stops the previous room's changes from
            // reaching this view model.
            if (oldObject != null)
            {
                if (oldObject is RoomItemViewModel)
                {
                    ((RoomItemViewModel)oldObject).Room.PropertyChanged -= RoomChangedEventHandler;
                }
                else if (oldObject is RoomNode)
                {
                    ((RoomNode)oldObject).Room.PropertyChanged -= RoomChangedEventHandler;
                }
            }

            // Only RoomItemViewModel and RoomNode are recognised; any other non-null object leaves
            // _currentObject and _currentRoom as they were.
            if (newObject != null)
            {
                if (newObject is RoomItemViewModel)
                {
                    _currentObject = newObject;
                    _currentRoom = ((RoomItemViewModel)_currentObject).Room;
                    _currentRoom.PropertyChanged += RoomChangedEventHandler;
                    LoadRequirementListItems();
                }
                else if (newObject is RoomNode)
                {
                    _currentObject = newObject;
                    _currentRoom = ((RoomNode)_currentObject).Room;
                    _currentRoom.PropertyChanged += RoomChangedEventHandler;
                    LoadRequirementListItems();
                }
            }
            else
            {
                // Clearing the selection does not reload RequirementListItems, so the previous
                // room's items stay in that collection.
                _currentObject = null;
                _currentRoom = null;
            }
        }
        private void HandleRoomChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

        #region context menu

        /// <summary>
        /// Property to get which items are shown in the context menu.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> RequirementContextMenuItems
        {
            get
            {
                // Null means no menu at all: either editing is disabled, or no requirement is
                // selected to act on.
                if (this.IsReadOnly)
                    return null;

                if (SelectedRequirementListItem == null)
                    return null;

                // A fresh collection is built on each read, so the menu only changes when
                // RequirementContextMenuItems is raised, as each command below does.
                ObservableCollection<ContextMenuItemViewModel> menuCollection 
                    = new ObservableCollection<ContextMenuItemViewModel>();

                // Add and remove entries each depend on the main view model's check for the
                // selected requirement; the delete entry is always present.
                if (_diagramVM.CanCreateRequirementInDiagram(SelectedRequirementListItem.Requirement))
                {
                    ContextMenuItemViewModel item = new ContextMenuItemViewModel(
                        Languages.Language.GetLang("LANG_ADD_TO_DIAGRAM"), _addRequirementToDiagramCommand);
                    menuCollection.Add(item);
                }

                if (_diagramVM.RequirementExistsInDiagram(SelectedRequirementListItem.Requirement))
                {
                    ContextMenuItemViewModel item = new ContextMenuItemViewModel(
                        Languages.Language.GetLang("LANG_REMOVE_FROM_DIAGRAM"), _removeRequirementFromDiagramCommand);
                    menuCollection.Add(item);
                }

                //create menu item to remove link from database
                ContextMenuItemViewModel deleteItem = new ContextMenuItemViewModel(
                    Languages.Language.GetLang("LANG_DELETE"), _removeRequirementFromDatabaseCommand);
                menuCollection.Add(deleteItem);

                return menuCollection;
            }
        }
        #endregion

        #region requirements list

        /// <summary>
        /// Replaced wholesale by LoadRequirementListItems; LoadRequirementListItems does not raise
        /// a notification itself, so callers raise RequirementListItems afterwards.
        /// </summary>
        public ObservableCollection<RequirementListItemViewModel> RequirementListItems { get; private set; }

        public RequirementListItemViewModel SelectedRequirementListItem
        {
            get { return _selectedRequirementListItem; }
            set
            {
                _selectedRequirementListItem = value;
                // The menu entries depend on the selected requirement, so each selection change
                // rebuilds it.
                OnPropertyChanged("RequirementContextMenuItems");
            }
        }

        private void AddRequirementToDiagram(object param)
        {
            // Relies on a selected item; the menu holding this command is only built when one
            // exists.
            _diagramVM.AddRequirementToDiagram(this.SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        private void HandleRequirementsChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Loads all requirement list items that are attached this room.
        /// </summary>
        private void LoadRequirementListItems()
        {
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();

            IEnumerable<Requirement> currentRoomRequirements 
                = _requirements.Where(r => !r.IsDeleted && (r.FromRoom == _currentRoom || r.ToRoom == _currentRoom));

            foreach (Requirement req in currentRoomRequirements.ToList())
            {
                // Each item pairs the requirement with its other end, preferring a level over a
                // room. Example: a requirement from this room to level L lists L; one from room B
                // to this room with no FromLevel lists B. A requirement whose FromRoom and ToRoom
                // are both this room takes this first branch.
                if (req.FromRoom == _currentRoom)
                {
                    if (req.ToLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(req, req.ToLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(req, req.ToRoom));
                }
                else
                {
                    if (req.FromLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(req, req.FromLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(req, req.FromRoom));
                }
            }

            SortRequirementListItems();

        }

        private void RemoveRequirementFromDatabase(object param) 
        {
            // After the main view model removes the link, the list is rebuilt from _requirements,
            // and the filter drops any requirement now marked deleted.
            _diagramVM.RemoveRequirementLink(this.SelectedRequirementListItem.Requirement);

            LoadRequirementListItems();
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        private void RemoveRequirementFromDiagram(object param) 
        {
            // Only the diagram changes; the requirement stays in this list, so only the menu is
            // refreshed.
            _diagramVM.RemoveRequirementFromDiagram(this.SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Sorts requirement list items alphabetically, after the "other member" entity.
        /// </summary>
        private void SortRequirementListItems()
        {
            // Sorting is applied to the default collection view, not the collection, so the items
            // keep insertion order underneath. The cast holds because WPF gives an
            // ObservableCollection a ListCollectionView as its default view.
            var sortedView = (ListCollectionView)CollectionViewSource.GetDefaultView(RequirementListItems);
            // Primary key is the other end's label; the requirement's long label breaks ties, for
            // example two requirements to the same level.
            sortedView.SortDescriptions.Add(new SortDescription("OtherMemberLabel", ListSortDirection.Ascending));
            sortedView.SortDescriptions.Add(new SortDescription("Requirement.LongLabel", ListSortDirection.Ascending));
        }
        #endregion
    }
}
