/*
 * Describes one kind of room measurement; room_measurement rows refer to it through their type
 * column.
 */
namespace Domain
{
    using Infrastructure.ORM;
    using Infrastructure.Units;

    public class RoomMeasurementField : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int Position { get; set; }

        public bool IsReadOnly { get; set; }

        public UnitTypes DataType { get; set; }
    }
}
