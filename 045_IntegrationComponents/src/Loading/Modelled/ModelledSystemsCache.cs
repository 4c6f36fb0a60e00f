/*
 * Keeps native system containers in memory, keyed by an id whose Value is the container's external
 * id, and maps each id back to its key, its external id or the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledSystemsCache<TNativeObject> : IModelledSystemsCache<TNativeObject>
        where TNativeObject : class, IModelledSystemContainer
    {
        private readonly Dictionary<ModelledSystemId, TNativeObject> storage;

        public ModelledSystemsCache()
        {
            storage = new Dictionary<ModelledSystemId, TNativeObject>();
        }

        public IEnumerable<TNativeObject> Items
        {
            get { return storage.Values; }
        }

        public ModelledSystemId Store(TNativeObject container)
        {
            // The search by ExtID is linear, so a container whose external id is already held is
            // not added again, and the id it already has is returned.
            var key = storage.Where(stored => stored.Value.ExtID.Equals(container.ExtID))
                             .Select(stored => stored.Key)
                             .FirstOrDefault();

            if (key == null)
            {
                key = new ModelledSystemId { Value = container.ExtID };
                storage.Add(key, container);
            }

            return key;
        }

        public ModelledSystemKey ResolveToKey(ModelledSystemId id)
        {
            // An unknown id gives the Empty value instead of throwing.
            return !storage.ContainsKey(id) ? ModelledSystemKey.Empty : storage[id].Key;
        }

        public ModelledSystemExtId ResolveToExtID(ModelledSystemId id)
        {
            return !storage.ContainsKey(id) ? ModelledSystemExtId.Empty : storage[id].ExtID;
        }
        
        public TNativeObject Retrieve(ModelledSystemId id)
        {
            // Returns null for an id that was never stored, whereas the spaces cache throws in
            // that case.
            return storage.ContainsKey(id) ? storage[id] : default(TNativeObject);
        }
    }
}
