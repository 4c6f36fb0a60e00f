/*
 * Contract for loading native planned systems, either through modelled system keys or by planned
 * external ids.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public interface IPlannedSystemsLoader<out TNativeObject>
    {
        /// <summary>
        /// A discipline is required because planned system keys depend on it.
        /// </summary>
        IEnumerable<TNativeObject> LoadByKeys(IEnumerable<ModelledSystemKey> keys, Discipline discipline);
        IEnumerable<TNativeObject> FetchByExtIds(IEnumerable<PlannedSystemExtId> extIDs);
    }
}
