/*
 * Caches planned-system containers in memory, indexed by a PlannedSystemId built from each
 * container's external ID. Store adds a container or returns the ID already held for the same
 * external ID. The lookup methods turn an ID back into the external ID, a discipline key or the
 * container itself, and return a fallback value when the ID is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    public class PlannedSystemsCache<TNativeObject> : IPlannedSystemsCache<TNativeObject> where TNativeObject: class, IPlannedSystemContainer
    {
        private readonly Dictionary<Concepts.PlannedSystemId, TNativeObject> storage;

        public PlannedSystemsCache()
        {
            this.storage = new Dictionary<Concepts.PlannedSystemId, TNativeObject>();
        }

        public IEnumerable<TNativeObject> Items
        {
            get
            {
                return this.storage.Values;
            }
        }

        public PlannedSystemId Store(TNativeObject container)
        {
            if (container == null) throw new ArgumentNullException("container");
            // An empty external ID is rejected because the generated ID is derived from it.
            if (container.ExtID.IsEmpty()) throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", "container");

            // A linear scan compares external IDs with Equals, so storing a second container with
            // an equal ExtID returns the first one's ID and leaves the first container in place.
            var id = this.storage
                .Where(stored => stored.Value.ExtID.Equals(container.ExtID))
                .Select(stored => stored.Key)
                .FirstOrDefault();

            if (id == null)
            {
                // The new ID is the decimal text of the external ID cast to int; for example,
                // ExtID 42 gives Value "42".
                id = new PlannedSystemId { Value = Convert.ToString((int)container.ExtID) };
                this.storage.Add(id, container);
            }

            return id;
        }

        public PlannedSystemExtId ResolveToExtID(PlannedSystemId id)
        {
            if (!this.storage.ContainsKey(id)) return PlannedSystemExtId.Empty;
            return this.storage[id].ExtID;
        }

        public PlannedSystemKey ResolveToKey(PlannedSystemId id, Discipline discipline)
        {
            // An unknown ID yields a key built from null.
            if (!this.storage.ContainsKey(id)) return new PlannedSystemKey(null);
            return this.storage[id].GetKey(discipline);
        }

        public TNativeObject Retrieve(PlannedSystemId id)
        {
            if (id.IsEmpty()) throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", "id");
            // An empty ID throws, while a non-empty ID that is not stored returns null.
            if (!this.storage.ContainsKey(id)) return null;

            return this.storage[id];
        }
    }
}
