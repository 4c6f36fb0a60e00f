/*
 * Holds modelled article containers in memory, keyed by an id whose Value is the container's
 * ExtID, so each external id maps to at most one stored container. Store hands out that id, and
 * Retrieve and the two Resolve methods look the container up by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Integration.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public class ModelledArticlesCache<TNativeObject> : IModelledArticlesCache<TNativeObject> where TNativeObject : IModelledArticleContainer
    {
        private readonly Dictionary<ModelledArticleId, TNativeObject> storage;

        public ModelledArticlesCache()
        {
            storage = new Dictionary<ModelledArticleId, TNativeObject>();
        }

        public IEnumerable<TNativeObject> Items
        {
            get { return this.storage.Values; }
        }

        public ModelledArticleId Store(TNativeObject container)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            if (container.ExtID.IsEmpty())
                throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", "container");

            // This is a linear search over all entries. If a container with an equal ExtID is
            // already stored, its existing id is returned and the new container is not added, so
            // the first container stored for an ExtID is the one kept.
            var foundEntries = this.storage.Where(stored => stored.Value.ExtID.Equals(container.ExtID)).Select(stored => stored.Key).FirstOrDefault();

            if (foundEntries == (ModelledArticleId)null)
            {
                foundEntries = new ModelledArticleId() { Value = container.ExtID};
                this.storage.Add(foundEntries, container);
            }
            
            return foundEntries;
        }

        public TNativeObject Retrieve(ModelledArticleId internalID)
        {
            // Presence is not checked here, so for an id that was never stored the dictionary
            // indexer throws KeyNotFoundException.
            if (internalID.IsEmpty())
                throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", "internalID");

            return this.storage[internalID];
        }

        public ModelledArticleKey ResolveToKey(ModelledArticleId id)
        {
            // An unknown id yields the Empty key rather than an exception, unlike Retrieve.
            if (!this.storage.ContainsKey(id))
                return ModelledArticleKey.Empty;

            return this.storage[id].Key;
        }

        public ModelledArticleExtId ResolveToExtId(ModelledArticleId id)
        {
            if (!this.storage.ContainsKey(id))
                return ModelledArticleExtId.Empty;

            return this.storage[id].ExtID;
        }
    }
}
