/*
 * Copies equipment items from the first selected room into rooms the user picks in a dialog.
 * ExecuteCore builds a callback and hands it to the room dialog along with the current equipment
 * list type, the source room and the command title. The dialog later calls the callback with the
 * chosen target rooms and list type. The callback asks the copy service whether the copy is
 * allowed, asks the user to confirm, and copies. If the copy succeeds, it publishes a global event
 * to refresh occurrences.
 */
using Desktop.Common.CommonDialogs;
using Desktop.Common.Events;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
	using Desktop.Common.Commands;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Infrastructure.Syntax;

	public class CopyItemsToRoomCommand : DesktopCommand
	{
		private readonly EquipmentListType currentEquipmentListType;
		private readonly Lazy<ICopyItemsToServiceRoomService> copyItemsToService;
		private readonly Lazy<ICommonRoomDialogs> commonRoomDialogs;
		private readonly IUserPermission userPermission;
		private readonly MessageBoxService messageBoxService;
		public override string Title { get; } = Language.GetLang("LANG_COPY_ITEMS_TO");

		public CopyItemsToRoomCommand(Mediator scope,
			Lazy<ICopyItemsToServiceRoomService> copyItemsToService,
			Lazy<ICommonRoomDialogs> commonRoomDialogs, 
			EquipmentListType currentEquipmentListType,
			IUserPermission userPermission,
			MessageBoxService messageBoxService) : base(scope)
		{
			this.copyItemsToService = copyItemsToService;
			this.commonRoomDialogs = commonRoomDialogs;
			this.currentEquipmentListType = currentEquipmentListType;
			this.userPermission = userPermission;
			this.messageBoxService = messageBoxService;
		}

		protected override System.Collections.Generic.IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() =>
		    new Desktop.Common.Commands.IStaticPermissionCheck[] { new Desktop.Common.Commands.StaticRules.HasAtLeastLimitedEquipmentPermission(userPermission) };

		protected override void ExecuteCore(object parameter)
		{
			// First throws InvalidOperationException on an empty selection; the room is read once
			// here and used as the copy source inside the callback.
			var selectedRoom = Scope.For<Room>().Selection.Get().First();
		
			Action<IList<Room>, EquipmentListType> method = (toRooms, equipmentListType) =>
			{
				string nullMessage;
				// The reason text from CanCopyItems is discarded, so a refusal ends the callback
				// with no message from this code.
				if (copyItemsToService.Value.CanCopyItems(selectedRoom, toRooms, equipmentListType.Id, out nullMessage) == false)
					return;

				bool performCopy = messageBoxService.Confirm(
						string.Format(Language.GetLang("LANG_CHANGE_EQUIPMENT_TO_SAME_AS_ROOM_WARNING"),
						selectedRoom.RoomFunctionNumber),
						Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM"));

				if (!performCopy)
					return;
 
				// The refresh event goes out only when CopyItems reports true; a false result
				// leaves other views untouched.
				if (copyItemsToService.Value.CopyItems(selectedRoom, toRooms, equipmentListType.Id))
				{
					GlobalMessenger.Publish(new RefreshOccurrencesEvent(true));
				}
			};

			commonRoomDialogs.Value.RoomMultipleWithEquipmentListType(method, new List<Responsibility>(),
				new SelectRoomDialogOptions(
					currentEquipmentListType,
					selectedRoom,
					Title
					));

		}

	}
}
