/*
 * Holds a settable sequence of external rooms and has no behaviour of its own.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class ExternalRoomCollection
    {
        public IEnumerable<IExternalRoom> ExternalRooms { get; set; }
    }
}
