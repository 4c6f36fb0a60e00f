/*
 * Opens the selected room's room template in a dialog by publishing a room dialog request on the
 * global messenger; nothing happens when no template is found.
 */
using Desktop.Common;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class OpenRoomTemplateFromRoomCommand : RoomTemplateFromRoomCommandBase
	{
		public OpenRoomTemplateFromRoomCommand(Mediator scope, DbItemBuilder<RoomTemplate> builder) : base(scope, builder)
		{
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_OPEN_ROOM_TEMPLATE"); }
		}

		protected override void ExecuteCore(object parameter)
		{
			var roomTemplateWithoutRDS = this.GetRoomTemplate();

			if (roomTemplateWithoutRDS == null)
			{
				return;
			}

			// Published globally, so any subscriber to this request type can open the dialog.
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(new Desktop.Common.Events.RequestRoomDialog<RoomTemplate>(roomTemplateWithoutRDS, null));
		}
	}
}
