/*
 * Maps rows of log_occurrence_view to occurrence log entries that keep both the raw occurrence id
 * and the linked occurrence. It exposes them as properties together with the occurrence's own
 * properties. Unlike the article and room entries, it adds no source column.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
    public class OccurrenceLogEntry : LogEntryBase
    {
        public int OccurrenceId { get; set; }
        public Occurrence Occurrence { get; internal set; }
    }

    public class OccurrenceLogEntryMapper : LogEntryBaseMapper<OccurrenceLogEntry>
    {
        public OccurrenceLogEntryMapper() : base("log_occurrence_view")
        {
            Value("occurrence_id")
                .BindTo(x => x.OccurrenceId)
                .WithLabelConstant("LANG_OCCURRENCE_ID")
                .AsReadOnly();

            // Reads the same occurrence_id column as the value above, this time as a link to the
            // occurrence.
            BelongsTo<Occurrence>("occurrence_id")
                .BindTo(x => x.Occurrence)
                .AsReadOnly();
        }
    }

    public class OccurrenceLogEntryPropertyMapper : LogEntryBasePropertyMapper<OccurrenceLogEntry>
    {
        public OccurrenceLogEntryPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory) {
            this.AddRelatedMapper(x => x.Occurrence, Language.Get("LANG_OCCURRENCE"));
        }
    }
}
