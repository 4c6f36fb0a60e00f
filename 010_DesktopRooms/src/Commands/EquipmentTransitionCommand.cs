/*
 * Shared base for commands that change the status of one equipment list type on the selected
 * rooms. The constructor fixes the type, service and cache, and subscribes to selection and room
 * equipment type changes so availability is recomputed. ExecuteCore wraps the subclass's
 * ReturningExecute, records its result in WasSuccessful and clears the cache only on success.
 * Helpers read list state either from the cache, filtered by the type's Id, or from each room's
 * own lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.EquipmentLists;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.Commands
{
	public abstract class EquipmentTransitionCommand : DesktopCommand
	{
		/// <summary>
		/// Cleared on request by GetRoomEquipmentTypes and after each successful execution.
		/// </summary>
		private readonly IRoomEquipmentTypeCache cache;

		protected EquipmentTransitionCommand(Mediator scope, EquipmentListType type, IUserPermission user, IEquipmentListService service, IRoomEquipmentTypeCache cache) : base(scope)
		{
			this.cache = cache;
			this.Type = type;
			this.UserPermission = user;
			this.Service = service;
			this.RefreshCanExecuteWhenSelectionChange<Room>();
			this.RefreshCanExecuteWhenItemChange<RoomEquipmentType>();
		}

		/// <summary>
		/// Holds the result of the last execution; it is public and settable from outside.
		/// </summary>
		public bool WasSuccessful { get; set; }

		protected IUserPermission UserPermission { get; private set; }

		protected IEquipmentListService Service { get; private set; }

		protected EquipmentListType Type { get; private set; }

		/// <summary>
		/// Sealed so subclasses put their logic in ReturningExecute and cannot skip the cache
		/// clear.
		/// </summary>
		protected sealed override void ExecuteCore(object parameter)
		{
			this.WasSuccessful = this.ReturningExecute(parameter);

			if (this.WasSuccessful)
			{
				this.cache.Clear();
			}
		}

		protected abstract bool ReturningExecute(object parameter);

		/// <summary>
		/// Minimum check for every transition command: limited permission on this command's list
		/// type.
		/// </summary>
		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return new List<IStaticPermissionCheck>
			{
				new HasLimitedPermissionToEquipmentList(this.UserPermission, this.Type)
			};
		}

		/// <summary>
		/// Returns a lazy query; with clearCache true the cache is emptied before Get, so entries
		/// are loaded afresh. The type filter compares Ids, not instances.
		/// </summary>
		protected IEnumerable<RoomEquipmentType> GetRoomEquipmentTypes(IEnumerable<Room> rooms, bool clearCache)
		{
			if (clearCache)
			{
				this.cache.Clear();
			}

			return this.cache.Get(rooms.ToList()).Where(e => e.EquipmentListType.Id == Type.Id);
		}

		protected IEnumerable<Room> RoomsWithNoEquipmentList(IEnumerable<Room> rooms)
		{
			// A null lookup means the room has no list of this type.
			return rooms.Where(r => r.GetRoomEquipmentType(Type) == null);
		}

		protected IEnumerable<Room> RoomsWithEquipmentList(IEnumerable<Room> rooms)
		{
			return rooms.Where(r => r.GetRoomEquipmentType(Type) != null);
		}

		protected IEnumerable<Room> RoomsWithEquipmentList(IEnumerable<Room> rooms, EquipmentStatus status)
		{
			// Only rooms with a list reach the status check, so the lookup is not null there.
			return this.RoomsWithEquipmentList(rooms).Where(r => r.GetRoomEquipmentType(Type).EquipmentStatus == status);
		}

		protected List<Room> GetRoomSelection()
		{
			// Excludes rooms marked deleted from the raw selection.
			return this.Scope.For<Room>().Selection.Get().Where(r => r.Deleted == false).ToList();
		}
	}
}
