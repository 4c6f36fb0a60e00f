/*
 * Command pairing a planned system id with a planned occurrence id, the same shape as
 * DetachComponentFromSystem.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;


namespace Integration.Import {
    public class SetComponentMembership : ICommand {
        public PlannedSystemId SystemId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }
}
