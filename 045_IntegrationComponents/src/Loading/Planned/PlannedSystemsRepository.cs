/*
 * Answers three kinds of lookup (by modelled system, by planned occurrence and by external id)
 * with one PlannedSystemInfo per input. Each planned system it finds is stored in the shared
 * cache, and the result carries the cache id plus an Existing, Missing or Unknown status. The
 * injected functions turn inputs into keys or external ids, and the loader fetches systems not yet
 * in memory. GetByID and the Resolve methods later read back through ids those lookups handed out.
 * The final projections are deferred, so cache.Store runs only when the caller enumerates the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Integration.Concepts;
using Infrastructure.Framework.Concepts;

namespace Integration.Components.Loading.Planned
{
    /// <summary>
    /// The central class for loading, caching and accessing planned systems.
    /// </summary>
    /// <typeparam name="TNativeObject">The object type of the native PlanningPackage to be handled in memory.</typeparam>
    /// <remarks>
    /// This class is thread-safe for concurrent reads, but <b>not</b> for concurrent writes. Each integration-process shall have 
    /// its own instance of this class!
    /// </remarks>
    public class PlannedSystemsRepository<TNativeObject> : IPlannedSystemsRepository<TNativeObject>, IPlannedSystemsRepository
        where TNativeObject : class, IPlannedSystemContainer
    {
        private readonly IPlannedSystemsLoader<TNativeObject> loader;
        private readonly IPlannedSystemsCache<TNativeObject> cache;
        /// <summary>
        /// Maps a modelled system id to its key. The key's discipline groups the loads in
        /// GetLinkedTo, and an empty key means the id has no link.
        /// </summary>
        private readonly Func<ModelledSystemId, ModelledSystemKey> resolveToKeyFunc;
        /// <summary>
        /// Maps an occurrence to the external id of its system. Only GetRelatedTo uses it, and that
        /// method searches the cache, never the loader.
        /// </summary>
        private readonly Func<PlannedOccurrenceId, PlannedSystemExtId> resolveToExtID;
        /// <summary>
        /// Turns a cached native object into the read model returned by the public GetByID.
        /// </summary>
        private readonly Func<TNativeObject, PlannedSystemRead> convertFunc;
        /// <summary>
        /// Description given to every entry that was not found.
        /// </summary>
        private const string UNKNOWN_SYSTEM = "Unknown";

        public PlannedSystemsRepository(IPlannedSystemsLoader<TNativeObject> loader, IPlannedSystemsCache<TNativeObject> cache, Func<ModelledSystemId, ModelledSystemKey> resolveToKeyFunc, Func<PlannedOccurrenceId, PlannedSystemExtId> resolveToExtID, Func<TNativeObject, PlannedSystemRead> convertFunc)
        {
            this.loader = loader;
            this.cache = cache;
            this.resolveToKeyFunc = resolveToKeyFunc;
            this.resolveToExtID = resolveToExtID;
            this.convertFunc = convertFunc;
        }

        /// <summary>
        /// Fetches the planned systems linked with the specified modelled systems.
        /// </summary>
        /// <param name="modelledSystemIds">Specification of the systems you are interested in.</param>
        public IEnumerable<IRelatedItem<PlannedSystemInfo, ModelledSystemId>> GetLinkedTo(IEnumerable<ModelledSystemId> modelledSystemIds)
        {
            // Materialized so each modelled id is resolved once, even though the list is read
            // several times below.
            var modelledCaptionsDict = modelledSystemIds.Select(x => new {ID = x, Key = resolveToKeyFunc(x)}).ToList();

            IEnumerable<TNativeObject> plannedSystems;
            // When every key is empty the loader is skipped. Afterwards an id counts as linked
            // only if its key is non-empty and a loaded system returns an equal key for that
            // discipline. Unlinked ids get the Empty id, status Missing and the Unknown
            // description.
            if (modelledCaptionsDict.Any(x => !x.Key.IsEmpty))
            {
                // Makes one LoadByKeys call per distinct discipline, passing only that group's
                // non-empty keys. For example, ids whose keys fall in disciplines X, X and Y give
                // two calls: one with two keys and one with one key.
                plannedSystems = modelledCaptionsDict.GroupBy(s => s.Key.Discipline).Select(g => new { g.Key, Systems = g }).SelectMany(x => loader.LoadByKeys(x.Systems.Where(system => !system.Key.IsEmpty).Select(s => s.Key), x.Key)).ToList();
            }
            else
            {
                plannedSystems = new List<TNativeObject>();
            }

            ////linking
            return modelledCaptionsDict.Select(m => new {IsLinked = !m.Key.IsEmpty && plannedSystems.Any(p => p.GetKey(m.Key.Discipline).Equals(m.Key)), Planned = plannedSystems.FirstOrDefault(p => p.GetKey(m.Key.Discipline).Equals(m.Key)), Modelled = m.ID }).Select(m => new RelatedItem<PlannedSystemInfo, ModelledSystemId>
            {
                RelatedTo = m.Modelled,
                Item = new PlannedSystemInfo
                {
                    Id = m.IsLinked ? cache.Store(m.Planned) : PlannedSystemId.Empty,
                    Status = m.IsLinked ? RequestStatus.Existing : RequestStatus.Missing,
                    Description = m.IsLinked ? m.Planned.Description : UNKNOWN_SYSTEM
                }

            });
        }

        /// <summary>
        /// Fetches the planned systems related to the provided occurrences.
        /// </summary>
        /// <param name="occurrences">Occurrence that have relation to a planned system</param>
        public IEnumerable<IRelatedItem<PlannedSystemInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrences)
        {
            // Only the cache is consulted here and nothing is loaded.
            var convertedOccurrences = occurrences.Select(x => new { SystemExtId = resolveToExtID(x), ID = x }).Select(x => new { IsCached = !x.SystemExtId.IsEmpty() && cache.Items.Any(s => x.SystemExtId.Equals(s.ExtID)), System = x.ID, OccurrenceTag = x.SystemExtId}).Select(x => {
                var system = x.IsCached ? cache.Items.First(s => x.OccurrenceTag.Equals(s.ExtID)) : null;
                return new { IsLoaded = x.IsCached, System = system, ID = x.System};
            }).ToList();

            // An occurrence whose system external id is empty or not cached gets status Unknown,
            // not Missing.
            return convertedOccurrences.Select(x => new RelatedItem<PlannedSystemInfo, PlannedOccurrenceId>
            {
                RelatedTo = x.ID,
                Item = new PlannedSystemInfo
                {
                    Id = x.IsLoaded ? cache.Store(x.System) : PlannedSystemId.Empty,
                    Status = x.IsLoaded ? RequestStatus.Existing : RequestStatus.Unknown,
                    Description = x.IsLoaded ? x.System.Description : UNKNOWN_SYSTEM
                }
            });
        }

        /// <summary>
        /// Fetches the planned systems with the specified IDs.
        /// </summary>
        /// <param name="extIds">ID of systems to fetch.</param>
        public IEnumerable<IRelatedItem<PlannedSystemInfo, PlannedSystemExtId>> GetByExtIds(IEnumerable<PlannedSystemExtId> extIds)
        {
          
            var cachedSystems = extIds.Select(id => new { ExtId = id, IsCached = cache.Items.Any(c => c.ExtID.Equals(id)), IsLoaded = false, Item = cache.Items.FirstOrDefault(c => c.ExtID.Equals(id)) }).ToList();

            // Only ids that are neither cached nor empty are sent to the loader, all in a single
            // FetchByExtIds call. When none remain, no call is made.
            var fetchedSystems = cachedSystems.Any(x => !x.IsCached && !x.ExtId.IsEmpty()) ? loader.FetchByExtIds(cachedSystems.Where(x => !x.IsCached && !x.ExtId.IsEmpty()).Select(x => x.ExtId)).ToList() : new List<TNativeObject>();

            cachedSystems = cachedSystems.Select(x =>
            {
                var id = x.ExtId;
                var isCached = x.IsCached;
                var isLoaded = fetchedSystems.Any(f => f.ExtID.Equals(x.ExtId));
                // A cached item takes precedence over a fetched one with the same external id.
                var system = x.Item ?? fetchedSystems.FirstOrDefault(f => f.ExtID.Equals(x.ExtId));

                return new { ExtId = id, IsCached = isCached, IsLoaded = isLoaded, Item = system};
            }).ToList();

            // Unfound empty ids get Unknown, and other unfound ids get Missing. For example, ids A
            // cached, B fetched, C not found and an empty id give Existing, Existing, Missing and
            // Unknown.
            return cachedSystems.Select(x => new RelatedItem<PlannedSystemInfo, PlannedSystemExtId>
            {
                RelatedTo = x.ExtId,
                Item = new PlannedSystemInfo
                {
                    Id = x.IsCached || x.IsLoaded ? cache.Store(x.Item) : PlannedSystemId.Empty,
                    Status = !x.IsCached && !x.IsLoaded
                        ? (x.ExtId.IsEmpty() ? RequestStatus.Unknown : RequestStatus.Missing)
                        : RequestStatus.Existing,

                    Description = x.IsCached || x.IsLoaded? x.Item.Description : UNKNOWN_SYSTEM}});
        }

        /// <summary>
        /// Explicit implementation for callers that need the native object. It turns a null result
        /// from the cache into an ApplicationException naming the id.
        /// </summary>
        TNativeObject IPlannedSystemsRepository<TNativeObject>.GetByID(PlannedSystemId internalId)
        {
            var system = cache.Retrieve(internalId);

            if (system == null)
                throw new ApplicationException(string.Format("The System is not in the cache (id=\"{0}\")", internalId));

            return system;
        }
       
        public PlannedSystemRead GetByID(PlannedSystemId systemId)
        {
            // An empty id short-circuits to the Empty read model without touching the cache or
            // convertFunc.
            if (systemId.IsEmpty())
                return PlannedSystemRead.Empty;

            var system = cache.Retrieve(systemId);
            return convertFunc(system);
        }

        public PlannedSystemExtId ResolveToExtId(PlannedSystemId id)
        {
            // Both Resolve methods delegate to the cache, so they only know systems stored by an
            // earlier lookup.
            return cache.ResolveToExtID(id);
        }

        public PlannedSystemKey ResolveToKey(PlannedSystemId id, Discipline discipline)
        {
            return cache.ResolveToKey(id, discipline);
        }
    }
}
