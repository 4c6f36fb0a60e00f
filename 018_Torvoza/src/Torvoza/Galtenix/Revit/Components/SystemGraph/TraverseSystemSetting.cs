/*
 * Wraps a TraverseSystemFlags value, defaulting to TraverseSystemFlags.All, and exposes one
 * boolean per traversal category.
 */
namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    public class TraverseSystemSetting
    {
        private readonly TraverseSystemFlags flags;

        public TraverseSystemSetting(
            TraverseSystemFlags flags = TraverseSystemFlags.All
            )
        {
            this.flags = flags;
        }

        /// <summary>
        /// HasFlag is true only when every bit of the named flag is set in flags.
        /// </summary>
        public bool IncludeLogical => flags.HasFlag(TraverseSystemFlags.Logical);

        public bool IncludePhysical => flags.HasFlag(TraverseSystemFlags.Physical);

        public bool IncludeNestedSystems => flags.HasFlag(TraverseSystemFlags.NestedSystems);

        public bool IncludeBaseEquipment => flags.HasFlag(TraverseSystemFlags.BaseEquipment);
    }
}
