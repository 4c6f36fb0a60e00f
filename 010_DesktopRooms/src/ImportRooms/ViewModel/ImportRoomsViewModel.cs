using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Desktop.Rooms.ImportRooms.Model;
using Desktop.Rooms.ImportRooms.View;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;

namespace Desktop.Rooms.ImportRooms.ViewModel
{
    /// <summary>
    /// The room import dialog (ImportRoomsWindow): lists the spatial elements of an external model
    /// that have no room in the project, grouped by the levels they would go to, and imports the
    /// checked ones. Where the elements come from, how they are matched and written, and how the
    /// attribute configuration is changed is up to each source (IFC, Revit, ArchiCAD).
    /// </summary>
    public abstract class ImportRoomsViewModel : ViewModelBase
    {
        private readonly IProject project;
        private readonly DbItemBuilder<RoomLevel> levelBuilder;
        private readonly IList<RoomFunctionStructureName> functionLevels;
        private readonly bool userCanImport;
        private readonly List<ISpatialExternalItem> roomsToBeImported = new List<ISpatialExternalItem>();
        private readonly List<ImportedRoomLevelViewModel> roomLevelsToBeImported = new List<ImportedRoomLevelViewModel>();
        private RoomLevelsGraph roomLevelsDbGraph;
        private bool onlyPlaced;
        private bool onlyPrimaryDesignOption;

        protected ImportRoomsViewModel(Func<IAttributeConfiguration> getCurrentConfig, IProject project, IExternalAttributeManager externalAttributeManager,
            DbItemBuilder<RoomLevel> levelBuilder, DbItemBuilder<RoomFunctionStructureName> functionStructureBuilder, IUserPermission currentUser)
        {
            // The configuration is needed at once to match the model's elements with the rooms.
            AttributeConfiguration = getCurrentConfig() ?? throw new ArgumentNullException(nameof(getCurrentConfig), "There is no valid room configuration set.");
            this.project = project;
            this.levelBuilder = levelBuilder;

            functionLevels = functionStructureBuilder.GetItems(functionStructureBuilder.GetDefaultAttributeDefinitions(),
                DbFilter.For<RoomFunctionStructureName>(f => f.Where(l => l.ProjectId).IsEqualTo(project.Id)));

            LevelsImportSettings = new LevelsImportSettingsViewModel(new LevelsImportSettingsView(), functionLevels, externalAttributeManager.GetAllExternalAttributeDefinitions());
            LevelsImportSettings.OnLevelSettingsChanged += RefreshGrouping;

            // The import runs on the UI thread; DoEvents lets the button disable and the progress
            // bar show before the work blocks the message loop, and re-enables it afterwards.
            ImportRoomsCommand = new DelegateCommand(o =>
            {
                SetRunning(true);
                ImportRooms();
                SetRunning(false);
            }, CanImportRoomsExecute);
            CancelImportRoomsCommand = new DelegateCommand(CancelImportRooms);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
            CheckUncheckAllInGroupCommand = new DelegateCommand(CheckUnCheckAllRoomsCommand);
            // Read once: a rights change while the window is open is not picked up.
            userCanImport = currentUser.RoomRights == PermissionLevel.Write;

            OnInit += WhenWindowIsLoaded;
        }

        /// <summary>The name of the model's spatial elements (spaces, rooms, zones) in the list header.</summary>
        public abstract string SpatialItemName { get; }

        /// <summary>Whether the placed-only and primary-design-option filters are offered.</summary>
        public abstract bool IsShownFilterOptions { get; }

        /// <summary>
        /// Imports the checked levels with their rooms. onNextStep reports (step, total), onContinueCheck
        /// tells whether to go on, and exactly one of onImportFailed (reason) or onImportSucceeded
        /// (rooms, levels) reports the outcome.
        /// </summary>
        protected abstract void ImportRooms(IEnumerable<ImportedRoomLevelViewModel> levelsToBeImported, Action<int, int> onNextStep,
            Func<bool> onContinueCheck, Action<string> onImportFailed, Action<int, int> onImportSucceeded);

