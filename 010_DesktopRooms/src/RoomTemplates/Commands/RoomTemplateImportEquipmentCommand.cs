/*
 * Menu command whose execution consists of requesting the dialog for importing or updating
 * standard room equipment. Unlike the template import and update commands, it requires equipment
 * permission, at least limited, rather than room permission.
 */
using System.Collections.Generic;
using Domain;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Languages;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class RoomTemplateImportEquipmentCommand : RoomTemplateImportExportCommandBase
    {
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_STANDARD_ROOM_EQUIPMENT_FROM_EXCEL");
        private readonly IUserPermission userPermission;

        public RoomTemplateImportEquipmentCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Shows RequestImportRoomTemplateEquipmentDialog through DialogRequest; the equipment
            // import itself happens outside this class.
            DialogRequest.Show<RequestImportRoomTemplateEquipmentDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastLimitedEquipmentPermission(userPermission) };
        }
    }
}
