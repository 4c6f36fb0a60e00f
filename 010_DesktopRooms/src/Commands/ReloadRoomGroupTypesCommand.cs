/*
 * Refresh command that only publishes a ReloadRoomGroupTypesEvent on the global messenger. The
 * actual reload is left to the event's subscribers. It declares no minimum permissions and does
 * not override the enablement check.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
    public class ReloadRoomGroupTypesCommand : DesktopCommand
    {
        public ReloadRoomGroupTypesCommand(Mediator scope) : base(scope)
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
            Messenger.GlobalMessenger.Publish(new ReloadRoomGroupTypesEvent());
        }
    }
}
