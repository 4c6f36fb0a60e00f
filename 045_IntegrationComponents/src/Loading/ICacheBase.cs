/*
 * Generic cache contract that stores native containers under a string-based internal id and finds
 * them again by that id, by external id, by key or by a key of the other side.
 */
using System.Collections.Generic;
using Infrastructure.Framework.Concepts;
using Integration.Components.Concepts;

namespace Integration.Components.Loading
{
    /// <summary>
    /// TId needs a public parameterless constructor so the cache can create ids. The in modifiers
    /// allow wider key types to be passed in.
    /// </summary>
    public interface ICacheBase<TNativeObject, TId, in TExtId, in TKey, in TOtherKey>
        where TNativeObject : class, IObjectContainer
        where TId : ConceptAs<string>, new()
        where TExtId : IExtId
        where TKey : GenericKey<object>
    {
        /// <summary>
        /// Store hands back the internal id that the single-item Retrieve then takes.
        /// </summary>
        TId Store(TNativeObject container);
        TNativeObject Retrieve(TId internalId);

        /// <summary>
        /// Lookup by external id returns one object, while lookups by key below return sequences.
        /// </summary>
        TNativeObject Retrieve(TExtId extId);
        bool HasAnyInStorage(TExtId extId);

        /// <summary>
        /// The HasAnyInStorage checks let a caller test for cached matches before it calls
        /// Retrieve.
        /// </summary>
        bool HasAnyInStorage(TKey modelledKey);
        bool HasAnyInStorage(TOtherKey otherKey);
        IEnumerable<TNativeObject> Retrieve(TKey modelledKey);
        IEnumerable<TNativeObject> Retrieve(TOtherKey otherKey);
        IEnumerable<TNativeObject> Retrieve(IEnumerable<TOtherKey> otherKeys);
    }
}
