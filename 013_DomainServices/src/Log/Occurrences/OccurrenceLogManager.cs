/*
 * Collects the log entries of one occurrence from several sources chosen by option flags and
 * merges them into one list, newest first. Each selected source is an ILogPartDescriptor that is
 * queried with the same occurrence id and SQL executer. The WindowCache factory is invoked only
 * when the dynamic GUI part is requested.
 */
using Domain.DynGui;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Log.Occurrences
{
    /// <summary>
    /// Provide access to occurrence logs.
    /// </summary>
    public class OccurrenceLogManager
    {
        /// <summary>
        /// Invoked only inside a call that requests dynamic GUI logs; it is never called in the
        /// constructor.
        /// </summary>
        private readonly Func<WindowCache> dynGuiCache;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public OccurrenceLogManager(Func<WindowCache> dynGuiCache, IItemPropertyMapperFactory propertyMapperFactory)
        {
            this.dynGuiCache = dynGuiCache;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// Get all log entries for a specific occurrence.
        /// </summary>
        /// <param name="occurrenceId"></param>
        /// <param name="executer"></param>
        /// <param name="project"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public IEnumerable<ILogEntry> GetLogsForOccurrenceId(int occurrenceId, ISqlExecuter executer, IProject project, OccurrenceLogManagerGetLogOptions options)
        {
            // The order of addition matters only for ties. LINQ ordering is stable, so entries
            // that are equal in Time, Action and Field keep the order of this list.
            var allManagers = new List<ILogPartDescriptor>();

            if (options.GetAll || options.GetCore)
            {
                allManagers.Add(new OccurrenceCoreLogManager(propertyMapperFactory));
            }

            if (options.GetAll || options.GetDynGui)
            {
                allManagers.Add(new LegacyLogRelationAnalyzer(dynGuiCache(), "occurrence_id", "log_occurrence_data"));
            }

            // One flag enables two sources: the general system membership log and the primary
            // system log.
            if (options.GetAll || options.GetSystemMemberships)
            {
                allManagers.Add(new Domain.Services.Log.Systems.SystemMembershipsLogForOccurrenceManager());
                allManagers.Add(new Domain.Services.Log.Systems.PrimarySystemMembershipsLogForOccurrenceManager());
            }

            if (options.GetAll || options.GetClassificationMembership)
            {
                allManagers.Add(new OccurrenceClassificationMembershipLogManager());
            }

            // With no flag set, the list stays empty and an empty result is returned. ToList runs
            // every source query here, not when the caller enumerates the result.
            return allManagers.SelectMany(lm => lm.GetById(occurrenceId, executer)).OrderByDescending(l => l.Time).ThenBy(l => l.Action).ThenBy(l => l.Field).ToList();
        }
    }

    /// <summary>
    /// Provide options for the occurrence log manager.
    /// </summary>
    public class OccurrenceLogManagerGetLogOptions
    {
        /// <summary>
        /// GetAll is combined with OR against each individual flag, so when it is set the other
        /// flags have no effect.
        /// </summary>
        public bool GetAll { get; set; }
        public bool GetCore { get; set; }
        public bool GetDynGui { get; set; }
        public bool GetClassificationMembership { get; set; }
        public bool GetSystemMemberships { get; set; }
    }
}
