/*
 * Opens the dialog for updating room data through a dialog request; the base class publishes a
 * room refresh event after execution.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
    public class RoomUpdateCommand : RoomImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public RoomUpdateCommand(Mediator scope, IUserPermission userPermission)
            : base(scope)
        {
            this.userPermission = userPermission;
        }

        public override string Title { get; } = Language.GetLang("LANG_IMPORT_ROOMCORE");

        protected override void ExecuteCore(object parameter)
        {
            // Only requests the dialog; no update is performed in this method.
            DialogRequest.Show<RequestUpdateRoomDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Only limited room permission is required here, whereas the other room import
            // commands require write permission.
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedRoomPermission(userPermission)
            };
        }
    }
}
