using System.Collections.Generic;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;

namespace Integration.Import
{
    /// <summary>
    /// Serves instances as in IModelledInstance-s.
    /// Assumes It has access to info/data about which instances
    /// were presented by the 3rd party model.
    /// </summary>
    public interface IInstancesManager
    {
        /// <summary>
        /// Reads external item ids from argument and tries to find matches
        /// in a 3rd party model representation.
        /// Yields modelled instances to match found items.
        /// </summary>
        IEnumerable<KeyValuePair<string, ModelledInstanceId>> GetByExtIds(
            IEnumerable<string> extIds);
    }

    /// <summary>
    /// The type parameter is covariant, so a manager of a derived instance type can be used where a
    /// manager of its base type is expected.
    /// </summary>
    public interface IInstancesManager<out TInstance> : IInstancesManager
    {
        /// <summary>
        /// Returns (maybe null) an instance given (if found) in 3rd party model.
        /// </summary>
        TInstance GetById(ModelledInstanceId id);
    }
}
