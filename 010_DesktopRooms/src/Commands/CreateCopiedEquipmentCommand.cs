/*
 * Replaces the selected rooms' equipment for one equipment list type with a copy of another room's
 * equipment. ReturningExecute opens a single-room picker filtered to rooms that have equipment of
 * that type and are not themselves selected. Callback confirms with the user, then copies through
 * the inherited Service into every selected room via the scope's Edit pipeline. Afterwards it
 * fires an after-edit event for the affected room equipment types. The hasUpdatedAtleastOne field
 * carries the result from Callback back to ReturningExecute.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Desktop.Rooms.RoomSearchDialog;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class CreateCopiedEquipmentCommand : EquipmentTransitionCommand
    {
        private readonly IUserPermission userPermission;
        private readonly GetMainWindow getMainWindow;
        private readonly EquipmentListType type;
        private readonly IUser user;
        private readonly IUserPreferenceService preferenceService;
        private readonly IProject project;
        private readonly ISqlExecuter executer;
        private readonly IMessageBoxService messageBox;
        private readonly IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        private readonly IDialogHelper dialogHelper;
        private readonly IListExporter listExporter;

        /// <summary>
        /// Reset at the start of each execution and set only after a successful copy;
        /// ReturningExecute returns this value.
        /// </summary>
        private bool hasUpdatedAtleastOne = false;

        public CreateCopiedEquipmentCommand(
            Mediator scope,
            IUserPermission userPermission,
            GetMainWindow getMainWindow,
            EquipmentListType type,
            IUser user,
            IEquipmentListService service,
            IUserPreferenceService preferenceService,
            IProject project,
            ISqlExecuter executer,
            IMessageBoxService messageBox,
            IInjectionFactory<IColumnBuilder<Room>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IRoomEquipmentTypeCache cache,
            IDialogHelper dialogHelper,
            IListExporter listExporter) : base(scope, type, user, service, cache)
        {
            this.userPermission = userPermission;
            this.getMainWindow = getMainWindow;
            this.type = type;
            this.user = user;
            this.preferenceService = preferenceService;
            this.project = project;
            this.executer = executer;
            this.messageBox = messageBox;
            this.columnBuilderFactory = columnBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.dialogHelper = dialogHelper;
            this.listExporter = listExporter;

            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_CREATE_COPIED_EQUIPMENT");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
                       {
                           new HasLimitedPermissionToEquipmentList(this.user, type)
                       };
        }

        /// <summary>
        /// Enabled when at least one selected room is not deleted; an empty selection gives false.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return this.Scope
                .For<Room>()
                .Selection
                .Get()
                .Any(r => !r.Deleted);
        }

        protected override bool ReturningExecute(object parameter)
        {
            hasUpdatedAtleastOne = false;

            // An empty selection returns false before any dialog opens.
            if (Scope.For<Room>().Selection.Get().AsList().Count == 0)
            {
                return false;
            }

            var mySelectedRoomIds = Scope.For<Room>().Selection.Get().Select(i => i.Id);
            // These are the named parameters for the SQL filter; equipmentListType fills the
            // :equipmentListType placeholder.
            var preFilter = new List<KeyValuePair<string, object>>()
                                {
                                    new KeyValuePair<string, object>("equipmentListType", type.Id),
                                    new KeyValuePair<string, object>("roomId", mySelectedRoomIds)
                                };
            // Keeps only rooms with at least one room_equipment_type row for this list type, so
            // every room offered has equipment of that type to copy.
            var onlyThoseRoomsWithEquipment = new DbFilter("((SELECT Count(equipment_list_type_id) FROM room_equipment_type WHERE room_equipment_type.room_id = room.id AND equipment_list_type_id=:equipmentListType) > 0)", preFilter);
            // Excludes the selected rooms themselves, so no target room can be picked as its own
            // source.
            var filter = DbFilter.For<Room>(w => w.Where(r => r.Id).NotIn(this.Scope.For<Room>().Selection.Get().Select(i => i.Id)));
            DbFilter filterMerged = onlyThoseRoomsWithEquipment.And(filter);
            SelectRoomDialog.RoomSingle(
                getMainWindow.Invoke(),
                Callback,
                preferenceService,
                executer,
                project,
                columnBuilderFactory,
                propertyMapperFactory,
                listExporter,
                dialogHelper,
                null,
                filterMerged);
            // The flag shows an update only if Callback has finished before RoomSingle returns.
            return hasUpdatedAtleastOne;
        }

        private void Callback(Room room)
        {
            // A null room ends the callback with no change and leaves the flag false.
            if (room == null)
            {
                return;
            }

            // Every selected room is passed to the copy as it stands.
            var roomsToUpdate = this.Scope.For<Room>().Selection.Get();
            // The warning is formatted with the source room's function number.
            if (!this.messageBox.Confirm(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING").FormatWith(room.RoomFunctionNumber), Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM")))
            {
                return;
            }

            // ExecuteMany applies Service.Copy from the chosen room, for this list type, to each
            // selected room. A false result returns and leaves the flag false.
            if (!this.Scope.For<Room>().Edit.ExecuteMany(
                roomsToUpdate, r => this.Service.Copy(room, this.type, r)))
            {
                return;
            }

            hasUpdatedAtleastOne = true;
            // Fires an after-edit notification for the updated rooms' equipment types, which
            // GetRoomEquipmentTypes collects from roomsToUpdate.
            this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(roomsToUpdate, true));
        }
    }
}
