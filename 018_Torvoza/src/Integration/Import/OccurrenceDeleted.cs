/*
 * Command event that carries only the planned id of an occurrence.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;

namespace Integration.Import {
    public class OccurrenceDeleted : ICommandEvent {
        public PlannedOccurrenceId PlannedId { get; set; }
    }
}
