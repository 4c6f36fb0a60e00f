/*
 * Links a room to one classification entry and type; Source holds "t" for a template link or "u"
 * for a unique one.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RoomClassificationMap : DbParametricItem
    {
        public const string SOURCE_TEMPLATE = "t";
        public const string SOURCE_UNIQUE = "u";

        public ClassificationEntry ClassificationEntry { get; set; }
        public int ClassificationId { get; set; }
        public int ClassificationTypeId { get; set; }
        public int RoomId { get; set; }
        public string Source { get; set; }
    }
}
