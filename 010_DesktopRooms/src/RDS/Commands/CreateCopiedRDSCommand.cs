/*
 * Lets the user pick one existing room that already has an RDS and copy it onto every selected,
 * non-deleted room. ExecuteCore first filters the room picker, then asks for the source room. It
 * then re-reads the selection as the targets, asks for confirmation, and hands the targets to the
 * lazily resolved RDS service inside the Room scope's ExecuteMany edit. Cancelling the picker or
 * declining the confirmation ends the command with no change.
 */
namespace Desktop.Rooms.RDS.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.CommonDialogs;

    using Domain;
    using Domain.Services.Rooms;

    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;

    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    /// <summary>
    /// The command for creating rooms as copied.
    /// </summary>
    public class CreateCopiedRDSCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly Lazy<ICommonRoomDialogs> roomDialog;
        private readonly IUserPermission userPermission;
        private readonly Lazy<IRoomRDSService> rdsService;
        private readonly IMessageBoxService messageBox;

        public CreateCopiedRDSCommand(
            Mediator scope,
            GetMainWindow getMainWindow,
            IUserPermission userPermission,
            IMessageBoxService messageBox,
            Lazy<ICommonRoomDialogs> roomDialog,
            Lazy<IRoomRDSService> rdsService)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.roomDialog = roomDialog;
            this.userPermission = userPermission;
            this.rdsService = rdsService;
            this.messageBox = messageBox;

            // CanExecuteCore reads the room selection and each room's Deleted flag, so
            // availability is refreshed on selection changes and on room item changes.
            this.RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            this.RefreshCanExecuteWhenSelectionChange<Room>();
            this.RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_CREATE_COPIED_RFP");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedRoomPermission(this.userPermission)
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // True as soon as one selected room is not deleted; deleted rooms are also dropped
            // from the targets later.
            return this.Scope.For<Room>().Selection.Get().Any(r => !r.Deleted);
        }

        protected override void ExecuteCore(object parameter)
        {
            // The picker offers only rooms whose RdsType is above None and which are not in the
            // current selection, so no target can be its own source; the Id list comes from the
            // unfiltered selection, so deleted selected rooms are excluded too.
            var filter = DbFilter.For<Room>(w => w
                .Where(r => r.RdsType)
                .IsGreaterThan(RDSStatus.None)
                .And(r => r.Id)
                .NotIn(this.Scope.For<Room>().Selection.Get().Select(i => i.Id)));

            var sourceRoom = this.roomDialog.Value.SelectSingle(this.getMainWindow(), optionalRoomFilter: filter);

            if (sourceRoom == null)
            {
                return;
            }

            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            if (this.messageBox.Confirm(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_SAME_AS_ROOM_WARNING", sourceRoom.FullName), Languages.Language.GetLang("LANG_CONFIRM")) == false)
            {
                return;
            }

            // ExecuteMany supplies the target list to the lambda, and CopyRDS gets it together
            // with the captured sourceRoom.
            this.Scope.For<Room>().Edit.ExecuteMany(rooms, targetRooms => this.rdsService.Value.CopyRDS(sourceRoom, targetRooms));
        }
    }
}
