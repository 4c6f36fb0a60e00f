/*
 * Synchronizes room data between the database and the connected IFC model, for all rooms, the
 * selected level or the selected rooms. The constructor gets the room handler of the current data
 * source and reads the Mediator selection once into SynchronizeRoomWithIfcOptions. It turns those
 * options into filters and restores the direction checkboxes from user preferences. Execute loads
 * rooms for the chosen filter, matches them against the model and hands the linked pairs to
 * SyncService together with the direction flags. It then saves the flags per project and closes
 * the dialog.
 */
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Integration.Ifc.Model;
using Domain;
using Domain.Services.Rooms;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Integration.Ifc.Room;
using Integration.Desktop;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts;
using Infrastructure.ORM.Attribute;
using Infrastructure.Preferences;
using Frontend.WPF.Services;
using Infrastructure.Data;

namespace Desktop.Ifc.Dialogs
{
    public class SynchronizeRoomWithIfcViewModel : SynchronizeWithIfcViewModel
    {
        private const string UpdateModelKey = "ifc-roomsync-update-model";
        private const string UpdateDbKey = "ifc-roomsync-update-db";

        private readonly IExternalObjectHandler<Domain.Room, IExternalRoom> ifcHandler;
        private readonly Integration.Desktop.SyncManager<IExternalRoom, Domain.Room> syncManager;
        private readonly IDbItemBuilder<Domain.Room> roomReader;
        private readonly ReadOnlyList<DbAttributeDefinition> attributes;
        private readonly IUserPreferenceService preference;
        private readonly IUserPermission userPermission;

        public SynchronizeRoomWithIfcViewModel(Mediator scope, IExternalDataSourceRegistry externalDataSourceProvider,
            IDbItemBuilder<Domain.Room> roomReader, IUserPreferenceService preference, IUserPermission userPermission, IMessageBoxService messageBoxService,
            ISqlExecuter executer)
            : base(new SynchronizeWithIfcView())
        {
            var current = externalDataSourceProvider.GetCurrent();
            ifcHandler = current.GetObjectHandler<Domain.Room, IExternalRoom>();

            this.roomReader = roomReader;
            this.preference = preference;
            this.userPermission = userPermission;

            var configuration = ifcHandler.AttributeConfiguration;
            
            ConfigName = Languages.Language.GetLang("LANG_USING_CONFIGURATION") + " " + configuration.Name;
            
            // When several levels are selected, only the first one is used.
            var levelToSync = scope.For<RoomLevel>().Selection.Get().FirstOrDefault();
            var selectedRooms = scope.For<Domain.Room>().Selection.Get().Select(r => r.Id).ToList();
            
            syncManager = new Integration.Desktop.SyncManager<IExternalRoom, Domain.Room>(configuration, userPermission, executer, messageBoxService, current.Name);

            // With no selected level the id falls back to 0, but ShowSelectedRoomLevel is then
            // false, so the level option is never offered.
            var options = new SynchronizeRoomWithIfcOptions
            {
                ShowSelectedRooms = selectedRooms.Any(),
                SelectedRoomsIds = selectedRooms,

                ShowSelectedRoomLevel = levelToSync != null,
                RoomLevelId = levelToSync?.Id ?? 0,

                AttributesToSync = configuration.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>().AsReadOnly(),
                ConfigName = configuration.Name
            };

            attributes = options.AttributesToSync;
            
            SetupRoomOptions(options);

            // This needs write rights on rooms. Without them the flag is forced off whatever was
            // saved, and it defaults to true when nothing is stored.
            UpdateGaltenix = CanUpdateGaltenix && preference.GetPreferenceBool(UpdateDbKey, true);
            UpdateModel = CanUpdateModel && preference.GetPreferenceBool(UpdateModelKey, true);
        }

        public bool CanUpdateGaltenix => userPermission.RoomRights.HasWritePermission();
        public bool CanUpdateModel => true;

        public SyncMatchResult<IExternalRoom, Domain.Room> RoomMatch { get; set; }
        public SynchronizeWithRoomOption SelectedFilter { get; set; }
        public List<SynchronizeWithRoomOption> Filters { get; set; }
        public List<int> SelectedRoomIds { get; set; }
        public int SelectedRoomLevelId { get; set; }
        
        protected override void Execute()
        {
            // UpdateModel is passed on as UpdateFunctionProgram.
            var options = new SyncOptions
            {
                UpdateGaltenixFromIfc = UpdateGaltenix,
                UpdateFunctionProgram = UpdateModel
            };

            var rooms = GetRoomsToSync();
            RoomMatch = ifcHandler.GetMatchResult(rooms);

            // The loop over pairs runs inside SyncService, with this view model passed as its
            // argument. If it throws, the preferences below are not saved and the dialog stays
            // open.
            new SyncService(options, RoomMatch.Linked, syncManager).Sync(this);

            preference.SetUserProjectPreferenceValue(UpdateModelKey, UpdateModel);
            preference.SetUserProjectPreferenceValue(UpdateDbKey, UpdateGaltenix);

            DialogResult = true;
            Close();
        }

        private IEnumerable<Domain.Room> GetRoomsToSync()
        {
            // SelectedFilter is never null here, because SetupRoomOptions always adds the All
            // option.
            switch (SelectedFilter.SyncType)
            {
                case SynchronizeWithRoomType.All:
                    // All uses an empty filter, so no restriction is added here.
                    return roomReader.GetItems(attributes, DbFilter.Empty);
                case SynchronizeWithRoomType.RoomLevel:
                    return roomReader.GetItems(attributes, RoomFilters.FilterByLevel(SelectedRoomLevelId));
                case SynchronizeWithRoomType.Selected:
                    // Matches rooms whose id is among the ids captured at construction.
                    return roomReader.GetItems(attributes, DbFilter.For<Domain.Room>(x => x.Where(r => r.Id).In(SelectedRoomIds)));
                default:
                    return new List<Domain.Room>();
            }
        }

        /// <summary>
        /// Order matters, because the last option added becomes the default: selected rooms win
        /// over the level, and the level wins over All. For example, a level plus two selected
        /// rooms gives All, RoomLevel, Selected, with Selected preselected.
        /// </summary>
        private void SetupRoomOptions(SynchronizeRoomWithIfcOptions options)
        {
            Filters = new List<SynchronizeWithRoomOption>
            {
                new SynchronizeWithRoomOption(SynchronizeWithRoomType.All)
            };

            if (options.ShowSelectedRoomLevel)
            {
                // The id is copied only when the option is offered; otherwise SelectedRoomLevelId
                // stays 0.
                SelectedRoomLevelId = options.RoomLevelId;
                Filters.Add(new SynchronizeWithRoomOption(SynchronizeWithRoomType.RoomLevel));
            }
            if (options.ShowSelectedRooms)
            {
                SelectedRoomIds = options.SelectedRoomsIds;
                Filters.Add(new SynchronizeWithRoomOption(SynchronizeWithRoomType.Selected));
            }

            SelectedFilter = Filters.Last();
        }
    }
}
