/*
 * Finds Revit rooms that have no matching database room, groups them into room function levels,
 * and imports the groups the user picks into both the database and the Revit document. The
 * constructor reads the function level definitions and builds the settings view model, and the
 * init handler later loads the database level graph and the rooms. RefreshRooms keeps only the
 * Revit-only rooms in roomsToBeImported, and RefreshGrouping turns them into
 * roomLevelsToBeImported whenever the settings change. ImportRooms runs the importer inside a
 * database transaction and a Revit transaction, then commits Revit first and the database only if
 * that commit succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ImportRooms.Model;
using Torvoza.Galtenix.Revit.ImportRooms.View;
using Torvoza.Galtenix.Revit.ViewModel;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Npgsql;
using Application = System.Windows.Application;

namespace Torvoza.Galtenix.Revit.ImportRooms.ViewModel
{
	public class ImportRoomsViewModel : ViewModelBase
	{
		/// <summary>
		/// Rebuilt on every regroup from the function levels and the root nodes of the database
		/// level graph, and used to find the graph node for each group of rooms.
		/// </summary>
		private FindRoomLevelGraphNodeHelper<RoomLevelGraphNode> FindLevelGraphNodeHelper { get; set; }

		/// <summary>
		/// Fixed at construction: only a RoomRights value of exactly 1 allows importing.
		/// </summary>
		private readonly bool userCanImport;
		private readonly IExternalDataSource dataSource;

		private readonly IRevitCommandData commandData;
		private readonly RevitExternalRoomAttributeManager revitAttributeManager;

		private AttributeConfiguration attributeConfiguration;
		private readonly RoomBuilder roomBuilder;
		private readonly RoomLevelBuilder levelBuilder;

		private readonly RoomFunctionLevelDefinition[] functionLevels;
		/// <summary>
		/// Loaded in the init handler, not the constructor, and RefreshGrouping reads its
		/// RootLevelNodes, so grouping needs this to be loaded first.
		/// </summary>
		private RoomLevelsGraph roomLevelsDbGraph;
		/// <summary>
		/// Holds only the rooms the sync match reports as existing in Revit alone, and is the
		/// source RefreshGrouping regroups from.
		/// </summary>
		private readonly List<RevitSpatialElement> roomsToBeImported;
		private readonly List<ImportedRoomLevelViewModel> roomLevelsToBeImported;

        public DelegateCommand ImportRoomsCommand { get; set; }
        public DelegateCommand CancelImportRoomsCommand { get; set; }
        public DelegateCommand SelectAttributeConfigurationCommand { get; private set; }

		public string AttributeConfigurationName
		{
			// Shows the text NULL when no configuration is set, so the binding always gets a
			// string.
			get { return attributeConfiguration == null ? "NULL" : attributeConfiguration.Name; }
		}

		public ImportRoomsViewModel(IRevitCommandData commandData, AttributeConfiguration roomConfiguration)
		{

			if (roomConfiguration == null)
				throw new ArgumentNullException("roomConfiguration", "There is no valid room configuration set.");

			if (commandData == null)
				throw new ArgumentNullException("commandData");

			this.commandData = commandData;

			dataSource = new RevitExternalDataSource(commandData.Document);

			roomsToBeImported = new List<RevitSpatialElement>();
			roomLevelsToBeImported = new List<ImportedRoomLevelViewModel>();


			roomBuilder = CSProject.CurrentInstance.RoomBuilder;
			levelBuilder = new RoomLevelBuilder(CSProject.CurrentInstance);

			revitAttributeManager = RevitExternalRoomAttributeManager.Create(commandData);

			attributeConfiguration = roomConfiguration;
			// Runs a database query in the constructor, and it must come before the settings view
			// model, which receives the resulting array.
			functionLevels = RetrieveRoomLevelDimensions();
			LevelsImportSettings = new LevelsImportSettingsViewModel(new LevelsImportSettingsView(), functionLevels, revitAttributeManager.GetAllExternalAttributeDefinitions());
			// A settings change only regroups the rooms already loaded and does not query the
			// database or Revit again.
			LevelsImportSettings.OnLevelSettingsChanged += RefreshGrouping;

			// The import runs synchronously on the UI thread, so DoEvents is pumped after raising
			// the changes to let the disabled button and running state render before the work
			// blocks.
			ImportRoomsCommand = new DelegateCommand(o =>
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

			CancelImportRoomsCommand = new DelegateCommand(CancelImportRooms);
            SelectAttributeConfigurationCommand = new DelegateCommand(SelectAttributeConfiguration);
			userCanImport = CSProject.CurrentInstance.CurrentUser.RoomRights == 1;

            // Loading the level graph and the rooms waits until init, so constructing the view
            // model does not read rooms or the level graph.
            OnInit += () =>
			{
				roomLevelsDbGraph = RetrieveRoomLevelsDbGraph();
				RefreshRooms(this.commandData);
			};
		}




		public ListCollectionView ListCollection
		{
			get
			{
				// Builds a new view on each read. Ordering by CanBeImported puts levels that
				// cannot be imported (false) ahead of those that can, and then flattens their
				// rooms into one list grouped by LevelHeader.
				var collection = new ListCollectionView(roomLevelsToBeImported.OrderBy(roomLevelVM => roomLevelVM.CanBeImported)
						 .SelectMany(roomLevelVM => roomLevelVM.AllRoomsInLevel).ToList());

				collection.GroupDescriptions?.Add(new PropertyGroupDescription("LevelHeader"));
				return collection;
			}
		}

		public LevelsImportSettingsViewModel LevelsImportSettings { get; private set; }




		/// <summary>
		/// Reads every row for the current project number and returns the definitions sorted by
		/// Number. A database null in no or name fails the direct casts with InvalidCastException.
		/// </summary>
		private RoomFunctionLevelDefinition[] RetrieveRoomLevelDimensions()
		{
			NpgsqlCommand command = new NpgsqlCommand(
				"SELECT * FROM room_function_structure_name WHERE project_id = :p_id", CSProject.CurrentInstance.Connection.Connection);
			command.Parameters.Add(new NpgsqlParameter("p_id", CSProject.CurrentInstance.Number));

			var list = new List<RoomFunctionLevelDefinition>();

			using (NpgsqlDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					list.Add(new RoomFunctionLevelDefinition((int)reader["no"], (string)reader["name"]));
				}
			}

			return list.OrderBy(d => d.Number).ToArray();
		}

		private RoomLevelsGraph RetrieveRoomLevelsDbGraph()
		{
			var attrs = levelBuilder.GetDefaultAttributeDefinitions();
			// AddUnique keeps the no_rooms definition from appearing twice if the defaults already
			// include it.
			attrs.AddUnique(levelBuilder.GetAttributeDefinition("no_rooms"));

			IList<RoomLevel> roomFunctions = levelBuilder.GetItems(attrs);
			return new RoomLevelsGraph(roomFunctions);
		}

		/// <summary>
		/// Loads database rooms with the default attributes plus any configured attributes not
		/// loaded by default, loads Revit rooms from all schedules, and matches the two sets.
		/// </summary>
		private void RefreshRooms(IRevitCommandData data)
		{
			roomsToBeImported.Clear();

			var attrsToRetrieve = CSProject.CurrentInstance.RoomBuilder.GetDefaultAttributeDefinitions();
			attrsToRetrieve.AddRange(attributeConfiguration.AllGaltenixAttributes.Where(a => !a.IsDefaultIncludedInLoad));
			IList<Room> roomsFromDb = CSProject.CurrentInstance.RoomBuilder.GetItems(attrsToRetrieve); ;
			IList<Autodesk.Revit.DB.Architecture.Room> roomsFromRevit = RevitUtils.GetRevitElements<Autodesk.Revit.DB.Architecture.Room>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data);

			var syncManager = new RevitSpatialElementSyncManager<Room>(attributeConfiguration, false);
			var syncResult = syncManager.SyncMatch(roomsFromDb, roomsFromRevit, data, false);

			roomsToBeImported.AddRange(syncResult.AllOnlyExternalApplication);

			RefreshGrouping();
		}

		/// <summary>
		/// Wraps each candidate room with the current level definitions, groups them by each
		/// level's number-and-name mode, pairs each group with a graph node, then notifies the list
		/// and re-evaluates the import command.
		/// </summary>
		private void RefreshGrouping()
		{
			roomLevelsToBeImported.Clear();

			var roomImportDefinitions = roomsToBeImported
				.Select(r => new ImportRoom(r, LevelsImportSettings.LevelImportDefinitions.ToArray())).ToList();

			var groupedByFunction = new GroupedRoomsContainer(
				LevelsImportSettings.LevelImportDefinitions.Select(
					lvl => lvl.SeparateNumberAndNameMode).ToArray(), roomImportDefinitions);

            FindLevelGraphNodeHelper = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(functionLevels, roomLevelsDbGraph.RootLevelNodes, new VirtualNodeCreator());

			roomLevelsToBeImported.AddRange(groupedByFunction.GroupedRooms.Select(groupOfRooms => new ImportedRoomLevelViewModel(FindLevelGraphNodeHelper.GetRoomLevelGraphNode(groupOfRooms), groupOfRooms.ImportedRooms.OfType<ImportRoom>())));

			OnPropertyChanged("ListCollection");
			ImportRoomsCommand.RaiseCanExecuteChanged();
		}

		private void ImportRooms()
		{
			RevitSpatialElementSyncManager<Room> syncManager = new RevitSpatialElementSyncManager<Room>(attributeConfiguration, true);
			// Progress is a whole percentage, for example step 3 of 12 gives 3 * 100 / 12 = 25,
			// and the importer is told to stop once IsCanceled becomes true.
			var importer = new RoomImporter(new CreateRoomInDbHelper(CSProject.CurrentInstance.RoomBuilder), new CreateRoomLevelInDbHelper(levelBuilder), syncManager)
			{
				OnNextStep = (step, totalSteps) => ReportProgress(step * 100 / totalSteps),
				Continue = () => IsCanceled == false
			};

			// The database transaction opens before the Revit one, and every failure path below
			// rolls back both of them.
			var nonRevitTransaction = CSProject.CurrentInstance.RawConnection.BeginTransaction();
            dataSource.BeginTransaction("Import rooms to galteNix");

		    try
		    {
                //Add or Update NAME Attribute Mapping
                AttributeConfigurationElement element =
		            attributeConfiguration.Elements.FirstOrDefault(
		                e =>
		                    e.ExternalAttributeDefinition != null &&
		                    e.ExternalAttributeDefinition.StringId == "BuiltInParameter.ROOM_NAME");

                // If no element maps ROOM_NAME, or its mapped attribute is read-only, a new
                // element mapping ROOM_NAME to the name attribute, toward the database, is added
                // to the configuration object in memory.
                if (element == null || element.GaltenixAttributeDefinition.IsReadOnly)
		        {
		            AttributeConfigurationElement createElement = attributeConfiguration.CreateNewElement();
                    createElement.ExternalAttributeDefinition = revitAttributeManager.GetAllExternalAttributeDefinitions().FirstOrDefault(d => d.StringId == "BuiltInParameter.ROOM_NAME");
		            createElement.GaltenixAttributeDefinition = roomBuilder.GetAttributeDefinition("name");
                    createElement.LoadValue("direction", AttributeConfigurationElementDirection.toGaltenix);
                    attributeConfiguration.Elements.Add(createElement);
                }

		        // Runs inside the Revit transaction, so a rollback also discards any parameters
		        // created here.
		        RevitUtilsExtensions.CreateInstanceSharedParameters(
                    attributeConfiguration, revitAttributeManager.Category, commandData.Document);

                string failReason;
                // Only levels marked ToBeImported are passed. A false result rolls back both sides
                // and returns before Close, so the window stays open.
                if (importer.ImportRooms(
                        roomLevelsToBeImported.Where(roomLevelVM => roomLevelVM.ToBeImported), out failReason) == false)
                {
                    nonRevitTransaction.Rollback();
                    dataSource.Rollback();

                    MessageBox.Show(string.Format("No rooms were imported. The reason is:\n\n{0}", failReason), "Aborting", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

		        // Regenerate runs inside the try block, so an exception from it rolls back both
		        // transactions.
		        dataSource.Regenerate();
		    }
		    catch (Exception)
		    {
                // Rethrows after the rollbacks, so Close is not reached.
                nonRevitTransaction.Rollback();
                dataSource.Rollback();
                throw;
		    }

		    bool commited;
		    try
		    {
		        // Revit commits before the database, so the database is committed only after the
		        // Revit commit returns true.
		        commited = dataSource.Commit();
		    }
		    catch (Exception)
		    {
		        nonRevitTransaction.Rollback();
		        throw;
		    }

            // A false return from the Revit commit rolls back the database side, so neither store
            // keeps the import.
            if (commited)
            {
                nonRevitTransaction.Commit();
                MessageBox.Show(string.Format("{0} rooms and {1} new room functions imported", importer.ImportedRoomsCount, importer.ImportedLevelsCount), "Success");
            }
            else
            {
                nonRevitTransaction.Rollback();
                MessageBox.Show("An error occurred when saving to Revit. No data imported", "Error");
            }

			// Reached after both a successful import and a failed Revit commit.
			Close();
		}

		/// <summary>
		/// Disabled while an import runs, when no level can be imported, or when the user lacks
		/// room rights.
		/// </summary>
		public bool CanImportRoomsExecute(object param)
		{
			if (IsRunning) return false;

			if (roomLevelsToBeImported.Any(level => level.CanBeImported) == false) return false;

			if (userCanImport)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// After the dialog closes, it takes the selected configuration and reloads rooms from both
        /// the database and Revit, because the configuration decides which attributes are loaded
        /// and matched.
        /// </summary>
        private void SelectAttributeConfiguration(object param)
        {
            var vm = new AttributeConfigurationSelectionViewModel(commandData, new AttributeConfigurationSelectionViewModel.Options { ShowRoomAttributeConfigs = true });
            DialogServiceBase.CommonDialogService.ShowDialog<Revit.Views.AttributeConfigurationSelectionWindow>(this, vm);
            attributeConfiguration = vm.RoomAttributeConfigs.SelectedConfiguration.Configuration;
            RefreshRooms(commandData);
            OnPropertyChanged("AttributeConfigurationName");
        }

        /// <summary>
        /// A cancel click during an import can run because the import pumps DoEvents, and setting
        /// IsCanceled makes the importer's Continue check return false.
        /// </summary>
        public void CancelImportRooms(object param)
		{
			IsCanceled = true;
			Close();
		}

		public bool IsRunning { get; private set; }

		public int Progress { get; private set; }

		/// <summary>
		/// DoEvents lets the progress bar redraw and lets a cancel click be handled between import
		/// steps.
		/// </summary>
		public void ReportProgress(int value)
		{
			Progress = value;
			OnPropertyChanged("Progress");
			WpfUtil.DoEvents();
		}

		public bool IsCanceled { get; private set; }
	}
}
