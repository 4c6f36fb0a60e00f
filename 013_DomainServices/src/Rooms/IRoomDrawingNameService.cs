namespace Domain.Services.Rooms
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The Room Drawing name service interface.
    /// </summary>
    public interface IRoomDrawingNameService
    {
        /// <summary>
        /// The save or create room drawing name.
        /// </summary>
        /// <param name="itemToPersist">The item to persist.</param>
        /// <returns>The result of the operation.</returns>
        bool CreateRoomDrawingName(RoomDrawingName itemToPersist);
    }
}
