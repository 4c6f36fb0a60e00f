/*
 * Answers queries for modelled systems by combining a loader, a cache and two resolver delegates.
 * Systems found through the loader or the cache are passed to cache.Store, and the returned
 * ModelledSystemId is wrapped with a status and description in a ModelledSystemInfo. The resolve
 * and GetByID members take those issued ids back to the cache. Lookups from instances go through
 * resolveToExtID and match cache items by ExtID. Lookups from planned systems go through
 * resolveToPlannedKey once per discipline and match by key and discipline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledSystemsRepository<TNativeObject> : IModelledSystemsRepository<TNativeObject>
        where TNativeObject : class, IModelledSystemContainer
    {
        private readonly IModelledSystemsLoader<TNativeObject> loader;
        private readonly IModelledSystemsCache<TNativeObject> cache;

        /// <summary>
        /// Maps a modelled instance to the external id of its system; an empty result means the
        /// system is treated as missing.
        /// </summary>
        private readonly Func<ModelledInstanceId, ModelledSystemExtId> resolveToExtID;
        /// <summary>
        /// Gives the planned-side key of a planned system for one discipline; GetLinkedTo calls it
        /// once per discipline.
        /// </summary>
        private readonly ResolveToPlannedSystemKey resolveToPlannedKey;

        public ModelledSystemsRepository(
            IModelledSystemsLoader<TNativeObject> loader,
            IModelledSystemsCache<TNativeObject> cache,
            Func<ModelledInstanceId, ModelledSystemExtId> resolveToExtID,
            ResolveToPlannedSystemKey resolveToPlannedKey)
        {
            this.loader = loader;
            this.cache = cache;
            this.resolveToExtID = resolveToExtID;
            this.resolveToPlannedKey = resolveToPlannedKey;
        }

        public IEnumerable<ModelledSystemInfo> GetSelected()
        {
            // ToList runs the loader once, but the Select stays lazy: each enumeration of the
            // result calls cache.Store again for every system.
            return loader.GetSelectedSystems().ToList().Select(s => StoredInCache(s));
        }
        public IEnumerable<ModelledSystemInfo> GetByUniqueIds(IEnumerable<ModelledSystemExtId> systemIds)
        {
            return loader.GetByUniqueIds(systemIds).ToList().Select(s => StoredInCache(s));
        }

        public IEnumerable<IRelatedItem<ModelledSystemInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instances)
        {
            // Yields one result per input instance, in input order, duplicates included. A system
            // counts as loaded only when its resolved external id is non-empty and some cache item
            // has that ExtID.
            return instances.Select(x => new
                    {
                        SystemExtId = resolveToExtID(x),
                        ID = x
                    })
                .Select(x => new
                {
                    IsLoaded = !x.SystemExtId.IsEmpty() && cache.Items.Any(s => x.SystemExtId.Equals(s.ExtID)),
                    x.ID,
                    x.SystemExtId
                })
                .Select(x => new
                {
                    System = x.IsLoaded ? cache.Items.First(s => x.SystemExtId.Equals(s.ExtID)) : null,
                    x.ID,
                    x.SystemExtId,
                    x.IsLoaded
                })
                .ToList()
                .Select(x => new RelatedItem<ModelledSystemInfo, ModelledInstanceId>
                {
                    RelatedTo = x.ID,
                    Item = new ModelledSystemInfo
                    {
                        Id = x.IsLoaded ? cache.Store(x.System) : ModelledSystemId.Empty,
                        Status = x.IsLoaded ? RequestStatus.Existing : RequestStatus.Missing,
                        Description = x.IsLoaded ? x.System.Description : "Unknown"
                    }
                })
                .ToList();
        }

        public IEnumerable<IRelatedItem<ModelledSystemInfo, PlannedSystemId>> GetLinkedTo(IEnumerable<PlannedSystemId> plannedSystemIds)
        {
            // Only these three disciplines are tried.
            var allDisciplines = new[] { Discipline.Mechanical, Discipline.Electrical, Discipline.Piping };

            // For each planned id, a key is resolved per discipline. Cache items whose own key is
            // non-empty and equal to the key for their discipline are collected. One match gives
            // Linked, more than one gives Duplicated, and none gives NoMatches if any resolved key
            // was non-empty, else Empty.
            return plannedSystemIds.Select(x => new
            {
                KeyValues = allDisciplines.Select(d => new { Discipline = d, Key = resolveToPlannedKey(x, d) }).ToList(),
                ID = x
            })
            .Select(x => new
            {
                ModelledItems = cache.Items.Where(m => !m.Key.IsEmpty && x.KeyValues.Any(key => key.Discipline == m.Discipline && EqualityComparer<SystemKey>.Default.Equals(m.Key, key.Key))).ToList(),
                x.ID,
                x.KeyValues
            })
            .Select(x => new
            {
                LinkStatus = x.ModelledItems.Count == 1 ? Status.Linked : x.ModelledItems.Count > 1 ? Status.Duplicated :
                    (x.KeyValues.Any(key => !key.Key.IsEmpty) ? Status.NoMatches : Status.Empty),
                x.ID,
                x.ModelledItems
            })
            .Select(x => new
            {
                ModelledSystem = x.LinkStatus == Status.Linked ? x.ModelledItems.First() : null,
                x.ID,
                x.LinkStatus
            })
            .ToList()
            .Select(x => new RelatedItem<ModelledSystemInfo, PlannedSystemId>
            {
                RelatedTo = x.ID,
                Item = new ModelledSystemInfo
                {
                    Id = x.LinkStatus == Status.Linked ? cache.Store(x.ModelledSystem) : ModelledSystemId.Empty,
                    Status = x.LinkStatus == Status.Linked ? RequestStatus.Existing : RequestStatus.Missing,
                    Description = 
                        x.LinkStatus == Status.Linked ? x.ModelledSystem.Description : 
                        x.LinkStatus == Status.Empty || x.LinkStatus == Status.Duplicated ? "Not linked" : 
                        "Unknown"
                }
            });
        }

        /// <summary>
        /// Internal outcome of matching one planned system, used only to choose the status and
        /// description above.
        /// </summary>
        enum Status
        {
            Linked,
            Empty,
            Duplicated,
            NoMatches
        }

        /// <summary>
        /// Systems reached here came from the loader, so they are always reported as Existing.
        /// </summary>
        private ModelledSystemInfo StoredInCache(TNativeObject systemInfo)
        {
            return new ModelledSystemInfo
            {
                Id = cache.Store(systemInfo),
                Status = RequestStatus.Existing,
                Description = systemInfo.Description
            };
        }

        #region ModelledSystemsRepository Members

        /// <summary>
        /// Takes an id that cache.Store issued in the methods above; lookups of ids it did not
        /// issue depend on the cache.
        /// </summary>
        public ModelledSystemExtId ResolveToExtID(ModelledSystemId id)
        {
            return cache.ResolveToExtID(id);
        }
        public ModelledSystemKey ResolveToKey(ModelledSystemId id)
        {
            return cache.ResolveToKey(id);
        }
        public TNativeObject GetByID(ModelledSystemId id)
        {
            return cache.Retrieve(id);
        }

        #endregion
    }
}
