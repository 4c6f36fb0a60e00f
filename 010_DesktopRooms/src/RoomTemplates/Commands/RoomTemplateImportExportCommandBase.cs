/*
 * Base for room template import and export commands. After execution it publishes a refresh event
 * for room templates on the global messenger, so any subscribers can reload.
 */
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Desktop.Common.Commands;
using Desktop.Common.Events;

namespace Desktop.Rooms.RoomTemplates.Commands
{
    public abstract class RoomTemplateImportExportCommandBase : DesktopCommand
    {
        protected RoomTemplateImportExportCommandBase(Mediator scope) : base(scope)
        {
            RegisterAfterExecuteHandler(_ => { FireRefreshRoomTemplatesEvent(); });
        }

        private void FireRefreshRoomTemplatesEvent()
        {
            GlobalMessenger.Publish(new RefreshRoomTemplatesEvent());
        }
    }
}
