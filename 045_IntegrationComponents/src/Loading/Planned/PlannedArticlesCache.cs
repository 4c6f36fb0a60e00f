/*
 * Holds planned-article containers in memory under an ID made from each one's integer external ID.
 * It can map an ID back to its container, key or external ID. Storing a second container with an
 * external ID already present keeps the first one and returns its ID. Looking up an unknown ID
 * gives null, or the Empty key or external ID, rather than throwing.
 */
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Components.Loading.Planned
{
  public class PlannedArticlesCache<TNativeObject> : IPlannedArticleCache<TNativeObject>
    where TNativeObject : class, IPlannedArticleContainer
  {
    private readonly Dictionary<PlannedArticleId, TNativeObject> _storage;

    public PlannedArticlesCache()
    {
      _storage = new Dictionary<PlannedArticleId, TNativeObject>();
    }

    public IEnumerable<TNativeObject> Items => _storage.Values;

    public PlannedArticleId Store(TNativeObject container)
    {
      if (container == null)
        throw new ArgumentNullException(nameof(container));

      if (container.ExtID.IsEmpty())
        throw new ArgumentException("It is not allowed to store an item with an empty ExternalID in the cache.", nameof(container));

      // This is a linear scan that compares external IDs as ConceptAs<int>. For external ID 42, an
      // earlier entry with 42 returns that entry's ID, and the stored container is left unchanged.
      var id = _storage.Where(stored => stored.Value.ExtID.Equals((ConceptAs<int>)container.ExtID))
        .Select(stored => stored.Key)
        .FirstOrDefault();

      if (id == null)
      {
        // add new
        id = new PlannedArticleId { Value = Convert.ToString((int)container.ExtID) };
        _storage.Add(id, container);
      }

      return id;
    }

    public TNativeObject Retrieve(PlannedArticleId internalID)
    {
      if (internalID.IsEmpty())
        throw new ArgumentException("Retrieving an item from the cache by an empty ID is not allowed.", nameof(internalID));

      if (!_storage.ContainsKey(internalID))
        return null;

      return _storage[internalID];
    }

    public PlannedArticleKey ResolveToKey(PlannedArticleId id)
    {
      if (!_storage.ContainsKey(id))
        return PlannedArticleKey.Empty;

      return _storage[id].Key;
    }

    public PlannedArticleExtId ResolveToExtID(PlannedArticleId id)
    {
      if (!_storage.ContainsKey(id))
        return PlannedArticleExtId.Empty;

      return _storage[id].ExtID;
    }
  }
}
