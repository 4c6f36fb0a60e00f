/*
 * Exposes whether a missing room can be imported and a settable choice to import it.
 */
using Domain;

namespace Desktop.Rooms.ImportRooms.View
{
    public interface IMissingRoomViewModel
    {
        bool CanBeImported { get; }
        bool ToBeImported { get; set; }
    }
}
