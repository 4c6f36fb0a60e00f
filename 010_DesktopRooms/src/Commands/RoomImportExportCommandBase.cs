/*
 * Serves as a base for room import commands: its constructor registers an after-execute handler,
 * so each derived command publishes a RefreshRoomsEvent on the global messenger after it runs.
 */
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Rooms.Commands
{
    public abstract class RoomImportExportCommandBase : DesktopCommand
    {
        protected RoomImportExportCommandBase(Mediator scope) : base(scope)
        {
            RegisterAfterExecuteHandler(o => FireRefreshRoomsEvent());
        }

        private void FireRefreshRoomsEvent()
        {
            GlobalMessenger.Publish(new RefreshRoomsEvent());
        }
    }
}