        /// <summary>The model's spatial elements that have no room in the project.</summary>
        protected abstract IEnumerable<ISpatialExternalItem> GetMissingRooms();

        /// <summary>Lets the user pick another configuration and returns the one to use from now on.</summary>
        protected abstract IAttributeConfiguration ChangeConfiguration();

        public IAttributeConfiguration AttributeConfiguration { get; private set; }

        public DelegateCommand ImportRoomsCommand { get; }
        public DelegateCommand CancelImportRoomsCommand { get; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; }
        public DelegateCommand CheckUncheckAllInGroupCommand { get; }

        public LevelsImportSettingsViewModel LevelsImportSettings { get; }

        public string WindowTitle => Language.GetLang("LANG_IMPORT_ROOMS_TO_GALTENIX");

        /// <summary>"NULL" is shown as text when no configuration is set.</summary>
        public string AttributeConfigurationName => AttributeConfiguration != null ? AttributeConfiguration.Name : "NULL";

        /// <summary>Every toggle reads the model again and rebuilds the grouping.</summary>
        public bool OnlyPlaced
        {
            get => onlyPlaced;
            set
            {
                onlyPlaced = value;
                RefreshRooms();
            }
        }

        public bool OnlyPrimaryDesignOption
        {
            get => onlyPrimaryDesignOption;
            set
            {
                onlyPrimaryDesignOption = value;
                RefreshRooms();
            }
        }

        /// <summary>The levels the rooms are grouped into, in the order shown (levels that can't be imported first).</summary>
        public IEnumerable<ImportedRoomLevelViewModel> RoomLevels => roomLevelsToBeImported.OrderBy(vm => vm.CanBeImported);

        /// <summary>
        /// A new view on each get, so raising ListCollection rebinds the grid; rooms are grouped by LevelHeader.
        /// </summary>
        public ListCollectionView ListCollection
        {
            get
            {
                var collection = new ListCollectionView(RoomLevels.SelectMany(viewModel => viewModel.AllRoomsInLevel).ToList());
                collection.GroupDescriptions?.Add(new PropertyGroupDescription(nameof(ImportedRoomViewModel.LevelHeader)));
                return collection;
            }
        }

        /// <summary>Whether an import is running.</summary>
        public bool IsRunning { get; private set; }

        /// <summary>The progress of the running import in percent.</summary>
        public int Progress { get; private set; }

        /// <summary>Whether the user cancelled the import.</summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// The database levels are read when the window is loaded; the first grouping needs them.
        /// </summary>
        private void WhenWindowIsLoaded()
        {
            roomLevelsDbGraph = RetrieveRoomLevelsDbGraph();
            RefreshRooms();
        }

        private RoomLevelsGraph RetrieveRoomLevelsDbGraph()
        {
            var attributeDefinitions = levelBuilder.GetDefaultAttributeDefinitions().Cast<IAttributeDefinition>().ToList();
            // The room count tells which levels already hold rooms.
            var roomCount = new RoomLevelMapper().GetRoomCountAttributeDefinition();
            if (!attributeDefinitions.Contains(roomCount))
                attributeDefinitions.Add(roomCount);

            var roomLevels = levelBuilder.GetItems(attributeDefinitions, DbFilter.For<RoomLevel>(builder => builder.Where(l => l.ProjectId).IsEqualTo(project.Id)));
            return new RoomLevelsGraph(roomLevels);
        }

        /// <summary>
        /// Rebuilt from scratch on every filter or configuration change: only elements with no
        /// room in the project are import candidates.
        /// </summary>
        private void RefreshRooms()
        {
            roomsToBeImported.Clear();
            roomsToBeImported.AddRange(GetMissingRooms());
            RefreshGrouping();
        }

