/*
 * A named entry at a numbered position within one project.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomFunctionStructureName : DbParametricItem
    {
        public int Position { get; set; }
        public string Name { get; set; }

        public string ProjectId { get; set; }
    }
}
