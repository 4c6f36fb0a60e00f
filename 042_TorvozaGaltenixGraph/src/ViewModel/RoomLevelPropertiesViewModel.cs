/*
 * Drives the properties panel of a selected room level, reached either through a
 * RoomLevelItemViewModel or a RoomLevelNode. OnCurrentObjectChanging moves the change
 * subscriptions from the old level and its gross/net area data to the new ones and rebuilds the
 * requirement list. OnCurrentObjectChanged then computes the child flags and raises the bound
 * properties. Area values pass through to the GrossNetAreaData from the area manager, whose
 * changes are forwarded under this view model's names. A context menu over the requirement list
 * adds or removes a requirement in the diagram or deletes it through MainViewModel.
 */
using Torvoza.Galtenix.Graph.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Torvoza.Galtenix.Classes;
using MindFusion.Diagramming.Wpf;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Commands;
using Frontend.Controls.WPF.ContextMenu;


namespace Torvoza.Galtenix.Graph.ViewModel
{
    using Language = Languages.Language;
    class RoomLevelPropertiesViewModel : PropertiesViewModel
    {
        #region Private Fields
        /// <summary>
        /// All levels, searched for direct children of the current one.
        /// </summary>
        private IEnumerable<RoomLevel> levels;
        /// <summary>
        /// All requirements; the list shows only the ones not deleted that touch the current level
        /// at either end.
        /// </summary>
        private IEnumerable<Requirement> requirements;
        #region Requirement UI
        private MainViewModel diagramVM;
        private IEnumerable<Room> rooms;
        #endregion
        #region Room level dependent
        private RoomLevel currentLevel;
        /// <summary>
        /// True when the current level has sub levels or rooms; recomputed on each selection
        /// change.
        /// </summary>
        private bool hasAnyChildren;
        private bool hasLevelChildren;
        /// <summary>
        /// The user's own lock choice; LockNetArea also reports a lock while the level has
        /// children.
        /// </summary>
        private bool lockProgrammedNetArea;
        private RequirementListItemViewModel selectedRequirementListItem;
        private DelegateCommand addRequirementToDiagramCommand;
        private DelegateCommand removeRequirementFromDatabaseCommand;
        private DelegateCommand removeRequirementFromDiagramCommand;
        #region Event handler
        /// <summary>
        /// Handlers created once, so the same instances are added to and removed from each selected
        /// level and its area data.
        /// </summary>
        private PropertyChangedEventHandler areaDataChangedEventHandler;
        private PropertyChangedEventHandler requirementsCollectionChangedEventHandler;
        private PropertyChangedEventHandler roomLevelChangedEventHandler;
        #endregion
        #region Gross-Net
        private GrossNetAreaManager areaManager;
        /// <summary>
        /// Null when the area manager has no data for the level; the area properties must not be
        /// read then.
        /// </summary>
        private GrossNetAreaData currentAreaData;
        #endregion
        #endregion Room level dependent
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Read-only mode follows the diagram's; the collections are kept by reference and only
        /// read here.
        /// </summary>
        public RoomLevelPropertiesViewModel(Project p, IEnumerable<RoomLevel> levels, IEnumerable<Room> rooms, IEnumerable<Requirement> requirements, MainViewModel diagramVM, GrossNetAreaManager areaManager)
        : base(p, diagramVM.IsReadOnly)
        {
            this.levels = levels;
            this.requirements = requirements;
            this.diagramVM = diagramVM;
            this.rooms = rooms;
            this.areaManager = areaManager;

            // Handle Gross area data changed
            areaDataChangedEventHandler = new PropertyChangedEventHandler(HandleAreaDataChanged);
            // Handle Requirements changed
            requirementsCollectionChangedEventHandler = new PropertyChangedEventHandler(HandleRequirementsChanged);
            // Handle RoomLevel changed
            roomLevelChangedEventHandler = new PropertyChangedEventHandler(HandleRoomLevelChanged);

            addRequirementToDiagramCommand = new DelegateCommand(AddRequirementToDiagram);
            removeRequirementFromDatabaseCommand = new DelegateCommand(RemoveRequirementFromDatabase);
            removeRequirementFromDiagramCommand = new DelegateCommand(RemoveRequirementFromDiagram);
            // Starts empty so bindings have a collection before any level is selected.
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
        }
        #endregion Constructors

        #region Public Properties

        public GrossNetAreaData CurrentAreaData { get { return currentAreaData; } }

        public RoomLevel CurrentRoomLevel { get { return currentLevel; } }

