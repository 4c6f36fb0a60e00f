/*
 * Dynamic data row tied to one room template through Room.
 */
using Domain.DynGui;

namespace Domain {
    public class RoomTemplateRDSData : DynGuiData {
        public RoomTemplate Room { get; set; }
    }
}
