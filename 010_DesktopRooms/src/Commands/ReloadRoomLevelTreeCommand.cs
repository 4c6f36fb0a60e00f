/*
 * Refresh command that only publishes a ReloadRoomLevelsEvent on the global messenger. Whatever
 * subscribes to that event rebuilds the room level tree. No minimum permissions are declared, and
 * the enablement check is not overridden.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
    public class ReloadRoomLevelTreeCommand : DesktopCommand
    {
        public ReloadRoomLevelTreeCommand(Mediator scope) : base(scope)
        {
        }

        public override string Title
        {
            get
            {
                return Languages.Language.GetLang("LANG_REFRESH");
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void ExecuteCore(object parameter)
        {
            Messenger.GlobalMessenger.Publish(new ReloadRoomLevelsEvent());
        }

    }
}
