/*
 * Drives a WPF dialog that imports Revit rooms or spaces into the project database. Once the
 * window has loaded, it reads the project's room-level graph from the database. RefreshRooms then
 * loads the database rooms, collects Revit elements through the injected delegate, filters them by
 * placement and design option, and keeps the elements the sync match lists only on the Revit side.
 * RefreshGrouping wraps those candidates as ImportRoom objects, groups them by the level-import
 * settings and ties each group to a level graph node; ListCollection flattens the groups for
 * display. ImportRooms runs a RoomImporter inside a database transaction and a Revit transaction,
 * and commits or rolls back both together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure.DI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using RoomLevel = Domain.RoomLevel;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using System.Collections;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    using IProject = Domain.IProject;
    internal class ImportRoomsViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor: only a current user whose RoomRights is FullAccess can ever
        /// enable the import command, and it is not re-read while the dialog is open.
        /// </summary>
        private readonly bool userCanImport;
        private readonly IExternalDataSource dataSource;
        private readonly IRevitCommandData commandData;
        private readonly ISpatialElementAttributeManager revitAttributeManager;
        /// <summary>
        /// Not readonly because SelectAttributeConfiguration replaces it; each later refresh and
        /// import reads the current value.
        /// </summary>
        private IAttributeConfigurationExtended attributeConfiguration;
        private readonly IProject project;
        private readonly DbItemMapperBuilder<Domain.Room> roomBuilder;
        private readonly DbItemMapperBuilder<RoomLevel> levelBuilder;
        private readonly IList<RoomFunctionStructureName> functionLevels;
        /// <summary>
        /// Stays null until WhenWindowIsLoaded runs, and RefreshGrouping dereferences it, so
        /// grouping relies on the window having loaded first.
        /// </summary>
        private RoomLevelsGraph roomLevelsDbGraph;
        /// <summary>
        /// Candidates from the last RefreshRooms, cleared and refilled on every refresh and read by
        /// RefreshGrouping.
        /// </summary>
        private readonly List<RevitSpatialElement> roomsToBeImported;
        /// <summary>
        /// The per-level groups that ListCollection shows, CanImportRoomsExecute checks and
        /// ImportRooms submits.
        /// </summary>
        private readonly List<ImportedRoomLevelViewModel> roomLevelsToBeImported;
        /// <summary>
        /// Supplied by the caller and called on every refresh to decide which Revit elements are
        /// collected.
        /// </summary>
        private readonly Func<IRevitCommandData, IEnumerable<SpatialElement>> getRevitElements;
        private readonly TargetSpatialElement target;
        private bool onlyPlaced;
        private bool onlyPrimaryDesignOption;

        private FindRoomLevelGraphNodeHelper<RoomLevelGraphNode> FindLevelGraphNodeHelper { get; set; }
        public DelegateCommand ImportRoomsCommand { get; set; }
        public DelegateCommand CancelImportRoomsCommand { get; set; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; }
        public DelegateCommand CheckUncheckAllInGroupCommand { get; }

        /// <summary>
        /// Only configuration and commandData are checked for null. The function levels are read
        /// here, but the level graph and the Revit elements are loaded later, when the window is
        /// loaded.
        /// </summary>
        public ImportRoomsViewModel(IRevitCommandData commandData, IAttributeConfigurationExtended configuration, IProject project, ISpatialElementAttributeManager externalAttributeManager, Func<IRevitCommandData, IEnumerable<SpatialElement>> getRevitElements, TargetSpatialElement target)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration), "There is no valid room configuration set.");
            if (commandData == null)
                throw new ArgumentNullException(nameof(commandData));

            this.commandData = commandData;
            // Wraps the Revit document; ImportRooms uses it for the Revit transaction,
            // regeneration and commit.
            dataSource = new RevitExternalDataSource(commandData.Document);
            roomsToBeImported = new List<RevitSpatialElement>();
            roomLevelsToBeImported = new List<ImportedRoomLevelViewModel>();
            roomBuilder = new DbItemMapperBuilder<Domain.Room>();
            levelBuilder = new DbItemMapperBuilder<RoomLevel>();
            this.getRevitElements = getRevitElements;
            revitAttributeManager = externalAttributeManager;

            attributeConfiguration = configuration;
            this.project = project;
            this.target = target;

            // Loaded before LevelsImportSettings because the settings view model and every
            // FindRoomLevelGraphNodeHelper built later need it.
            functionLevels = RetrieveRoomLevelDimensions();

            LevelsImportSettings = new LevelsImportSettingsViewModel(
                new LevelsImportSettingsView(), functionLevels, revitAttributeManager.GetAllExternalAttributeDefinitions());

            // Changed level settings only regroup the current candidates; nothing is queried again
            // from the database or Revit.
            LevelsImportSettings.OnLevelSettingsChanged += RefreshGrouping;

            ImportRoomsCommand = new DelegateCommand(o =>
            {
                // Disables the command and pumps pending UI events before the synchronous import
                // blocks the UI thread, so the button and progress bar repaint.
                IsRunning = true;
                ImportRoomsCommand.RaiseCanExecuteChanged();
                OnPropertyChanged("IsRunning");
                WpfUtil.DoEvents();

                ImportRooms();

                IsRunning = false;
                ImportRoomsCommand.RaiseCanExecuteChanged();
                OnPropertyChanged("IsRunning");
                WpfUtil.DoEvents();
            }, CanImportRoomsExecute);
            CancelImportRoomsCommand = new DelegateCommand(CancelImportRooms);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
            CheckUncheckAllInGroupCommand = new DelegateCommand(CheckUnCheckAllRoomsCommand);
            // Computed once, so CanImportRoomsExecute returns a cached answer for the rights
            // check.
            userCanImport = ProjectBase.CurrentInstance.CurrentUser.RoomRights == PermissionLevel.FullAccess;

            // Deferring the graph and Revit queries to window load lets the dialog appear before
            // the slower reads run.
            OnInit += WhenWindowIsLoaded;
        }

        /// <summary>
        /// Any target other than Space gets the rooms label.
        /// </summary>
        public string SpatialItemName => target == TargetSpatialElement.Space
          ? Language.Language.GetLang("LANG_SPACES")
          : Language.Language.GetLang("LANG_ROOMS");

        private void WhenWindowIsLoaded()
        {
            roomLevelsDbGraph = RetrieveRoomLevelsDbGraph();

            RefreshRooms(commandData);
        }

        public bool OnlyPlaced
        {
            get => onlyPlaced;
            set
            {
                onlyPlaced = value;
                RefreshRooms(commandData);
            }
        }

        public bool OnlyPrimaryDesignOption
        {
            get => onlyPrimaryDesignOption;
            set
            {
                onlyPrimaryDesignOption = value;
                RefreshRooms(commandData);
            }
        }

        public string WindowTitle => Language.Language.GetLang("LANG_IMPORT_ROOMS_TO_GALTENIX");
        public string AttributeConfigurationName => attributeConfiguration != null ? attributeConfiguration.Name : "NULL";

        /// <summary>
        /// A new view is built on every get, so raising "ListCollection" is enough to make the
        /// binding pick up regrouped data.
        /// </summary>
        public ListCollectionView ListCollection
        {
            get
            {
                // OrderBy on a bool puts false first, so levels that cannot be imported are listed
                // before importable ones; the levels are then flattened into their rooms.
                ListCollectionView collection = new ListCollectionView(
                    roomLevelsToBeImported
                        .OrderBy(vm => vm.CanBeImported)
                        .SelectMany(viewModel => viewModel.AllRoomsInLevel).ToList());

                // Rooms are grouped in the view by each room's LevelHeader value, not by the level
                // view models themselves.
                collection.GroupDescriptions?.Add(new PropertyGroupDescription("LevelHeader"));
                return collection;
            }
        }

        public LevelsImportSettingsViewModel LevelsImportSettings { get; }

        /// <summary>
        /// Returns every RoomFunctionStructureName record whose ProjectId equals the current
        /// project's Id.
        /// </summary>
        private IList<RoomFunctionStructureName> RetrieveRoomLevelDimensions()
        {
            return new DbItemMapperBuilder<RoomFunctionStructureName>()
                .Filter(f => f.Where(l => l.ProjectId).IsEqualTo(project.Id))
                .Get()
                .AsList();
        }

        private RoomLevelsGraph RetrieveRoomLevelsDbGraph()
        {
            // The default level attributes plus the room-count definition; AddUnique keeps that
            // definition from being added twice.
            List<DbAttributeDefinition> attributeDefinitions = levelBuilder.GetDefaultAttributeDefinitions();
            attributeDefinitions.AddUnique(new RoomLevelMapper().GetRoomCountAttributeDefinition());

            // Only levels of the current project are loaded, and the graph is built from that
            // list.
            IList<RoomLevel> roomLevels = levelBuilder.GetItems(attributeDefinitions, DbFilter.For<RoomLevel>(builder => builder.Where(l => l.ProjectId).IsEqualTo(project.Id)));
            return new RoomLevelsGraph(roomLevels);
        }

        /// <summary>
        /// The data argument is always commandData in this class; it feeds both the element
        /// delegate and the sync match.
        /// </summary>
        private void RefreshRooms(IRevitCommandData data)
        {
            roomsToBeImported.Clear();

            // Database rooms are loaded with the attributes of the current configuration, which is
            // why changing the configuration calls this method again.
            IList<Domain.Room> allRoomsInDb = roomBuilder.GetItems(attributeConfiguration.AllGaltenixDbAttributes.ToList(), RoomFilters.FilterByProject(project.Id));
            IEnumerable<SpatialElement> allRevitRooms = getRevitElements(data);

            if (OnlyPlaced)
            {
                // Elements without a Location are dropped when OnlyPlaced is set.
                allRevitRooms = allRevitRooms.Where(r => r.Location != null);
            }

            // Elements outside any design option have a null DesignOption and are kept; only
            // secondary options are excluded.
            if (OnlyPrimaryDesignOption)
            {
                allRevitRooms = allRevitRooms.Where(r => r.DesignOption == null || r.DesignOption.IsPrimary);
            }

            // Matches database rooms against the filtered Revit elements using the current
            // configuration.
            SyncMatchResult<RevitSpatialElement, Domain.Room> syncManager =
                new RevitSpatialElementSyncManager<Domain.Room>(attributeConfiguration).SyncMatch(allRoomsInDb, allRevitRooms, data, false);

            // Only AllOnlyExternalApplication of the match result becomes import candidates.
            roomsToBeImported.AddRange(syncManager.AllOnlyExternalApplication);
            RefreshGrouping();
        }

        private void RefreshGrouping()
        {
            roomLevelsToBeImported.Clear();

            // Each candidate receives the current level definitions as an array, so a regroup
            // after a settings change sees the new definitions.
            List<ImportRoom> importRoomsFromRevit = roomsToBeImported.Select(r => new ImportRoom(r, LevelsImportSettings.LevelImportDefinitions.ToArray())).ToList();
            // One option per level definition, in the same order; with two definitions, options[1]
            // is the mode of the second definition.
            RoomLevelAttributeImportOptions[] options = LevelsImportSettings.LevelImportDefinitions
                                                                            .Select(lvl => lvl.SeparateNumberAndNameMode)
                                                                            .ToArray();
            GroupedRoomsContainer container = new GroupedRoomsContainer(options, importRoomsFromRevit);

            // Rebuilt on each regroup from the function levels and the graph's root nodes, so it
            // always reflects the current settings.
            FindLevelGraphNodeHelper = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(functionLevels, roomLevelsDbGraph.RootLevelNodes, new VirtualNodeCreator());
            // Each group is resolved to a graph node; OfType keeps only ImportRoom items from the
            // group.
            roomLevelsToBeImported.AddRange(container.GroupedRooms.Select(groupOfRooms =>
                new ImportedRoomLevelViewModel(FindLevelGraphNodeHelper.GetRoomLevelGraphNode(groupOfRooms), groupOfRooms.ImportedRooms.OfType<ImportRoom>())));
            OnPropertyChanged("ListCollection");
            // The import command's state depends on whether any level can be imported, so it is
            // re-evaluated after every regroup.
            ImportRoomsCommand.RaiseCanExecuteChanged();
        }

        private void ImportRooms()
        {
            // A fresh sync manager and importer are used for each import run.
            var roomManager = new RevitSpatialElementSyncManager<Domain.Room>(attributeConfiguration, true);
            var roomImporter = new RoomImporter(new CreateRoomLevelInDbHelper(), roomManager, attributeConfiguration)
            {
                OnNextStep = (step, totalSteps) => ReportProgress(step * 100 / totalSteps),
                Continue = () => !IsCanceled
            };
            // Both transactions are opened before anything is written, so a failure in either
            // store can be undone in both.
            ProjectBase.CurrentInstance.Connection.BeginTransaction();
            dataSource.BeginTransaction("Import rooms to galteNix");
            try
            {
                // Shared parameters are created inside the Revit transaction, so the rollbacks
                // below also undo them.
                attributeConfiguration.CreateInstanceSharedParameters(revitAttributeManager.Category, commandData.Document);

                // Only levels whose ToBeImported is true are handed to the importer.
                if (!roomImporter.ImportRooms(
                        roomLevelsToBeImported.Where(roomLevelVm => roomLevelVm.ToBeImported),
                        out string reason))
                {

                    // On a refused import, both stores are rolled back and the reason, if not
                    // blank, is appended after a space. The return skips Close, so the dialog
                    // stays open.
                    ProjectBase.CurrentInstance.Connection.Rollback();
                    dataSource.Rollback();
                    MessageBox.Show(string.Format(Language.Language.GetLang("LANG_NO_ROOMS_HAVE_BEEN_IMPORTED"), !string.IsNullOrWhiteSpace(reason) ? ' ' + string.Format(Language.Language.GetLang("LANG_THE_REASON_IS"), reason) : string.Empty),
                                    Language.Language.GetLang("LANG_ABORTING"),
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                dataSource.Regenerate();
            }
            catch (Exception)
            {
                // Any exception before the commit undoes both transactions and is rethrown to the
                // caller.
                ProjectBase.CurrentInstance.Connection.Rollback();
                dataSource.Rollback();
                throw;
            }

            // Regenerate runs before Commit so the Revit document is brought up to date first. The
            // database is committed only after Revit accepts the commit. If the Revit commit
            // fails or throws, the database is rolled back, and the Revit transaction is left to
            // Commit's own outcome.
            bool committed;
            try
            {
                committed = dataSource.Commit();
            }
            catch (Exception)
            {
                ProjectBase.CurrentInstance.Connection.Rollback();
                throw;
            }
            // The database is committed only when the Revit commit returned true; otherwise it is
            // rolled back. The dialog closes in both cases.
            if (committed)
            {
                ProjectBase.CurrentInstance.Connection.Commit();
                MessageBox.Show(string.Format(Language.Language.GetLang("LANG_ROOMS_AND_NEW_ROOM_FUNCTIONS_IMPORTED"), roomImporter.ImportedRoomsCount, roomImporter.ImportedLevelsCount), Language.Language.GetLang("LANG_SUCCESS"));
            }
            else 
            {
                ProjectBase.CurrentInstance.Connection.Rollback();
                MessageBox.Show(Language.Language.GetLang("LANG_AN_ERROR_OCCURRED_WHEN_SAVING_TO_REVIT"), Language.Language.GetLang("LANG_ERROR"));
            }

            Close();
        }

        /// <summary>
        /// Returns false while an import runs or when no level can be imported; otherwise the
        /// result is the cached rights check.
        /// </summary>
        public bool CanImportRoomsExecute(object param)
        {
            if (IsRunning)
                return false;

            if (!roomLevelsToBeImported.Any(level => level.CanBeImported))
                return false;

            if (userCanImport)
                return true;

            return false;
        }

        /// <summary>
        /// Builds the selection view model from container services, with options chosen by target,
        /// and shows it modally.
        /// </summary>
        private void SelectAttributeConfiguration(object param)
        {
            var vm = new AttributeConfigurationSelectionViewModel(commandData,
                target == TargetSpatialElement.Space
                    ? ShowConfigOptions.Space
                    : ShowConfigOptions.RoomAndUseZones,
                Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Container.Instance.Get<ICategorySelectionRegistryPersister>(),
                Container.Instance.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser,
                Container.Instance.Get<Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache
            );

            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, vm);
            // Reads whatever configuration is selected in the space or room list once the dialog
            // closes.
            attributeConfiguration = target == TargetSpatialElement.Space ? vm.SpaceAttributeConfigs.SelectedConfiguration.Configuration : vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;

            // Reloads the candidates because the database attributes depend on the configuration.
            RefreshRooms(commandData);
            OnPropertyChanged("AttributeConfigurationName");
        }

        public void CancelImportRooms(object param)
        {
            // Setting IsCanceled makes the importer's Continue delegate return false.
            IsCanceled = true;
            Close();
        }

        #region checkbox checking button

        /// <summary>
        /// Checking sets ToBeImported only on rooms that CanBeImported, and unchecking clears every
        /// room. In a group of three rooms with one not importable, checking sets two, and the
        /// third keeps its value.
        /// </summary>
        private void CheckUnCheckAllRoomsCommand(object parameter)
        {
            IEnumerable<ImportedRoomViewModel> rooms = UnBoxImportedRoomViewModels(parameter);
            bool value = UnBoxIsCheckedState(parameter);

            foreach (ImportedRoomViewModel room in rooms)
            {
                if (value && room.CanBeImported)
                {
                    room.ToBeImported = true;
                }
                else if (!value)
                {
                    room.ToBeImported = false;
                }
            }
        }

        /// <summary>
        /// The parameter must be an IList&lt;object&gt; whose index 0 holds the group's items; a
        /// null or non-enumerable item yields an empty list.
        /// </summary>
        private static IEnumerable<ImportedRoomViewModel> UnBoxImportedRoomViewModels(object parameter)
        {
            List<ImportedRoomViewModel> viewModels = new List<ImportedRoomViewModel>();
            IList<object> paramList = (IList<object>)parameter;
            object obj = paramList[0];

            // can be null, so we test it to avoid InvalidCastException
            IEnumerable groupItems = obj as IEnumerable;
            if (groupItems == null)
                return viewModels;

            viewModels.AddRange(groupItems.OfType<ImportedRoomViewModel>());
            return viewModels;
        }

        /// <summary>
        /// Index 1 must hold a boxed bool, the checkbox state.
        /// </summary>
        private static bool UnBoxIsCheckedState(object parameter)
        {
            IList<object> paramList = (IList<object>)parameter;
            return (bool)paramList[1];
        }
        #endregion

        #region Progress bar IsRunning/Progress/IsCanceled
        /// <summary>
        /// Indicates if the Import is currently running
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// The progress of the currently running import in percentage
        /// </summary>
        public int Progress { get; private set; }

        /// <summary>
        /// Pumps UI events after each update so the progress bar repaints during the synchronous
        /// import.
        /// </summary>
        public void ReportProgress(int value)
        {
            Progress = value;
            OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }

        /// <summary>
        /// Indicates if the import process has been canceled
        /// </summary>
        public bool IsCanceled { get; private set; }
        #endregion
    }
}
