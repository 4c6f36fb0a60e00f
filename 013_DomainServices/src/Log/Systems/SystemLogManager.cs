/*
 * Assembles a system's change log from up to four sources chosen by flags, and defines three
 * membership sources that read versioned mapping rows. GetLogsForSystemId asks each selected
 * ILogPartDescriptor for entries with the same id, then sorts the union newest first, followed by
 * action and field. The membership classes differ in which side of the mapping they filter on and
 * which side they display. The system-side log lists occurrences by classification number; the
 * occurrence-side logs list systems by number.
 */
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using Domain.DynGui;
using System;
using System.Linq;
using Infrastructure.ORM;
using Language = Torvoza.Galtenix.Language.Language;

namespace Domain.Services.Log.Systems
{
    /// <summary>
    /// Provide access to system logs.
    /// </summary>
    public class SystemLogManager
    {
        /// <summary>
        /// Passed on uncalled to SystemDynGuiLogManager, so the cache is not read by this class
        /// itself.
        /// </summary>
        private readonly Func<WindowCache> systemDynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public SystemLogManager(Func<WindowCache> systemDynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.systemDynGuiCache = systemDynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// Get all log entries for a specific system.
        /// </summary>
        /// <param name="systemId"></param>
        /// <param name="executer"></param>
        /// <param name="project"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public IEnumerable<ILogEntry> GetLogsForSystemId(int systemId, ISqlExecuter executer, IProject project, SystemLogManagerGetLogOptions options)
        {
            var allManagers = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCore)
            {
                allManagers.Add(new SystemCoreLogManager(propertyMapperFactory));
            }

            if (options.GetAll || options.GetDynGui)
            {
                allManagers.Add(new SystemDynGuiLogManager(systemDynGuiCache));
            }

            if (options.GetAll || options.GetClassificationMembership)
            {
                allManagers.Add(new SystemClassificationMembershipLogManager());
            }

            if (options.GetAll || options.GetSystemMemberships)
            {
                allManagers.Add(new SystemMembershipsLogForSystemManager());
            }

            // Entries at 10:05 and 10:00 come out with 10:05 first. Two entries at 10:05 are
            // ordered by Action and then by Field, both ascending. When no flag is set, the result
            // is empty.
            return allManagers.SelectMany(lm => lm.GetById(systemId, executer)).OrderByDescending(l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
        }
    }

    /// <summary>
    /// Provide options for the system log manager.
    /// </summary>
    public class SystemLogManagerGetLogOptions
    {
        /// <summary>
        /// Each flag is tested with OR against GetAll, so GetAll alone selects all four sources.
        /// </summary>
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
        public bool GetClassificationMembership { get; set; }
        public bool GetSystemMemberships { get; set; }
    }

    /// <summary>
    /// Provide logging for all system memberships within a system.
    /// </summary>
    public class SystemMembershipsLogForSystemManager : ILogPartDescriptor
    {
        /// <summary>
        /// Here the id is a system id: only mapping rows whose System relation equals it are
        /// versioned.
        /// </summary>
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperManager.GetInstance<SystemOccurrenceMap>();
            // The raw foreign key column of the System relation is read directly, so the owning id
            // is available even when the System object is not loaded. The int cast in the owner
            // lambda expects that column to hold a non-null integer.
            var systemIdKey = domainMapper.GetRelation<System>(map => map.System).ForeignKeyDefinition;

            // If the Occurrence relation does not resolve, the value falls back to its stored key.
            // For example, key 42 is displayed as "Id: 42 (deleted text)".
            var analyzer = new MemberVersionRowAnalyzer<SystemOccurrenceMap>(Language.GetLang("LANG_CHANGE"),
                map => Language.GetLang("LANG_SYSTEM_MEMBERSHIP"),
                map => map.Occurrence?.ClassificationNumber ?? $"Id: {map.GetValue(domainMapper.GetProperty<Occurrence>(m => m.Occurrence))} ({Language.GetLang("LANG_DELETED")})",
                map => (int)map.GetValue(systemIdKey));

