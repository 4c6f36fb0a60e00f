using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Import
{
    /// <summary>
    /// Manages instances in relation to domain
    /// </summary>
    public interface IInstancesManager
    {
        /// <summary>
        /// Maps external ids to modelled instance ids; ids that are not found may be missing from
        /// the result.
        /// </summary>
        IEnumerable<KeyValuePair<string,ModelledInstanceId>> GetByExtIds(IEnumerable<string> extIds);
    }

    /// <summary>
    /// Manages instances 
    /// </summary>
    public interface IInstancesManager<out TInstance>: IInstancesManager
    {
        /// <summary>
        /// Returns the typed instance for an id.
        /// </summary>
        TInstance GetByID(ModelledInstanceId id);
    }
}
