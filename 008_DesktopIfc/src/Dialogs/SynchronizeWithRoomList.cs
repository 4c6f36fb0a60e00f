/*
 * Groups the full, selected and per-level room lists as three independently settable properties.
 */
using System.Collections.Generic;
using Domain;

namespace Desktop.Ifc.Dialogs
{
    public class SynchronizeWithRoomList
    {
        public IList<Room> AllRooms { get; set; }
        public IList<Room> SelectedRooms { get; set; }
        public IList<Room> RoomsInLevel { get; set; }
    }
}
