/*
 * Command request with the same two values as DeleteOccurrence: a planned occurrence id and its
 * description.
 */
using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;

namespace Integration.Import {
    public class DeleteOccurrenceRequest : CommandRequest {
        public PlannedOccurrenceId PlannedId { get; set; }
        public string PlannedOccurrenceDescription { get; set; }
    }
}
