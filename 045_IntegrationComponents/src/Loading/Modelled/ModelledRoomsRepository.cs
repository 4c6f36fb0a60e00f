/*
 * Finds which modelled rooms relate to given instance ids, or are linked to given planned room
 * ids, and returns one RelatedItem with a ModelledRoomInfo per input id. GetRelatedTo turns
 * instance ids into external ids, asks the loader for the rooms, and stores each found room in the
 * shared cache to get its id. GetLinkedTo only looks at rooms already in that cache, so it can
 * find a room only after an earlier call has stored it. ResolveToKey passes an id issued by the
 * cache back to the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledRoomsRepository<TNativeObject>
        : IModelledRoomsRepository
        where TNativeObject : class, IModelledRoomContainer
    {
        private readonly IModelledRoomsLoader<TNativeObject> loader;
        private readonly IModelledRoomsCache<TNativeObject> cache;

        private readonly Func<ModelledInstanceId, ModelledInstanceExtId> resolveToExtIdFunc;
        /// <summary>
        /// This returns a pair for each planned room id, and this class reads only Item1, which is
        /// the room key.
        /// </summary>
        private readonly ResolveToPlannedRoomKey resolveToKeyFunc;

        public ModelledRoomsRepository(IModelledRoomsLoader<TNativeObject> loader, IModelledRoomsCache<TNativeObject> cache, Func<ModelledInstanceId, ModelledInstanceExtId> resolveToExtIdFunc, ResolveToPlannedRoomKey resolveToKeyFunc)
        {
            this.loader = loader;
            this.cache = cache;

            this.resolveToExtIdFunc = resolveToExtIdFunc;
            this.resolveToKeyFunc = resolveToKeyFunc;
        }

        public IEnumerable<IRelatedItem<ModelledRoomInfo, ModelledInstanceId>> GetRelatedTo(IEnumerable<ModelledInstanceId> instanceIds)
        {
            // The list is built up front so the resolver runs once per id before the zip.
            var instanceExt = instanceIds.Select(x => new {ID = x, ExtID = resolveToExtIdFunc(x)}).ToList();
            var extObjects = loader.LoadByInstExtIds(instanceExt.Select(x => (string)x.ExtID)).ToList();

            // Zip pairs results by position, so the loader must return one entry per requested
            // external id, in the same order, and any surplus on either side is dropped. A found
            // room is stored in the cache to get its id and is marked Existing; otherwise the Else
            // branch gives an empty id with Unknown status.
            return instanceExt.Zip(extObjects, (instance, ext) => new RelatedItem<ModelledRoomInfo, ModelledInstanceId>
            {
                RelatedTo = instance.ID,
                Item = ext.Item2.Take(room => new ModelledRoomInfo
                {
                    Id = cache.Store(room),
                    Status = RequestStatus.Existing,
                    Description = room.Description
                })
                .Else(() => new ModelledRoomInfo
                {
                    Id = ModelledRoomId.Empty,
                    Status = RequestStatus.Unknown,
                    Description = String.Empty
                })
            }).AsList();
        }

        public IEnumerable<IRelatedItem<ModelledRoomInfo, PlannedRoomId>> GetLinkedTo(IEnumerable<PlannedRoomId> plannedIds)
        {
            // The cache lookups are lazy and run each time the caller enumerates the result. An
            // empty planned key, or one that no cached room carries, gives an empty id with
            // Unknown status. Description is read only when the flag is set, so the default null
            // room is never dereferenced.
            return plannedIds.Select(x => new {ID = x, PlannedKeyRoom = resolveToKeyFunc(x).Item1})
                             .Select(p => new
                             {
                                 ID = p.ID,
                                 PlannedKeyRoom = p.PlannedKeyRoom,
                                 IsModelledRoomLoaded = !p.PlannedKeyRoom.IsEmpty && cache.Items.Any(m => m.Key.Equals(p.PlannedKeyRoom)),
                                 ModelledRoom = p.PlannedKeyRoom.IsEmpty ? default(TNativeObject) : cache.Items.FirstOrDefault(m => m.Key.Equals(p.PlannedKeyRoom))
                             })
                             .Select(p => new RelatedItem<ModelledRoomInfo, PlannedRoomId>
                             {
                                 RelatedTo = p.ID,
                                 Item = new ModelledRoomInfo
                                 {
                                     Id = p.IsModelledRoomLoaded ? cache.Store(p.ModelledRoom) : ModelledRoomId.Empty,
                                     Status = p.IsModelledRoomLoaded ? RequestStatus.Existing : RequestStatus.Unknown,
                                     Description = p.IsModelledRoomLoaded ? p.ModelledRoom.Description : String.Empty
                                 }
                             });
        }

        public ModelledRoomKey ResolveToKey(ModelledRoomId id)
        {
            return cache.ResolveToKey(id);
        }
    }
}
