/*
 * Carries one row of per-group totals, room and template counts plus summed areas, filled by
 * RoomGroupService.GetRoomGroupAreas.
 */
namespace Domain.Services.Rooms
{
    public class RoomGroupAreas
    {
        public int RoomGroupId { get; set; }
        public int RoomCount { get; set; }
        public int RoomTemplateCount { get; set; }
        public decimal SumProgrammedNetArea { get; set; }
        public decimal SumProgrammedGrossArea { get; set; }
        /// <summary>
        /// Read from the sum_aqtual column.
        /// </summary>
        public decimal SumDesignedNetArea { get; set; }
    }
}
