/*
 * Gives every selected, non-deleted room its own unique equipment list of one type in a single
 * step, with no dialog or confirmation.
 */
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Rooms.Commands
{
	public class CreateUniqueEquipmentCommand : EquipmentTransitionCommand
	{
		public CreateUniqueEquipmentCommand(Mediator scope, IUserPermission userPermission, global::Domain.EquipmentListType type, IEquipmentListService service, IRoomEquipmentTypeCache cache) : base(scope, type, userPermission, service, cache)
		{
			this.RefreshCanExecuteWhenSelectionChange<Room>();
		}

		public override string Title { get { return Language.GetLang("LANG_CREATE_UNIQUE_EQUIPMENT"); } }

		/// <summary>
		/// Enabled for a non-empty selection unless some cached list of this type is already
		/// unique; with no cached entries it is enabled.
		/// </summary>
		protected override bool CanExecuteCore(object parameter)
		{
			var rooms = this.GetRoomSelection();

			if (rooms.Count == 0)
			{
				return false;
			}

			var equipmentStates = this.GetRoomEquipmentTypes(rooms, false).ToList();

			if (equipmentStates.Count == 0)
			{
				return true;
			}

			return equipmentStates.All(t => t.EquipmentStatus != EquipmentStatus.Unique);
		}

		protected override bool ReturningExecute(object parameter)
		{
			var selectedRooms = GetRoomSelection();

			// Each room goes to CreateUnique by itself; the result of ExecuteMany becomes the
			// command result, and on true the base class clears the cache.
			if (this.Scope.For<Room>().Edit.ExecuteMany(selectedRooms, x => this.Service.CreateUnique(x, this.Type)))
			{
				// Reloads the cache for the selection so the edit event carries the new lists.
				this.Scope.For<RoomEquipmentType>().Edit.FireAfter(this.GetRoomEquipmentTypes(selectedRooms, true));

				return true;
			}

			return false;
		}
	}
}
