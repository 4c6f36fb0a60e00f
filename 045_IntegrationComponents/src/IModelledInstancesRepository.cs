using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    /// <summary>
    /// The model's instances as the loading caches hold them, looked up by outside id, by system,
    /// by item and by the planned occurrence they are linked to.
    /// </summary>
    public interface IModelledInstancesRepository
    {
        IEnumerable<IRelatedItem<ModelledInstanceInfo, ModelledInstanceExtId>> GetByExtIds(IEnumerable<ModelledInstanceExtId> extIds);
        IEnumerable<IRelatedItem<ModelledInstancesInfo, ModelledSystemId>> GetRelatedTo(IEnumerable<ModelledSystemId> systemIds);
        IEnumerable<IRelatedItem<ModelledInstancesInfo, ModelledArticleId>> GetRelatedTo(IEnumerable<ModelledArticleId> itemIds);
        IEnumerable<IRelatedItem<ModelledInstancesInfo, PlannedOccurrenceId>> GetLinkedTo(IEnumerable<PlannedOccurrenceId> occurrenceIDs);
        ModelledInstanceKey ResolveToKey(ModelledInstanceId id);
        ModelledSystemExtId ResolveToSystemExtId(ModelledInstanceId id);
        ModelledArticleExtId ResolveToArticleExtId(ModelledInstanceId id);
        ModelledInstanceExtId ResolveToExtID(ModelledInstanceId id);
        ModelledInstanceRead GetByID(ModelledInstanceId internalId);
    }

    /// <summary>
    /// Adds typed access to the native object behind an internal id.
    /// </summary>
    public interface IModelledInstancesRepository<out TNative> : IModelledInstancesRepository
    {
        new TNative GetByID(ModelledInstanceId internalId);
    }
}
