/*
 * Links a system to a set of occurrences. Occurrences flagged IsNew are saved first through the
 * persister. Then every occurrence passed in gets a row in system_occurrence_map and a row in
 * primary_system. The primary_system insert skips an occurrence that already has a row there.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;

namespace Domain.Services.Systems
{
	internal class AddOccurrencesToSystemService : IAddOccurrencesToSystemService
	{
		private readonly ISqlExecuter executer;
		private readonly IOccurrencePersister occurrencePersister;

		public AddOccurrencesToSystemService(ISqlExecuter executer, IOccurrencePersister occurrencePersister)
		{
			this.executer = executer;
			this.occurrencePersister = occurrencePersister;
		}
		
		public bool AddOccurrencesToSystem(System system, IEnumerable<Occurrence> occurrences)
		{
			// add newly created occurrences
			var newOccurrences = occurrences.Where(occurrence => occurrence.IsNew).ToList();
			// Only new occurrences go to the persister; the others are used by Id as they are.
			if (!newOccurrences.IsNullOrEmpty())
			{
				this.occurrencePersister.Save(newOccurrences);
			}

			// Builds the VALUES list with one (system Id, occurrence Id) tuple per occurrence,
			// joined by ","; for system 5 and occurrences 7 and 9 that is (5, 7),(5, 9).
			string values = string.Empty;
			occurrences.ForEach(o => values = values.Concatenate($"({system.Id}, {o.Id})", ","));
			// No occurrences means no tuples, so both inserts are skipped and the call counts as
			// success.
			if (string.IsNullOrEmpty(values))
			{
				return true;
			}
			string sql = "INSERT INTO system_occurrence_map (system_id, occurrence_id) VALUES " + values;
			bool returnValue = this.executer.ExecuteNonQuery(sql);
			// ON CONFLICT (occurrence_id) DO NOTHING lets an occurrence that already has a primary
			// system keep it, while still being mapped to this system above.
			sql = "INSERT INTO primary_system (system_id, occurrence_id) VALUES " + values + " ON CONFLICT (occurrence_id) DO NOTHING";
			// The non-short-circuit &= runs this second insert even when the first reported
			// failure; the result is true only if both report success.
			returnValue &= this.executer.ExecuteNonQuery(sql);

			return returnValue;
		}
	}
}
