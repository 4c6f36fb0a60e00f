/*
 * Contract for loading native modelled system containers, either the current selection or those
 * with given external ids.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;

namespace Integration.Components
{
    /// <summary>
    /// The out modifier makes the loader covariant, so a loader of a derived container can stand in
    /// for one of its base type.
    /// </summary>
    public interface IModelledSystemsLoader<out TNativeObject> where TNativeObject : IModelledSystemContainer
    {
        IEnumerable<TNativeObject> GetSelectedSystems();
        IEnumerable<TNativeObject> GetByUniqueIds(IEnumerable<ModelledSystemExtId> systemIds);
    }
}
