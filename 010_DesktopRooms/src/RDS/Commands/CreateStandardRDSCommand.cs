/*
 * Converts selected, non-deleted rooms to a standard RDS taken from a room template.
 * CanExecuteCore allows this only when all such rooms share RdsType None or all share Derived.
 * Rooms without an RDS get a template from the picker with no confirmation. Derived rooms skip the
 * picker, require confirmation, and keep the template id stored on the first room. The chosen id
 * and the targets then go to the lazily resolved service through ExecuteMany.
 */
namespace Desktop.Rooms.RDS.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.CommonDialogs;
    using Desktop.Common.DialogServices.DialogConfigurations;

    using Domain;
    using Domain.Services.Rooms;

    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;

    /// <summary>
    /// The create standard rds command.
    /// </summary>
    public class CreateStandardRDSCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly Lazy<IRoomRDSService> rdsService;
        private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;
        private readonly IMessageBoxService messageBox;

        public CreateStandardRDSCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IRoomRDSService> rdsService,
            Lazy<ICommonRoomTemplateDialogs> dialogService,
            IMessageBoxService messageBox)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.rdsService = rdsService;
            this.dialogService = dialogService;
            this.messageBox = messageBox;

            this.RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            this.RefreshCanExecuteWhenSelectionChange<Room>();
            this.RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_CREATE_STANDARD_RFP");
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

            if (!rooms.Any())
            {
                return false;
            }

            // Example: two Derived rooms pass, while one None room plus one Derived room fails,
            // because every room must match the first room's type.
            return rooms.All(i => i.RdsType == rooms[0].RdsType && (i.RdsType == RDSStatus.None || i.RdsType == RDSStatus.Derived));
        }

        protected override void ExecuteCore(object parameter)
        {
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            // Declared without a value because each branch below either assigns it or returns.
            int stdRoomId;

            // If any without RDS
            if (rooms.Any(i => i.RdsType == RDSStatus.None))
            {
                var selectRDSTemplateDialogConfiguration = new SelectRDSTemplateDialogConfiguration();
                // A null template means the picker was cancelled, and nothing is changed.
                var roomTemplate = this.dialogService.Value.SelectRDSTemplate(selectRDSTemplateDialogConfiguration);

                if (roomTemplate == null)
                {
                    return;
                }

                stdRoomId = roomTemplate.Id;
            }
            else
            {
                // Given CanExecuteCore, this branch handles Derived rooms, which already carry a
                // template id, so only a confirmation is needed.
                if (this.messageBox.Confirm(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_STANDARD_FROM_DERIVED"), Languages.Language.GetLang("LANG_CONFIRM_CHANGE")) == false)
                {
                    return;
                }

                // Example: Derived rooms whose first room has RdsTemplateId 12 give stdRoomId 12,
                // and a null id gives 0. The cast needs the room to be a GenericRoom.
                stdRoomId = ((GenericRoom)rooms[0]).RdsTemplateId.GetValueOrDefault();
            }

            // The lambda passes the targetRooms argument it receives to CreateStandardRDS.
            this.Scope.For<Room>().Edit.ExecuteMany(rooms, targetRooms => this.rdsService.Value.CreateStandardRDS(stdRoomId, targetRooms));
        }
    }
}
