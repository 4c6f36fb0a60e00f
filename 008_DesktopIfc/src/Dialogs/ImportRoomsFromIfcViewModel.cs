/*
 * Imports IFC spaces as rooms into the current project, on top of the shared room import dialog.
 * The constructor takes the room handler of the currently connected external data source. Its
 * attribute manager goes to the base class, and the handler itself is kept for matching. A
 * SyncManager built over the attribute configuration is handed to the importer. ImportRooms runs a
 * RoomImporter inside one SQL transaction and reports either an error or the imported counts
 * through callbacks. GetMissingRooms lists model spaces that have no database counterpart, and
 * ChangeConfiguration lets the user edit the room configuration and reload it.
 */
using System;
using System.Collections.Generic;
using Desktop.Rooms.ImportRooms.ViewModel;
using Desktop.Rooms.ImportRooms.Model;
using Domain.Services.Rooms;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Ifc;
using Integration.Ifc.Room;
using System.Linq;
using Infrastructure.Data;
using Integration.Desktop;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts;
using Desktop.Ifc.AttributeConfigurations;
using Integration.Ifc.Configuration;
using Infrastructure.ORM.Persistence;
using Infrastructure.Preferences;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Frontend.WPF.Services;

namespace Desktop.Ifc.Dialogs
{
    public class ImportRoomsFromIfcViewModel : ImportRoomsViewModel
    {
        private readonly IProject project;
        private readonly ISqlConnection sqlConnection;
        private readonly IDbItemPersister<Room> roomPersister;
        private readonly IDbItemPersister<RoomLevel> levelPersister;
        private readonly IDbPreferenceService preferenceService;
        private readonly DbItemBuilder<Room> roomBuilder;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IExternalObjectHandler<Room, IExternalRoom> ifcHandler;
        private readonly Integration.Desktop.SyncManager<IExternalRoom, Room> syncManager;
        private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;
        private readonly IRoomIfcConfigurationManager configProvider;

        /// <summary>
        /// Built by ImportRoomsFromIfcCommand once the registry is connected to a model file: the
        /// model's room handler gives the spaces, their attributes and the matching.
        /// </summary>
        public ImportRoomsFromIfcViewModel(IProject project, ISqlConnection sqlConnection, IDbItemPersister<Room> roomPersister, IDbItemPersister<RoomLevel> levelPersister,
            IDbPreferenceService preferenceService, DbItemBuilder<Room> roomBuilder, DbItemBuilder<RoomLevel> levelBuilder, DbItemBuilder<RoomFunctionStructureName> functionStructureBuilder,
            IUserPermission userPermission, ISqlExecuter executer, IMessageBoxService messageBoxService, IExternalDataSourceRegistry dataSourceRegistry,
            Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog, IRoomIfcConfigurationManager configProvider)
            : base(configProvider.GetConfiguration, project, RoomHandler(dataSourceRegistry).ExternalAttributeManager, levelBuilder, functionStructureBuilder, userPermission)
        {
            this.project = project;
            this.sqlConnection = sqlConnection;
            this.roomPersister = roomPersister;
            this.levelPersister = levelPersister;
            this.preferenceService = preferenceService;
            this.roomBuilder = roomBuilder;
            this.dataSourceRegistry = dataSourceRegistry;
            this.openConfigurationDialog = openConfigurationDialog;
            this.configProvider = configProvider;
            // This is a second call to the static helper, because the base constructor got its own
            // call for the attribute manager. This one is kept for matching in GetMissingRooms.
            ifcHandler = RoomHandler(dataSourceRegistry);
            // The current data source's name is captured once, at construction.
            syncManager = new Integration.Desktop.SyncManager<IExternalRoom, Room>(AttributeConfiguration, userPermission, executer, messageBoxService, dataSourceRegistry.GetCurrent().Name);
        }

        /// <summary>
        /// It is static so it can be called in the base-constructor argument list, before any
        /// instance field is assigned.
        /// </summary>
        private static IExternalObjectHandler<Room, IExternalRoom> RoomHandler(IExternalDataSourceRegistry dataSourceRegistry) =>
            dataSourceRegistry.GetCurrent().GetObjectHandler<Room, IExternalRoom>();

        public override string SpatialItemName => Languages.Language.GetLang("LANG_IFC_SPACES");

        public override bool IsShownFilterOptions => false;

        protected override void ImportRooms(IEnumerable<ImportedRoomLevelViewModel> levelsToBeImported, Action<int, int> onNextStep,
            Func<bool> onContinueCheck, Action<string> onImportFailed, Action<int, int> onImportSucceeded)
        {
            // Read from the database preferences, with false when nothing is stored, and passed on
            // to RoomImporter.
            var disableEditRoomNames = preferenceService.GetPreference<bool>("disable-edit-roomnames", false);
            var importer = new RoomImporter(new CreateRoomLevelInDbHelper(project, levelPersister), syncManager, AttributeConfiguration, roomPersister, roomBuilder, disableEditRoomNames)
            {
                OnNextStep = onNextStep,
                Continue = onContinueCheck
            };
            // A false result or an exception rolls the transaction back, and Commit is reached
            // only after ImportRooms returned true.
            sqlConnection.BeginTransaction();
            try
            {
                if (!importer.ImportRooms(levelsToBeImported, out string errorMessage))
                {
                    sqlConnection.Rollback();
                    // The rollback happens before the callback, so the failure is reported only
                    // after the transaction is undone.
                    onImportFailed(errorMessage);
                    return;
                }
            }
            catch (Exception)
            {
                sqlConnection.Rollback();
                // Rethrows after the rollback so the caller still sees the original exception.
                throw;
            }
            sqlConnection.Commit();
            // The counts are read after the commit and passed to onImportSucceeded in order, rooms
            // first and then levels.
            var importedRoomsCount = importer.ImportedRoomsCount;
            var importedLevelsCount = importer.ImportedLevelsCount;
            onImportSucceeded(importedRoomsCount, importedLevelsCount);
        }

        protected override IEnumerable<ISpatialExternalItem> GetMissingRooms()
        {
            // Loads the project's rooms with all database attributes of the current configuration
            // as input to matching.
            var rooms = roomBuilder.GetItems(AttributeConfiguration.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().ToList(),
                RoomFilters.FilterByProject(project.Id));
            var match = ifcHandler.GetMatchResult(rooms);
            // Only the match's external-only side is returned, so rooms that exist only in the
            // database are not listed.
            return match.AllOnlyExternalApplication;
        }

        protected override IAttributeConfiguration ChangeConfiguration()
        {
            // Opens the room configuration dialog first, then reloads the configurations so edits
            // made there are picked up.
            openConfigurationDialog.Value.OpenIfcConfiguration(IfcConfigurationType.Room);
            configProvider.ReloadConfigurations();

            (dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();

            // Hands the reloaded configuration back to the base class.
            return configProvider.GetConfiguration();
        }
    }
}
