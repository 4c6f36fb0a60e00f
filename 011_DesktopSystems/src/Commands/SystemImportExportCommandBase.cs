/*
 * Base class for system import and export commands: its constructor registers an after-execute
 * handler that publishes a new RefreshArticlesEvent through the global messenger, so every derived
 * command gets this publication without adding code.
 */
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Systems.Commands
{
    public abstract class SystemImportExportCommandBase : DesktopCommand
    {
        protected SystemImportExportCommandBase(Mediator scope) : base(scope)
        {
            RegisterAfterExecuteHandler(_ => { FireRefreshArticlesEvent(); });
        }

        private void FireRefreshArticlesEvent()
        {
            GlobalMessenger.Publish(new RefreshArticlesEvent());
        }
    }
}
