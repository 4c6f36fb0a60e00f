/*
 * Keeps containers in memory under an ID built from each one's external ID, and also groups them
 * by a key that subclasses derive from the container. Store writes to both dictionaries, so a
 * container can be found by ID, by external ID or through its key group. Subclasses supply how to
 * read the external ID and the key, and how to turn the other key type into the main key. No shown
 * member removes an entry, so the cache only grows.
 */
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Loading
{
  public abstract class CacheBase<TNativeObject, TId, TExtId, TKey, TOtherKey> : ICacheBase<TNativeObject, TId, TExtId, TKey, TOtherKey>
    where TNativeObject : class, IObjectContainer
    where TId : ConceptAs<string>, new()
    where TExtId : IExtId
    where TKey : GenericKey<object>
    where TOtherKey : GenericKey<object>
  {
    /// <summary>
    /// Maps key to (ID to container); if a container is stored again with the same ID but a
    /// different key, it stays in its old key group as well, because Store never removes from that
    /// group.
    /// </summary>
    private readonly Dictionary<TKey, Dictionary<TId, TNativeObject>> storageByKey;
    private readonly Dictionary<TId, TNativeObject> storage;

    #region Abstract
    protected abstract TKey ConvertKey(TOtherKey otherKey);
    protected abstract TExtId GetExtId(TNativeObject container);
    protected abstract TKey GetKey(TNativeObject container);
    #endregion

    protected CacheBase()
    {
      storage = new Dictionary<TId, TNativeObject>();
      storageByKey = new Dictionary<TKey, Dictionary<TId, TNativeObject>>();
    }

    public TId Store(TNativeObject container)
    {
      if (container == null)
        throw new ArgumentNullException(nameof(container));

      var extId = GetExtId(container);

      if (extId.IsEmpty())
        throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", nameof(container));

      // The ID's string comes from Convert.ToString of the external ID, and that string is the
      // single identity for this container in both dictionaries.
      var id = new TId { Value = Convert.ToString(extId) };
      var key = GetKey(container);

      // The indexer assignment replaces an earlier container with the same ID instead of throwing
      // on the duplicate.
      storage[id] = container;

      // The inner dictionary for a key is created the first time that key is seen.
      if (storageByKey.TryGetValue(key, out var entityStorage))
        entityStorage[id] = container;
      else
        storageByKey.Add(key, new Dictionary<TId, TNativeObject> { { id, container } });

      return id;
    }

    public TNativeObject Retrieve(TId internalId)
    {
      // Unlike the external-ID overload, this one rejects an empty ID; an unknown ID gives null
      // rather than an exception.
      if (internalId.IsEmpty())
        throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", nameof(internalId));

      if (!storage.TryGetValue(internalId, out var value))
        return null;

      return value;
    }

    public TNativeObject Retrieve(TExtId extId)
    {
      var internalId = new TId { Value = extId.Value };

      if (!storage.TryGetValue(internalId, out var value))
        return null;

      return value;
    }

    public bool HasAnyInStorage(TExtId extId)
    {
      return storage.ContainsKey(new TId { Value = extId.Value });
    }

    public bool HasAnyInStorage(TKey key)
    {
      return storageByKey.ContainsKey(key);
    }

    public bool HasAnyInStorage(TOtherKey otherKey)
    {
      // Unlike Retrieve(TOtherKey), an empty other key is not short-circuited here and goes
      // straight to ConvertKey.
      var key = ConvertKey(otherKey);
      return storageByKey.ContainsKey(key);
    }

    public IEnumerable<TNativeObject> Retrieve(TKey key)
    {
      if (!storageByKey.TryGetValue(key, out var collection))
        return Enumerable.Empty<TNativeObject>();

      // Returns the inner dictionary's live Values view, so later Store calls under this key show
      // up in it.
      return collection.Values;
    }

    public IEnumerable<TNativeObject> Retrieve(TOtherKey otherKey)
    {
      if (otherKey.IsEmpty)
        return Enumerable.Empty<TNativeObject>();

      var key = ConvertKey(otherKey);
      if (!storageByKey.TryGetValue(key, out var collection))
        return Enumerable.Empty<TNativeObject>();

      return collection.Values;
    }

    public IEnumerable<TNativeObject> Retrieve(IEnumerable<TOtherKey> otherKeys)
    {
      // Empty keys are dropped and each remaining key's group is concatenated; if two other keys
      // convert to the same key, that group appears twice. ToList turns the result into a
      // snapshot.
      return otherKeys
        .Where(ok => !ok.IsEmpty)
        .SelectMany(ok => Retrieve(ok))
        .ToList();
    }

    protected bool TryGetById(TId id, out TNativeObject value)
    {
      return storage.TryGetValue(id, out value);
    }

    protected IEnumerable<TNativeObject> GetContainersSlowlyByCondition(Func<TNativeObject, bool> condition)
    {
      // Scans every stored container one by one and returns a snapshot list of those matching the
      // condition.
      return storage.Values
        .Where(condition)
        .ToList();
    }
  }
}
