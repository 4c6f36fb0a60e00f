/*
 * Produces log entries for the primary system assignments of one occurrence. The versioned rows of
 * PrimarySystemOccurrenceMap are filtered by OccurrenceId. A member analyzer labels each change
 * with a change action, a fixed primary-system field name and the system's number, and keys it by
 * the occurrence id read from the row.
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
    internal class PrimarySystemMembershipsLogForOccurrenceManager : ILogPartDescriptor
    {
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperFactory.Instance.Get<PrimarySystemOccurrenceMap>();
            // This definition is captured once and reused by the owner-id delegate below for every
            // row.
            var occurrenceIdKey = domainMapper.GetProperty(m => m.OccurrenceId);
            // The value delegate falls back when map.System is null. For example, a stored system
            // key of 42 yields "Id: 42 (" followed by the deleted-label text and ")".
            var analyzer = new MemberVersionRowAnalyzer<PrimarySystemOccurrenceMap>(
                Language.GetLang("LANG_CHANGE"), 
                map => Language.GetLang("LANG_PRIMARY_SYSTEM"),
                map => map.System?.Number ?? $"Id: {map.GetValue(domainMapper.GetProperty(m => m.System))} ({Language.GetLang("LANG_DELETED")})",
                map => (int)map.GetValue(occurrenceIdKey));
            // Only rows whose OccurrenceId equals the requested id are read.
            var idFilter = DbFilter.For<PrimarySystemOccurrenceMap>(w => w.Where(x => x.OccurrenceId).IsEqualTo(id));

            var mapper = new DbItemMapperVersionBuilder<PrimarySystemOccurrenceMap>(domainMapper, executer);
            // System.Number is the single extra attribute definition passed with the analyzer and
            // filter. It is the same value the label delegate reads through map.System.
            return mapper.GetLogEntries(analyzer,
                new List<AttributeDefinition>
                {
                    domainMapper.GetProperty(x => x.System.Number)
                }, idFilter);
        }
    }
}
