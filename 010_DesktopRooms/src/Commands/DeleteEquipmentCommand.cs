/*
 * Deletes the equipment list of one type from every selected, non-deleted room after a
 * confirmation, then announces the changed rooms.
 */
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class DeleteEquipmentCommand : EquipmentTransitionCommand
	{
		private readonly IMessageBoxService messageBoxService;

		public DeleteEquipmentCommand(
			Mediator scope,
			EquipmentListType type,
			IUserPermission user,
			IEquipmentListService service,
			IRoomEquipmentTypeCache cache,
			IMessageBoxService messageBoxService) : base(scope, type, user, service, cache)
		{
			this.messageBoxService = messageBoxService;
			this.RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title { get { return Language.GetLang("LANG_DELETE_EQUIPMENT"); } }

		protected override bool CanExecuteCore(object parameter)
		{
			var selectedRooms = this.GetRoomSelection();

			if (selectedRooms.Count == 0)
			{
				return false;
			}

			// Enabled only when the cache holds at least one list of this type for the selection.
			var roomsWithEquipment = this.GetRoomEquipmentTypes(selectedRooms, false).ToList();

			return roomsWithEquipment.Count > 0;
		}

		protected override bool ReturningExecute(object parameter)
		{
			var selectedRooms = this.GetRoomSelection();

			if (this.messageBoxService.Confirm(Language.GetLang("LANG_DELETE_EQUIPMENT_LONG"), Language.GetLang("LANG_CONFIRM_DELETE")))
			{
				// Each room is passed to Delete with the command's type; declining or a failed
				// ExecuteMany both return false.
				if (this.Scope.For<Room>().Edit.ExecuteMany(selectedRooms, r => this.Service.Delete(r, this.Type)))
				{
					// Called only for its cache clear; the returned query is never enumerated.
					this.GetRoomEquipmentTypes(selectedRooms, true);
					// The edit event carries a new RoomEquipmentType per room instead of cache
					// entries.
					this.Scope.For<RoomEquipmentType>().Edit.FireAfter(selectedRooms.Select(r => new RoomEquipmentType(r, this.Type)));

					return true;
				}
			}

			return false;
		}
	}
}
