/*
 * An owner record whose only own value is Name, which its mapper uses as the key.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class OccurrenceOwner : DbParametricItem
    {
        public string Name { get; set; }
    }
}
