/*
 * Revit-side import view model that moves spatial elements from the Revit model into the project
 * database. GetMissingRooms reads the project's rooms from the database and gets Revit elements
 * through the injected delegate. It optionally drops unplaced elements and those in secondary
 * design options, then sync-matches both sets and returns what the match reports as only on the
 * external side. ImportRooms runs a RoomImporter inside a database transaction and a Revit
 * transaction opened together, and commits the database only after the Revit commit succeeds.
 * ChangeConfiguration shows a selection dialog and returns the chosen room or space configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Desktop.Rooms.ImportRooms.Model;
using Desktop.Rooms.ImportRooms.ViewModel;
using Domain;
using Domain.Services.Rooms;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Desktop;
using Languages;
using Torvoza.Galtenix.Classes;
using Room = Domain.Room;
using RoomLevel = Domain.RoomLevel;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Space;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration;
using Attribute = Infrastructure.ORM.Attribute.DbAttributeDefinition;

namespace Torvoza.Galtenix.Revit.ImportRooms
{
    using IProject = Domain.IProject;
    using Language = Languages.Language;
    public class RevitImportRoomsViewModel : ImportRoomsViewModel
    {
        private readonly IProject project;
        /// <summary>
        /// Wraps the Revit document of the command data; it is built in the constructor and carries
        /// the Revit transaction used by ImportRooms.
        /// </summary>
        private readonly IExternalDataSource dataSource;
        private readonly IRevitCommandData commandData;
        private readonly ISpatialElementAttributeManager revitAttributeManager;
        /// <summary>
        /// Supplies the Revit elements to compare against, for example
        /// ImportSpacesCommand.GetSpaces.
        /// </summary>
        private readonly Func<IRevitCommandData, IEnumerable<SpatialElement>> getRevitElements;
        private readonly DbItemMapperBuilder<Room> roomBuilder;
        private readonly TargetSpatialElement target;

        public RevitImportRoomsViewModel(IRevitCommandData commandData, Func<IAttributeConfiguration> getCurrentConfig, IProject project,
            ISpatialElementAttributeManager externalAttributeManager,
            Func<IRevitCommandData, IEnumerable<SpatialElement>> getRevitElements,
            TargetSpatialElement target,
            DbItemBuilder<RoomLevel> levelBuilder, DbItemBuilder<RoomFunctionStructureName> functionStructureBuilder, IUserPermission currentUser) 
            : base(getCurrentConfig, project, externalAttributeManager, levelBuilder, functionStructureBuilder, currentUser)
        {
            // Throws before the document is read on the next line, so a null argument fails here
            // with a clear exception.
            this.commandData = commandData ?? throw new ArgumentNullException(nameof(commandData));
            dataSource = new RevitExternalDataSource(this.commandData.Document);
            revitAttributeManager = externalAttributeManager;
            this.project = project;
            roomBuilder = new DbItemMapperBuilder<Room>();
            this.getRevitElements = getRevitElements;
            this.target = target;
        }

        /// <summary>
        /// Only the Room target gets the rooms label; every other target gets the spaces label.
        /// </summary>
        public override string SpatialItemName => target == TargetSpatialElement.Room ?
            Language.GetLang("LANG_ROOMS") : Language.GetLang("LANG_SPACES");
        public override bool IsShownFilterOptions => true;

        protected override void ImportRooms(IEnumerable<ImportedRoomLevelViewModel> levelsToBeImported, 
            Action<int, int> onNextStep, Func<bool> onContinueCheck, Action<string> onImportFailed, Action<int, int> onImportSucceeded)
        {
            // Built per import from the configuration active at that moment, so a configuration
            // changed earlier in the dialog is used.
            var syncData = new RevitSpatialElementSyncManager<Room>(AttributeConfiguration);
            var roomPersister = new DbItemPersister<Room>();
            var levelPersister = new DbItemPersister<RoomLevel>();
            var roomMapperBuilder = DbItemMapperBuilder.Create<Room>();

            // Project preference passed to the importer.
            var disableEditRoomNames = ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("disable-edit-roomnames");

            var helper = new CreateRoomLevelInDbHelper(Project.CurrentInstance, levelPersister);
            // The importer reports progress through the step callback and asks the continue check
            // whether to go on.
            var roomImporter = new RoomImporter(helper, syncData, AttributeConfiguration, roomPersister, roomMapperBuilder, disableEditRoomNames)
            {
                OnNextStep = onNextStep,
                Continue = onContinueCheck
            };
            
            // Both transactions are opened before any work, so any failure below can roll back
            // both the database and the Revit changes.
            Project.CurrentInstance.Connection.BeginTransaction();
            dataSource.BeginTransaction(Language.GetLang("LANG_IMPORT_ROOMS_TO_GALTENIX"));
            try
            {
                // Runs inside the Revit transaction, so a rollback also undoes the shared
                // parameters created here.
                AttributeConfiguration.CreateInstanceSharedParameters(revitAttributeManager.Category, commandData.Document);
                // When the importer reports failure, both sides are rolled back and the error goes
                // to onImportFailed; the success callback is not called.
                if (!roomImporter.ImportRooms(levelsToBeImported, out var error))
                {
                    Project.CurrentInstance.Connection.Rollback();
                    dataSource.Rollback();
                    onImportFailed(error);
                    return;
                }
            }
            catch (Exception)
            {
                // Rolls back both sides and then rethrows, so the caller still sees the original
                // exception.
                Project.CurrentInstance.Connection.Rollback();
                dataSource.Rollback();
                throw;
            }
            
            // Save information to Revit
            dataSource.Regenerate();
            // The database is committed only when the Revit commit succeeds. When it fails, the
            // database is rolled back and a message box is shown instead of calling either
            // callback.
            if (dataSource.Commit())
            {
                // Successfully saved to project
                Project.CurrentInstance.Connection.Commit();
                // Counts kept by the importer during this run.
                var roomsImported = roomImporter.ImportedRoomsCount;
                var levelsImported = roomImporter.ImportedLevelsCount;
                onImportSucceeded(roomsImported, levelsImported);
            }
            else
            {
                Project.CurrentInstance.Connection.Rollback();
                MessageBox.Show(Language.GetLang("LANG_AN_ERROR_OCCURRED_WHEN_SAVING_TO_REVIT"), Language.GetLang("LANG_ERROR"));
            }
        }

        protected override IEnumerable<ISpatialExternalItem> GetMissingRooms()
        {
            // Reads only this project's rooms, loading every database attribute of the current
            // configuration so the sync match can compare them.
            var rooms = roomBuilder.GetItems(AttributeConfiguration.AllGaltenixDbAttributes.OfType<Attribute>().ToList(), 
                RoomFilters.FilterByProject(project.Id));

            var revitMissingRooms = getRevitElements(commandData);
            
            // With OnlyPlaced set, elements with a null Location are dropped.
            if (OnlyPlaced)
                revitMissingRooms = revitMissingRooms.Where(r => r.Location != null);
            
            // Elements with no design option are kept; only those in secondary options are
            // dropped.
            if (OnlyPrimaryDesignOption)
                revitMissingRooms = revitMissingRooms.Where(r => r.DesignOption == null
                                                             || r.DesignOption.IsPrimary);
            
            // Matches database rooms against the filtered Revit elements; the returned set is the
            // match's AllOnlyExternalApplication list.
            var syncData = new RevitSpatialElementSyncManager<Room>(AttributeConfiguration);
            var result = syncData.SyncMatch(rooms, revitMissingRooms, commandData);

            return result.AllOnlyExternalApplication;
        }

        protected override IAttributeConfiguration ChangeConfiguration()
        {
            // Shows room or space configurations according to the target; the remaining
            // dependencies come from the DI container.
            var attributeSelectionViewModel = new AttributeConfigurationSelectionViewModel(commandData,
                target == TargetSpatialElement.Room ? ShowConfigOptions.Rooms : ShowConfigOptions.Spaces, 
                Frontend.Infrastructure.DI.Container.Instance.Get<IAttributeConfigurationGrouper>(),
                Frontend.Infrastructure.DI.Container.Instance.Get<Addins.Syncing.ICategorySelectionRegistryPersister>(),
                Frontend.Infrastructure.DI.Container.Instance.Get<Integration.Concepts.Configurations.IAttributeConfigurationFactory>(),
                ProjectBase.CurrentInstance.CurrentUser, 
                Frontend.Infrastructure.DI.Container.Instance.Get<Lazy<Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory>>(),
                ProjectBase.CurrentInstance.Cache);
            
            Frontend.WPF.Dialogs.DialogServiceBase.CommonDialogService.ShowDialog<Views.AttributeConfigurationSelectionWindow>(this, attributeSelectionViewModel);

            // Reads the selection after the modal dialog closes; with nothing selected the
            // current configuration stays.
            return target == TargetSpatialElement.Room ? 
                attributeSelectionViewModel.RoomAttributeConfigs.SelectedConfiguration?.Configuration ?? AttributeConfiguration
                : attributeSelectionViewModel.SpaceAttributeConfigs.SelectedConfiguration?.Configuration ?? AttributeConfiguration;
        }
    }
}
