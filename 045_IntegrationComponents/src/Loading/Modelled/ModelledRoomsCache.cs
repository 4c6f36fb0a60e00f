/*
 * Keeps native room objects in memory under ids built from their external ids, with one id per
 * distinct ExtID. Store registers or finds an object and returns its id; Retrieve and the
 * ResolveTo methods read back by that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Framework.Attributes;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	[Injectable(Integration.Components.ComponentsModule.ResolutionKey)]
	public class ModelledRoomsCache<TNativeObject> : IModelledRoomsCache<TNativeObject>
		where TNativeObject : IModelledRoomContainer
	{
		private readonly Dictionary<ModelledRoomId, TNativeObject> storage;

		public ModelledRoomsCache()
		{
			storage = new Dictionary<ModelledRoomId, TNativeObject>();
		}

		public IEnumerable<TNativeObject> Items => storage.Values;

		public ModelledRoomId Store(TNativeObject container)
		{
			if (container == null)
				throw new ArgumentNullException("container");

			if (container.ExtID.IsEmpty())
				throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", "container");

			// This linear scan finds an already stored object with an equal ExtID. Its id is then
			// returned and the new container is not added, so the first object stored for an ExtID
			// is kept.
			ModelledRoomId cacheID = storage
				.Where(stored => stored.Value.ExtID.Equals(container.ExtID))
				.Select(stored => stored.Key).FirstOrDefault();

			if (cacheID == null)
			{
				// The id's Value is the external id itself.
				cacheID = new ModelledRoomId { Value = container.ExtID };

				storage.Add(cacheID, container);
			}

			return cacheID;
		}

		public TNativeObject Retrieve(ModelledRoomId id)
		{
			if (id.IsEmpty())
				throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", "id");

			// An id that was never stored makes the dictionary indexer throw KeyNotFoundException.
			return storage[id];
		}

		public ModelledRoomExtId ResolveToExtId(ModelledRoomId id)
		{
			// An unknown id gives Empty here rather than throwing as Retrieve does.
			return !storage.ContainsKey(id) ? ModelledRoomExtId.Empty : storage[id].ExtID;
		}

		public ModelledRoomKey ResolveToKey(ModelledRoomId id)
		{
			return !storage.ContainsKey(id) ? ModelledRoomKey.Empty : storage[id].Key;
		}
	}
}
