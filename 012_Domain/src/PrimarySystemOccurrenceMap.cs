/*
 * Links a primary system to an occurrence id through the primary_system table; the entity holds
 * the loaded system and the raw occurrence id, and its mapper declares both columns as integers.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class PrimarySystemOccurrenceMap : DbParametricItem
    {
        public PrimarySystem System { get; set; }
        public int OccurrenceId { get; set; }
    }

    public class PrimarySystemOccurrenceMapMapper : DbItemMapper<PrimarySystemOccurrenceMap>
    {
        public PrimarySystemOccurrenceMapMapper():base("primary_system")
        {
            BelongsTo<PrimarySystem>("system_id")
                .ForeignKeyType(AttributeDataType.INT)
                .BindTo(x=>x.System);
            Value("occurrence_id")
                .WithAttributeType(AttributeDataType.INT)
                .BindTo(x => x.OccurrenceId);
        }
    }
}
