/*
 * Follows the same flow as the room repository, but for modelled spaces. GetRelatedTo resolves
 * instance ids to external ids, loads the spaces, and stores each found space in the cache to get
 * its id. GetLinkedTo looks up spaces already in the cache by the space key of each planned room.
 * Both return one RelatedItem per input id, holding a ModelledSpaceInfo with Existing or Unknown
 * status. ResolveToKey asks the cache for the key behind an id that the cache issued.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledSpacesRepository<TNativeObject>
        : IModelledSpacesRepository
            where TNativeObject : class, IModelledSpaceContainer
    {
        private readonly IModelledSpacesLoader<TNativeObject> loader;
        private readonly IModelledSpacesCache<TNativeObject> cache;

        private readonly Func<ModelledInstanceId, ModelledInstanceExtId> resolveToExtIdFunc;        
        /// <summary>
        /// Item2 of the returned pair is the space key that GetLinkedTo uses.
        /// </summary>
        private readonly ResolveToPlannedRoomKey resolveToKeyFunc;

        public ModelledSpacesRepository(IModelledSpacesLoader<TNativeObject> loader, IModelledSpacesCache<TNativeObject> cache, Func<ModelledInstanceId, ModelledInstanceExtId> resolveToExtIdFunc, ResolveToPlannedRoomKey resolveToKeyFunc)
        {
            this.loader = loader;
            this.cache = cache;

            this.resolveToExtIdFunc = resolveToExtIdFunc;
            this.resolveToKeyFunc = resolveToKeyFunc;
        }

        public IEnumerable<IRelatedItem<ModelledSpaceInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instanceIds)
        {
            // The list is built up front so resolveToExtIdFunc runs once per id before the zip.
            var instanceExt = instanceIds.Select(x => new { ID = x, ExtID = resolveToExtIdFunc(x) }).ToList();
            var extObjects = loader.LoadByInstExtIds(instanceExt.Select(x => (string)x.ExtID));

            // Neither the loader result nor the zipped output is materialised here, so loading and
            // cache.Store run when the caller enumerates, and they run again on each enumeration.
            // Results are paired by position, and a missing space gives ModelledSpaceId.Empty with
            // Unknown status.
            return instanceExt.Zip(extObjects, (instance, ext) => new RelatedItem<ModelledSpaceInfo, ModelledInstanceId>
                                        {
                                            RelatedTo = instance.ID,
                                            Item = ext.Item2.Take(space => new ModelledSpaceInfo
                                                                            {
                                                                                Id = cache.Store(space),
                                                                                Status = RequestStatus.Existing,
                                                                                Description = space.Description
                                                                            })
                                                            .Else(() => new ModelledSpaceInfo
                                                                        {
                                                                            Id = ModelledSpaceId.Empty,
                                                                            Status = RequestStatus.Unknown,
                                                                            Description = String.Empty
                                                                        })
                                        });
        }

        public IEnumerable<IRelatedItem<ModelledSpaceInfo, PlannedRoomId>> GetLinkedTo(IEnumerable<PlannedRoomId> plannedIds)
        {
            // An empty space key skips the cache scan and counts as not loaded. Otherwise the
            // cache items are scanned twice per id, once by Any and once by FirstOrDefault. With
            // ModelledSpacesCache, storing the found item returns the id it already has, because
            // that cache matches by ExtID.
            return plannedIds.Select(x => new {ID = x, PlannedKeySpace = resolveToKeyFunc(x).Item2})
                             .Select(p => new
                             {
                                 ID = p.ID,
                                 PlannedKeySpace = p.PlannedKeySpace,
                                 IsModelledRoomLoaded = !p.PlannedKeySpace.IsEmpty && cache.Items.Any(m => m.Key.Equals(p.PlannedKeySpace)),
                                 ModelledSpace = p.PlannedKeySpace.IsEmpty ? default (TNativeObject) : cache.Items.FirstOrDefault(m => m.Key.Equals(p.PlannedKeySpace))
                             })
                             .Select(p => new RelatedItem<ModelledSpaceInfo, PlannedRoomId>
                             {
                                 RelatedTo = p.ID,
                                 Item = new ModelledSpaceInfo
                                 {
                                     Id = p.IsModelledRoomLoaded ? cache.Store(p.ModelledSpace) : ModelledSpaceId.Empty,
                                     Status = p.IsModelledRoomLoaded ? RequestStatus.Existing : RequestStatus.Unknown,
                                     Description = p.IsModelledRoomLoaded ? p.ModelledSpace.Description : String.Empty
                                 }
                             });
        }

        public ModelledRoomKey ResolveToKey(ModelledSpaceId spaceId)
        {
            // With ModelledSpacesCache, an id that was never stored gives ModelledRoomKey.Empty.
            return cache.ResolveToKey(spaceId);
        }
    }
}
