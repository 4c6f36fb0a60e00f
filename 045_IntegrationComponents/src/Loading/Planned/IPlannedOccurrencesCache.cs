/*
 * Occurrence cache built on ICacheBase, with resolvers from an internal id to the occurrence's
 * key, external id, article, room and system.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    /// <summary>
    /// The other-key type is ModelledInstanceKey, the reverse of the instances cache, so
    /// occurrences can be found by modelled instance keys.
    /// </summary>
    public interface IPlannedOccurrencesCache<TNativeObject>
        : ICacheBase<TNativeObject, PlannedOccurrenceId, PlannedOccurrenceExtId, PlannedOccurrenceKey, ModelledInstanceKey>
        where TNativeObject : class, IPlannedOccurrenceContainer
    {
        PlannedOccurrenceKey ResolveToKey(PlannedOccurrenceId internalId);
        PlannedOccurrenceExtId ResolveToExtId(PlannedOccurrenceId internalId);
        PlannedArticleExtId ResolveToArticleExtId(PlannedOccurrenceId internalId);
        PlannedRoomExtId ResolveToRoomExtId(PlannedOccurrenceId id);
        PlannedSystemExtId ResolveToSystemExtId(PlannedOccurrenceId id);
    }
}
