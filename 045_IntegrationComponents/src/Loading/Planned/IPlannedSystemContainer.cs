/*
 * Shape of a loaded planned system, whose key is computed for each discipline.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
    public interface IPlannedSystemContainer
    {
        PlannedSystemExtId ExtID { get; }
        /// <summary>
        /// A method rather than a property, since the key varies with the discipline passed in.
        /// </summary>
        PlannedSystemKey GetKey(Discipline discipline);
        string Description { get; }
    }
}
