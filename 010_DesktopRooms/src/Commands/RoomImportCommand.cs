/*
 * Opens the dialog for importing rooms from Excel by publishing a dialog request; the base class
 * publishes a room refresh event after execution. Write permission on rooms is required.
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
    public class RoomImportCommand : RoomImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public RoomImportCommand(Mediator scope, IUserPermission userPermission)
            : base(scope)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// The title is looked up once, when the command is constructed, not on each access.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_ROOMS_FROM_EXCEL");

        protected override void ExecuteCore(object parameter)
        {
            // Only requests the dialog; the import itself is not carried out in this method.
            DialogRequest.Show<RequestImportRoomDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteRoomPermission(userPermission)
            };
        }
    }
}
