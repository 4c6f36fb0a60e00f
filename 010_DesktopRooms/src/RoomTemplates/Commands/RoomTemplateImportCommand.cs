/*
 * Menu command whose execution consists of requesting the room template import dialog. Enablement
 * requires at least write room permission, checked through the static permission list. No import
 * work happens in this class.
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
    public class RoomTemplateImportCommand : RoomTemplateImportExportCommandBase
    {
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_ROOM_TEMPLATES_FROM_EXCEL");
        private readonly IUserPermission userPermission;

        public RoomTemplateImportCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Shows RequestImportRoomTemplateDialog through DialogRequest; the import itself
            // happens outside this class.
            DialogRequest.Show<RequestImportRoomTemplateDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteRoomPermission(userPermission) };
        }
    }
}