        /// <summary>
        /// Each area property reads currentAreaData without a null check, so it assumes a selected
        /// level that has area data.
        /// </summary>
        public decimal GrossArea { get { return currentAreaData.ProgrammedGrossArea; } }

        /// <summary>
        /// The setter goes through ChangeProgrammedGrossNetFactor on the data; the view is updated
        /// by the data's change event, not here.
        /// </summary>
        public decimal GrossNetFactor
        {
            get { return currentAreaData.ProgrammedGrossNetFactor; }
            set { currentAreaData.ChangeProgrammedGrossNetFactor(value); }
        }

        public decimal NetArea { get { return currentAreaData.ProgrammedNetArea; } }

        public decimal ProgrammedGrossArea
        {
            get { return currentAreaData.FunctionPlannerGrossArea; }
            set { currentAreaData.ChangeFunctionPlannerGrossArea(value); }
        }

        public decimal ProgrammedGrossNetFactor
        {
            get { return currentAreaData.FunctionPlannerGrossNetFactor; }
            set { currentAreaData.ChangeFunctionPlannerGrossNetFactor(value); }
        }
        /// <summary>
        /// Unlike the gross area and the factor, the net area is assigned directly to the data
        /// property.
        /// </summary>
        public decimal ProgrammedNetArea
        {
            get { return currentAreaData.FunctionPlannerNetArea; }
            set { currentAreaData.FunctionPlannerNetArea = value; }
        }

        public bool HasChildren { get { return hasAnyChildren; } }

        public bool HasNoLevelChildren { get { return !hasLevelChildren; } }

        /// <summary>
        /// With children the lock can't be changed, because LockNetArea then reads true anyway.
        /// </summary>
        public bool IsLockNetAreaEnabled { get { return IsNotReadOnly && !hasAnyChildren; } }

        /// <summary>
        /// Crossed locks: the gross area field is editable while the gross/net factor is locked,
        /// and the factor field while the gross area is locked. With the factor locked and the area
        /// unlocked, only the area field is enabled.
        /// </summary>
        public bool IsProgrammedGrossAreaEnabled { get { return IsNotReadOnly && LockProgrammedGrossNetFactor; } }

        public bool IsProgrammedGrossNetFactorEnabled { get { return IsNotReadOnly && LockProgrammedGrossArea; } }

        public bool LockNetArea
        {
            // A level with one room reads as locked even when lockProgrammedNetArea is false, so
            // setting false leaves it reading true.
            get { return lockProgrammedNetArea || hasAnyChildren; }
            set
            {
                lockProgrammedNetArea = value;
                OnPropertyChanged("LockNetArea");
            }
        }

        public bool LockProgrammedGrossArea
        {
            get { return currentAreaData.LockFunctionPlannerGrossArea; }
            set { currentAreaData.LockFunctionPlannerGrossArea = value; }
        }

        public bool LockProgrammedGrossNetFactor
        {
            get { return currentAreaData.LockFunctionPlannerGrossNetFactor; }
            set { currentAreaData.LockFunctionPlannerGrossNetFactor = value; }
        }

        /// <summary>
        /// Rebuilt on every read, so raising this property is what refreshes the menu; null means
        /// no menu in read-only mode or with nothing selected.
        /// </summary>
        public ObservableCollection<ContextMenuItemViewModel> RequirementContextMenuItems
        {
            get
            {
                if (IsReadOnly)
                    return null;

                if (SelectedRequirementListItem == null)
                    return null;

                ObservableCollection<ContextMenuItemViewModel> menu = new ObservableCollection<ContextMenuItemViewModel>();
                // The add and remove-from-diagram entries appear only as the diagram allows, so
                // both can be absent; delete is always offered.
                if (diagramVM.CanCreateRequirementInDiagram(SelectedRequirementListItem.Requirement))
                {
                    ContextMenuItemViewModel addRequirement = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_ADD_TO_DIAGRAM"), addRequirementToDiagramCommand);
                    menu.Add(addRequirement);
                }

                if (diagramVM.RequirementExistsInDiagram(SelectedRequirementListItem.Requirement))
                {
                    ContextMenuItemViewModel removeRequirementFromDiagram = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_REMOVE_FROM_DIAGRAM"), removeRequirementFromDiagramCommand);
                    menu.Add(removeRequirementFromDiagram);
                }

                ContextMenuItemViewModel removeRequirementFromDatabase = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_DELETE"), removeRequirementFromDatabaseCommand);
                menu.Add(removeRequirementFromDatabase);
                return menu;
            }
        }

        public ObservableCollection<RequirementListItemViewModel> RequirementListItems { get; private set; }

