/*
 * Holds one text value of a room, keyed by the field type name.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomCoreValue : DbParametricItem
    {
        public Room Room { get; set; }
        public string RoomCoreFieldType { get; set; }
        public string Value { get; set; }
    }
}
