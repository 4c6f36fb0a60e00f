/*
 * Maps planned occurrences between external and internal ids through a repository of
 * planned-occurrence containers. External ids are the occurrences' integer Ids written as strings,
 * so lookups convert them to strings and results are parsed back with Convert.ToInt32.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Services
{
	public class OccurrencesManager : IOccurrencesManager
	{
		private readonly IPlannedOccurrencesRepository<Components.Loading.Planned.PlannedOccurrenceContainer> repository;

		public OccurrencesManager(IPlannedOccurrencesRepository<Components.Loading.Planned.PlannedOccurrenceContainer> repository)
		{
			this.repository = repository;
		}

		public Occurrence GetByID(PlannedOccurrenceId internalId)
		{
			var container = repository.GetByID(internalId);

			var occurrence = container.Native;

			return occurrence;
		}

		public IEnumerable<KeyValuePair<int, PlannedOccurrenceId>> RefetchItems(IEnumerable<Occurrence> externalItems)
		{
			var idMapper = ((IPlannedOccurrencesRepository)repository).GetByExtIds(
				externalItems.Select(occurrence => new PlannedOccurrenceExtId { Value = Convert.ToString(occurrence.Id) })
			);

			// For example, an occurrence with Id 15 is looked up as "15" and comes back as the
			// pair of 15 and its internal PlannedOccurrenceId.
			return idMapper.Select(x => new KeyValuePair<int, PlannedOccurrenceId>(Convert.ToInt32(x.RelatedTo.Value), x.Item.Id));
		}

		public Result<Occurrence> Reload(Occurrence occurrence)
		{
			var idMapper = ((IPlannedOccurrencesRepository)repository).GetByExtIds(
				Extentions.Yield(occurrence).Select(x => new PlannedOccurrenceExtId { Value = Convert.ToString(x.Id) })
			).ToList();

			// Zero matches or several for the one external id both count as failure and return an
			// error result naming the occurrence label instead of throwing.
			if (idMapper.Count != 1)
			{
				return Result<Occurrence>.Error(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_WAS_NOT_ABLE_TO_RELOAD_OCCURRENCE_VIA_THE_REPOSITORY"), occurrence.Label));
			}

			return Result.OK<Occurrence>(
				idMapper.Select(x => repository.GetByID(x.Item.Id).Native).First()
			);
		}
	}
}
