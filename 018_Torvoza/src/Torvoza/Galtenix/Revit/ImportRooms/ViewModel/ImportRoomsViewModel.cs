/*
 * Finds the rooms that exist in the open Revit model but have no match in the project database,
 * groups them by room level and lets the user pick which ones to import. The constructor loads the
 * room function levels and builds the level settings. OnInit then loads the database level graph
 * and calls RefreshRooms, which matches database rooms against Revit rooms with the current
 * attribute configuration and keeps only the unmatched ones. RefreshGrouping wraps those rooms
 * into level view models, and it runs again whenever the level settings change. ImportRooms runs a
 * database transaction and a Revit transaction together and commits or rolls them back as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.Framework.Configuration;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Ninject;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Addins.Syncing;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
    public class ImportRoomsViewModel : ViewModelBase
    {
        /// <summary>
        /// Read once in the constructor, and only a RoomRights value of 1 sets it;
        /// CanImportRoomsExecute refuses to import without it.
        /// </summary>
        private readonly bool userCanImport;
        private readonly IExternalDataSource dataSource;

        private readonly IRevitCommandData commandData;

        private readonly RevitExternalRoomAttributeManager revitAttributeManager;
        /// <summary>
        /// Not readonly because SelectAttributeConfiguration replaces it. ImportRooms may also
        /// insert a room name element at the front of its Elements.
        /// </summary>
        private IAttributeConfigurationPersisted attributeConfiguration;

        private readonly RoomBuilder roomBuilder;
        private readonly RoomLevelBuilder levelBuilder;

        /// <summary>
        /// Rows from room_function_structure_name for the current project, ordered by no; shared by
        /// the level settings and every FindRoomLevelGraphNodeHelper.
        /// </summary>
        private readonly RoomFunctionLevelDefinition[] functionLevels;

        /// <summary>
        /// Built in OnInit; RefreshGrouping reads its RootLevelNodes, so it must exist before any
        /// grouping happens.
        /// </summary>
        private RoomLevelsGraph roomLevelsDbGraph;

        /// <summary>
        /// Revit rooms with no database counterpart, filled only by RefreshRooms.
        /// </summary>
        private readonly List<RevitSpatialElement>      roomsToBeImported;
        /// <summary>
        /// Rebuilt by every RefreshGrouping; it feeds ListCollection, CanImportRoomsExecute and
        /// ImportRooms.
        /// </summary>
        private readonly List<ImportedRoomLevelViewModel> roomLevelsToBeImported;

        /// <summary>
        /// Recreated on each grouping so that it uses the current level graph and function levels.
        /// </summary>
        private FindRoomLevelGraphNodeHelper<RoomLevelGraphNode> FindLevelGraphNodeHelper { get; set; }
        

        #region Constructor && Properties

        public DelegateCommand ImportRoomsCommand { get; set; }

        public DelegateCommand CancelImportRoomsCommand { get; set; }

        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

        public DelegateCommand CheckUncheckAllInGroupCommand { get; private set; }

        public string WindowTitle { get { return Language.Language.GetLang("LANG_IMPORT_ROOMS_TO_GALTENIX"); } }
        public string AttributeConfigurationName { get { return attributeConfiguration != null ? attributeConfiguration.Name : "NULL"; } }

        public ImportRoomsViewModel(IRevitCommandData commandData, IAttributeConfigurationPersisted roomConfiguration)
        {
            // roomConfiguration is checked first, so if both arguments are null the error names
            // roomConfiguration.
            if (roomConfiguration == null)
                throw new ArgumentNullException("roomConfiguration", "There is no valid room configuration set.");
            if (commandData == null)
                throw new ArgumentNullException("commandData");

            this.commandData = commandData;
            this.dataSource = new RevitExternalDataSource(commandData.Document);

            this.roomsToBeImported      = new List<RevitSpatialElement>();
            this.roomLevelsToBeImported = new List<ImportedRoomLevelViewModel>();
                        
            this.roomBuilder = ProjectBase.CurrentInstance.RoomBuilder;
            this.levelBuilder   = new RoomLevelBuilder(ProjectBase.CurrentInstance, new PreferenceManager(ProjectBase.CurrentInstance.AppData));

            this.revitAttributeManager = RevitExternalRoomAttributeManager.Create(commandData);
            this.attributeConfiguration = roomConfiguration;

            // Must run before LevelsImportSettings is created, because the settings view model
            // receives these levels.
            this.functionLevels = RetrieveRoomLevelDimensions();

            this.LevelsImportSettings = new LevelsImportSettingsViewModel(new View.LevelsImportSettingsView(), this.functionLevels, revitAttributeManager.GetAllExternalAttributeDefinitions());
            // A change to the level settings only regroups the rooms already found; it does not
            // query the database or Revit again.
            this.LevelsImportSettings.OnLevelSettingsChanged += RefreshGrouping;

            // The import runs synchronously on the UI thread. Setting IsRunning, raising
            // CanExecuteChanged and calling DoEvents lets the button disable and repaint before
            // ImportRooms blocks. The same steps after the import enable it again.
            this.ImportRoomsCommand = new DelegateCommand(
                o =>
                {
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
            this.CancelImportRoomsCommand = new DelegateCommand(CancelImportRooms);

            this.SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
            this.CheckUncheckAllInGroupCommand = new DelegateCommand(CheckUnCheckAllRoomsCommand);

            this.userCanImport = ProjectBase.CurrentInstance.CurrentUser.RoomRights == 1;

            // Loading waits until init. The graph is built first because RefreshRooms ends in
            // RefreshGrouping, which needs it.
            this.OnInit += () =>
            {
                roomLevelsDbGraph = RetrieveRoomLevelsDbGraph();
                RefreshRooms(commandData);
            };
        }

        /// <summary>
        /// Each read builds a new view. OrderBy puts levels whose CanBeImported is false (false
        /// sorts before true) ahead of importable ones. Their rooms are then flattened and grouped
        /// by each room's LevelHeader. RefreshGrouping raises a change for this property so the
        /// grid rebinds.
        /// </summary>
        public ListCollectionView ListCollection
        {
            get
            {
                var list = new ListCollectionView(this.roomLevelsToBeImported
                    .OrderBy(vm => vm.CanBeImported)
                    .SelectMany(vm => vm.AllRoomsInLevel).ToList());

                if (list.GroupDescriptions != null) list.GroupDescriptions.Add(new PropertyGroupDescription("LevelHeader"));
                return list;
            }
        }

        public LevelsImportSettingsViewModel LevelsImportSettings { get; private set; }

        #endregion

        #region Init values
        /// <summary>
        /// Each row becomes a definition from its integer no and string name, so the array order
        /// follows the no column.
        /// </summary>
        private RoomFunctionLevelDefinition[] RetrieveRoomLevelDimensions()
        {
            var dimQuery = CSQLQuery.ExecuteQuery("SELECT * FROM room_function_structure_name WHERE project_id = ? ORDER BY no",
                ProjectBase.CurrentInstance.Number);

            return dimQuery.Select(row => new RoomFunctionLevelDefinition((int)row["no"], (string)row["name"])).ToArray();
        }
        private RoomLevelsGraph RetrieveRoomLevelsDbGraph()
        {
            //the no-rooms does not have a default level attribute
            var lvlDefinitions = levelBuilder.GetDefaultAttributeDefinitions();
            // AddUnique adds no_rooms only if it is not already among the defaults, so the
            // attribute is never loaded twice.
            lvlDefinitions.AddUnique(levelBuilder.GetAttributeDefinition("no_rooms"));
            var dbLevels = levelBuilder.GetItems(lvlDefinitions);
            var roomLevelsGraph = new RoomLevelsGraph(dbLevels);

            return roomLevelsGraph;
        }

        /// <summary>
        /// Clears the previous result before matching again, so calling it after a configuration
        /// change replaces the rooms instead of adding to them.
        /// </summary>
        private void RefreshRooms(IRevitCommandData data)
        {
            this.roomsToBeImported.Clear();

            var roomAttrDefinitions = ProjectBase.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions();
            
            //For the data in the db, we need all the attributes from the configuration, since we do an onlyExternalApplication match
            roomAttrDefinitions.AddRange(attributeConfiguration.AllGaltenixDbAttributes.Where(a=> !a.IsDefaultIncludedInLoad));

            var dbRooms = ProjectBase.CurrentInstance.RoomBuilder.GetItems(roomAttrDefinitions);
            var revitElements = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);

            var revitSyncManager = new RevitSpatialElementSyncManager<Room>(this.attributeConfiguration, false);
            var syncMatchResult = revitSyncManager.SyncMatch(dbRooms, revitElements, data, false);

            // Only elements found on the Revit side alone are candidates; rooms already linked to
            // the database are left out.
            this.roomsToBeImported.AddRange(syncMatchResult.AllOnlyExternalApplication);

            this.RefreshGrouping();
        }

        /// <summary>
        /// Each Revit room is wrapped with every level import definition. The grouper splits the
        /// rooms using each level's SeparateNumberAndNameMode. Each group is then resolved to a
        /// node in the database level graph, and that node decides the header and whether its rooms
        /// can be imported.
        /// </summary>
        private void RefreshGrouping()
        {
            this.roomLevelsToBeImported.Clear();

            var roomsModel = this.roomsToBeImported.Select(r => new ImportRoom(r, LevelsImportSettings.LevelImportDefinitions.ToArray())).ToList();

            var grouper = new GroupedRoomsContainer(LevelsImportSettings.LevelImportDefinitions.Select(lvl => lvl.SeparateNumberAndNameMode).ToArray(), roomsModel);

            FindLevelGraphNodeHelper = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(functionLevels, roomLevelsDbGraph.RootLevelNodes, new VirtualNodeCreator());

            this.roomLevelsToBeImported.AddRange(grouper.GroupedRooms.Select(groupOfRooms => new ImportedRoomLevelViewModel(FindLevelGraphNodeHelper.GetRoomLevelGraphNode(groupOfRooms), groupOfRooms.ImportedRooms.OfType<ImportRoom>()))
                .ToList());

            this.OnPropertyChanged("ListCollection");
            ImportRoomsCommand.RaiseCanExecuteChanged();
        }
        #endregion



        #region Import

        /// <summary>
        /// Progress is computed with integer division, for example step 3 of 8 gives 300 / 8 = 37.
        /// Continue is polled by the importer, so setting IsCanceled stops it between steps.
        /// </summary>
        private void ImportRooms()
        {
            var syncManager = new RevitSpatialElementSyncManager<Room>(attributeConfiguration, true);

            var importer = new RoomImporter(new CreateRoomLevelInDbHelper(levelBuilder), syncManager, attributeConfiguration)
            {
                OnNextStep = (step, totalSteps) => ReportProgress((step * 100) / totalSteps),
                Continue   = () => !IsCanceled
            };

            // Both transactions are opened before any change is made. Every failure path below
            // rolls back the database, and it rolls back Revit too whenever the Revit commit has
            // not been attempted.
            ProjectBase.CurrentInstance.Connection.BeginTransaction();
            dataSource.BeginTransaction("Import rooms to galteNix");

            try
            {
                //Place the EDITOR room name first ALWAYS
                var roomNameEAConfigElement = attributeConfiguration.Elements.FirstOrDefault(e => e.ExternalAttributeDefinition != null && e.ExternalAttributeDefinition.StringId == "BuiltInParameter.ROOM_NAME");
                bool hideRoomNameConfiguration = ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("disable-edit-roomnames");
                if (!hideRoomNameConfiguration)
                {
                    if (roomNameEAConfigElement == null || roomNameEAConfigElement.GaltenixAttributeDefinition.IsReadOnly)
                    //We need to create our own config element
                    {
                        var nameElement = attributeConfiguration.CreateNewElement();
                        nameElement.ExternalAttributeDefinition = revitAttributeManager.GetAllExternalAttributeDefinitions().FirstOrDefault(
                            d => d.StringId == "BuiltInParameter.ROOM_NAME");
                        var nameDef = roomBuilder.GetAttributeDefinition("name");
                        nameElement.SetGaltenixAttributeDefinition(nameDef, nameDef.Label, roomBuilder.GetImportAttribute, nameDef.StringId);
                        nameElement.LoadValue("direction", AttributeConfigurationElementDirection.IMPORT);
                        attributeConfiguration.Elements.Insert(0, nameElement);
                    }
                }

                // Runs inside the open Revit transaction, so the shared parameters disappear again
                // if the import is rolled back.
                attributeConfiguration.CreateInstanceSharedParameters(revitAttributeManager.Category, commandData.Document);
            
                string reason;
                // Only levels marked ToBeImported are passed in. On failure both sides are rolled
                // back and a warning shows, adding the reason only when it is not blank. The early
                // return leaves the window open.
                if (!importer.ImportRooms(roomLevelsToBeImported.Where(roomLevelVM => roomLevelVM.ToBeImported), out reason))
                {
                    ProjectBase.CurrentInstance.Connection.Rollback();
                    dataSource.Rollback();

                    MessageBox.Show(
                      string.Format(Language.Language.GetLang("LANG_NO_ROOMS_HAVE_BEEN_IMPORTED"), 
                        !string.IsNullOrWhiteSpace(reason) ? " " + string.Format(Language.Language.GetLang("LANG_THE_REASON_IS"), reason) : string.Empty),
                      Language.Language.GetLang("LANG_ABORTING"),
                      MessageBoxButton.OK,
                      MessageBoxImage.Warning);

                    return;
                }

                dataSource.Regenerate();
            }
            catch (Exception)
            {
                ProjectBase.CurrentInstance.Connection.Rollback();
                dataSource.Rollback();
                throw;
            }

            // Revit is committed before the database, so database changes are kept only after
            // Revit has accepted its part. If the Revit commit throws, only the database is rolled
            // back here.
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

            // If Revit refuses the commit, the database is rolled back and an error shows. The
            // window closes in both cases.
            if (committed)
            {
                ProjectBase.CurrentInstance.Connection.Commit();
                
                MessageBox.Show(
                    string.Format(Language.Language.GetLang("LANG_ROOMS_AND_NEW_ROOM_FUNCTIONS_IMPORTED"), importer.ImportedRoomsCount, importer.ImportedLevelsCount),
                    Language.Language.GetLang("LANG_SUCCESS"));
            }
            else
            {
                ProjectBase.CurrentInstance.Connection.Rollback();

                MessageBox.Show(
                    Language.Language.GetLang("LANG_AN_ERROR_OCCURRED_WHEN_SAVING_TO_REVIT"),
                    Language.Language.GetLang("LANG_ERROR"));
            }

            this.Close();
        }

        /// <summary>
        /// The checks run in order: false while an import runs, false when no level can be
        /// imported, and otherwise the user's import right decides.
        /// </summary>
        public bool CanImportRoomsExecute(object param)
        {
            if (IsRunning) return false;
            if (!roomLevelsToBeImported.Any(level => level.CanBeImported)) return false; //No room can be imported

            if (userCanImport) return true;

            return false;
        }
        #endregion

        #region UI events

        /// <summary>
        /// Opens a modal dialog and then takes the configuration it selected. Rooms are matched
        /// again because which Revit rooms count as unmatched depends on the configuration's
        /// attributes.
        /// </summary>
        private void SelectAttributeConfiguration(object param)
        {
            var attributeConfigurationSelectionViewModel = new AttributeConfigurationSelectionViewModel(
                commandData,
                ShowConfigOptions.ShowRoomAttributeConfigs,
                Configure.Instance.Container.Get<IAttributeConfigurationGrouper>(),
                Configure.Instance.Container.Get<ICategorySelectionRegistryPersister>(),
                Configure.Instance.Container.Get<IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser);
            DialogServiceBase.CommonDialogService.ShowDialog<AttributeConfigurationSelectionWindow>(this, attributeConfigurationSelectionViewModel);

            this.attributeConfiguration = attributeConfigurationSelectionViewModel.RoomAttributeConfigs.SelectedConfiguration.Configuration;

            this.RefreshRooms(this.commandData);

            this.OnPropertyChanged("AttributeConfigurationName");
        }

        /// <summary>
        /// ReportProgress pumps UI messages during a running import, so this can run mid-import.
        /// Setting IsCanceled makes the importer's Continue return false.
        /// </summary>
        public void CancelImportRooms(object param)
        {
            this.IsCanceled = true;
            this.Close();
        }

        /// <summary>
        /// The parameter is a two-item list: the group's room view models and the new check state.
        /// Checking selects only rooms that can be imported, while unchecking clears every room.
        /// </summary>
        private void CheckUnCheckAllRoomsCommand(object parameter)
        {
            var roomModels = UnBoxImportedRoomViewModels(parameter);

            var isChecked = UnBoxIsCheckedState(parameter);

            foreach (var roomModel in roomModels)
                if (isChecked && roomModel.CanBeImported)
                    roomModel.ToBeImported = true;
                else if (!isChecked)
                    roomModel.ToBeImported = false;
        }

        /// <summary>
        /// If the first item is not enumerable, an empty list is returned. Items that are not
        /// ImportedRoomViewModel are skipped.
        /// </summary>
        private IEnumerable<ImportedRoomViewModel> UnBoxImportedRoomViewModels(object parameter)
        {
            List<ImportedRoomViewModel> roomViewModels = new List<ImportedRoomViewModel>();

            var arr = (IList<object>)parameter;
            var firstItem = arr[0];

            var enumerableRoomViewModels = firstItem as System.Collections.IEnumerable;

            if (enumerableRoomViewModels == null)
                return roomViewModels;
                
            foreach (var item in enumerableRoomViewModels)
            {
                ImportedRoomViewModel irVm = item as ImportedRoomViewModel;

                if (irVm != null)
                    roomViewModels.Add(irVm);
            }

            return roomViewModels;
        }

        /// <summary>
        /// The cast throws if the second item is not a boxed bool.
        /// </summary>
        private static bool UnBoxIsCheckedState(object parameter)
        {
            var arr = (IList<object>)parameter;
            return (bool)arr[1];
        }
        #endregion

        #region Background worker 
        public bool IsRunning { get; private set; }
        public int Progress { get; private set; }

        /// <summary>
        /// Takes a value from 0 to 100. DoEvents repaints the progress bar and lets the cancel
        /// command run during the synchronous import.
        /// </summary>
        public void ReportProgress(int value)
        {
            this.Progress = value;
            this.OnPropertyChanged("Progress");
            WpfUtil.DoEvents();
        }
        public bool IsCanceled { get; private set; }
        #endregion
    }
}
