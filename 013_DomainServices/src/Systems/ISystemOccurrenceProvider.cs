/*
 * Provides occurrences for a set of Systems, either loaded directly or as DbFilter objects to
 * apply in ORM queries.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	public interface ISystemOccurrenceProvider
	{
		IEnumerable<Occurrence> GetOccurrencesFor(IEnumerable<System> systems);
        /// <summary>
        /// Starts from occurrences rather than systems.
        /// </summary>
        DbFilter OccurrencesInSystemComponentSystemsFilter(IEnumerable<Occurrence> occurrences);
        DbFilter SystemOccurrencesFilter(IEnumerable<System> systems);
	}
}
