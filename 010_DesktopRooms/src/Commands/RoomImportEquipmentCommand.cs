/*
 * A room command that, when run, only requests the room equipment import dialog, and declares
 * limited equipment permission as its minimum, checked through the injected user permission.
 */
using System.Collections.Generic;

using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;

using Domain;

using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
    public class RoomImportEquipmentCommand : RoomImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        /// <summary>
        /// The initializer runs once per instance during construction, so the title text is fetched
        /// by this key then and not on each read.
        /// </summary>
        public override string Title { get; } = Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_OR_UPDATE_ROOM_EQUIPMENT_FROM_EXCEL");

        public RoomImportEquipmentCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The parameter is ignored.
            DialogRequest.Show<RequestImportRoomEquipmentDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A new list is built on each call.
            return new List<IStaticPermissionCheck> { new HasAtLeastLimitedEquipmentPermission(userPermission) };
        }
    }
}
