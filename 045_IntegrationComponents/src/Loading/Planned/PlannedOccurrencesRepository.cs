/*
 * Answers planned-occurrence lookups by external id, by system, by article and by modelled
 * instance. Each lookup fetches native objects through the loader, stores every object it reports
 * as found in the cache through Store, and returns info records carrying the cache-issued id,
 * description, quantity and a request status. The cache is the shared state: GetByID and the
 * resolve methods read data only from it, so they see objects that an earlier lookup stored.
 * GetLinkedTo also checks the cache first and asks the loader only for keys the cache lacks.
 */
namespace Integration.Components.Loading.Planned
{
    using Concepts;
    using Infrastructure.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Implements two interfaces: the generic one, whose GetByID returns the native object, and the
    /// non-generic one, whose GetByID returns a converted read model.
    /// </summary>
    public class PlannedOccurrencesRepository<TNativeObject> : IPlannedOccurrencesRepository<TNativeObject>, IPlannedOccurrencesRepository
        where TNativeObject : class, IPlannedOccurrenceContainer
    {
        /// <summary>
        /// Shared by every method: lookups store native objects here and hand out the internal ids
        /// it returns, and GetByID and the resolve methods read back from it.
        /// </summary>
        private readonly IPlannedOccurrencesCache<TNativeObject> cache;

        private readonly IPlannedOccurrencesLoader<TNativeObject> loader;

        /// <summary>
        /// Turns an internal system id into the external id that loader.GetFromSystem expects.
        /// </summary>
        private readonly Func<PlannedSystemId, PlannedSystemExtId> resolveIdFunc;

        /// <summary>
        /// Turns a modelled instance id into the key used in GetLinkedTo to match cached and loaded
        /// occurrences.
        /// </summary>
        private readonly Func<ModelledInstanceId, ModelledInstanceKey> resolveToKeyFunc;

        private readonly ResolveToPlannedItemExtId resolveToPlannedItemExtId;

        /// <summary>
        /// Used only by the public GetByID, to turn a cached native object into a read model.
        /// </summary>
        private readonly Func<TNativeObject, PlannedOccurrenceRead> convertFunc;

        public PlannedOccurrencesRepository(
            IPlannedOccurrencesCache<TNativeObject> cache,
            IPlannedOccurrencesLoader<TNativeObject> loader,
            Func<PlannedSystemId, PlannedSystemExtId> resolveIdFunc,
            Func<ModelledInstanceId, ModelledInstanceKey> resolveToKeyFunc,
            ResolveToPlannedItemExtId resolveToPlannedItemExtId,
            Func<TNativeObject, PlannedOccurrenceRead> convertFunc)
        {
            this.cache = cache;
            this.loader = loader;
            this.resolveIdFunc = resolveIdFunc;
            this.resolveToKeyFunc = resolveToKeyFunc;
            this.convertFunc = convertFunc;
            this.resolveToPlannedItemExtId = resolveToPlannedItemExtId;
        }

        /// <summary>
        /// Returns the raw native object and treats a cache miss as an error, throwing when the
        /// cache returns null.
        /// </summary>
        TNativeObject IPlannedOccurrencesRepository<TNativeObject>.GetByID(PlannedOccurrenceId internalId)
        {
            var cached = this.cache.Retrieve(internalId);
            if (cached == null)
            {
                throw new ApplicationException($"The item is not in the cache (id=\"{internalId}\")");
            }
            return cached;
        }

        public PlannedOccurrenceRead GetByID(PlannedOccurrenceId internalId)
        {
            // An empty id returns the Empty read model without touching the cache; a non-empty id
            // is converted from whatever the cache returns.
            if (internalId.IsEmpty())
            {
                return PlannedOccurrenceRead.Empty;
            }
            return this.convertFunc(this.cache.Retrieve(internalId));
        }

        public IEnumerable<IRelatedItem<PlannedOccurrenceInfo, PlannedOccurrenceExtId>> GetByExtIds(
            IEnumerable<PlannedOccurrenceExtId> extIds)
        {
            // Empty external ids are kept out of the loader call; they still get a result entry and
            // are reported as Unknown below.
            extIds = extIds.ToList();
            var nonEmptyExtIds = extIds.Where(extId => !extId.IsEmpty()).ToList();
            // The loader is called only when at least one non-empty id remains; otherwise matching
            // runs against an empty list, and every entry comes out Unknown or Missing.
            var fetchedOccurrences = nonEmptyExtIds.Any() ? this.loader.FetchByExtIds(nonEmptyExtIds).ToList() : new List<TNativeObject>();
            // There is one result per input id, in input order and including duplicates, each
            // matched to the first fetched object with an equal ExtID. For input [A, empty, B]
            // where the loader returns only A, the statuses are Existing, Unknown, Missing. The
            // last Select is not materialised, so cache.Store runs when the caller enumerates the
            // result.
            return extIds.Select(extId => new
                              {
                                  ExtId = extId,
                                  IsLoaded = fetchedOccurrences.Any(f => f.ExtID.Equals(extId)),
                                  Item = fetchedOccurrences.FirstOrDefault(f => f.ExtID.Equals(extId))
                              })
                         .ToList()
                         .Select(x => new RelatedItem<PlannedOccurrenceInfo, PlannedOccurrenceExtId>
                                      {
                                          RelatedTo = x.ExtId,
                                          Item = new PlannedOccurrenceInfo
                                                 {
                                                     Id = x.IsLoaded ? this.cache.Store(x.Item) : PlannedOccurrenceId.Empty,
                                                     Description = x.IsLoaded ? x.Item.Description : string.Empty,
                                                     Status = x.IsLoaded
                                                                  ? RequestStatus.Existing
                                                                  : x.ExtId.IsEmpty() ? RequestStatus.Unknown : RequestStatus.Missing,
                                                     Quantity = x.IsLoaded ? x.Item.Quantity : 0
                                                 }
                                      });
        }

        public IEnumerable<IRelatedItem<PlannedOccurrencesInfo, PlannedSystemId>> GetRelatedTo(
            IEnumerable<PlannedSystemId> systemIds)
        {
            // As an iterator, this body runs lazily: resolveIdFunc and the loader run for a system
            // id only when the caller reaches its result, and the inner Select stores into the
            // cache only when Items is enumerated.
            foreach (var id in systemIds)
            {
                var systemExtId = this.resolveIdFunc(id);
                var occurrences = this.loader
                                      .GetFromSystem(systemExtId)
                                      .Select(
                                          x =>
                                          new PlannedOccurrenceInfo
                                          {
                                              Id = this.cache.Store(x),
                                              Description = x.Description,
                                              Status = RequestStatus.Existing,
                                              Quantity = x.Quantity
                                          });

                // Status on PlannedOccurrencesInfo is not set here, even when the system yields no
                // occurrences.
                yield return new RelatedItem<PlannedOccurrencesInfo, PlannedSystemId>
                             {
                                 RelatedTo = id,
                                 Item = new PlannedOccurrencesInfo { Items = occurrences }
                             };
            }
        }

        public IEnumerable<IRelatedItem<PlannedOccurrenceInfo, ModelledInstanceId>> GetLinkedTo(
            IEnumerable<ModelledInstanceId> instanceIds)
        {
            var instanceKeys = instanceIds
                .Select(id => new { ID = id, Key = this.resolveToKeyFunc(id) })
                .ToList();
            // An instance counts as linked when its key is non-empty and the cache already holds
            // something for that key; only the unlinked instances with non-empty keys go to the
            // loader.
            var linked = instanceKeys
                .Select(x => new { x.ID, x.Key, IsLinked = !x.Key.IsEmpty && this.cache.HasAnyInStorage(x.Key) })
                .ToList();
            // Cached occurrences for all keys, including empty ones, are gathered into the list
            // that loaded occurrences are later appended to.
            var linkedOccurrences = this.cache.Retrieve(instanceKeys.Select(k => k.Key)).AsList();
            var notLoaded = linked.Any(x => !x.IsLinked && !x.Key.IsEmpty);
            if (notLoaded)
            {
                // Loaded occurrences whose ExtID equals one already retrieved from the cache are
                // dropped, so no occurrence is listed twice. With keys K1 (cached), K2 (not
                // cached) and one empty key, only K2 is passed to LoadByKeys.
                var loaded = this.loader.LoadByKeys(
                                linked.Where(x => !x.IsLinked && !x.Key.IsEmpty).Select(x => x.Key))
                                 .Where(x => !linkedOccurrences.Any(cached => cached.ExtID.Equals(x.ExtID)))
                                 .ToList();
                 linkedOccurrences.AddRange(loaded);
             }
            // Each instance takes the first occurrence whose Key equals its own. An instance
            // without a match gets Missing, never Unknown as in GetByExtIds. The final ToList
            // makes the cache stores happen before the method returns.
            return instanceKeys
                .Select(m => new
                  {
                      m.ID,
                      IsLinked = linkedOccurrences.Any(p => p.Key.Equals(m.Key)),
                      POccurrence = linkedOccurrences.FirstOrDefault(p => p.Key.Equals(m.Key))
                  })
                .Select(m =>
                        new RelatedItem<PlannedOccurrenceInfo, ModelledInstanceId>
                        {
                            RelatedTo = m.ID,
                            Item = new PlannedOccurrenceInfo
                                   {
                                       Id = m.IsLinked ? this.cache.Store(m.POccurrence) : PlannedOccurrenceId.Empty,
                                       Status = m.IsLinked ? RequestStatus.Existing : RequestStatus.Missing,
                                       Description = m.IsLinked ? m.POccurrence.Description : string.Empty,
                                       Quantity = m.IsLinked ? m.POccurrence.Quantity : 0
                                   }
                        }).ToList();
        }

        public IEnumerable<IRelatedItem<PlannedOccurrencesInfo, PlannedArticleId>> GetRelatedTo(
            IEnumerable<PlannedArticleId> itemIds)
        {
            // The ToList calls make id resolution and the per-article loader calls run eagerly,
            // giving one result per article id in input order. An article with no instances gets
            // Status Missing and no Items. Otherwise it gets Existing, with Items built lazily so
            // that cache.Store runs when Items is enumerated; Quantity is left at its default
            // here.
            return itemIds
                .Select(itemId => new { Id = itemId, ExtId = this.resolveToPlannedItemExtId(itemId) })
                .ToList()
                .Select(item => new { Item = item, Instances = this.loader.GetFromItem(item.ExtId).ToList() })
                .ToList()
                .Select(
                    x =>
                    new RelatedItem<PlannedOccurrencesInfo, PlannedArticleId>
                    {
                        Item = !x.Instances.Any()
                                   ? new PlannedOccurrencesInfo { Status = RequestStatus.Missing }
                                   : new PlannedOccurrencesInfo
                                     {
                                         Items = x.Instances.Select(
                                             instance =>
                                             new PlannedOccurrenceInfo
                                             {
                                                 Id = this.cache.Store(instance),
                                                 Description = instance.Description,
                                                 Status = RequestStatus.Existing
                                             }),
                                         Status = RequestStatus.Existing
                                     },
                        RelatedTo = x.Item.Id
                    })
                .ToList();
        }

        /// <summary>
        /// The resolve methods pass the id straight to the cache without consulting the loader.
        /// </summary>
        public PlannedOccurrenceKey ResolveToKey(PlannedOccurrenceId id)
        {
            return this.cache.ResolveToKey(id);
        }

        public PlannedSystemExtId ResolveToSystemExtId(PlannedOccurrenceId id)
        {
            return this.cache.ResolveToSystemExtId(id);
        }

        public PlannedArticleExtId ResolveToArticleId(PlannedOccurrenceId id)
        {
            return this.cache.ResolveToArticleExtId(id);
        }

        public PlannedRoomExtId ResolveToRoomExtId(PlannedOccurrenceId id)
        {
            return this.cache.ResolveToRoomExtId(id);
        }
    }
}
