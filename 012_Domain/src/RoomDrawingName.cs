/*
 * Holds a name and a description paired with a drawing name.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomDrawingName : DbParametricItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DrawingName { get; set; }
    }
}
