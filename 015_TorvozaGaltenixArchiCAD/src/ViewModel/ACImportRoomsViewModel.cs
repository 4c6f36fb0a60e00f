/*
 * Imports rooms from ArchiCAD zones and adapts the shared room-import screen to them. ImportRooms
 * builds a sync manager, two persisters and a RoomImporter, then runs the import inside the
 * transaction service and a connection transaction. That transaction is rolled back when the
 * import reports failure or throws, and committed otherwise, before the counts are reported.
 * GetMissingRooms matches the project's database rooms against every zone in the model and returns
 * the zones that have no database counterpart. ChangeConfiguration opens an editor for the
 * room-to-zone attribute configuration and keeps the current configuration unless the edited one
 * is valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.AttributeConfiguration;
using Desktop.Rooms.ImportRooms.Model;
using Domain.Services.Rooms;
using Frontend.WPF.Dialogs;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.ORM.Persistence;
using Desktop.Rooms.ImportRooms.ViewModel;
using Integration.Concepts.AggregateOccurrences;
using IAttributeConfigurationEditViewModelFactory = Torvoza.Galtenix.ViewModel.IAttributeConfigurationEditViewModelFactory;
using AttributeConfigurationEditWindow = Torvoza.Galtenix.View.AttributeConfigurationEditWindow;


namespace Torvoza.Galtenix.ArchiCAD.ViewModel
{
    using Language = Languages.Language;
    public class ACImportRoomsViewModel : ImportRoomsViewModel
    {
        private readonly Domain.IProject project;
        /// <summary>
        /// Reads zones from the model: either every zone in the project or only the currently
        /// selected ones.
        /// </summary>
        private readonly IModelMethodsProvider<AcZoneItem> callbackHandler;
        private readonly ICanExecuteInTransaction transactionService;
        private readonly IExternalAttributeManager externalAttributeManager;
        private readonly DbItemBuilder<Domain.Room> roomBuilder;
        private readonly IAttributeConfigurationEditViewModelFactory attributeConfigurationEditViewModelFactory;

        public ACImportRoomsViewModel(
            Func<IAttributeConfiguration> getCurrentConfig,
            Domain.IProject project,
            IExternalAttributeManager externalAttributeManager,
            DbItemBuilder<Domain.Room> roomBuilder,
            DbItemBuilder<Domain.RoomLevel> levelBuilder,
            DbItemBuilder<Domain.RoomFunctionStructureName> functionStructureBuilder,
            Domain.IUserPermission currentUser,
            IModelMethodsProvider<AcZoneItem> callbackHandler,
            ICanExecuteInTransaction transactionService,
            IAttributeConfigurationEditViewModelFactory attributeConfigurationEditViewModelFactory) : base(getCurrentConfig, project, externalAttributeManager, levelBuilder, functionStructureBuilder, currentUser)
        {
            this.project = project;
            this.callbackHandler = callbackHandler;
            this.transactionService = transactionService;
            this.attributeConfigurationEditViewModelFactory = attributeConfigurationEditViewModelFactory;
            this.externalAttributeManager = externalAttributeManager;
            this.roomBuilder = roomBuilder;
        }

        /// <summary>
        /// Localized label shown wherever the base screen names the spatial items being imported.
        /// </summary>
        public override string SpatialItemName => Language.GetLang("LANG_AC_ZONES");

        /// <summary>
        /// Filter options are hidden for zone import.
        /// </summary>
        public override bool IsShownFilterOptions => false;

        /// <summary>
        /// The progress delegates are handed to RoomImporter, and the outcome is reported through
        /// exactly one of onImportFailed or onImportSucceeded, unless an exception escapes.
        /// </summary>
        protected override void ImportRooms(IEnumerable<ImportedRoomLevelViewModel> levelsToBeImported, Action<int, int> onNextStep, Func<bool> onContinueCheck, Action<string> onImportFailed, Action<int, int> onImportSucceeded)
        {
            // The sync manager is built from the configuration active at the time of the call, so
            // a configuration changed later only affects later imports.
            var syncManager = new ACSyncManager<AcZoneItem, Domain.Room>(AttributeConfiguration);

            var roomPersister = new DbItemPersister<Domain.Room>(null);
            var levelPersister = new DbItemPersister<Domain.RoomLevel>(null);
            var mapperBuilder = DbItemMapperBuilder.Create<Domain.Room>();
            // The stored preference is passed unchanged to RoomImporter.
            var disableEditNames = ProjectBase.CurrentInstance.AppData.GetPreferenceValueAsLogic("disable-edit-roomnames");
            var levelCreator = new CreateRoomLevelInDbHelper(ProjectBase.CurrentInstance, levelPersister);
            var roomImportManager = new RoomImporter( levelCreator, syncManager, AttributeConfiguration, roomPersister, mapperBuilder, disableEditNames)
            {
                OnNextStep = onNextStep,
                Continue = onContinueCheck
            };

            transactionService.ExecuteInTransaction("Import rooms to galteNix", () =>
            {
                // A connection-level transaction is opened inside the callback, so every database
                // write made by the importer is committed or rolled back as one unit.
                ProjectBase.CurrentInstance.Connection.BeginTransaction();
                try
                {
                    string warning;
                    // On failure the importer fills warning, which is passed to onImportFailed
                    // after the rollback.
                    if (!roomImportManager.ImportRooms(levelsToBeImported, out warning))
                    {
                        ProjectBase.CurrentInstance.Connection.Rollback();
                        onImportFailed(warning);
                        // Returns false only after the rollback and the failure callback have run.
                        return false;
                    }
                }
                catch (Exception)
                {
                    // Rolls back before rethrowing, so a failed import leaves no partial rooms or
                    // levels behind, and the exception still reaches the caller unchanged.
                    ProjectBase.CurrentInstance.Connection.Rollback();
                    throw;
                }
                // Reached only when ImportRooms returned true.
                ProjectBase.CurrentInstance.Connection.Commit();

                // The counts are read after the commit, so the success callback reports only data
                // that has actually been stored.
                var importedRoomsCount = roomImportManager.ImportedRoomsCount;
                var importedLevelCount = roomImportManager.ImportedLevelsCount;
                onImportSucceeded(importedRoomsCount, importedLevelCount);
                return true;
            });
        }
        /// <summary>
        /// The result contains zones with no matching room in the database, for example three model
        /// zones with one matched room give two missing items.
        /// </summary>
        protected override IEnumerable<ISpatialExternalItem> GetMissingRooms()
        {
            // Loads only this project's rooms, with values for every database attribute definition
            // in the current configuration.
            var dbRooms = roomBuilder.GetItems(AttributeConfiguration.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().ToList(),
                RoomFilters.FilterByProject(project.Id));

            // Zones are read with the same key definition that the sync manager uses to pair them
            // with rooms.
            var modelRooms = callbackHandler.GetModelItems(GetZoneOption.AllInProject, AttributeConfiguration.ExternalAttributeKeyDefinition);
            var syncManager = new ACSyncManager<AcZoneItem, Domain.Room>(AttributeConfiguration);
            var match = syncManager.Match(dbRooms, modelRooms, false);

            return match.AllOnlyExternalApplication;
        }
        /// <summary>
        /// Returns either the edited configuration or the unchanged current one, never null.
        /// </summary>
        protected override IAttributeConfiguration ChangeConfiguration()
        {

            var configurationDbReader = RoomAttributeConfigurationBuilder.GetBuilderWrite(ProjectBase.CurrentInstance);

            var configDocuments = configurationDbReader.AllConfigurations(externalAttributeManager).OfType<AttributeConfiguration>();
            var galtenixAttributes = configurationDbReader.GaltenixAttributeManager;

            // Selected zones are fetched only to decide whether the editor should warn that zone
            // properties are not shown.
            var selectedZones = callbackHandler.GetModelItems(GetZoneOption.Selected, AttributeConfiguration.ExternalAttributeKeyDefinition);
            var anyZoneSelected = selectedZones.Any();

            var editViewModel = attributeConfigurationEditViewModelFactory.Create(
                configDocuments,
                string.Empty,
                configurationDbReader,
                externalAttributeManager,
                galtenixAttributes,
                "Room <-> Zone configuration",
                false,
                Language.GetLang("LANG_ARCHICAD_PARAMETER"),
                null,
                null,
                null,
                !anyZoneSelected ? Language.GetLang("LANG_WARNING_ZONE_PROPERTIES_NOT_SHOWN") : null);
            

            var dialog = new AttributeConfigurationEditWindow();
            // The call is modal, so the selection is read only after the window closes.
            DialogHelper.ShowDialog(dialog, editViewModel, true);

            var configData = editViewModel.SelectedAttributeConfiguration.Configuration;

            // An invalid edited configuration is discarded and the current one is returned
            // instead.
            if (!configData.IsValid)
            {
                return AttributeConfiguration;
            }
            return configData;
        }
    }
}
