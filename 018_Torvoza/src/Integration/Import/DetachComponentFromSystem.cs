/*
 * Command pairing a planned system id with a planned occurrence id; it only holds data.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;


namespace Integration.Import {
    public class DetachComponentFromSystem : ICommand {
        public PlannedSystemId SystemId { get; set; }
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }
}
