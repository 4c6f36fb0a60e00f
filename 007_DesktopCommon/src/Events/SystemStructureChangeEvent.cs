using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Desktop.Common.Events
{
    /// <summary>
    /// Published when occurrences become or stop being members of a system.
    /// </summary>
    public class SystemStructureChangeEvent
    {
        public SystemStructureChangeEvent(SystemStructureChangeTypes type, Domain.System affectedSystem, Occurrence affectedOccurrence)
        {
            Type = type;
            AffectedSystem = affectedSystem;
            AffectedOccurrence = affectedOccurrence;
        }

        /// <summary>
        /// Members were added to the system (which ones is not told).
        /// </summary>
        public SystemStructureChangeEvent(Domain.System affectedSystem)
            : this(SystemStructureChangeTypes.MemberAdded, affectedSystem, null)
        {
        }

        public SystemStructureChangeEvent(Domain.System affectedSystem, IEnumerable<Occurrence> addedOccurrences)
            : this(SystemStructureChangeTypes.MemberAdded, affectedSystem, addedOccurrences?.FirstOrDefault())
        {
        }

        public SystemStructureChangeTypes Type { get; }

        public Domain.System AffectedSystem { get; }

        public Occurrence AffectedOccurrence { get; }
    }
}
