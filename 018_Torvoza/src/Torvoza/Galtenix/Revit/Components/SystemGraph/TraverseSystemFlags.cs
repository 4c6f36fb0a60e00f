using System;

namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    /// <summary>
    /// The values are bit flags and can be combined.
    /// </summary>
    [Flags]
    public enum TraverseSystemFlags
    {
        Logical = 2,
        Physical = 1,
        NestedSystems = 4,
        BaseEquipment = 8,

        /// <summary>
        /// One level only travels all levels only once but not to deeper levels.
        /// For example: If the system contains a child system, the information about it will be visited once, but its children will not!
        /// </summary>
        OneLevelOnly = Logical + Physical + BaseEquipment,

        /// <summary>
        /// 15 = 1 + 2 + 4 + 8, all four flags; OneLevelOnly is 11, which is All without
        /// NestedSystems.
        /// </summary>
        All = 15
    }
}
