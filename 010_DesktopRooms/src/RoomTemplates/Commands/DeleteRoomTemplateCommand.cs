/*
 * Deletes the selected room templates after a confirmation, running the deletion through the
 * scope's Delete pipeline, which calls the template service. The command is enabled only while
 * something is selected, and it requires at least write permission on rooms.
 */
using Desktop.Common.Commands;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class DeleteRoomTemplateCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly IRoomTemplateService service;

        public DeleteRoomTemplateCommand(Mediator scope, IUserPermission userPermission, IRoomTemplateService service) : base(scope)
        {
            this.userPermission = userPermission;
            this.service = service;
            Title = Language.GetLang("LANG_DELETE_STANDARD_ROOM");
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<RoomTemplate>().Selection.Get().Any();
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            // ToList takes one snapshot, so the count and first item used in the message match the
            // items passed on to deletion.
            var roomTemplates = Scope.For<RoomTemplate>().Selection.Get().ToList();

            // A single template is named by its function number and name; for several, the message
            // shows the count, e.g. 3 for three templates.
            var confirmationText = roomTemplates.Count == 1 ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ROOM_TEMPLATE"), roomTemplates.First().FunctionNumberAndName) : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_ROOM_TEMPLATES"), roomTemplates.Count);

            if (!new WpfUtilWrapper().ConfirmDelete(confirmationText)) return;

            // The service's boolean result is what the Delete pipeline receives as the outcome.
            Scope.For<RoomTemplate>().Delete.ExecuteMany(roomTemplates, items => Delete(items));
        }

        private bool Delete(IEnumerable<RoomTemplate> items)
        {
            return service.Delete(items);
        }
    }
}
