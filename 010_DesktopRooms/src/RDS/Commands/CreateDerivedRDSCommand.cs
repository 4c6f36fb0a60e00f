/*
 * Converts the selected, non-deleted rooms to a derived RDS based on a room template.
 * CanExecuteCore enables it only when all these rooms share one RdsType among None, Unique and
 * Standard, so the Any checks in ExecuteCore effectively test that shared type. For None or Unique
 * rooms the template id comes from a template picker; for Standard rooms it comes from the first
 * room's RdsTemplateId. A confirmation follows for Standard and Unique rooms, and a false result
 * from ExecuteMany is shown as an error.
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

    using Infrastructure.Extensions;
    using Infrastructure.ORM;

    /// <summary>
    /// The command for creating rooms as derived
    /// </summary>
    public class CreateDerivedRDSCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly Lazy<IRoomRDSService> rdsService;
        private readonly Lazy<ICommonRoomTemplateDialogs> dialogService;
        private readonly IMessageBoxService messageBoxService;

        public CreateDerivedRDSCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IRoomRDSService> rdsService,
            Lazy<ICommonRoomTemplateDialogs> dialogService,
            IMessageBoxService messageBoxService)
            : base(scope)
        {
            this.userPermission = userPermission;
            this.rdsService = rdsService;
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService;

            this.RefreshCanExecuteWhenSelectionChange<RoomLevel>();
            this.RefreshCanExecuteWhenSelectionChange<Room>();
            this.RefreshCanExecuteWhenItemChange<Room>();
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_CREATE_DERIVED_RFP");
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

            // Each room is compared to the first, so mixed types disable the command: one Unique
            // and one Standard room fail even though both types are allowed. The empty check above
            // guarantees rooms[0] exists.
            return rooms.All(i => i.RdsType == rooms[0].RdsType && i.RdsType.In(RDSStatus.None, RDSStatus.Unique, RDSStatus.Standard));
        }

        protected override void ExecuteCore(object parameter)
        {
            var rooms = this.Scope.For<Room>().Selection.Get().Where(r => !r.Deleted).ToList();

            // Keeps -1 only when neither branch below matches, which happens when the target list
            // is empty.
            var roomTemplateId = -1;

            // If any unique or without RDS
            if (rooms.Any(i => i.RdsType.In(RDSStatus.None, RDSStatus.Unique)))
            {
                var selectRDSTemplateDialogConfiguration = new SelectRDSTemplateDialogConfiguration();
                // Closing the template picker without a choice returns null and ends the command
                // before any confirmation.
                var roomTemplate = this.dialogService.Value.SelectRDSTemplate(selectRDSTemplateDialogConfiguration);

                if (roomTemplate == null)
                {
                    return;
                }

                roomTemplateId = roomTemplate.Id;
            }
            else if (rooms.Any(i => i.RdsType == RDSStatus.Standard))
            {
                // All Standard rooms reuse the first room's template; a null RdsTemplateId becomes
                // 0 through GetValueOrDefault. The cast needs the room to be a GenericRoom.
                roomTemplateId = ((GenericRoom)rooms[0]).RdsTemplateId.GetValueOrDefault();
            }

            // Rooms with no RDS get no confirmation. Because the rooms share one type, at most one
            // of the two prompts below is shown.
            if (rooms.Any(i => i.RdsType == RDSStatus.Standard))
            {
                if (this.messageBoxService.Confirm(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_DERIVED_FROM_STANDARD"), Languages.Language.GetLang("LANG_CONFIRM_CHANGE")) == false)
                {
                    return;
                }
            }
            else if (rooms.Any(i => i.RdsType == RDSStatus.Unique) && this.messageBoxService.Confirm(Languages.Language.GetLang("LANG_CHANGE_RFP_TO_DERIVED_FROM_UNIQUE"), Languages.Language.GetLang("LANG_CONFIRM_CHANGE")) == false)
            {
                return;
            }

            // ExecuteMany returns a bool here, and that is the only failure the command reports to
            // the user.
            var result = this.Scope.For<Room>().Edit.ExecuteMany(rooms, targetRooms => this.rdsService.Value.CreateDerivedRDS(roomTemplateId, targetRooms));

            if (!result)
            {
                this.messageBoxService.Error(Languages.Language.GetLang("LANG_ERROR_IN_RDS_STATUS_CONVERSION"));
            }
        }
    }
}
