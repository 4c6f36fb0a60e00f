/*
 * A database item pairing a room name with its description.
 */
namespace Domain
{
    using Infrastructure.ORM;
    
    public class RoomNameDescription : DbParametricItem
    {
        public string Name { get; set; }

        public string Description { get; set; }
    }
}
