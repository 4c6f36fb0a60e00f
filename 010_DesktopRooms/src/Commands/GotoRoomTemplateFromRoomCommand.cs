/*
 * Navigates from the selected room to its room template by publishing a URI activation event on
 * the global messenger.
 */
using Desktop.Common;
using Domain;
using Frontend.Infrastructure.Events;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class GotoRoomTemplateFromRoomCommand : RoomTemplateFromRoomCommandBase
	{
		public GotoRoomTemplateFromRoomCommand(Mediator scope, DbItemBuilder<RoomTemplate> builder) : base(scope, builder)
		{
		}

		public override string Title
		{
			get { return Language.GetLang("LANG_GOTO_ROOM_TEMPLATE"); }
		}

		protected override void ExecuteCore(object parameter)
		{
			var roomTemplateWithoutRDS = this.GetRoomTemplate();

			// Does nothing when the base class finds no template.
			if (roomTemplateWithoutRDS == null)
			{
				return;
			}

			var roomTemplateUriActivationEvent = new UriActivationEvent
			{
				Uri = "roomtemplates/roomtemplate/id/{0}/RDS".FormatWith(roomTemplateWithoutRDS.Id)
			};

			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(roomTemplateUriActivationEvent);
		}
	}
}