        /// <summary>
        /// Raises the menu so its entries match the new selection.
        /// </summary>
        public RequirementListItemViewModel SelectedRequirementListItem
        {
            get { return selectedRequirementListItem; }
            set
            {
                selectedRequirementListItem = value;
                OnPropertyChanged("RequirementContextMenuItems");
            }
        }
        #endregion Public Properties

        #region Protected Methods
        protected override void OnCurrentObjectChanged()
        {
            // Only direct sub levels count; this relies on currentLevel having been set for the
            // new object by OnCurrentObjectChanging.
            hasLevelChildren = levels.Where(l => l.Parent == currentLevel).Count() > 0;
            // Rooms on the level count as children for HasChildren and the net area lock, but not
            // for HasNoLevelChildren.
            hasAnyChildren = hasLevelChildren || rooms.Where(r => r.RoomLevel == currentLevel).Count() > 0;

            // Bound properties are raised because every value depends on the newly selected
            // level; the area properties only when the level has area data to read.
            OnPropertyChanged("HasChildren");
            OnPropertyChanged("HasNoLevelChildren");
            if (currentAreaData != null)
            {
                OnPropertyChanged("GrossArea");
                OnPropertyChanged("GrossNetFactor");
                OnPropertyChanged("NetArea");
                OnPropertyChanged("ProgrammedGrossArea");
                OnPropertyChanged("ProgrammedGrossNetFactor");
                OnPropertyChanged("ProgrammedNetArea");
                OnPropertyChanged("IsProgrammedGrossAreaEnabled");
                OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
                OnPropertyChanged("LockProgrammedGrossArea");
                OnPropertyChanged("LockProgrammedGrossNetFactor");
            }
            OnPropertyChanged("IsLockNetAreaEnabled");
            OnPropertyChanged("LockNetArea");
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        protected override void OnCurrentObjectChanging(object oldObject, object newObject)
        {
            // Runs the base handling first, then detaches from the old level and binds the new
            // one.
            base.OnCurrentObjectChanging(oldObject, newObject);

            if (oldObject != null)
            {
                RoomLevel oldLevel = null;
                GrossNetAreaData oldData = null;

                // Both selectable kinds carry a RoomLevel; an old object of any other type is not
                // unsubscribed.
                if (oldObject is RoomLevelItemViewModel)
                {
                    oldLevel = ((RoomLevelItemViewModel)oldObject).RoomLevel;
                    oldLevel.PropertyChanged -= roomLevelChangedEventHandler;
                    // The area data is looked up again by level ID to find the instance that was
                    // subscribed; null means none was.
                    oldData = areaManager.GetAreaData(oldLevel.ID);
                    if (oldData != null)
                        oldData.PropertyChanged -= areaDataChangedEventHandler;
                }
                else if (oldObject is RoomLevelNode)
                {
                    oldLevel = ((RoomLevelNode)oldObject).RoomLevel;
                    oldLevel.PropertyChanged -= roomLevelChangedEventHandler;
                    oldData = areaManager.GetAreaData(oldLevel.ID);
                    if (oldData != null)
                        oldData.PropertyChanged -= areaDataChangedEventHandler;
                }
            }

            // Only the two level types are taken over; any other non-null object leaves
            // _currentObject, currentLevel and the area data as they were.
            if (newObject != null)
            {
                if (newObject is RoomLevelItemViewModel)
                {
                    _currentObject = newObject;
                    currentLevel = ((RoomLevelItemViewModel)_currentObject).RoomLevel;
                    currentLevel.PropertyChanged += roomLevelChangedEventHandler;

                    // When a level has no area data, currentAreaData stays null and no area
                    // handler is attached.
                    currentAreaData = areaManager.GetAreaData(CurrentRoomLevel.ID);
                    if (currentAreaData != null)
                        currentAreaData.PropertyChanged += areaDataChangedEventHandler;

                    // The list is rebuilt here but raised only later, in OnCurrentObjectChanged.
                    LoadRequirementListItems();
                }
                else if (newObject is RoomLevelNode)
                {
                    _currentObject = newObject;
                    currentLevel = ((RoomLevelNode)_currentObject).RoomLevel;
                    currentLevel.PropertyChanged += roomLevelChangedEventHandler;

                    currentAreaData = areaManager.GetAreaData(CurrentRoomLevel.ID);
                    if (currentAreaData != null)
                        currentAreaData.PropertyChanged += areaDataChangedEventHandler;

                    LoadRequirementListItems();
                }
            }
            else
            {
                // Clearing the selection drops the level and its data, so OnCurrentObjectChanged
                // skips the area properties.
                _currentObject = null;
                currentLevel = null;
                currentAreaData = null;
            }
        }
        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Forwards the area data's changes under this view model's names (its GrossArea/NetArea/GrossNetFactor
        /// are the data's Programmed* values, its Programmed* ones the data's FunctionPlanner* values); a change
        /// to either lock also re-evaluates both enabled flags.
        /// </summary>
        private void HandleAreaDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ProgrammedGrossArea")
                OnPropertyChanged("GrossArea");
            else if (e.PropertyName == "ProgrammedGrossNetFactor")
                OnPropertyChanged("GrossNetFactor");
            else if (e.PropertyName == "LockFunctionPlannerGrossArea")
            {
                OnPropertyChanged("LockProgrammedGrossArea");
                OnPropertyChanged("IsProgrammedGrossAreaEnabled");
                OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
            }
            else if (e.PropertyName == "LockFunctionPlannerGrossNetFactor")
            {
                OnPropertyChanged("LockProgrammedGrossNetFactor");
                OnPropertyChanged("IsProgrammedGrossAreaEnabled");
                OnPropertyChanged("IsProgrammedGrossNetFactorEnabled");
            }
            else if (e.PropertyName == "ProgrammedNetArea")
                OnPropertyChanged("NetArea");
            else if (e.PropertyName == "FunctionPlannerGrossArea")
                OnPropertyChanged("ProgrammedGrossArea");
            else if (e.PropertyName == "FunctionPlannerGrossNetFactor")
                OnPropertyChanged("ProgrammedGrossNetFactor");
            else if (e.PropertyName == "FunctionPlannerNetArea")
                OnPropertyChanged("ProgrammedNetArea");
        }

        private void HandleRoomLevelChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #region Requirement UI
        /// <summary>
        /// Acts on the selected row, which the menu requires to be set; the menu is raised because
        /// the diagram entries can change after adding.
        /// </summary>
        private void AddRequirementToDiagram(object param)
        {
            diagramVM.AddRequirementToDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Raises both the list and the menu so bindings read them again.
        /// </summary>
        private void HandleRequirementsChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        /// <summary>
        /// Each row shows the requirement together with its other end. For a requirement from this
        /// level to a room, the row carries the room; for one from another level to this one, it
        /// carries that level. The level end is preferred over the room end, and a requirement from
        /// this level to itself shows this level.
        /// </summary>
        private void LoadRequirementListItems()
        {
            // A new collection replaces the old one; the private setter raises nothing, so callers
            // raise RequirementListItems themselves.
            RequirementListItems = new ObservableCollection<RequirementListItemViewModel>();
            List<Requirement> list = requirements.Where(r => (!r.IsDeleted) && ((r.FromLevel == this.currentLevel) || (r.ToLevel == this.currentLevel))).ToList();
            foreach (Requirement r in list)
            {
                if (r.FromLevel == this.currentLevel)
                {
                    if (r.ToLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.ToLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.ToRoom));
                }
                else
                {
                    if (r.FromLevel != null)
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.FromLevel));
                    else
                        RequirementListItems.Add(new RequirementListItemViewModel(r, r.FromRoom));
                }
            }
            // Sorting goes through the collection's default view, not through the collection
            // order.
            SortRequirementListItems();
        }

