/*
 * Maps system_occurrence_map rows, resolving both integer foreign keys, system_id and
 * occurrence_id, to their System and Occurrence objects; the membership counts and occurrence
 * filters query this table.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class SystemOccurrenceMapMapper : DbItemMapper<SystemOccurrenceMap>
    {
        public SystemOccurrenceMapMapper() : base("system_occurrence_map")
        {
            BelongsTo<System>("system_id").BindTo(x => x.System)
                .ForeignKeyType(new AttributeType(AttributeDataType.Integer));
            BelongsTo<Occurrence>("occurrence_id").BindTo(x => x.Occurrence)
                .ForeignKeyType(new AttributeType(AttributeDataType.Integer));
        }
    }
}
