/*
 * Deletes systems by id with raw SQL through the executer, optionally removing their member
 * occurrences first. Null or empty input counts as success and runs no SQL.
 */
using System.Linq;
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.Data;
using Infrastructure.ORM;
using System;

namespace Domain.Services.Systems
{
    public class DeleteSystemService : IDeleteSystemService
    {
        private readonly ISqlExecuter executer;

        public DeleteSystemService(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public bool DeleteSystems(IEnumerable<System> systems)
        {
            var systemsList = systems.AsList();

            if (systemsList.IsNullOrEmpty())
            {
                return true;
            }

            return executer
                    .ExecuteQuery(
                        "DELETE FROM system WHERE id IN (" + String.Join(", ", systemsList.Select(s => s.Id)) + ");")
                    .Success;
        }

        /// <summary>
        /// Occurrences mapped to these systems as primary are deleted first, except any occurrence
        /// that is the base occurrence of any system. If that delete fails, false is returned and
        /// no system is deleted.
        /// </summary>
        public bool DeleteSystemsAndMembers(IEnumerable<System> systems)
        {
            var systemsList = systems as IList<System> ?? systems.ToList();

            if (systemsList.IsNullOrEmpty())
            {
                return true;
            }

            var systemListing = String.Join(", ", systemsList.Select(s => s.Id));

            var result = executer
                    .ExecuteQuery(
                        "DELETE FROM occurrence occ WHERE occ.occurrence_id " +
                        "IN (SELECT occurrence_id FROM system_occurrence_map_with_primary " +
                        "WHERE system_id IN ("+ systemListing  +") " +
                        "AND is_primary = TRUE) "+
			            "AND occ.occurrence_id NOT IN "+
			            "(SELECT base_occurrence_id FROM system WHERE base_occurrence_id IS NOT NULL)");

            if (!result.Success)
            {
                return false;
            }

            // Reuses the already materialised list, so the caller's sequence isn't enumerated
            // again.
            return DeleteSystems(systemsList);
        }
    }
}