        /// <summary>
        /// After the link is removed, the list is rebuilt from requirements, so the filter decides
        /// whether the row stays; the menu is raised because the selection refers to the old list.
        /// </summary>
        private void RemoveRequirementFromDatabase(object param)
        {
            diagramVM.RemoveRequirementLink(SelectedRequirementListItem.Requirement);
            LoadRequirementListItems();
            OnPropertyChanged("RequirementListItems");
            OnPropertyChanged("RequirementContextMenuItems");
        }

        private void RemoveRequirementFromDiagram(object param)
        {
            diagramVM.RemoveRequirementFromDiagram(SelectedRequirementListItem.Requirement);
            OnPropertyChanged("RequirementContextMenuItems");
        }

        private void SortRequirementListItems()
        {
            // The default view of an ObservableCollection is a ListCollectionView; each new
            // collection gets a fresh view, so sort descriptions don't pile up across reloads.
            ListCollectionView collection = (ListCollectionView)CollectionViewSource.GetDefaultView(RequirementListItems);

            // Sorts by the other end's label and breaks ties by the requirement's long label; rows
            // labelled B and A show A first.
            collection.SortDescriptions.Add(new SortDescription("OtherMemberLabel", System.ComponentModel.ListSortDirection.Ascending));
            collection.SortDescriptions.Add(new SortDescription("Requirement.LongLabel", System.ComponentModel.ListSortDirection.Ascending));
        }
        #endregion
        #endregion Private Methods
    }
}
