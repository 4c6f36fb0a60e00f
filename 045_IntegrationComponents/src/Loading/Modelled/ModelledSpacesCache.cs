/*
 * Keeps native space containers in memory, keyed by an id whose Value is the container's external
 * id, and maps each id back to the container, its external id or its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledSpacesCache<TNativeObject> : IModelledSpacesCache<TNativeObject>
        where TNativeObject : IModelledSpaceContainer
    {
        private readonly Dictionary<ModelledSpaceId, TNativeObject> storage;

        public ModelledSpacesCache()
        {
            storage = new Dictionary<ModelledSpaceId, TNativeObject>();
        }

        public IEnumerable<TNativeObject> Items
        {
            get { return storage.Values; }
        }

        public ModelledSpaceId Store(TNativeObject container)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            if (container.ExtID.IsEmpty())
                throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", "container");

            // The search by ExtID is linear, and a container whose external id is already held is
            // not added again: storing two containers that share an ExtID keeps the first one and
            // returns the same id for both.
            var key = storage.Where(stored => stored.Value.ExtID.Equals(container.ExtID))
                             .Select(stored => stored.Key)
                             .FirstOrDefault();

            if (key == null)
            {
                key = new ModelledSpaceId { Value = container.ExtID };
                storage.Add(key, container);
            }

            return key;
        }

        public TNativeObject Retrieve(ModelledSpaceId id)
        {
            if (id.IsEmpty())
                throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", "id");

            // An id that was never stored makes the Dictionary indexer throw KeyNotFoundException.
            return storage[id];
        }

        public ModelledRoomExtId ResolveToExtId(ModelledSpaceId id)
        {
            // An unknown id gives the Empty value instead of throwing.
            return !storage.ContainsKey(id) ? ModelledRoomExtId.Empty : storage[id].ExtID;
        }

        public ModelledRoomKey ResolveToKey(ModelledSpaceId id)
        {
            return !storage.ContainsKey(id) ? ModelledRoomKey.Empty : storage[id].Key;
        }
    }
}
