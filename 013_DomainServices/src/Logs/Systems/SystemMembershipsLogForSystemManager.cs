/*
 * Produces log entries for the occurrences that one system belongs to. This is the reverse view of
 * the same SystemOccurrenceMap rows. Rows are filtered by their System relation and keyed by the
 * system foreign key. Each change is labelled with the occurrence's classification number.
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
    internal class SystemMembershipsLogForSystemManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperFactory.Instance.Get<SystemOccurrenceMap>();
            // The owner id comes from the System relation's foreign key, so the entries group
            // under the system being viewed.
            var systemIdKey = domainMapper.GetRelation<Domain.System>(map => map.System).ForeignKeyDefinition;
            // A null Occurrence falls back to "Id: " plus the stored occurrence key and the
            // deleted text in parentheses; for example, key 7 gives "Id: 7 (…)".
            var analyzer = new MemberVersionRowAnalyzer<SystemOccurrenceMap>(Language.GetLang("LANG_CHANGE"), map => Language.GetLang("LANG_SYSTEM_MEMBERSHIP"), map => map.Occurrence?.ClassificationNumber ?? $"Id: {map.GetValue(domainMapper.GetProperty(m => m.Occurrence))} ({Language.GetLang("LANG_DELETED")})", map => (int)map.GetValue(systemIdKey));
            var idFilter = DbFilter.For<SystemOccurrenceMap>(w => w.Where(x => x.System).IsEqualTo(id));

            var mapper = new DbItemMapperVersionBuilder<SystemOccurrenceMap>(domainMapper, executer);
            // Occurrence.ClassificationNumber is the extra attribute passed in, and it is the same
            // value the label delegate reads.
            return mapper.GetLogEntries(analyzer,
                new List<AttributeDefinition>
                {
                    domainMapper.GetProperty(x => x.Occurrence.ClassificationNumber)
                }, idFilter);
        }
    }
}
