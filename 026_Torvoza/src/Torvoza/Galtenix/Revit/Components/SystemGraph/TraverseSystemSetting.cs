/*
 * Wraps a TraverseSystemFlags value, by default All, and exposes each flag as a boolean that the
 * graphs' Inspect reads to pick which passes to run.
 */
namespace Torvoza.Galtenix.Revit.Components.SystemGraph
{
    public class TraverseSystemSetting
    {
        private readonly TraverseSystemFlags flags;

        public TraverseSystemSetting(TraverseSystemFlags flags = TraverseSystemFlags.All)
        {
            this.flags = flags;
        }

        /// <summary>
        /// HasFlag is true only when every bit of the tested flag is set.
        /// </summary>
        public bool IncludeLogical
        {
            get { return flags.HasFlag(TraverseSystemFlags.Logical); }
        }

        public bool IncludePhysical
        {
            get { return flags.HasFlag(TraverseSystemFlags.Physical); }
        }

        public bool IncludeNestedSystems
        {
            get { return flags.HasFlag(TraverseSystemFlags.NestedSystems); }
        }

        public bool IncludeBaseEquipment
        {
            get { return flags.HasFlag(TraverseSystemFlags.BaseEquipment); }
        }
    }
}