            var filter = Infrastructure.ORM.DbFilter.For<SystemOccurrenceMap>(w => w.Where(x => x.System).IsEqualTo(id));

            var builder = new DbItemMapperVersionBuilder<SystemOccurrenceMap>(domainMapper, executer);
            // Only the occurrence's classification number is requested as a joined column, which
            // is the one value the display lambda reads.
            return builder.GetLogEntries(analyzer, new List<Infrastructure.ORM.Attribute.AttributeDefinition>() {domainMapper.GetProperty(x=>x.Occurrence.ClassificationNumber)}, filter);
        }
    }

    /// <summary>
    /// Provide logging for all system memberships within an occurrence.
    /// </summary>
    public class SystemMembershipsLogForOccurrenceManager : ILogPartDescriptor
    {
        /// <summary>
        /// Mirrors the system-side log but filters on the Occurrence relation, so the id here is an
        /// occurrence id.
        /// </summary>
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperManager.GetInstance<SystemOccurrenceMap>();
            var occurrenceIdKey = domainMapper.GetRelation<Occurrence>(map => map.Occurrence).ForeignKeyDefinition;

            // Shows the system number, or "Id: n" plus the deleted text when the System relation
            // no longer resolves.
            var analyzer = new MemberVersionRowAnalyzer<SystemOccurrenceMap>(Language.GetLang("LANG_CHANGE"),
                map => Language.GetLang("LANG_SYSTEM_MEMBERSHIP"),
                map => map.System?.Number ?? $"Id: {map.GetValue(domainMapper.GetProperty<System>(m => m.System))} ({Language.GetLang("LANG_DELETED")})",
                map => (int)map.GetValue(occurrenceIdKey));

            var filter = Infrastructure.ORM.DbFilter.For<SystemOccurrenceMap>(w => w.Where(x => x.Occurrence).IsEqualTo(id));

            var builder = new DbItemMapperVersionBuilder<SystemOccurrenceMap>(domainMapper, executer);
            return builder.GetLogEntries(analyzer, new List<Infrastructure.ORM.Attribute.AttributeDefinition>() {domainMapper.GetProperty(x=>x.System.Number) }, filter);
        }
    }

    /// <summary>
    /// Provide logging for the primary system membership within an occurrence.
    /// </summary>
    public class PrimarySystemMembershipsLogForOccurrenceManager : ILogPartDescriptor
    {
        /// <summary>
        /// Records changes to the occurrence's primary system, stored in a separate map that the
        /// membership log above does not read.
        /// </summary>
        public IEnumerable<ILogEntry> GetById(int id, ISqlExecuter executer)
        {
            var domainMapper = DbItemMapperManager.GetInstance<PrimarySystemOccurrenceMap>();
            // This map exposes OccurrenceId as a plain int property, so the owner id is read from
            // that property rather than from a relation's foreign key.
            var occurrenceIdKey = domainMapper.GetProperty<int>(m => m.OccurrenceId);

            var analyzer = new MemberVersionRowAnalyzer<PrimarySystemOccurrenceMap>(Language.GetLang("LANG_CHANGE"),
                map => Language.GetLang("LANG_PRIMARY_SYSTEM"),
                map => map.System?.Number ?? $"Id: {map.GetValue(domainMapper.GetProperty<PrimarySystem>(m => m.System))} ({Language.GetLang("LANG_DELETED")})",
                map => (int)map.GetValue(occurrenceIdKey));

            var filter = Infrastructure.ORM.DbFilter.For<PrimarySystemOccurrenceMap>(w => w.Where(x => x.OccurrenceId)
                .IsEqualTo(id));

            var builder = new DbItemMapperVersionBuilder<PrimarySystemOccurrenceMap>(domainMapper, executer);
            // Joins only System.Number, which the display lambda uses when the primary system
            // still exists.
            return builder.GetLogEntries(analyzer, new List<Infrastructure.ORM.Attribute.AttributeDefinition>() {domainMapper.GetProperty(x => x.System.Number)}, filter);
        }
    }
}
