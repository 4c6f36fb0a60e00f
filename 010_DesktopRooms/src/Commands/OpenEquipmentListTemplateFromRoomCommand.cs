/*
 * Opens the room-template dialog on its equipment-list tab for the equipment list type given at
 * construction. The command is enabled when the room selection is non-empty and some selected room
 * has an equipment-type entry for that list type. Execution looks up that entry on the first
 * selected room, loads the linked template through the builder and publishes a dialog request. It
 * does nothing when no template is linked, and it declares no minimum permissions.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Desktop.Common.Dialogs;
using Frontend.Infrastructure.Commands;
using Domain;

namespace Desktop.Rooms.Commands
{
    public class OpenEquipmentListTemplateFromRoomCommand : DesktopCommand
    {
        private readonly DbItemBuilder<RoomTemplate> builder;
        private readonly EquipmentListType equipmentListType;

        public override string Title { get; } = Languages.Language.GetLang("LANG_OPEN_ROOM_TEMPLATE");

        public OpenEquipmentListTemplateFromRoomCommand(
            Mediator scope,
            DbItemBuilder<RoomTemplate> builder,
            EquipmentListType equipmentListType)
            : base(scope)
        {
            this.builder = builder;
            this.equipmentListType = equipmentListType;
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selectedRooms = Scope.For<Room>().Selection.Get();
            if (!selectedRooms.Any())
            {
                return false;
            }

            var templatesForRooms =
                from room in selectedRooms
                from p in room.RoomEquipmentTypes
                where p.EquipmentListTypeId == equipmentListType.Id
                select p.EquipmentListTypeId;
            // The query keeps only ids equal to the configured id, so Distinct yields one value
            // when at least one selected room has a matching entry and none when no room does.
            // Count() == 1 therefore means that some selected room carries this list type.
            return templatesForRooms.Distinct().Count() == 1;
        }

        protected override void ExecuteCore(object parameter)
        {
            var bodyTemplate = GetRoomTemplate();
            if (bodyTemplate == null)
            {
                return;
            }

            var dialogRequest = new RequestRoomDialog<RoomTemplate>(
                bodyTemplate,
                null,
                RoomDialogTabType.EquipmentList,
                this.equipmentListType.Id);

            Messenger.GlobalMessenger.Publish(dialogRequest);
        }

        private RoomTemplate GetRoomTemplate()
        {
            var room = Scope.For<Room>().Selection.Get().First();
            // Only the first selected room is consulted. If it has no matching entry, or its entry
            // has RoomTemplateId 0, null is returned and ExecuteCore ends without publishing a
            // dialog.
            var template = room.RoomEquipmentTypes.FirstOrDefault(i => i.EquipmentListTypeId == equipmentListType.Id);
            if (template == null || template.RoomTemplateId == 0)
            {
                return null;
            }

            return builder.GetItem(template.RoomTemplateId);
        }
    }
}
