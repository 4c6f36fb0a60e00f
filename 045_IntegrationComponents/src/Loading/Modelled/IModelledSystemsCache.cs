/*
 * Cache contract that stores modelled systems under internal ids and resolves those ids back to
 * the object, key or external id.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
    public interface IModelledSystemsCache<TNativeObject>
    {
        IEnumerable<TNativeObject> Items { get; }
        ModelledSystemId Store(TNativeObject container);
        ModelledSystemKey ResolveToKey(ModelledSystemId id);
        ModelledSystemExtId ResolveToExtID(ModelledSystemId id);
        TNativeObject Retrieve(ModelledSystemId id);
    }
}
