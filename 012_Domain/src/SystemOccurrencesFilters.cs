/*
 * Builds occurrence filters that keep an occurrence only if its id appears in a subquery on
 * system_occurrence_map. Ids are written into the SQL text rather than passed as parameters,
 * unlike the filters on System itself.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain
{
    public static class SystemOccurrencesFilters
    {
        public static DbFilter OccurrencesSystemHas(int systemId)
        {
            return DbFilter.For<Occurrence>(f => f
                .Where(o => o.Id)
                .In($"SELECT occurrence_id FROM system_occurrence_map WHERE system_id = {systemId}")
            );
        }

        /// <summary>
        /// The system ids are joined with commas, so systems 4 and 7 give system_id IN (4,7), which
        /// matches occurrences that belong to either system.
        /// </summary>
        public static DbFilter OccurrencesInSystems(IEnumerable<System> systems)
        {
            return DbFilter.For<Occurrence>(f => f
                .Where(o => o.Id)
                .In("SELECT occurrence_id FROM system_occurrence_map WHERE system_id IN (" +
                string.Join(",", systems.Select(s => s.Id)) + ")")
            );
        }

        /// <summary>
        /// Goes through the system table: it finds the systems whose base_occurrence_id is the
        /// given occurrence, then returns the occurrences mapped to those systems.
        /// </summary>
        public static DbFilter OccurrencesForSystemsWhichHaveThisOccurrenceAsSystemComponent(int occurrenceId)
        {
            return DbFilter.For<Occurrence>(f => f
                .Where(o => o.Id)
                .In($"SELECT occurrence_id FROM system_occurrence_map WHERE system_id in (SELECT id FROM system WHERE base_occurrence_id = {occurrenceId})")
            );
        }

        /// <summary>
        /// Works like the single-occurrence version for several components at once, with their ids
        /// comma-joined into the inner IN list.
        /// </summary>
        public static DbFilter OccurrencesForSystemComponent(IEnumerable<Occurrence> systemComponents)
        {
            return DbFilter.For<Occurrence>(f => f
                .Where(o => o.Id)
                .In("SELECT occurrence_id FROM system_occurrence_map WHERE system_id IN (SELECT id FROM system WHERE base_occurrence_id IN (" +
                    string.Join(",", systemComponents.Select(s => s.Id)) + "))"));
        }
    }
}
