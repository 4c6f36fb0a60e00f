/*
 * Membership row linking one System to one Occurrence.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class SystemOccurrenceMap : DbParametricItem
    {
        public System System { get; set; }
        public Occurrence Occurrence { get; set; }
    }
}
