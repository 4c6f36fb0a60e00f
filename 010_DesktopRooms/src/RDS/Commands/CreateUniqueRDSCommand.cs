/*
 * Turns every selected, non-deleted room into a unique RDS. CanExecuteCore enables it when all
 * such rooms share one RdsType that is not already Unique. ExecuteCore asks for confirmation only
 * when the rooms already have an RDS, then passes them to the service through ExecuteMany. No
 * template or source room is involved.
 */
namespace Desktop.Rooms.RDS.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;

    using Domain;
    using Domain.Services.Rooms;

    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Services;

    /// <summary>
    /// The create unique rfp command.
    /// </summary>
    public class CreateUniqueRDSCommand : DesktopCommand
    {
        /// <summary>
        /// All three dependencies are Lazy and are resolved through Value when used; the permission
        /// object is resolved when GetMinimumPermissions builds its check.
        /// </summary>
        private readonly Lazy<IUserPermission> userPermission;
        private readonly Lazy<IRoomRDSService> rdsService;
        private readonly Lazy<IMessageBoxService> messageBox;

        public CreateUniqueRDSCommand(Mediator scope, Lazy<IUserPermission> userPermission, Lazy<IRoomRDSService> rdsService, Lazy<IMessageBoxService> messageBox)
            : base(scope)
        {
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
                return Languages.Language.GetLang("LANG_CREATE_UNIQUE_RFP");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedRoomPermission(this.userPermission.Value)
            };
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            if (!rooms.Any())
            {
                return false;
            }

            // Example: two None rooms pass and two Derived rooms pass, but a None room with a
            // Standard room fails the same-type rule.
            return rooms.All(i => i.RdsType == rooms[0].RdsType && i.RdsType != RDSStatus.Unique);
        }

        protected override void ExecuteCore(object parameter)
        {
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            // If any derived or standard
            if (rooms.Any(i => i.RdsType != RDSStatus.None) && this.messageBox.Value.Confirm(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_UNIQUE"), Languages.Language.GetLang("LANG_CONFIRM_CHANGE")) == false)
            {
                return;
            }

            // ExecuteMany supplies the targets, and CreateUniqueRDS needs nothing else from the
            // command.
            this.Scope.For<Room>().Edit.ExecuteMany(rooms, targetRooms => this.rdsService.Value.CreateUniqueRDS(targetRooms));
        }
    }
}
