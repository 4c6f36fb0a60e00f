/*
 * Deletes the room data sheet of the selected rooms after the user confirms. Availability is
 * re-evaluated on room level or room selection changes and on room edits. Execution sends every
 * selected room whose status is not NoRds as one batch to the service, inside the room edit
 * operation.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.RDS.Commands
{
    public class DeleteRDSCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Lazy, so the service is only created when ExecuteCore first runs a deletion, not when
        /// the command is built.
        /// </summary>
        private readonly Lazy<IRoomRDSService> rdsService;
        private readonly IMessageBoxService messageBox;

        public DeleteRDSCommand(Mediator scope, IUserPermission userPermission, Lazy<IRoomRDSService> rdsService, IMessageBoxService messageBox) : base(scope)
        {
            this.userPermission = userPermission;
            this.rdsService = rdsService;
            this.messageBox = messageBox;
            RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            RefreshCanExecuteWhenSelectionChange<Room>();
            RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title => Language.GetLang("LANG_DELETE_RFP");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastLimitedRoomPermission(userPermission) };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled when at least one selected room is both not deleted and has some RDS; e.g. a
            // deleted room plus a NoRds room leaves it disabled.
            return Scope.For<Room>().Selection.Get().Any(r => !r.Deleted && r.RdsType != RDSStatus.NoRds);
        }

        protected override void ExecuteCore(object parameter)
        {
            var confirmed = messageBox.Confirm(Language.GetLang("LANG_CONFIRM_DELETE_RFP"), Language.GetLang("LANG_DELETE_RFP"));

            if (!confirmed)
            {
                return;
            }
            
            // Filters only on RDS status, so a selected room that is deleted but still has an RDS
            // is also passed to DeleteRDS.
            var roomsWithRds = Scope.For<Room>().Selection.Get().Where(i => i.RdsType != RDSStatus.NoRds);

            Scope.For<Room>().Edit.ExecuteMany(roomsWithRds, (roomsToDelete) => rdsService.Value.DeleteRDS(roomsToDelete));
        }
    }
}
