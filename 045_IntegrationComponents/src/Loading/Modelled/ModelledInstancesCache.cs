/*
 * Caches modelled instances on top of CacheBase and adds lookups from an internal instance id to
 * the instance's key, external id, article external id and system external id. Each resolver
 * returns its type's Empty value when TryGetById finds nothing. The overrides tell the base class
 * how to read the external id and key from a container, and how to build an instance key from a
 * planned occurrence key.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;


namespace Integration.Components.Loading.Modelled
{
   public class ModelledInstancesCache<TNativeObject>
      : CacheBase<TNativeObject, ModelledInstanceId, ModelledInstanceExtId, ModelledInstanceKey, PlannedOccurrenceKey>, IModelledInstancesCache<TNativeObject>
      where TNativeObject : class, IModelledInstanceContainer
   {
      public ModelledInstanceKey ResolveToKey(ModelledInstanceId id)
      {
         TNativeObject cached;
         if (!TryGetById(id, out cached))
            return ModelledInstanceKey.Empty;

         return cached.Key;
      }

      public ModelledInstanceExtId ResolveToExtId(ModelledInstanceId id)
      {
         TNativeObject cached;
         if (!TryGetById(id, out cached))
            return ModelledInstanceExtId.Empty;

         return cached.ExtId;
      }

      public ModelledArticleExtId ResolveToArticleId(ModelledInstanceId id)
      {
         TNativeObject cached;
         if (!TryGetById(id, out cached))
            return ModelledArticleExtId.Empty;

         return cached.ArticleExtId;
      }

      public ModelledSystemExtId ResolveToSystemExtId(ModelledInstanceId id)
      {
         TNativeObject cached;
         if (!TryGetById(id, out cached))
            return ModelledSystemExtId.Empty;

         return cached.SystemExtId;
      }

      /// <summary>
      /// The scan runs over every cached container, and ToList fixes which containers match at the
      /// moment of the call.
      /// </summary>
      public IEnumerable<TNativeObject> GetFor(ModelledArticleExtId articleExtId)
      {
         return GetContainersSlowlyByCondition(c => c.ArticleExtId.Equals(articleExtId)).ToList();
      }

      protected override ModelledInstanceKey ConvertKey(PlannedOccurrenceKey otherKey)
      {
         // The planned occurrence key's Value is carried over unchanged into the new instance key.
         return new ModelledInstanceKey(otherKey.Value);
      }

      protected override ModelledInstanceExtId GetExtId(TNativeObject container)
      {
         return container.ExtId;
      }

      protected override ModelledInstanceKey GetKey(TNativeObject container)
      {
         return container.Key;
      }
   }
}
