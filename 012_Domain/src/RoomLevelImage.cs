/*
 * Image subtype carrying flag, group and group element numbers, mapped by RoomLevelImageMapper.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomLevelImage : Image
    {
        public string FlagNumber { get; set; }
        public string GroupNumber { get; set; }
        public string GroupElementNumber { get; set; }
    }
}
