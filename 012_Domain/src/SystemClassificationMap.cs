/*
 * Links a system to one classification entry of a given classification type, all held as plain
 * ids.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class SystemClassificationMap : DbParametricItem
    {
        public ClassificationEntry ClassificationEntry { get; set; }
        public int ClassificationId { get; set; }
        public int ClassificationTypeId { get; set; }
        public int SystemId { get; set; }
    }
}
