/*
 * Instance cache built on ICacheBase, with resolvers from an internal id to the instance's key,
 * external id, article and system.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    /// <summary>
    /// The other-key type is PlannedOccurrenceKey, so the inherited other-key Retrieve methods find
    /// instances by planned occurrence keys.
    /// </summary>
    public interface IModelledInstancesCache<TNativeObject>
        : ICacheBase<TNativeObject, ModelledInstanceId, ModelledInstanceExtId, ModelledInstanceKey, PlannedOccurrenceKey>
        where TNativeObject : class, IModelledInstanceContainer
    {
        ModelledInstanceKey ResolveToKey(ModelledInstanceId id);
        ModelledInstanceExtId ResolveToExtId(ModelledInstanceId id);
        ModelledArticleExtId ResolveToArticleId(ModelledInstanceId id);
        ModelledSystemExtId ResolveToSystemExtId(ModelledInstanceId id);
        /// <summary>
        /// Returns the cached instances of one modelled article.
        /// </summary>
        IEnumerable<TNativeObject> GetFor(ModelledArticleExtId articleExtId);
    }
}
