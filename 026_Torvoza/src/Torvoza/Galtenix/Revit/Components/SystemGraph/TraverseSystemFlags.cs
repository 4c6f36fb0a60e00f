/*
 * Bit flags that choose which links a system traversal follows.
 */
using System;

namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    [Flags]
    public enum TraverseSystemFlags
    {
        Physical      = 0b0001,
        Logical       = 0b0010,
        NestedSystems = 0b0100,
        BaseEquipment = 0b1000,
        /// <summary>
        /// 0b1011 combines Physical, Logical and BaseEquipment and leaves out NestedSystems
        /// (0b0100).
        /// </summary>
        OneLevelOnly = 0b1011,
        /// <summary>
        /// 0b1111 sets every flag.
        /// </summary>
        All = 0b1111
    }
}
