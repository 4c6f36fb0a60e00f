/*
 * Command request carrying the planned occurrence id and planned system id that
 * DetachComponentFromSystem also holds.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;


namespace Integration.Import {
    public class DetachComponentFromSystemRequest : CommandRequest {
        public PlannedOccurrenceId OccurrenceId { get; set; }
        public PlannedSystemId SystemId { get; set; }
    }
}
