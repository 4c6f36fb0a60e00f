/*
 * Unwraps planned rooms: GetByID fetches the container for an internal id from the injected
 * planned-rooms repository and returns its Native room, with no caching or other state.
 */
using Domain;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Services
{
	public class PlannedRoomsManager : IPlannedRoomsManager
	{
		private readonly IPlannedRoomsRepository<Components.Loading.Planned.PlannedRoomContainer> repository;

		public PlannedRoomsManager(IPlannedRoomsRepository<Components.Loading.Planned.PlannedRoomContainer> repository)
		{
			this.repository = repository;
		}

		public Room GetByID(PlannedRoomId internalId)
		{
			var container = repository.GetByID(internalId);

			var room = container.Native;

			return room;
		}
	}
}
