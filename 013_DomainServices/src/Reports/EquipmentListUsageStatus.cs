/*
 * One equipment list usage row: identity, name, list, color, status and number of rooms.
 */
namespace Domain.Services.Reports
{
    public sealed class EquipmentListUsageStatus
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string EquipmentList { get; set; }

        public string Color { get; set; }

        public EquipmentStatus Status { get; set; }

        public int NumberOfRooms { get; set; }
    }
}
