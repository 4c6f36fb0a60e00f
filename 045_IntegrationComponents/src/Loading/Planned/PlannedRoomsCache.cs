/*
 * Keeps room containers in memory under internal ids derived from their external ids, so storing
 * the same room again returns the same id. Retrieve and the resolve methods answer for ids present
 * in the storage and return empty or default values for any other id.
 */
namespace Integration.Components.Loading.Planned
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Concepts;



    public class PlannedRoomsCache<TNativeObject> : IPlannedRoomsCache<TNativeObject>
        where TNativeObject : IPlannedRoomContainer
    {
        private readonly Dictionary<PlannedRoomId, TNativeObject> storage;

        public PlannedRoomsCache()
        {
            this.storage = new Dictionary<PlannedRoomId, TNativeObject>();
        }

        public IEnumerable<TNativeObject> Items
        {
            get
            {
                return this.storage.Values;
            }
        }

        public PlannedRoomId Store(TNativeObject container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (container.ExtID.IsEmpty())
            {
                throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", nameof(container));
            }

            // This is a linear scan over all entries for one with an equal ExtID, which makes
            // Store idempotent per external id. PlannedRoomId is compared to null, so a miss shows
            // up as null.
            var id = this.storage.Where(stored => stored.Value.ExtID.Equals(container.ExtID)).Select(stored => stored.Key).FirstOrDefault();
            if (id == null)
            {
                // The new id's Value is the external id cast to int and converted to a string; an
                // external id whose int value is 42 becomes "42".
                id = new PlannedRoomId
                     {
                         Value = Convert.ToString((int)container.ExtID)
                     };
                this.storage.Add(id, container);
            }

            return id;
        }

        /// <summary>
        /// An unknown id gives PlannedRoomExtId.Empty rather than an exception.
        /// </summary>
        public PlannedRoomExtId ResolveToExtID(PlannedRoomId id)
        {
            if (!this.storage.ContainsKey(id))
            {
                return PlannedRoomExtId.Empty;
            }

            return this.storage[id].ExtID;
        }

        /// <summary>
        /// An empty id is rejected with an exception, while an unknown non-empty id returns
        /// default, which is null for reference types.
        /// </summary>
        public TNativeObject Retrieve(PlannedRoomId id)
        {
            if (id.IsEmpty())
            {
                throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", nameof(id));
            }

            if (!this.storage.ContainsKey(id))
            {
                return default(TNativeObject);
            }

            return this.storage[id];
        }

        /// <summary>
        /// Returns the room key and the space key as a pair; an unknown id gives a pair of empty
        /// keys.
        /// </summary>
        public Tuple<PlannedRoomKey, PlannedRoomKey> ResolveToKey(PlannedRoomId id)
        {
            if (!this.storage.ContainsKey(id))
            {
                return Tuple.Create(PlannedRoomKey.Empty, PlannedRoomKey.Empty);
            }

            return Tuple.Create(this.storage[id].RoomKey, this.storage[id].SpaceKey);
        }
    }
}
