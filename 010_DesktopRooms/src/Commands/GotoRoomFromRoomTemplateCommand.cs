/*
 * Navigates to the room obtained from the base class's GetRoom. It does this by publishing a URI
 * activation event on the global messenger, and does nothing when no room is returned.
 */
using Frontend.Infrastructure.Notification;
using Languages;
using Frontend.Infrastructure.Events;
using Infrastructure.Extensions;
using Domain;

namespace Desktop.Rooms.Commands
{
    public class GotoRoomFromRoomTemplateCommand : RoomFromRoomTemplateCommandBase
    {
        public GotoRoomFromRoomTemplateCommand(Mediator scope)
            : base(scope)
        {
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_GOTO_ROOM"); }
        }

        protected override void ExecuteCore(object parameter)
        {
            var room = GetRoom();
            if (room == null)
            {
                return;
            }

            // A room with Id 42 produces the URI "rooms/room/id/42", which global subscribers use
            // to activate the room view.
            var activationEvent = new UriActivationEvent { Uri = "rooms/room/id/{0}".FormatWith(room.Id) };
            Messenger.GlobalMessenger.Publish(activationEvent);
        }
    }
}
