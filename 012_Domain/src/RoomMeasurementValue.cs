/*
 * One stored measurement value, tying a room to the measurement field it measures.
 */
namespace Domain
{
    using Infrastructure.ORM;

    public class RoomMeasurementValue : DbParametricItem
    {
        public Room Room { get; set; }

        public RoomMeasurementField RoomMeasurementFieldField { get; set; }

        public decimal Value { get; set; }
    }
}
