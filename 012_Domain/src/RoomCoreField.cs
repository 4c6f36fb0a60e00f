/*
 * Describes a named room description field with a position, which can be marked read-only.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomCoreField : DbParametricItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
