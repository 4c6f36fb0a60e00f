/*
 * Base for commands that work on the room template behind the selected rooms. It requires no
 * permission checks.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Rooms.Commands
{
    public abstract class RoomTemplateFromRoomCommandBase : DesktopCommand
    {
        private readonly DbItemBuilder<RoomTemplate> builder;

        protected RoomTemplateFromRoomCommandBase(Mediator scope, DbItemBuilder<RoomTemplate> builder)
            : base(scope)
        {
            this.builder = builder;
            RefreshCanExecuteWhenSelectionChange<Room>();
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var rooms = Scope.For<Room>().Selection.Get().ToList();

            if (!rooms.Any())
            {
                return false;
            }

            // Rooms without a template (id 0 or less) are ignored, and the rest must share one
            // template id. For example, ids 5, 5, 0 enable the command, while 5, 7 or 0, 0 disable
            // it.
            return rooms.Where(i => i.RdsTemplateId > 0).Select(i => i.RdsTemplateId).Distinct().Count() == 1;
        }

        protected RoomTemplate GetRoomTemplate()
        {
            // Uses the first selected room that has a template; returns null if none has one.
            var room = Scope.For<Room>().Selection.Get().FirstOrDefault(i => i.RdsTemplateId > 0);

            if (room != null)
            {
                // Loads the template through the builder on each call instead of keeping it.
                return builder.GetItem(room.RdsTemplateId);
            }

            return null;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
