/*
 * Produces log entries for the system memberships of one occurrence. Versioned SystemOccurrenceMap
 * rows are filtered by their Occurrence relation. A member analyzer labels each change with a
 * change action, a system-membership field name and the member system's number. The entries are
 * keyed by the occurrence foreign key read from each row.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.Logs.Systems
{
    internal class SystemMembershipsLogForOccurrenceManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperFactory.Instance.Get<SystemOccurrenceMap>();
            // The owner key is the foreign key behind the Occurrence relation, so the id is read
            // from the stored key rather than from a loaded Occurrence.
            var occurrenceIdKey = domainMapper.GetRelation<Domain.Occurrence>(map => map.Occurrence).ForeignKeyDefinition;
            // When map.System is null, the label becomes "Id: " plus the stored system key,
            // followed by the deleted text in parentheses.
            var analyzer = new MemberVersionRowAnalyzer<SystemOccurrenceMap>(Language.GetLang("LANG_CHANGE"), map => Language.GetLang("LANG_SYSTEM_MEMBERSHIP"), map => map.System?.Number ?? $"Id: {map.GetValue(domainMapper.GetProperty(m => m.System))} ({Language.GetLang("LANG_DELETED")})", map => (int)map.GetValue(occurrenceIdKey));
            // The filter compares the Occurrence relation with the given id, which selects rows
            // for that one occurrence.
            var idFilter = DbFilter.For<SystemOccurrenceMap>(w => w.Where(x => x.Occurrence).IsEqualTo(id));

            var mapper = new DbItemMapperVersionBuilder<SystemOccurrenceMap>(domainMapper, executer);
            return mapper.GetLogEntries(analyzer,
                new List<AttributeDefinition>
                {
                    domainMapper.GetProperty(x => x.System.Number)
                }, idFilter);
        }
    }
}
