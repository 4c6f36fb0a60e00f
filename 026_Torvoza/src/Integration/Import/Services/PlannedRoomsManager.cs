/*
 * Fetches a planned room by its internal id from the repository and returns the domain Room held
 * in the container's Native property.
 */
namespace Integration.Import.Services
{
    using Domain;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading.Planned;

    public class PlannedRoomsManager : IPlannedRoomsManager
    {
        private readonly IPlannedRoomsRepository<PlannedRoomContainer> repository;

        public PlannedRoomsManager(IPlannedRoomsRepository<PlannedRoomContainer> repository)
        {
            this.repository = repository;
        }

        public Room GetByID(PlannedRoomId internalId)
        {
            return this.repository.GetByID(internalId).Native;
        }
    }
}
