/*
 * Finds the member occurrences of systems, either from the systems themselves or from their base
 * component occurrences. It builds IN-subquery filters over system_occurrence_map and loads the
 * matching rows through a new occurrence mapper builder. Input occurrences are checked first: if
 * any of them does not report IsSystemComponent, an ArgumentException is thrown and nothing is
 * queried.
 */
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services.Systems
{
	public class SystemOccurrenceProvider : ISystemOccurrenceProvider
	{
		private readonly ISqlExecuter executer;
		private readonly IProject project;

		public SystemOccurrenceProvider(ISqlExecuter executer, IProject project)
		{
			this.executer = executer;
			this.project = project;
		}

		public IEnumerable<Occurrence> GetOccurrencesFor(IEnumerable<System> systems)
		{
			return new OccurrenceMapperBuilder(new OccurrenceMapper(), this.executer, project)
				.GetItems(SystemOccurrencesFilter(systems));
		}

		public IEnumerable<Occurrence> GetOccurrencesFor(IEnumerable<Occurrence> occurrences)
		{
			ThrowIfAnyOccurrencesArentSystemComponents(occurrences);
			return new OccurrenceMapperBuilder(new OccurrenceMapper(), this.executer, project)
				.GetItems(OccurrencesInSystemComponentSystemsFilter(occurrences));
		}

		public DbFilter OccurrencesInSystemComponentSystemsFilter(IEnumerable<Occurrence> occurrences)
		{
			ThrowIfAnyOccurrencesArentSystemComponents(occurrences);
						
			// This is a two-level subquery: base occurrence ids lead to systems, and systems lead
			// to their member occurrence ids. For example, occurrence ids 3 and 7 produce
			// "base_occurrence_id IN (3, 7)".
			return DbFilter.For<Occurrence>(f => f.Where(o => o.Id)
                                                  .In($"SELECT occurrence_id FROM system_occurrence_map WHERE system_id in (SELECT id FROM system WHERE base_occurrence_id IN ({string.Join(", ", occurrences.Select(o => o.Id))}))"));
		}

		public DbFilter SystemOccurrencesFilter(IEnumerable<System> systems)
		{
			// The system ids are joined straight into the IN list. For example, systems 4 and 8
			// produce "system_id in (4, 8)".
			return DbFilter.For<Occurrence>(f => f.Where(o => o.Id)
                                                  .In($"SELECT occurrence_id FROM system_occurrence_map WHERE system_id in ({string.Join(", ", systems.Select(system => system.Id))})"));
		}

		/// <summary>
		/// Any stops at the first non-component. An empty sequence passes the check. An occurrence
		/// loaded without IsSystemComponent reads as false and is rejected.
		/// </summary>
		static void ThrowIfAnyOccurrencesArentSystemComponents(IEnumerable<Occurrence> systemComponents)
		{
			if(systemComponents.Any(sc => !sc.IsSystemComponent))
			{
				throw new ArgumentException("One or more of the provided system components is either just a normal occurrence, or doesn't have the IsSystemComponent property loaded");
			}
		}
	}
}
