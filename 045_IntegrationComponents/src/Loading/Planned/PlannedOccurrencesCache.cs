using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    /// <summary>
    /// The planned side's twin of ModelledInstancesCache (held nowhere; the Revit plug-in's scope
    /// binds IPlannedOccurrencesCache&lt;&gt; to it): lookups over cached planned occurrences, an id not
    /// in the cache yields the Empty value of the requested type.
    /// </summary>
    public class PlannedOccurrencesCache<TNativeObject>
        : CacheBase<TNativeObject, PlannedOccurrenceId, PlannedOccurrenceExtId, PlannedOccurrenceKey, ModelledInstanceKey>, IPlannedOccurrencesCache<TNativeObject>
        where TNativeObject : class, IPlannedOccurrenceContainer
    {
        public PlannedOccurrenceKey ResolveToKey(PlannedOccurrenceId internalId)
        {
            return TryGetById(internalId, out var cached) ? cached.Key : PlannedOccurrenceKey.Empty;
        }

        public PlannedOccurrenceExtId ResolveToExtId(PlannedOccurrenceId internalId)
        {
            return TryGetById(internalId, out var cached) ? cached.ExtID : PlannedOccurrenceExtId.Empty;
        }

        public PlannedArticleExtId ResolveToArticleExtId(PlannedOccurrenceId internalId)
        {
            return TryGetById(internalId, out var cached) ? cached.ArticleExtId : PlannedArticleExtId.Empty;
        }

        public PlannedRoomExtId ResolveToRoomExtId(PlannedOccurrenceId id)
        {
            return TryGetById(id, out var cached) ? cached.RoomExtId : PlannedRoomExtId.Empty;
        }

        public PlannedSystemExtId ResolveToSystemExtId(PlannedOccurrenceId id)
        {
            return TryGetById(id, out var cached) ? cached.SystemExtId : PlannedSystemExtId.Empty;
        }

        /// <summary>A model instance's key matches the planned occurrences whose key holds the same value.</summary>
        protected override PlannedOccurrenceKey ConvertKey(ModelledInstanceKey otherKey)
        {
            return new PlannedOccurrenceKey(otherKey.Value);
        }

        protected override PlannedOccurrenceExtId GetExtId(TNativeObject container)
        {
            return container.ExtID;
        }

        protected override PlannedOccurrenceKey GetKey(TNativeObject container)
        {
            return container.Key;
        }
    }
}
