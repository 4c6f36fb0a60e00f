namespace Domain.Services.Rooms
{
    using Domain;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The room deletion interface.
    /// </summary>
    public interface IRoomDeletionService
    {
        /// <summary>
        /// Marks the rooms as deleted with the provided delete reason.
        /// </summary>
        /// <param name="rooms">The rooms to mark as deleted.</param>
        /// <param name="reason">The reason the rooms were marked as deleted.</param>
        /// <returns>The result of the operation.</returns>
        bool MarkRoomAsDeleted(IEnumerable<Room> rooms, string reason);

        /// <summary>
        /// Deletes rooms from the catalog.
        /// </summary>
        /// <param name="rooms">The rooms to delete.</param>
        /// <returns>The result of the operation.</returns>
        bool DeleteRooms(IEnumerable<Room> rooms);
    }
}
