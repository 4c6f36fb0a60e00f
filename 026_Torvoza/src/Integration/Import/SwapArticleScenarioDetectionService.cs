/*
 * Detects whether an imported component takes part in an article swap, using links kept by three
 * repositories. The chain runs from a planned occurrence to the modelled instances previously
 * linked to it, then to their modelled articles, and from there to planned articles or article ext
 * ids. Swap-to asks whether exactly one planned article is reachable this way. Swap-from asks
 * whether an unlinked instance's previous instances all belonged to an article other than the one
 * it is synced to now.
 */
using Integration.Components.Concepts;

namespace Integration.Import
{
    using System.Collections.Generic;
    using System.Linq;
    using Infrastructure.Extensions;
    using Integration.Components;
    using Integration.Components.Grouping;
    using Integration.Import.InitialState;

    public class SwapArticleScenarioDetectionService : ISwapArticleScenarioDetectionService
    {
        private readonly IModelledInstancesRepository modelledInstanceRepository;
        private readonly IModelledArticlesRepository modelledArticlesRepository;
        private readonly IPlannedArticlesRepository plannedArticlesRepository;

        public SwapArticleScenarioDetectionService(IModelledInstancesRepository modelledInstanceRepository, IModelledArticlesRepository modelledArticlesRepository, IPlannedArticlesRepository plannedArticlesRepository)
        {
            this.modelledInstanceRepository = modelledInstanceRepository;

            this.modelledArticlesRepository = modelledArticlesRepository;
            this.plannedArticlesRepository = plannedArticlesRepository;
        }

        public bool IsSwapToScenario(ComponentToImport component)
        {
            // Decided entirely by the instances' own family type replacement check; no repository
            // is consulted.
            return component.Instances.IsFamilyTypeReplaced();
        }

        public PlannedArticleId GetPlannedArticleIdViaPreviouslyLinkedInstances(PlannedOccurrenceId plannedOccurrenceId)
        {
            // An empty occurrence id has no links to follow, so the repository chain is skipped.
            if (plannedOccurrenceId.IsEmpty())
                return PlannedArticleId.Empty;

            var relatedPlannedOccurrences = this.modelledInstanceRepository.GetLinkedTo(new[] { plannedOccurrenceId });
            // Groups and instances are each de-duplicated, so an instance reached through several
            // groups is counted once.
            var relatedModelledInstances = relatedPlannedOccurrences.Select(i => i.Item).Distinct().SelectMany(instances => instances.Instances).Distinct();
            var relatedModelledArticles = this.modelledArticlesRepository.GetRelatedTo(relatedModelledInstances.Select(i => i.Id));
            var relatedPlannedArticles = this.plannedArticlesRepository.GetLinkedTo(relatedModelledArticles.Select(mai => mai.Item.Id));

            // When the links lead to no or more than one distinct planned article, there is no single
            // swap target, so Empty is returned.
            var relatedPlannedArticleIds = relatedPlannedArticles.Select(pa => pa.Item.Id).Distinct().ToList();
            // For example, instances whose articles all map to planned article 7 give [7] and
            // return 7, while a mix of 7 and 9 gives two ids and returns Empty.
            if (relatedPlannedArticleIds.Count != 1)
            {
                // scenario ignored
                return PlannedArticleId.Empty;
            }

            // found it!
            return relatedPlannedArticleIds.Single();
        }

        public bool IsSwapFromScenario(ComponentToImport component)
        {
            // Only the first instance is inspected, and First throws InvalidOperationException if
            // the component has no instances.
            var firstInstance = component.Instances.ToList().First();
            if (firstInstance.Modelled.InstanceIsEmpty())
            {
                // there is no connection to a current instance, either it never existed (synced) or it was renamed
                var previousModelledArticleExtIdsForI1 = this.GetModelledArticleExtIdViaPreviousInstanceLink(firstInstance.Planned.Occurrence.Id);
                // This check also guards the All below, which is true on an empty sequence and
                // would otherwise report a swap when there are no previous instances.
                if (previousModelledArticleExtIdsForI1.Empty())
                    return false;

                var modelledArticleExtIdForSyncedItem = this.modelledArticlesRepository.ResolveToExtId(firstInstance.Planned.Article.Modelled.Id);
                // For example, previous ext ids {A, B} with own article C give true; if either of
                // them is C, the result is false.
                var isNotItsOwnArticle = previousModelledArticleExtIdsForI1.All(extId => !extId.Equals(modelledArticleExtIdForSyncedItem));
                if (isNotItsOwnArticle)
                    return true; // found it!

                // found previous instances, but it's its own article
                return false;
            }

            // relies on it being synced already, i.e. it's linked to a modelled instance, but it's a different one, because the other code path didn't work out
            return false;
        }

        private IEnumerable<ModelledArticleExtId> GetModelledArticleExtIdViaPreviousInstanceLink(PlannedOccurrenceId occurrenceId)
        {
            if (occurrenceId.IsEmpty())
                return Enumerable.Empty<ModelledArticleExtId>();

            var relatedPlannedOccurrences = this.modelledInstanceRepository.GetLinkedTo(new[] { occurrenceId });
            var instanceInformationBasedOnRelatedInstances = relatedPlannedOccurrences.Select(i => i.Item).Distinct().SelectMany(instances => instances.Instances).Distinct();
            // Resolution is deferred: each instance id is resolved to its article ext id only when
            // the caller enumerates the result. Instances that share an article yield repeated ext
            // ids.
            var listOfArticles = instanceInformationBasedOnRelatedInstances.Select(info => this.modelledInstanceRepository.ResolveToArticleExtId(info.Id));
            return listOfArticles;
        }
    }
}
