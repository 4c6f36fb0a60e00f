using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components
{
    /// <summary>
    /// The model's types (articles) as the loading caches hold them, by the instances of each type
    /// and by the planned articles they are linked to.
    /// </summary>
    public interface IModelledArticlesRepository
    {
        IEnumerable<IRelatedItem<ModelledArticleInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instanceIDs);
        IEnumerable<IRelatedItem<ModelledArticleInfo, PlannedArticleId>> GetLinkedTo(IEnumerable<PlannedArticleId> plannedIds);
        Result<ModelledArticleInfo> GetByExtId(ModelledArticleExtId extId);
        ModelledArticleKey ResolveToKey(ModelledArticleId id);
        ModelledArticleExtId ResolveToExtId(ModelledArticleId id);
        ModelledArticleRead GetByID(ModelledArticleId internalID);
    }
}
