/*
 * Copies every selected room template through the template service and then selects the resulting
 * copies. The copy runs inside the scope's Add pipeline, which is handed an empty list and a
 * delegate. The delegate ignores its argument and works on the selection read at the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Rooms;
using Frontend.Infrastructure.Notification;
using Languages;
using Desktop.Common.Commands;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public class CopyRoomTemplateCommand : DesktopCommand
    {
        private readonly IRoomTemplateService service;
        private readonly IUserPermission userPermission;

        public CopyRoomTemplateCommand(Mediator scope, IUserPermission userPermission, IRoomTemplateService service) : base(scope)
        {
            this.userPermission = userPermission;
            this.service = service;
            RefreshCanExecuteWhenSelectionChange<RoomTemplate>();
        }

        public override string Title => Language.GetLang("LANG_COPY_ROOM_TEMPLATE");

        protected override bool CanExecuteCore(object parameter)
        {
            return Scope.For<RoomTemplate>().Selection.Get().Any();
        }

        protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
            new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastWriteRoomPermission(userPermission) };

        protected override void ExecuteCore(object parameter)
        {
            var roomTemplates = Scope.For<RoomTemplate>().Selection.Get();
            var copies = new List<RoomTemplate>();

            // Templates for which Copy returns null are dropped. If no copy succeeds, the delegate
            // returns false, so ExecuteMany reports failure.
            Func<IList<RoomTemplate>, bool> copyAction = rooms =>
            {
                copies = roomTemplates
                    .Select(x => new {original = x, copy = service.Copy(x)})
                    .Where(a => a.copy != null)
                    .Select(a => a.copy)
                    .ToList();

                return copies.Any();
            };

            // copies is filled inside the delegate. The After event and the new selection use that
            // list only after ExecuteMany has returned true.
            if (!Scope.For<RoomTemplate>().Add.ExecuteMany(new List<RoomTemplate>(), copyAction)) return;
            
            Scope.For<RoomTemplate>().Add.After.Fire(copies);
            Scope.For<RoomTemplate>().Selection.Set(copies);
        }
    }
}
