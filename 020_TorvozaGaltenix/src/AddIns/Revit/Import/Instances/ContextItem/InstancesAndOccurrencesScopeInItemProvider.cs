/*
 * Builds the import scope for one article. It looks up the modelled and planned articles by
 * external id. It then wraps that pair, together with the instance and occurrence repositories, in
 * an InstancesAndOccurrencesScopeInItem.
 */
using System;
using Integration.Components;
using Integration.Components.Matching;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class InstancesAndOccurrencesScopeInItemProvider
    {
        private readonly IModelledInstancesRepository repositoryModelled;
        private readonly IPlannedOccurrencesRepository repositoryPlanned;
        private readonly IModelledArticlesRepository repositoryItemModelled;
        private readonly IPlannedArticlesRepository repositoryItemPlanned;

        public InstancesAndOccurrencesScopeInItemProvider(IModelledInstancesRepository repositoryModelled,
            IPlannedOccurrencesRepository repositoryPlanned, IModelledArticlesRepository repositoryItemModelled,
            IPlannedArticlesRepository repositoryItemPlanned)
        {
            this.repositoryModelled = repositoryModelled;
            this.repositoryPlanned = repositoryPlanned;
            this.repositoryItemModelled = repositoryItemModelled;
            this.repositoryItemPlanned = repositoryItemPlanned;
        }

        public IInstancesAndOccurrencesScope DefineScopeBy(
            ModelledArticleExtId modelledItem,
            PlannedArticleExtId plannedItem)
        {
            // Both lookups return results whose Value is read directly when the pair is built.
            var modRes = repositoryItemModelled.GetByExtId(modelledItem);
            var planRes = repositoryItemPlanned.GetByExtId(plannedItem);
            // A single-element array, so the scope covers exactly one modelled–planned article
            // pair.
            var tuples = new[]
            {
                Tuple.Create(
                    (IModelledArticle)modRes.Value,
                    (IPlannedArticle)planRes.Value)
            };
            // The scope keeps the instance and occurrence repositories so it can load items within
            // that pair.
            var itemsScope = new InstancesAndOccurrencesScopeInItem(repositoryModelled, repositoryPlanned, tuples);
            return itemsScope;
        }
    }
}
