using System.Collections.Generic;
using AddIns;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    /// <summary>
    /// Container to save room connection.
    /// - Any instances or occurrences can be null.
    /// </summary>
    public class MatchedRoomContent<TExternalInstance, TExternalRoom>
        where TExternalInstance : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        /// <summary>
        /// The linked room holds both the model room and the domain room.
        /// </summary>
        public LinkedItemBase<TExternalRoom, Domain.AbstractRoom> LinkedRoom { get; set; }

        /// <summary>
        /// This may be null when the room has no instances.
        /// </summary>
        public IEnumerable<TExternalInstance> InstancesInRoom { get; set; }

        /// <summary>
        /// This may be null when the room has no occurrences.
        /// </summary>
        public IEnumerable<IAmPlannedOccurrence> OccurrencesInRoom { get; set; }
    }
}
