/*
 * Copies chosen RDS fields from one source room to every selected, non-deleted room. ExecuteCore
 * runs three user steps in a fixed order: pick the fields, pick the source room through a filtered
 * room picker, then confirm the overwrite. If a step comes back empty, cancelled or declined, the
 * command returns before ExecuteMany is reached. Unlike the full-copy command, the RDS service is
 * injected directly, and CanExecuteCore calls it for every selected room.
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
    using Domain.DynGui;
    using Domain.Services.Rooms;

    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;

    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    /// <summary>
    /// Command for copying single RDS parts from one person to many.
    /// </summary>
    public class CreateCopiedRDSPartsCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly Lazy<ICommonRoomDialogs> roomDialog;
        private readonly IUserPermission userPermission;
        private readonly IRoomRDSService rdsService;
        private readonly IMessageBoxService messageBox;

        public CreateCopiedRDSPartsCommand(
            Mediator scope,
            GetMainWindow getMainWindow,
            IUserPermission userPermission,
            IMessageBoxService messageBox,
            Lazy<ICommonRoomDialogs> roomDialog,
            IRoomRDSService rdsService)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.roomDialog = roomDialog;
            this.userPermission = userPermission;
            this.rdsService = rdsService;
            this.messageBox = messageBox;

            this.RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            this.RefreshCanExecuteWhenSelectionChange<Room>();
            this.RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_CREATE_COPIED_PARTS_RFP");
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
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            // Needs at least one non-deleted selected room, and CanCopyPartsTo must accept every
            // one of them; one rejected room disables the whole command. For example, three
            // selected rooms with one deleted are checked as two.
            return rooms.Any() && rooms.All(r => this.rdsService.CanCopyPartsTo(r));
        }

        protected override void ExecuteCore(object parameter)
        {
            // Same source rule as the full copy: RdsType above None and Id not among the selected
            // rooms, deleted ones included.
            var filter = DbFilter.For<Room>(w => w
                .Where(r => r.RdsType)
                .IsGreaterThan(RDSStatus.None)
                .And(r => r.Id)
                .NotIn(this.Scope.For<Room>().Selection.Get().Select(i => i.Id)));

            // An empty field selection ends the command before the source room picker ever opens.
            var fieldsToCopy = this.roomDialog.Value.SelectRdsFields(this.getMainWindow(), "LANG_CHOOSE_SPESIFICATION_TO_COPY");

            if (!fieldsToCopy.Any())
            {
                return;
            }

            var sourceRoom = this.roomDialog.Value.SelectSingle(this.getMainWindow(), optionalRoomFilter: filter);

            if (sourceRoom == null)
            {
                return;
            }

            // Targets are read again after the dialogs and use the same non-deleted filter as
            // CanExecuteCore.
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            if (this.messageBox.Confirm(Languages.Language.GetLang("LANG_CONFIRM_OVERWRITE_DATA", sourceRoom.FullName), Languages.Language.GetLang("LANG_CONFIRM")) == false)
            {
                return;
            }

            // fieldsToCopy and sourceRoom are captured from the dialogs; ExecuteMany supplies the
            // target rooms.
            this.Scope.For<Room>().Edit.ExecuteMany(rooms, targetRooms => this.rdsService.CopyRDSParts(sourceRoom, fieldsToCopy, targetRooms));
        }
    }
}