        /// <summary>
        /// Groups the candidates by the levels the level settings name; runs after each refresh and
        /// whenever the level settings change. The level view models are made anew, which resets
        /// the check boxes.
        /// </summary>
        private void RefreshGrouping()
        {
            roomLevelsToBeImported.Clear();
            // Before the window is loaded there is no level graph to place the groups in.
            if (roomLevelsDbGraph != null)
            {
                var definitions = LevelsImportSettings.LevelImportDefinitions.ToArray();
                var importRooms = roomsToBeImported.Select(r => new ImportRoom(r, definitions)).ToList();
                var container = new GroupedRoomsContainer(definitions.Select(lvl => lvl.SeparateNumberAndNameMode).ToArray(), importRooms);
                var findLevelHelper = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(functionLevels, roomLevelsDbGraph.RootLevelNodes, new VirtualNodeCreator());
                roomLevelsToBeImported.AddRange(container.GroupedRooms.Select(groupOfRooms =>
                    new ImportedRoomLevelViewModel(findLevelHelper.GetRoomLevelGraphNode(groupOfRooms), groupOfRooms.ImportedRooms.OfType<ImportRoom>())));
            }
            OnPropertyChanged(nameof(ListCollection));
            ImportRoomsCommand.RaiseCanExecuteChanged();
        }

        private void ImportRooms()
        {
            ImportRooms(roomLevelsToBeImported.Where(level => level.ToBeImported),
                (step, totalSteps) => ReportProgress(step * 100 / totalSteps),
                () => !IsCanceled,
                reason =>
                {
                    // The window stays open, so the user may change the selection and try again.
                    MessageBox.Show(string.Format(Language.GetLang("LANG_NO_ROOMS_HAVE_BEEN_IMPORTED"), !string.IsNullOrWhiteSpace(reason) ? ' ' + string.Format(Language.GetLang("LANG_THE_REASON_IS"), reason) : string.Empty),
                        Language.GetLang("LANG_ABORTING"), MessageBoxButton.OK, MessageBoxImage.Warning);
                },
                (roomsCount, levelsCount) =>
                {
                    MessageBox.Show(string.Format(Language.GetLang("LANG_ROOMS_AND_NEW_ROOM_FUNCTIONS_IMPORTED"), roomsCount, levelsCount), Language.GetLang("LANG_SUCCESS"));
                    Close();
                });
        }

        /// <summary>
        /// Needs a level that can take rooms and full room rights; a running import blocks a second start.
        /// </summary>
        public bool CanImportRoomsExecute(object param)
        {
            return !IsRunning && roomLevelsToBeImported.Any(level => level.CanBeImported) && userCanImport;
        }

        private void SelectAttributeConfiguration(object param)
        {
            AttributeConfiguration = ChangeConfiguration();
            RefreshRooms();
            OnPropertyChanged(nameof(AttributeConfigurationName));
        }

        public void CancelImportRooms(object param)
        {
            IsCanceled = true;
            Close();
        }

        /// <summary>
        /// The parameter is the group's items and the check box state. Checking selects only the
        /// rooms that can be imported; unchecking clears every room of the group.
        /// </summary>
        private void CheckUnCheckAllRoomsCommand(object parameter)
        {
            var paramList = (IList<object>)parameter;
            var rooms = (paramList[0] as IEnumerable)?.OfType<ImportedRoomViewModel>() ?? Enumerable.Empty<ImportedRoomViewModel>();
            var value = (bool)paramList[1];

            foreach (var room in rooms)
            {
                if (!value)
                    room.ToBeImported = false;
                else if (room.CanBeImported)
                    room.ToBeImported = true;
            }
        }

        private void SetRunning(bool running)
        {
            IsRunning = running;
            ImportRoomsCommand.RaiseCanExecuteChanged();
            OnPropertyChanged(nameof(IsRunning));
            WpfUtil.DoEvents();
        }

        /// <summary>DoEvents lets the progress bar repaint and the cancel button respond.</summary>
        public void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged(nameof(Progress));
            WpfUtil.DoEvents();
        }
    }
}
