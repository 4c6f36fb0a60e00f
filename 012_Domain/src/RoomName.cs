/*
 * A database item holding a single room name.
 */
namespace Domain
{
    using Infrastructure.ORM;
    
    public class RoomName : DbParametricItem
    {
        public string Name { get; set; }
    }
}
