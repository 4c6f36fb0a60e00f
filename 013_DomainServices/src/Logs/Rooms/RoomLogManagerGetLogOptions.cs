/*
 * Flags that choose which room log parts RoomLogManager queries; GetAll selects all three.
 */
namespace Domain.Services.Logs.Rooms
{
    public class RoomLogManagerGetLogOptions
    {
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetRDS { get; set; }
        public bool GetEquipmentLists { get; set; }
    }
}
