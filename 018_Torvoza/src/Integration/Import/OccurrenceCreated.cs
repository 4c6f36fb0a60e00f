/*
 * Command event carrying the planned occurrence id of a created occurrence.
 */
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class OccurrenceCreated : ICommandEvent {
        public PlannedOccurrenceId OccurrenceId { get; set; }
    }
}
