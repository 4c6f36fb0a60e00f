/*
 * Reads planned occurrences from the repository and matches external occurrences to internal ids,
 * using the occurrence's integer Id stored as a string as the external key. Reload re-reads a
 * single occurrence through that same ext id lookup and then by its internal id. It reports a
 * localized error when the match is not unique.
 */
namespace Integration.Import.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Infrastructure.Syntax;
    using Integration.Components;
    using Integration.Components.Concepts;
    using Integration.Components.Loading.Planned;
    using Languages;
    using Occurrence = Domain.Occurrence;

    public class OccurrencesManager : IOccurrencesManager
    {
        private readonly IPlannedOccurrencesRepository<PlannedOccurrenceContainer> repository;

        public OccurrencesManager(IPlannedOccurrencesRepository<PlannedOccurrenceContainer> repository)
        {
            this.repository = repository;
        }

        public Occurrence GetByID(PlannedOccurrenceId internalId)
        {
            return this.repository.GetByID(internalId).Native;
        }

        public IEnumerable<KeyValuePair<int, PlannedOccurrenceId>> RefetchItems(IEnumerable<Occurrence> externalItems)
        {
            // Ids round-trip through strings: occurrence Id 42 is searched as "42", and the
            // matched value "42" is parsed back to the int key 42.
            return this.repository.GetByExtIds(externalItems.Select(occurrence => new PlannedOccurrenceExtId { Value = global::System.Convert.ToString(occurrence.Id) }))
                .Select(x => new KeyValuePair<int, PlannedOccurrenceId>(global::System.Convert.ToInt32(x.RelatedTo.Value), x.Item.Id));
        }

        public Result<Occurrence> Reload(Occurrence occurrence)
        {
            var related = this.repository.GetByExtIds(new[] { occurrence }.Select(x => new PlannedOccurrenceExtId { Value = global::System.Convert.ToString(x.Id) })).ToList();

            // Zero matches and several rows for the same ext id both end here, so only an exactly
            // unique link is reloaded by its internal id.
            if (related.Count != 1)
            {
                return Result<Occurrence>.Error(string.Format(Language.GetLang("LANG_WAS_NOT_ABLE_TO_RELOAD_OCCURRENCE_VIA_THE_REPOSITORY"), occurrence.Label));
            }

            return Result.OK(related.Select(x => this.repository.GetByID(x.Item.Id).Native).First());
        }
    }
}
